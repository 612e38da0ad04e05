/*
 * Represents a Cari record that can sit under a parent through ParentID and can hold lists of
 * Adres and Kart objects. It runs its queries through a DataBaseConnection created for each
 * instance. Single records are read, saved and deleted by Guid key, and RootSayisi and NodesFromID
 * read the hierarchy built on CariParentID. Other readers return fixed column sets, filter
 * PersonelData on CariTipID 1, or map procedure rows into Cari objects. The constructor creates
 * only AdresList, so KartListesi stays null until it is assigned.
 */
namespace Pump.Otomasyon.Servis
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;
    using System.Linq;
    using Pump.Otomasyon.Data;

    public class Cari
    {
        DataBaseConnection DBLocal;
        private List<Adres> adresList;
        private List<Kart> kartListesi;

        public Cari()
        {
            // Each instance gets a fresh key here; PersonelListesi overwrites it for every row it
            // maps.
            CariID = DataBaseConnection.GuidOlustur();
            DBLocal = new DataBaseConnection();
            adresList = new List<Adres>();
        }

        public List<Adres> AdresList
        {
            get { return adresList; }
            set { adresList = value; }
        }
        public Guid CariID { get; set; }
        public string CariKodu { get; set; }
        public string CariAdi { get; set; }
        public Guid ParentID { get; set; }
        public string CariYetkili { get; set; }
        public string CariIl { get; set; }
        public string CariTelefon { get; set; }
        public string CariVergiDairesi { get; set; }
        public string CariVergiNo { get; set; }
        public int CariTipID { get; set; }
        public string SubeAdi { get; set; }
        public Guid SubeID { get; set; }
        public string KullaniciKodu { get; set; }

        public DateTime OlusturulmaTarih { get; set; }

        public DateTime DegistirilmeTarih { get; set; }

        public string DegistirenKullaniciKodu { get; set; }

        public int Aktarim { get; set; }

        public bool Aktif { get; set; }
        public int NodeIndex { get; set; }
        public List<Kart> KartListesi
        {
            get { return kartListesi; }
            set { kartListesi = value; }
        }

        public DataTable CariList()
        {
            DataTable dt = DBLocal.GetDataTable("SELECT * FROM Cariler");
            return dt;
        }

        /// <summary>
        /// Returns the first procedure row whose first column equals ID, or null when there is
        /// none; every row is checked against the key in memory again.
        /// </summary>
        public DataRow CariListFromKey(Guid ID)
        {
            SqlParameter[] prm ={
                                   DBLocal.CreateParameter("@CariID", SqlDbType.UniqueIdentifier, ID),
                               };
            DataTable dt = DBLocal.GetDataTableByStoredProcedure("CariBilgileriListele", prm);
            foreach (DataRow item in dt.Rows)
            {
                if ((Guid)item.ItemArray[0] == ID)
                {
                    return item;
                }
            }
            return null;

        }

        public int CariEkle(Cari c)
        {
            SqlParameter[] prm ={
                                   DBLocal.CreateParameter("@CariID", SqlDbType.UniqueIdentifier, c.CariID),
                                   DBLocal.CreateParameter("@CariKodu", SqlDbType.NVarChar, c.CariKodu),
                                   DBLocal.CreateParameter("@CariAdi", SqlDbType.NVarChar, c.CariAdi),
                                   DBLocal.CreateParameter("@CariParentID", SqlDbType.UniqueIdentifier, c.ParentID),
                                   DBLocal.CreateParameter("@CariYetkili", SqlDbType.NVarChar, c.CariYetkili),
                                   DBLocal.CreateParameter("@CariIl", SqlDbType.NVarChar, c.CariIl),
                                   DBLocal.CreateParameter("@CariTelefon", SqlDbType.NVarChar, c.CariTelefon),
                                   DBLocal.CreateParameter("@CariVergiDairesi", SqlDbType.NVarChar, c.CariVergiDairesi),
                                   DBLocal.CreateParameter("@CariVergiNo", SqlDbType.NVarChar,c.CariVergiNo),
                                   DBLocal.CreateParameter("@CariTipID", SqlDbType.Int, c.CariTipID),
                                   DBLocal.CreateParameter("@SubeID", SqlDbType.UniqueIdentifier, c.SubeID),
                                   DBLocal.CreateParameter("@OlusturanKullaniciKodu", SqlDbType.NVarChar, c.KullaniciKodu),
                                   DBLocal.CreateParameter("@DegKullaniciKodu", SqlDbType.NVarChar, c.DegistirenKullaniciKodu),
                                   DBLocal.CreateParameter("@Aktarim", SqlDbType.SmallInt, c.Aktarim),
                                   DBLocal.CreateParameter("@CariAktif", SqlDbType.Bit, c.Aktif),
                               };
            int sonuc = DBLocal.ExecuteStoredPrecodure("Insert-UpdateCariler", prm);
            return sonuc;
        }

        public int RootSayisi()
        {
            // Counts the Cari rows with a null CariParentID, which are the top-level nodes; the
            // cast requires the scalar to be an int.
            int sonuc = (int)DBLocal.MyScalar("Select COUNT(CariID) FROM Cariler where CariParentID Is Null");
            return sonuc;
        }

        public DataTable NodesFromID(Guid CariID)
        {
            SqlParameter[] prm ={
                                   DBLocal.CreateParameter("@CariID", SqlDbType.UniqueIdentifier, CariID),
                               };
            DataTable dt = DBLocal.GetDataTableByStoredProcedure("CariKodList", prm);
            return dt;
        }

        public object CariSil(Guid CariID)
        {
            object sonuc = DBLocal.MyScalar("Delete From Cariler Where CariID='" + CariID + "'");
            return sonuc;
        }

        /// <summary>
        /// Passes tipID to CariTipListe and returns its rows unchanged.
        /// </summary>
        public DataTable FillCariTip(int tipID)
        {
            SqlParameter[] prm ={
                                    DBLocal.CreateParameter("@CariTipID", SqlDbType.Int, tipID),
                               };
            DataTable dt = DBLocal.GetDataTableByStoredProcedure("CariTipListe", prm);
            return dt;
        }

        /// <summary>
        /// Maps every row returned by CariBilgileriListele into a new Cari that holds only the
        /// first four columns. Unlike CariListFromKey, this method does not filter the rows. Each
        /// new Cari also creates its own connection and key before CariID is overwritten.
        /// </summary>
        public List<Cari> PersonelListesi()
        {
            List<Cari> list = new List<Cari>();
            SqlParameter[] prm ={
                                   DBLocal.CreateParameter("@CariID", SqlDbType.UniqueIdentifier, new Guid()),
                               };
            DataTable dt = DBLocal.GetDataTableByStoredProcedure("CariBilgileriListele", prm);
            foreach (DataRow item in dt.Rows)
            {
                Cari c = new Cari();
                c.CariID = (Guid)item.ItemArray[0];
                c.CariKodu = item.ItemArray[1].ToString();
                c.CariAdi = item.ItemArray[2].ToString();
                c.CariYetkili = item.ItemArray[3].ToString();
                list.Add(c);
            }
            return list;
        }

        public DataTable CariData()
        {
            return DBLocal.MyReader("Select CariID,CariKodu,CariAdi,CariYetkili,CariTipID from Cariler");
        }

        public DataTable PompaSatislariCarisi()
        {
            // Matches the Cari by exact name against fixed text, so if that row is renamed the
            // result is an empty table.
            return DBLocal.MyReader("Select CariID,CariKodu,CariAdi,CariYetkili,CariTipID from Cariler where CariAdi='Pompa Satışları'");
        }

        public DataTable PersonelData()
        {
            // Uses GetDataTable rather than MyReader and returns only CariID and CariAdi for rows
            // whose CariTipID is 1.
            return DBLocal.GetDataTable("Select CariID,CariAdi from Cariler where CariTipID=1");
        }
    }
}
