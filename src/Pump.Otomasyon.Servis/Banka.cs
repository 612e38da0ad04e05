/*
 * Represents a bank record and runs its database operations through the DataBaseConnection made in
 * the constructor. Banks form a tree through BankaParentID. RootSayisi counts the entries that
 * have no parent, and NodesFromID fetches rows for one bank through a stored procedure. BankaList
 * returns the whole table, while BankaListFromKey, BankaEkle and BankaSil read, save and delete
 * one bank by its Guid key. BankaEkle takes its values from the Banka passed to it, not from the
 * instance it is called on.
 */
namespace Pump.Otomasyon.Servis
{
    using System;
    using System.Data;
    using System.Data.SqlClient;
    using System.Linq;
    using Pump.Otomasyon.Data;

    public class Banka
    {
        DataBaseConnection DBLocal;
        public Banka()
        {
            // Each new Banka receives a key at construction, so a caller saving a new bank does
            // not have to assign BankaID first.
            BankaID = DataBaseConnection.GuidOlustur();
            DBLocal = new DataBaseConnection();
        }


        public Guid BankaID { get; set; }
        public string BankaKodu { get; set; }
        public string BankaAdi { get; set; }
        public Guid BankaParentID { get; set; }
        public Guid AdresID { get; set; }
        public string Sehir { get; set; }
        public string Telefon { get; set; }
        public string Web { get; set; }
        public string E_Mail { get; set; }
        public string Yetkili { get; set; }
        public string Not1 { get; set; }
        public string Not2 { get; set; }
        public Guid OlusturanKullaniciID { get; set; }
        public DateTime OlusturmaTarihi { get; set; }
        public Guid DegistirenKullaniciID { get; set; }
        public DateTime DegistirmeTarihi { get; set; }


        public DataTable BankaList()
        {
            DataTable dt = DBLocal.GetDataTable("select * from Bankalar");
            return dt;
        }

        /// <summary>
        /// The procedure result is filtered again in memory: only a row whose first column equals
        /// ID is returned, and null means no match. That first column must hold a uniqueidentifier,
        /// or the cast throws.
        /// </summary>
        public DataRow BankaListFromKey(Guid ID)
        {
            SqlParameter[] prm ={
                                   DBLocal.CreateParameter("@BankaID", SqlDbType.UniqueIdentifier, ID),
                               };
            DataTable dt = DBLocal.GetDataTableByStoredProcedure("BankaBilgileriListele", prm);
            foreach (DataRow item in dt.Rows)
            {
                if ((Guid)item.ItemArray[0] == ID)
                {
                    return item;
                }
            }
            return null;

        }

        /// <summary>
        /// Sends all sixteen properties of b to Insert-UpdateBankalar. Unset DateTime properties
        /// hold DateTime.MinValue, which lies outside the SmallDateTime range, so OlusturmaTarihi
        /// and DegistirmeTarihi need real dates before the call.
        /// </summary>
        public int BankaEkle(Banka b)
        {
            SqlParameter[] prm ={
                                    DBLocal.CreateParameter("@BankaID", SqlDbType.UniqueIdentifier, b.BankaID),
                                    DBLocal.CreateParameter("@BankaKodu", SqlDbType.NVarChar, b.BankaKodu),
                                    DBLocal.CreateParameter("@BankaAdi", SqlDbType.NVarChar,b.BankaAdi),
                                    DBLocal.CreateParameter("@BankaParentID", SqlDbType.UniqueIdentifier, b.BankaParentID),
                                    DBLocal.CreateParameter("@AdresID", SqlDbType.UniqueIdentifier,b.AdresID),
                                    DBLocal.CreateParameter("@Sehir", SqlDbType.NVarChar,b.Sehir),
                                    DBLocal.CreateParameter("@Telefon", SqlDbType.NVarChar, b.Telefon),
                                    DBLocal.CreateParameter("@Web", SqlDbType.NVarChar, b.Web),
                                    DBLocal.CreateParameter("@E_Mail", SqlDbType.NVarChar, b.E_Mail),
                                    DBLocal.CreateParameter("@Yetkili", SqlDbType.NVarChar, b.Yetkili),
                                    DBLocal.CreateParameter("@Not1", SqlDbType.NVarChar, b.Not1),
                                    DBLocal.CreateParameter("@Not2", SqlDbType.NVarChar, b.Not2),
                                    DBLocal.CreateParameter("@OlusturanKullaniciID", SqlDbType.UniqueIdentifier, b.OlusturanKullaniciID),
                                    DBLocal.CreateParameter("@OlusturmaTarihi", SqlDbType.SmallDateTime, b.OlusturmaTarihi),
                                    DBLocal.CreateParameter("@DegistirenKullaniciID", SqlDbType.UniqueIdentifier, b.DegistirenKullaniciID),
                                    DBLocal.CreateParameter("@DegistirmeTarihi", SqlDbType.SmallDateTime, b.DegistirmeTarihi),
                                };
            int sonuc = DBLocal.ExecuteStoredPrecodure("Insert-UpdateBankalar", prm);
            return sonuc;
        }

        /// <summary>
        /// The cast depends on the scalar being an int, which is what SQL Server's COUNT returns;
        /// rows with a null BankaParentID are the top-level nodes.
        /// </summary>
        public int RootSayisi()
        {
            int sonuc = (int)DBLocal.MyScalar("Select COUNT(BankaID) FROM Bankalar where BankaParentID Is Null");
            return sonuc;
        }

        /// <summary>
        /// Returns the BankaKodList result for the given bank unchanged; the parameter hides the
        /// BankaID property of this instance.
        /// </summary>
        public DataTable NodesFromID(Guid BankaID)
        {
            SqlParameter[] prm ={
                                   DBLocal.CreateParameter("@BankaID", SqlDbType.UniqueIdentifier, BankaID),
                               };
            DataTable dt = DBLocal.GetDataTableByStoredProcedure("BankaKodList", prm);
            return dt;
        }

        /// <summary>
        /// Places the Guid's string form inside the quoted SQL text to select the row to delete,
        /// and passes back whatever MyScalar returns.
        /// </summary>
        public object BankaSil(Guid BankaID)
        {
            object sonuc = DBLocal.MyScalar("Delete From Bankalar Where BankaID='" + BankaID + "'");
            return sonuc;
        }
    }
}
