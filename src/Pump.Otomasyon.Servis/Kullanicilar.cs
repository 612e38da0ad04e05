/*
 * Manages user records (Kullanicilar) and their group links. Some methods build SQL text, with
 * quotes doubled by SqlMetin, and others call stored procedures with typed parameters. Reads map
 * result columns by position into new Kullanicilar objects. Each of those objects gets its own
 * generated ID and connection, and the ID is then overwritten from the row. Deleting a user
 * returns a freshly reloaded list. Group links are removed by a separate call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using Pump.Otomasyon.Data;
namespace Pump.Otomasyon.Servis
{
    public class Kullanicilar
    {
        DataBaseConnection DBLocal;
        Guid kullaniciID;
        public Kullanicilar()
        {

            // Any new instance, including those created while reading rows, starts with a
            // generated ID.
            kullaniciID = DataBaseConnection.GuidOlustur();
            DBLocal = new DataBaseConnection();
        }

        public Guid KullaniciID
        { get { return kullaniciID; } set { kullaniciID = value; } }

        public string KullaniciKodu { get; set; }
        public string KullaniciGirisAdi { get; set; }
        public string TamAd { get; set; }
        public string Sifre { get; set; }
        public Guid SubeID { get; set; }
        public string SubeAdi { get; set; }
        public int Aktif { get; set; }

        /// <summary>
        /// Doubles each single quote so the value can sit inside a '...' literal; for example,
        /// O'Neil becomes O''Neil. A null value stays null, and string.Format then writes it as an
        /// empty string, giving ''.
        /// </summary>
        private static string SqlMetin(string deger)
        {
            return deger == null ? null : deger.Replace("'", "''");
        }

        /// <summary>
        /// Columns are read by index: 0 ID, 2 code, 3 login name, 4 password, 5 full name, 7 branch
        /// name. Columns 1 and 6 are skipped. SubeID and Aktif are never set here, so they keep
        /// their defaults (an empty GUID and 0).
        /// </summary>
        public List<Kullanicilar> KullaniciList()
        {
            string Sql = "SELECT * FROM Kullanicilar";
            DataTable dt = this.DBLocal.GetDataTable(Sql);
            List<Kullanicilar> liste = new List<Kullanicilar>();
            foreach (DataRow dr in dt.Rows)
            {
                Kullanicilar kullanici = new Kullanicilar();
                kullanici.KullaniciID = (Guid)dr.ItemArray[0];
                kullanici.KullaniciKodu = dr.ItemArray[2].ToString();
                kullanici.KullaniciGirisAdi = dr.ItemArray[3].ToString();
                kullanici.Sifre = dr.ItemArray[4].ToString();
                kullanici.TamAd = dr.ItemArray[5].ToString();
                kullanici.SubeAdi = dr.ItemArray[7].ToString();
                liste.Add(kullanici);
            }
            return liste;
        }

        public object KullaniciEkle(Kullanicilar k)
        {
            // Aktif is written as a quoted number, for example '1', and the ID as a quoted GUID.
            // The trailing SELECT @@IDENTITY makes the scalar result the last identity value
            // produced in the session.
            string Sql = string.Format("INSERT INTO Kullanicilar (KullaniciID,KullaniciKodu,KullaniciGirisAdi,Sifre,KullaniciTamAdi,KullaniciSubeAdi,Aktif)" +
                "" +
                " values ('{0}','{1}','{2}','{3}','{4}','{5}','{6}') SELECT @@IDENTITY", k.KullaniciID, SqlMetin(k.KullaniciKodu), SqlMetin(k.KullaniciGirisAdi), SqlMetin(k.Sifre), SqlMetin(k.TamAd), SqlMetin(k.SubeAdi), k.Aktif);
            object result = this.DBLocal.MyScalar(Sql);

            return result;
        }

        /// <summary>
        /// Only the first column of each row is kept, as GrupAdi. Other Grup fields stay at their
        /// defaults.
        /// </summary>
        public List<Grup> KullaniciGrupList(Guid KullaniciID)
        {
            SqlParameter[] Parameters = 
            {
                 DBLocal.CreateParameter("@ID", SqlDbType.UniqueIdentifier,KullaniciID)
            };
            DataTable dt = DBLocal.GetDataTableByStoredProcedure("KullaniciGrupList", Parameters);
            List<Grup> grupList = new List<Grup>();
            foreach (DataRow dr in dt.Rows)
            {
                Grup grup = new Grup();
                grup.GrupAdi = dr.ItemArray[0].ToString();
                grupList.Add(grup);
            }
            return grupList;
        }
        public void KullaniciGrupSil(Guid KullaniciID)
        {
            DBLocal.MyScalar("Delete from GrupKullanicilari where GrupKullanicilari.KullaniciID='" + KullaniciID + "'");
        }
        /// <summary>
        /// Sends the private kullaniciID field, which holds the same value as the KullaniciID
        /// property. Aktif and SubeID are not passed to KullanicilarUpdate.
        /// </summary>
        public void KullaniciGuncelle(Kullanicilar k)
        {
            SqlParameter[] Parameters = 
            { 
                 DBLocal.CreateParameter("@KullaniciID", SqlDbType.UniqueIdentifier,k.kullaniciID),
                 DBLocal.CreateParameter("@KullaniciKodu", SqlDbType.NVarChar,k.KullaniciKodu),
                 DBLocal.CreateParameter("@KullaniciGirisAdi", SqlDbType.NVarChar, k.KullaniciGirisAdi),
                 DBLocal.CreateParameter("@Sifre", SqlDbType.NVarChar, k.Sifre),
                 DBLocal.CreateParameter("@KullaniciTamAdi", SqlDbType.NVarChar, k.TamAd),
                 DBLocal.CreateParameter("@KullaniciSubeAdi", SqlDbType.NVarChar, k.SubeAdi)
            };
            DBLocal.ExecuteStoredPrecodure("KullanicilarUpdate", Parameters);
        }


        public List<Kullanicilar> KullaniciSil(Guid KullaniciID)
        {
            // Only the Kullanicilar row is removed. GrupKullanicilari rows for the user are
            // deleted only by KullaniciGrupSil.
            DBLocal.MyScalar("Delete from Kullanicilar where Kullanicilar.KullaniciID='" + KullaniciID + "'");
            return KullaniciList();
        }
    }
}
