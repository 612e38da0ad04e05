/*
 * Maintains card type definitions in KartTurleri and registers cards in Kartlar, using a
 * DataBaseConnection created per instance. Types form a tree in which rows with a NULL
 * KartTurParentID are roots and the others point at their parent's KartTurID. Writes go through
 * the "Insert-UpdateKartTuru" and "Insert-UpdateKart" stored procedures, with parameters built
 * from a KartTuru's properties, while reads map rows by column name. KokDizin builds the root
 * objects and attaches their direct children through AltDizinBul, which reloads every non-root row
 * through AltDizin for each root.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pump.Otomasyon.Data;
using System.Data.SqlClient;
using System.Data;
namespace Pump.Otomasyon.Servis
{
    /// <summary>
    /// Carries both card type fields and, in the block marked for card information, the fields of a
    /// single card sent by KartKaydet.
    /// </summary>
    public class KartTuru
    {
        DataBaseConnection DBLocal;
        public KartTuru()
        {
            DBLocal = new DataBaseConnection();
        }
        /// <summary>
        /// Maps to the KartAdi column in both reads and writes.
        /// </summary>
        public string kartAdi { get; set; }
        public bool Indirim { get; set; }
        public float IndirimOran { get; set; }
        public bool Puan { get; set; }
        /// <summary>
        /// Read from PuanOran and sent to the procedure; the Kart class has no counterpart.
        /// </summary>
        public float PuanOran { get; set; }
        public bool Arttirim { get; set; }
        public float ArttirimOran { get; set; }
        public bool Veresiye { get; set; }
        public float KrediLimit { get; set; }
        public string KartSeriNo { get; set; }

        public int KartTurID { get; set; }
        public string KartNo { get; set; }
         ///////////////// Kart Bilgileri///////////////////
        public Guid CariID { get; set; }
        public string Plaka { get; set; }
        public Guid BayiID { get; set; }
        /// <summary>
        /// Held as a byte, yet passed to KartKaydet with SqlDbType.Bit.
        /// </summary>
        public byte Aktif { get; set; }
        public string KartTipi { get; set; }

        public bool IndirimYuzdemi { get; set; }
        public bool ArttirimYuzdemi { get; set; }
        public string PuanTur  { get; set; }

        public float PuanKatsayi1{ get; set; }
        public float PuanGetiri1{ get; set; }

        public float PuanKatsayi2{ get; set; }
        public float PuanGetiri2{ get; set; }

        public float PuanKatsayi3{ get; set; }
        public float PuanGetiri3{ get; set; }
        /// <summary>
        /// Set only by AltDizin; root objects from KokDizin keep 0.
        /// </summary>
        public int KartTuruParentID { get; set; }
        public string UrunKodu { get; set; }

        /// <summary>
        /// Stays Guid.Empty when the DegistirmeYetkisi column is NULL.
        /// </summary>
        public Guid DegistirmeYetkisi { get; set; }

        /// <summary>
        /// Direct children of a root, filled only by KokDizin; InsertUpdateKart does not save this
        /// list.
        /// </summary>
        public List<KartTuru> PromosyonUygulanacakUrunler { get; set; }
        public string Filo { get; set; }
        /// <summary>
        /// Filo and KmHesaplama are sent only by KartKaydet.
        /// </summary>
        public string KmHesaplama { get; set; }

        public int InsertUpdateKart(KartTuru k)
        {

            SqlParameter[] SQLparam ={DBLocal.CreateParameter("@KartTurID", SqlDbType.Int, k.KartTurID),
		                                            DBLocal.CreateParameter("@KartAdi", SqlDbType.NVarChar, k.kartAdi),
		                                            DBLocal.CreateParameter("@Indirim", SqlDbType.Bit, k.Indirim),
		                                            DBLocal.CreateParameter("@IndirimOran", SqlDbType.Float, k.IndirimOran),
                                                       DBLocal.CreateParameter("@Puan", SqlDbType.Bit, k.Puan),
                                                        DBLocal.CreateParameter("@PuanOran", SqlDbType.Float, k.PuanOran),
                                                        DBLocal.CreateParameter("@Arttirim", SqlDbType.Bit, k.Arttirim),
                                                        DBLocal.CreateParameter("@ArttirimOran", SqlDbType.Float, k.ArttirimOran),
                                                        DBLocal.CreateParameter("@Veresiye", SqlDbType.Bit, k.Veresiye),
                  DBLocal.CreateParameter("@IndirimYuzdemi", SqlDbType.Bit, k.IndirimYuzdemi),
                  DBLocal.CreateParameter("@ArttirimYuzdemi", SqlDbType.Bit, k.ArttirimYuzdemi),
                            DBLocal.CreateParameter("@PuanTur", SqlDbType.NVarChar, k.PuanTur),
                             DBLocal.CreateParameter("@PuanKatsayi1", SqlDbType.Float, k.PuanKatsayi1),
                              DBLocal.CreateParameter("@PuanGetiri1", SqlDbType.Float, k.PuanGetiri1),
                               DBLocal.CreateParameter("@PuanKatsayi2", SqlDbType.Float, k.PuanKatsayi2),
                            DBLocal.CreateParameter("@PuanGetiri2", SqlDbType.Float, k.PuanGetiri2),
                             DBLocal.CreateParameter("@PuanKatsayi3", SqlDbType.Float, k.PuanKatsayi3),
                             DBLocal.CreateParameter("@PuanGetiri3", SqlDbType.Float, k.PuanGetiri3),
                             DBLocal.CreateParameter("@KrediLimit", SqlDbType.Float, k.KrediLimit),
                             DBLocal.CreateParameter("@KartTurParentID", SqlDbType.Int, k.KartTuruParentID),
                             DBLocal.CreateParameter("@UrunKodu", SqlDbType.NVarChar, k.UrunKodu),
                             DBLocal.CreateParameter("@DegistirmeYetkisi", SqlDbType.UniqueIdentifier, k.DegistirmeYetkisi)
                 
               };

            int result = DBLocal.ExecuteStoredPrecodure("Insert-UpdateKartTuru", SQLparam);
            return result;

        }


        /// <summary>
        /// Sends one procedure call per item in list order and returns only the last call's result,
        /// so results 1, 1 and 0 return 0, and an empty list returns 0 without touching the
        /// database.
        /// </summary>
        public int InsertUpdateKart(List<KartTuru> klist)
        {
            int result = 0;
            foreach (KartTuru k in klist)
            {

                SqlParameter[] SQLparam ={DBLocal.CreateParameter("@KartTurID", SqlDbType.Int, k.KartTurID),
		                                            DBLocal.CreateParameter("@KartAdi", SqlDbType.NVarChar, k.kartAdi),
		                                            DBLocal.CreateParameter("@Indirim", SqlDbType.Bit, k.Indirim),
		                                            DBLocal.CreateParameter("@IndirimOran", SqlDbType.Float, k.IndirimOran),
                                                       DBLocal.CreateParameter("@Puan", SqlDbType.Bit, k.Puan),
                                                        DBLocal.CreateParameter("@PuanOran", SqlDbType.Float, k.PuanOran),
                                                        DBLocal.CreateParameter("@Arttirim", SqlDbType.Bit, k.Arttirim),
                                                        DBLocal.CreateParameter("@ArttirimOran", SqlDbType.Float, k.ArttirimOran),
                                                        DBLocal.CreateParameter("@Veresiye", SqlDbType.Bit, k.Veresiye),
                  DBLocal.CreateParameter("@IndirimYuzdemi", SqlDbType.Bit, k.IndirimYuzdemi),
                  DBLocal.CreateParameter("@ArttirimYuzdemi", SqlDbType.Bit, k.ArttirimYuzdemi),
                            DBLocal.CreateParameter("@PuanTur", SqlDbType.NVarChar, k.PuanTur),
                             DBLocal.CreateParameter("@PuanKatsayi1", SqlDbType.Float, k.PuanKatsayi1),
                              DBLocal.CreateParameter("@PuanGetiri1", SqlDbType.Float, k.PuanGetiri1),
                               DBLocal.CreateParameter("@PuanKatsayi2", SqlDbType.Float, k.PuanKatsayi2),
                            DBLocal.CreateParameter("@PuanGetiri2", SqlDbType.Float, k.PuanGetiri2),
                             DBLocal.CreateParameter("@PuanKatsayi3", SqlDbType.Float, k.PuanKatsayi3),
                             DBLocal.CreateParameter("@PuanGetiri3", SqlDbType.Float, k.PuanGetiri3),
                             DBLocal.CreateParameter("@KrediLimit", SqlDbType.Float, k.KrediLimit),
                             DBLocal.CreateParameter("@KartTurParentID", SqlDbType.Int, k.KartTuruParentID),
                             DBLocal.CreateParameter("@UrunKodu", SqlDbType.NVarChar, k.UrunKodu),
                             DBLocal.CreateParameter("@DegistirmeYetkisi", SqlDbType.UniqueIdentifier, k.DegistirmeYetkisi)
                 
               };

                result = DBLocal.ExecuteStoredPrecodure("Insert-UpdateKartTuru", SQLparam);

            }
            return result;

        }

        /// <summary>
        /// Every column of every card type, roots and children alike.
        /// </summary>
        public DataTable KartTurleri()
        {
            return DBLocal.MyReader("Select * from KartTurleri");
        }

        /// <summary>
        /// Names and ids of root types only, those with no parent.
        /// </summary>
        public DataTable KartlariGetir()
        {
            return DBLocal.MyReader("select KartAdi,KartTurID from KartTurleri where KartTurParentID is null ");
        }

        /// <summary>
        /// Returns the KartTurID of every type row; picking the largest value is left to the
        /// caller.
        /// </summary>
        public DataTable EnBuyukSeri()
        {
            return DBLocal.MyReader("select KartTurID from KartTurleri");
        }

        /// <summary>
        /// Text that does not parse as an int returns an empty table with no database call.
        /// Otherwise, for "5" it deletes type 5 and every row whose parent is 5; rows whose parent
        /// is one of those children are not matched. The delete runs through MyReader, so its
        /// result comes back as a DataTable.
        /// </summary>
        public DataTable KartTuruSil(string kid)
        {
          int id;
          if (!int.TryParse(kid, out id))
              return new DataTable();
          return DBLocal.MyReader("delete from KartTurleri where KartTurID="+id+" or  KartTurParentID="+id);
        }

        /// <summary>
        /// Registers a card with serial, type, number, active flag, kind, Filo and KmHesaplama
        /// only; account, dealer and plate are not sent and are set later through
        /// Kart.updateKartCari or Kart.updateKart.
        /// </summary>
        public int KartKaydet(KartTuru k)
        {
           
                SqlParameter[] SQLparam ={DBLocal.CreateParameter("@KartSeriNo", SqlDbType.NVarChar, k.KartSeriNo),
		                                            DBLocal.CreateParameter("@KartTurID", SqlDbType.Int, k.KartTurID),
                                                    DBLocal.CreateParameter("@KartNo", SqlDbType.NVarChar, k.KartNo),
                                                    DBLocal.CreateParameter("@Aktif", SqlDbType.Bit, k.Aktif),
                                                    DBLocal.CreateParameter("@KartTipi", SqlDbType.NVarChar, k.KartTipi),
                                                    DBLocal.CreateParameter("@Filo", SqlDbType.NVarChar, k.Filo),
                                                    DBLocal.CreateParameter("@KmHesaplama", SqlDbType.NVarChar, k.KmHesaplama)


                 
               };

         int result = DBLocal.ExecuteStoredPrecodure("Insert-UpdateKart", SQLparam);
         return result;
            

        }

        /// <summary>
        /// Loads root types and gives each its children. With three roots this issues four queries:
        /// one here, plus one AltDizin query for each root through AltDizinBul.
        /// </summary>
        public List<KartTuru> KokDizin()
        {
            List<KartTuru> k = new List<KartTuru>();
            DataTable dt = DBLocal.MyReader("Select * from KartTurleri where KartTurParentID is null");
            foreach (DataRow dr in dt.Rows)
            {
                KartTuru ktur = new KartTuru();
                // The unboxing cast needs a non-null KartTurID; the direct bool casts below need
                // bit columns, and each float.Parse needs a non-null value, since an empty string
                // throws FormatException.
                ktur.KartTurID = (int)dr["KartTurID"];
                ktur.kartAdi = dr["KartAdi"].ToString();
                if (!string.IsNullOrEmpty(dr["Indirim"].ToString()))
                    ktur.Indirim = (bool)dr["Indirim"];
                ktur.IndirimOran = float.Parse(dr["IndirimOran"].ToString());
                if (!string.IsNullOrEmpty(dr["Puan"].ToString()))
                    ktur.Puan = (bool)dr["Puan"];
                ktur.PuanOran = float.Parse(dr["PuanOran"].ToString());
                if (!string.IsNullOrEmpty(dr["Arttirim"].ToString()))
                    ktur.Arttirim = (bool)dr["Arttirim"];
                ktur.ArttirimOran = float.Parse(dr["ArttirimOran"].ToString());
                if (!string.IsNullOrEmpty(dr["Veresiye"].ToString()))
                    ktur.Veresiye = (bool)dr["Veresiye"];
                if (!string.IsNullOrEmpty(dr["IndirimYuzdemi"].ToString()))
                    ktur.IndirimYuzdemi = (bool)dr["IndirimYuzdemi"];
                if (!string.IsNullOrEmpty(dr["ArttirimYuzdemi"].ToString()))
                    ktur.ArttirimYuzdemi = (bool)dr["ArttirimYuzdemi"];
                ktur.PuanTur = dr["PuanTur"].ToString();
                ktur.PuanKatsayi1 = float.Parse(dr["PuanKatsayi1"].ToString());
                ktur.PuanGetiri1 = float.Parse(dr["PuanGetiri1"].ToString());
                ktur.PuanKatsayi2 = float.Parse(dr["PuanKatsayi2"].ToString());
                ktur.PuanGetiri2 = float.Parse(dr["PuanGetiri2"].ToString());
                ktur.PuanKatsayi3 = float.Parse(dr["PuanKatsayi3"].ToString());
                ktur.PuanGetiri3 = float.Parse(dr["PuanGetiri3"].ToString());
                ktur.KrediLimit = float.Parse(dr["KrediLimit"].ToString());
                ktur.UrunKodu = dr["UrunKodu"].ToString();
                // Only a non-null value is unboxed to Guid; otherwise the property stays
                // Guid.Empty.
                if (dr["DegistirmeYetkisi"] != DBNull.Value)
                ktur.DegistirmeYetkisi = (Guid)dr["DegistirmeYetkisi"];

                // The id is read again from the row to select this root's children.
                ktur.PromosyonUygulanacakUrunler = AltDizinBul((int)dr["KartTurID"]);

                k.Add(ktur);
            }
            return k;
        }

        /// <summary>
        /// Loads every non-root type; because of the NOT NULL filter, the KartTurParentID cast
        /// further down has a value to unbox.
        /// </summary>
        public List<KartTuru> AltDizin()
        {
            List<KartTuru> k = new List<KartTuru>();
            DataTable dt = DBLocal.MyReader("Select * from KartTurleri where KartTurParentID is not null");
            foreach (DataRow dr in dt.Rows)
            {
                KartTuru ktur = new KartTuru();
                ktur.KartTurID = (int)dr["KartTurID"];
                ktur.kartAdi = dr["KartAdi"].ToString();
                if (!string.IsNullOrEmpty(dr["Indirim"].ToString()))
                    ktur.Indirim = (bool)dr["Indirim"];
                ktur.IndirimOran = float.Parse(dr["IndirimOran"].ToString());
                if (!string.IsNullOrEmpty(dr["Puan"].ToString()))
                    ktur.Puan = (bool)dr["Puan"];
                ktur.PuanOran = float.Parse(dr["PuanOran"].ToString());
                if (!string.IsNullOrEmpty(dr["Arttirim"].ToString()))
                    ktur.Arttirim = (bool)dr["Arttirim"];
                ktur.ArttirimOran = float.Parse(dr["ArttirimOran"].ToString());
                if (!string.IsNullOrEmpty(dr["Veresiye"].ToString()))
                    ktur.Veresiye = (bool)dr["Veresiye"];
                if (!string.IsNullOrEmpty(dr["IndirimYuzdemi"].ToString()))
                    ktur.IndirimYuzdemi = (bool)dr["IndirimYuzdemi"];
                if (!string.IsNullOrEmpty(dr["ArttirimYuzdemi"].ToString()))
                    ktur.ArttirimYuzdemi = (bool)dr["ArttirimYuzdemi"];
                ktur.PuanTur = dr["PuanTur"].ToString();
                ktur.PuanKatsayi1 = float.Parse(dr["PuanKatsayi1"].ToString());
                ktur.PuanGetiri1 = float.Parse(dr["PuanGetiri1"].ToString());
                ktur.PuanKatsayi2 = float.Parse(dr["PuanKatsayi2"].ToString());
                ktur.PuanGetiri2 = float.Parse(dr["PuanGetiri2"].ToString());
                ktur.PuanKatsayi3 = float.Parse(dr["PuanKatsayi3"].ToString());
                ktur.PuanGetiri3 = float.Parse(dr["PuanGetiri3"].ToString());
                ktur.KrediLimit = float.Parse(dr["KrediLimit"].ToString());
                // Safe to unbox because the query returns only rows with a parent.
                ktur.KartTuruParentID = (int)dr["KartTurParentID"];
                ktur.UrunKodu = dr["UrunKodu"].ToString();
                if (dr["DegistirmeYetkisi"] != DBNull.Value)
                ktur.DegistirmeYetkisi = (Guid)dr["DegistirmeYetkisi"];
                k.Add(ktur);
            }
            return k;
        }

        /// <summary>
        /// Filters AltDizin's full child list in memory to the types whose parent equals KartTurID,
        /// and returns an empty list when none match.
        /// </summary>
        public List<KartTuru> AltDizinBul(int KartTurID)
        {
            List<KartTuru> ktur = AltDizin();
            List<KartTuru> ktur2 = new List<KartTuru>();
            foreach(KartTuru k in ktur)
            {
                if (k.KartTuruParentID == KartTurID)
                {
                    ktur2.Add(k);
                }
            }
            return ktur2;
        }

        /// <summary>
        /// isnull turns a NULL parent into 0, so a result of 0 marks a root type; the argument is
        /// compared with KartTurID.
        /// </summary>
        public int ReturnKartTurParentID(int KartSeri)
        {
            int parentid = Convert.ToInt32(DBLocal.MyScalar("Select isnull(KartTurParentID,0) from KartTurleri where KartTurID=" + KartSeri));
            return parentid;
        }

        /// <summary>
        /// Text that is not a Guid returns an empty table; a parsed Guid is written into the query
        /// as a quoted literal. Unlike most reads here, this one goes through GetDataTable.
        /// </summary>
        public DataTable CarininKartlari(string Cariid)
        {
            Guid id;
            if (!Guid.TryParse(Cariid, out id))
                return new DataTable();
            return  DBLocal.GetDataTable("Select KartTurID,KartSeriNo,KartNo from Kartlar where CariID='" + id + "'");
        }

        /// <summary>
        /// The id must exist, because Rows[0] on an empty result throws IndexOutOfRangeException.
        /// </summary>
        public string CarininKartTurAdi(int kartturid)
        {
           return DBLocal.GetDataTable("Select KartAdi from KartTurleri where KartTurID="+kartturid).Rows[0][0].ToString();
        }

        /// <summary>
        /// Lists cards that have no account, including those cleared by Kart.deleteCarifromKart, as
        /// type id and card number.
        /// </summary>
        public DataTable KartData()
        {
            return DBLocal.MyReader("Select KartTurID,KartNo from Kartlar where CariID is null");
        }
    }
}
