/*
 * Represents one bank account and reads, saves and deletes account rows through a
 * DataBaseConnection owned by each instance. Each account points to its bank through BankaID and
 * stores rate, commission, currency and carried-over balance values. HesapListFromKey looks up one
 * account through a stored procedure and checks the key again in memory. BankaHesapEkle sends a
 * full account to one save procedure, and BankaHesapSil deletes by key using SQL text.
 */
namespace Pump.Otomasyon.Servis
{
    using System;
    using System.Data;
    using System.Data.SqlClient;
    using System.Linq;
    using Pump.Otomasyon.Data;

    public class BankaHesap
    {
        DataBaseConnection DBLocal;
        public BankaHesap()
        {
            // A key is generated at construction, so a new account can be saved without setting
            // HesapID first.
            HesapID= DataBaseConnection.GuidOlustur();
            DBLocal = new DataBaseConnection();
        }

        public Guid HesapID { get; set; }
        public Guid BankaID { get; set; }
        public int HesapTuruID { get; set; }
        public string HesapNo { get; set; }
        public string HesapAdi { get; set; }
        public DateTime MutabakatTarihi { get; set; }
        /// <summary>
        /// These amounts are single-precision float and are sent as SqlDbType.Float, so they carry
        /// only about seven significant digits; for example, 12345678.9 is stored as 12345679.
        /// </summary>
        public float FaizOrani { get; set; }
        public float Komisyon { get; set; }
        public string ParaBirimi { get; set; }
        public float DevredenBorc { get; set; }
        public float DevredenAlacak { get; set; }
        public string Aciklama { get; set; }
        public Guid OlusturanKullaniciID { get; set; }
        public DateTime OlusturmaTarihi { get; set; }
        public Guid DegistirenKullaniciID { get; set; }
        public DateTime DegistirmeTarihi { get; set; }

        public DataTable BankaHesapList()
        {
            DataTable dt = DBLocal.GetDataTable("select * from BankaHesaplari");
            return dt;
        }
        /// <summary>
        /// Returns the first row whose first column equals ID, or null when there is none; that
        /// column must be a uniqueidentifier, or the cast throws.
        /// </summary>
        public DataRow HesapListFromKey(Guid ID)
        {
            SqlParameter[] prm ={
                                   DBLocal.CreateParameter("@HesapID", SqlDbType.UniqueIdentifier, ID),
                               };
            DataTable dt = DBLocal.GetDataTableByStoredProcedure("BankaHesapBilgileriListele", prm);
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
        /// All sixteen properties of bh go to Insert-UpdateBankaHesaplar. MutabakatTarihi is sent
        /// as DateTime and the two audit dates as SmallDateTime, and neither type accepts
        /// DateTime.MinValue, the value of an unset property.
        /// </summary>
        public int BankaHesapEkle(BankaHesap bh)
        {
            SqlParameter[] prm ={
                                    DBLocal.CreateParameter("@HesapID", SqlDbType.UniqueIdentifier, bh.HesapID),
                                    DBLocal.CreateParameter("@BankaID", SqlDbType.UniqueIdentifier, bh.BankaID),
                                    DBLocal.CreateParameter("@HesapTuruID", SqlDbType.Int,bh.HesapTuruID),
                                    DBLocal.CreateParameter("@HesapNo", SqlDbType.NVarChar,bh.HesapNo),
                                    DBLocal.CreateParameter("@HesapAdi", SqlDbType.NVarChar, bh.HesapAdi),
                                    DBLocal.CreateParameter("@MutabakatTarihi", SqlDbType.DateTime, bh.MutabakatTarihi),
                                    DBLocal.CreateParameter("@FaizOrani", SqlDbType.Float, bh.FaizOrani),
                                    DBLocal.CreateParameter("@Komisyon", SqlDbType.Float, bh.Komisyon),
                                    DBLocal.CreateParameter("@ParaBirimi", SqlDbType.NVarChar, bh.ParaBirimi),
                                    DBLocal.CreateParameter("@DevredenBorc", SqlDbType.Float, bh.DevredenBorc),
                                    DBLocal.CreateParameter("@DevredenAlacak", SqlDbType.Float, bh.DevredenAlacak),
                                    DBLocal.CreateParameter("@Aciklama", SqlDbType.NVarChar, bh.Aciklama),
                                    DBLocal.CreateParameter("@OlusturanKullaniciID", SqlDbType.UniqueIdentifier, bh.OlusturanKullaniciID),
                                    DBLocal.CreateParameter("@OlusturmaTarihi", SqlDbType.SmallDateTime, bh.OlusturmaTarihi),
                                    DBLocal.CreateParameter("@DegistirenKullaniciID", SqlDbType.UniqueIdentifier, bh.DegistirenKullaniciID),
                                    DBLocal.CreateParameter("@DegistirmeTarihi", SqlDbType.SmallDateTime, bh.DegistirmeTarihi),
                                };
            int sonuc = DBLocal.ExecuteStoredPrecodure("Insert-UpdateBankaHesaplar", prm);
            return sonuc;
        }
        /// <summary>
        /// Deletes the row whose HesapID matches the Guid's text form and returns MyScalar's result
        /// unchanged.
        /// </summary>
        public object BankaHesapSil(Guid HesapID)
        {
            object sonuc = DBLocal.MyScalar("Delete From BankaHesaplari Where HesapID='" + HesapID + "'");
            return sonuc;
        }
    }
}
