/*
 * Reads and updates rows of the Kartlar table through a DataBaseConnection that each Kart instance
 * creates for itself. The list methods run a fixed SELECT and copy each DataRow into a new Kart by
 * column position, so the SELECT column order and the ItemArray indexes must always change
 * together. KartListesi and MusteriKartListesi join KartTurleri to carry the card type's discount,
 * surcharge, credit and point settings, while PerKartListesi joins Cariler for the account name
 * instead. The update and delete methods send parameterized statements keyed by KartNo or
 * KartSeriNo.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pump.Otomasyon.Data;
using System.Data.SqlClient;
using System.Data;
using Pump.Otomasyon.Servis;
namespace Pump.Otomasyon.Servis
{
    /// <summary>
    /// Serves both as the record filled by the list methods and as the object that runs the
    /// queries, so every Kart created inside a loop also builds its own DataBaseConnection through
    /// the constructor.
    /// </summary>
    public class Kart
    {
        /// <summary>
        /// Connection helper used by every query method below; assigned once in the constructor.
        /// </summary>
        DataBaseConnection DBLocal;
        public Kart()
        {
            DBLocal = new DataBaseConnection();
        }

        public string KartSeriNo { get; set; }
        public Guid CariID { get; set; }
        public string CariAdi { get; set; }
        public string KartNo { get; set; }
        /// <summary>
        /// Filled from the KartTurID column of Kartlar, not from a separate type table key.
        /// </summary>
        public int KartTipID { get; set; }
        public string Plaka { get; set; }
        public Guid BayiID { get; set; }
        public bool Aktif { get; set; }
        public bool Puan { get; set; }
        /// <summary>
        /// Holds the one-letter card kind; the queries here filter on 'P' in PerKartListesi and 'M'
        /// in MusteriKartListesi.
        /// </summary>
        public string KartTipi { get; set; }
        /// <summary>
        /// This and the following rate, flag and point fields come from the joined KartTurleri row
        /// and are set only by KartListesi and MusteriKartListesi; PerKartListesi leaves them at
        /// their defaults.
        /// </summary>
        public float IndirimOran { get; set; } 
        public float ArttirimOran { get; set; }
        public bool IndirimYuzdemi { get; set; }
        public string KartAdi { get; set; }
        public bool Indirim { get; set; }
        public bool Arttirim { get; set; }
        public bool Veresiye { get; set; }
        public bool ArttirimYuzdemi { get; set; }
        public string PuanTur { get; set; }

        /// <summary>
        /// Three coefficient and return pairs copied as stored; nothing in this class combines
        /// them.
        /// </summary>
        public float PuanKatsayi1 { get; set; }
        public float PuanGetiri1 { get; set; }

        public float PuanKatsayi2 { get; set; }
        public float PuanGetiri2 { get; set; }

        public float PuanKatsayi3 { get; set; }
        public float PuanGetiri3 { get; set; }
        public float KrediLimit { get; set; }


        /// <summary>
        /// Returns every Kartlar column for cards of one account; the Guid is written into the SQL
        /// as a quoted literal in its default hyphenated text form.
        /// </summary>
        public DataTable KartListFromID(Guid ID)
        {
           return DBLocal.MyReader("Select * from Kartlar where CariID='"+ID+"'");
        }

        /// <summary>
        /// Builds one Kart per card that has a matching card type row; the inner join drops cards
        /// whose KartTurID is NULL, such as those cleared by deleteCarifromKart.
        /// </summary>
        public List<Kart> KartListesi()
        {
            List<Kart> klist = new List<Kart>();
            // Column positions 0 to 24 in this SELECT are the indexes used below; inserting a
            // column shifts every later index.
            DataTable dt = DBLocal.MyReader("Select KartSeriNo,Kartlar.KartTurID,KartNo,CariID,Plaka,BayiID,Aktif,KartTipi,KartTurleri.KartAdi,KartTurleri.Indirim,KartTurleri.IndirimOran,KartTurleri.Puan,KartTurleri.Arttirim,KartTurleri.ArttirimOran,KartTurleri.Veresiye,KartTurleri.IndirimYuzdemi,KartTurleri.ArttirimYuzdemi,KartTurleri.PuanTur,KartTurleri.PuanKatsayi1,KartTurleri.PuanGetiri1,KartTurleri.PuanKatsayi2,KartTurleri.PuanGetiri2,KartTurleri.PuanKatsayi3,KartTurleri.PuanGetiri3,KartTurleri.KrediLimit from Kartlar inner join KartTurleri on Kartlar.KartTurID=KartTurleri.KartTurID ");

            foreach (DataRow dr in dt.Rows)
            {
                Kart k = new Kart();
                k.KartSeriNo =dr.ItemArray[0].ToString();
                // The unboxing cast needs a non-null int, which the inner join on KartTurID
                // guarantees here.
                k.KartTipID = (int)dr.ItemArray[1];
                k.KartNo = dr.ItemArray[2].ToString();
                // A NULL account or dealer leaves the Guid at Guid.Empty instead of throwing.
                if(dr.ItemArray[3]!=DBNull.Value)
                k.CariID = (Guid)dr.ItemArray[3];
                k.Plaka = dr.ItemArray[4].ToString();
                if(dr.ItemArray[5]!=DBNull.Value)
                k.BayiID = (Guid)dr.ItemArray[5];
                // DBNull.ToString() is an empty string, so a NULL Aktif keeps false; a non-null
                // value must be a bit column for the direct bool cast.
                if (!string.IsNullOrEmpty(dr.ItemArray[6].ToString()))
                    k.Aktif = (bool)dr.ItemArray[6];
                k.KartTipi = dr.ItemArray[7].ToString();
                k.KartAdi = dr.ItemArray[8].ToString();
                // Convert.ToBoolean accepts bool or numeric values, for example 1 gives true and 0
                // gives false.
                if (!string.IsNullOrEmpty(dr.ItemArray[9].ToString()))
                    k.Indirim = Convert.ToBoolean(dr.ItemArray[9]);
                // Round-trips through text in the current culture, so 12.5 formatted as "12,5"
                // under a Turkish culture parses back to 12.5; a NULL becomes an empty string,
                // which float.Parse rejects with a FormatException.
                k.IndirimOran = float.Parse(dr.ItemArray[10].ToString());
                if (!string.IsNullOrEmpty(dr.ItemArray[11].ToString()))
                    k.Puan = Convert.ToBoolean(dr.ItemArray[11]);
                if (!string.IsNullOrEmpty(dr.ItemArray[12].ToString()))
                    k.Arttirim = Convert.ToBoolean(dr.ItemArray[12]);
                k.ArttirimOran = float.Parse(dr.ItemArray[13].ToString());
                if (!string.IsNullOrEmpty(dr.ItemArray[14].ToString()))
                    k.Veresiye = Convert.ToBoolean(dr.ItemArray[14]);
                if (!string.IsNullOrEmpty(dr.ItemArray[15].ToString()))
                    k.IndirimYuzdemi = Convert.ToBoolean(dr.ItemArray[15]);
                if (!string.IsNullOrEmpty(dr.ItemArray[16].ToString()))
                    k.ArttirimYuzdemi = Convert.ToBoolean(dr.ItemArray[16]);
                k.PuanTur = dr.ItemArray[17].ToString();


                // Two statements share this line: the first coefficient and return, columns 18 and
                // 19.
                k.PuanKatsayi1 = float.Parse(dr.ItemArray[18].ToString());                 k.PuanGetiri1 = float.Parse(dr.ItemArray[19].ToString());
                k.PuanKatsayi2 = float.Parse(dr.ItemArray[20].ToString());
                k.PuanGetiri2 = float.Parse(dr.ItemArray[21].ToString());
                k.PuanKatsayi3 = float.Parse(dr.ItemArray[22].ToString());
                k.PuanGetiri3 = float.Parse(dr.ItemArray[23].ToString());
                // Column 24, the credit limit of the card type.
                k.KrediLimit = float.Parse(dr.ItemArray[24].ToString());
                klist.Add(k);
            }
            return klist;
        }

        /// <summary>
        /// Lists cards of kind 'P' that have a matching Cariler row, filling only card and account
        /// fields plus CariAdi; the type settings stay at their defaults.
        /// </summary>
        public List<Kart> PerKartListesi()
        {
            List<Kart> klist = new List<Kart>();
            DataTable dt = DBLocal.MyReader("Select KartSeriNo,KartTurID,KartNo,Kartlar.CariID,Plaka,BayiID,Aktif,Cariler.CariAdi,KartTipi from Kartlar inner join Cariler on Cariler.CariID=Kartlar.CariID where KartTipi='P'");
            foreach (DataRow dr in dt.Rows)
            {
                Kart k = new Kart();
                k.KartSeriNo = dr.ItemArray[0].ToString();
                // Unlike KartListesi, no join here guarantees a non-null KartTurID, so the
                // unboxing cast needs the column to be filled.
                k.KartTipID = (int)dr.ItemArray[1];
                k.KartNo = dr.ItemArray[2].ToString();
                if(dr.ItemArray[3]!=DBNull.Value)
                k.CariID = (Guid)dr.ItemArray[3];
                // CariAdi sits at index 7 and KartTipi at 8 in this query's column order, which
                // differs from the other list methods.
                k.CariAdi = dr.ItemArray[7].ToString();
                k.Plaka = dr.ItemArray[4].ToString();
                if(dr.ItemArray[5]!=DBNull.Value)
                k.BayiID = (Guid)dr.ItemArray[5];
                if (!string.IsNullOrEmpty(dr.ItemArray[6].ToString()))
                    k.Aktif = (bool)dr.ItemArray[6];
                k.KartTipi = dr.ItemArray[8].ToString();
                klist.Add(k);
            }
            return klist;
        }

        /// <summary>
        /// Same mapping as KartListesi restricted to kind 'M'; the two column lists and index
        /// blocks are separate copies, so a change to one must be repeated in the other.
        /// </summary>
        public List<Kart> MusteriKartListesi()
        {
            List<Kart> klist = new List<Kart>();
            DataTable dt = DBLocal.MyReader("Select KartSeriNo,Kartlar.KartTurID,KartNo,CariID,Plaka,BayiID,Aktif,KartTipi,KartTurleri.KartAdi,KartTurleri.Indirim,KartTurleri.IndirimOran,KartTurleri.Puan,KartTurleri.Arttirim,KartTurleri.ArttirimOran,KartTurleri.Veresiye,KartTurleri.IndirimYuzdemi,KartTurleri.ArttirimYuzdemi,KartTurleri.PuanTur,KartTurleri.PuanKatsayi1,KartTurleri.PuanGetiri1,KartTurleri.PuanKatsayi2,KartTurleri.PuanGetiri2,KartTurleri.PuanKatsayi3,KartTurleri.PuanGetiri3,KartTurleri.KrediLimit from Kartlar inner join KartTurleri on Kartlar.KartTurID=KartTurleri.KartTurID where Kartlar.KartTipi='M'");

            foreach (DataRow dr in dt.Rows)
            {
                Kart k = new Kart();
                k.KartSeriNo = dr.ItemArray[0].ToString();
                k.KartTipID = (int)dr.ItemArray[1];
                k.KartNo = dr.ItemArray[2].ToString();
                if (dr.ItemArray[3] != DBNull.Value)
                    k.CariID = (Guid)dr.ItemArray[3];
                k.Plaka = dr.ItemArray[4].ToString();
                if (dr.ItemArray[5] != DBNull.Value)
                    k.BayiID = (Guid)dr.ItemArray[5];
                if (!string.IsNullOrEmpty(dr.ItemArray[6].ToString()))
                    k.Aktif = (bool)dr.ItemArray[6];
                k.KartTipi = dr.ItemArray[7].ToString();
                k.KartAdi = dr.ItemArray[8].ToString();
                if (!string.IsNullOrEmpty(dr.ItemArray[9].ToString()))
                    k.Indirim = Convert.ToBoolean(dr.ItemArray[9]);
                k.IndirimOran = float.Parse(dr.ItemArray[10].ToString());
                if (!string.IsNullOrEmpty(dr.ItemArray[11].ToString()))
                    k.Puan = Convert.ToBoolean(dr.ItemArray[11]);
                if (!string.IsNullOrEmpty(dr.ItemArray[12].ToString()))
                    k.Arttirim = Convert.ToBoolean(dr.ItemArray[12]);
                k.ArttirimOran = float.Parse(dr.ItemArray[13].ToString());
                if (!string.IsNullOrEmpty(dr.ItemArray[14].ToString()))
                    k.Veresiye = Convert.ToBoolean(dr.ItemArray[14]);
                if (!string.IsNullOrEmpty(dr.ItemArray[15].ToString()))
                    k.IndirimYuzdemi = Convert.ToBoolean(dr.ItemArray[15]);
                if (!string.IsNullOrEmpty(dr.ItemArray[16].ToString()))
                    k.ArttirimYuzdemi = Convert.ToBoolean(dr.ItemArray[16]);
                k.PuanTur = dr.ItemArray[17].ToString();


                k.PuanKatsayi1 = float.Parse(dr.ItemArray[18].ToString()); k.PuanGetiri1 = float.Parse(dr.ItemArray[19].ToString());
                k.PuanKatsayi2 = float.Parse(dr.ItemArray[20].ToString());
                k.PuanGetiri2 = float.Parse(dr.ItemArray[21].ToString());
                k.PuanKatsayi3 = float.Parse(dr.ItemArray[22].ToString());
                k.PuanGetiri3 = float.Parse(dr.ItemArray[23].ToString());
                k.KrediLimit = float.Parse(dr.ItemArray[24].ToString());
                klist.Add(k);
            }
          return klist;
        }

        /// <summary>
        /// The left outer joins keep every card, so KartAdi and CariAdi come back as DBNull for
        /// cards without a type or account; KmHesaplama is included only in this query.
        /// </summary>
        public DataTable KartData()
        {
            return DBLocal.MyReader("Select KartSeriNo,Kartlar.KartTurID,KartTurleri.KartAdi,KartNo,Kartlar.CariID,Plaka,BayiID,Aktif,Cariler.CariAdi,KartTipi,Kartlar.KmHesaplama from Kartlar left outer join KartTurleri on KartTurleri.KartTurID=Kartlar.KartTurID left outer join Cariler on Cariler.CariID=Kartlar.CariID");
        }

        /// <summary>
        /// Assigns account, dealer, plate, kind and card type to every row with the given KartNo
        /// and returns the value SQLCalistir reports. new Guid throws before any SQL runs if CariID
        /// or BayiID is not valid Guid text.
        /// </summary>
        public int updateKartCari(string KartNo,string CariID,string BayiID,string Plaka,string KartTipi,int Kartturid)
        {
           
            SqlParameter[] SQLparam ={DBLocal.CreateParameter("@KartNo", SqlDbType.NVarChar, KartNo),
		                                            DBLocal.CreateParameter("@CariID", SqlDbType.UniqueIdentifier, new Guid( CariID)),
		                                            DBLocal.CreateParameter("@BayiID", SqlDbType.UniqueIdentifier, new Guid(BayiID)),
		                                            DBLocal.CreateParameter("@Plaka", SqlDbType.NVarChar, Plaka == "" ? "" : Plaka),
                                                       DBLocal.CreateParameter("@KartTipi", SqlDbType.NVarChar, KartTipi),
                                                        DBLocal.CreateParameter("@KartTurID", SqlDbType.Int, Kartturid)};
          int count=DBLocal.SQLCalistir("Update Kartlar set CariID=@CariID,BayiID=@BayiID,Plaka=@Plaka,KartTipi=@KartTipi,KartTurID=@KartTurID where KartNo=@KartNo", SQLparam);
          return count;

        }

        /// <summary>
        /// Same assignment keyed by KartSeriNo, also writing KmHesaplama; as above, both Guid
        /// strings must parse before the statement is sent.
        /// </summary>
        public int updateKart(string KartSeriNo, string CariID, string BayiID, string Plaka, string KartTipi, int Kartturid, string KmHesaplama)
        {

            SqlParameter[] SQLparam ={DBLocal.CreateParameter("@KartSeriNo", SqlDbType.NVarChar, KartSeriNo),
		                                            DBLocal.CreateParameter("@CariID", SqlDbType.UniqueIdentifier, new Guid( CariID)),
		                                            DBLocal.CreateParameter("@BayiID", SqlDbType.UniqueIdentifier, new Guid(BayiID)),
		                                            DBLocal.CreateParameter("@Plaka", SqlDbType.NVarChar, Plaka == "" ?string.Empty: Plaka),
                                                       DBLocal.CreateParameter("@KartTipi", SqlDbType.NVarChar, KartTipi),
                                                        DBLocal.CreateParameter("@KartTurID", SqlDbType.Int, Kartturid),
                                                        DBLocal.CreateParameter("@KmHesaplama", SqlDbType.VarChar, KmHesaplama)};
            int count = DBLocal.SQLCalistir("Update Kartlar set CariID=@CariID,BayiID=@BayiID,Plaka=@Plaka,KartTipi=@KartTipi,KartTurID=@KartTurID, KmHesaplama=@KmHesaplama where KartSeriNo=@KartSeriNo", SQLparam);
            return count;

        }

        /// <summary>
        /// Unlinks a card instead of deleting it: the row stays, but its account, dealer, plate,
        /// kind and type become NULL. Afterwards the card drops out of all three list methods and
        /// shows up in KartTuru.KartData, which lists cards with no account.
        /// </summary>
        public void deleteCarifromKart(string KartNo)
        {
            SqlParameter[] SQLparam ={DBLocal.CreateParameter("@KartNo", SqlDbType.NVarChar, KartNo)};
            int count = DBLocal.SQLCalistir("Update Kartlar set CariID=NULL,BayiID=NULL,Plaka=NULL,KartTipi=NULL,KartTurID=NULL where KartNo=@KartNo", SQLparam);
        }

        /// <summary>
        /// Removes every row with this serial; a null serial is sent as an empty string so the
        /// parameter always carries a value.
        /// </summary>
        public void deleteKart(string KartSeriNo)
        {
            SqlParameter[] SQLparam ={DBLocal.CreateParameter("@KartSeriNo", SqlDbType.NVarChar, KartSeriNo ?? string.Empty)};
            DBLocal.SQLCalistir("Delete from Kartlar where KartSeriNo=@KartSeriNo", SQLparam);
        }
    }
}
