/*
 * Manages technical service records: service calls in ServisHareketleri, service entries in
 * Servisler, and lookup lists for Dagitici, service types and statuses. Adding calls and listing
 * them by filter go through stored procedures with typed parameters. The other queries and deletes
 * are SQL text built by concatenation, with each string argument quoted through SqlMetin. The
 * methods share the DBLocal object created in the constructor; ServisEkle uses it only for the
 * connection string and opens its own SqlConnection.
 */
using System;
using System.Linq;
using System.Data;
using Pump.Otomasyon.Data;
using System.Data.SqlClient;

namespace Pump.Otomasyon.Servis
{
    public class TeknikServis
    {
        DataBaseConnection DBLocal;

        public TeknikServis()
        {
            DBLocal = new DataBaseConnection();
        }

        private static string SqlMetin(string deger)
        {
            // Doubles apostrophes so a value stays inside its quoted SQL literal; null stays null.
            return deger == null ? null : deger.Replace("'", "''");
        }

        public DataTable dagiticigetir()
        {
            return DBLocal.MyReader("select * from Dagitici");
        }

        public void ServisCagrisiEkle(string HareketID, DateTime ServisBildirimTarihi, DateTime ArizaBaslangicTarihi, string CariID, string ServisiBildiren, int ServisTurID, string TuketiciSikayeti, int ServisDurumID, string SubeID, string ServislerID, string UrunSeriNo)
        {
            // The Guid conversions run inside the try, so malformed ID text is logged the same way
            // as a database error.
            try
            {
                SqlParameter[] para = { 
                                       DBLocal.CreateParameter("@HareketID", SqlDbType.UniqueIdentifier, new Guid(HareketID)),
                                       DBLocal.CreateParameter("@ServisBildirimTarihi", SqlDbType.DateTime, ServisBildirimTarihi),
                                       DBLocal.CreateParameter("@ArizaBaslangicTarihi", SqlDbType.DateTime, ArizaBaslangicTarihi),
                                       DBLocal.CreateParameter("@CariID", SqlDbType.UniqueIdentifier, new Guid(CariID)),
                                       DBLocal.CreateParameter("@ServisiBildiren", SqlDbType.NVarChar, ServisiBildiren),
                                       DBLocal.CreateParameter("@ServisTurID", SqlDbType.Int, ServisTurID),
                                       DBLocal.CreateParameter("@TuketiciSikayeti", SqlDbType.NVarChar, TuketiciSikayeti),
                                       DBLocal.CreateParameter("@ServisDurumID", SqlDbType.TinyInt, ServisDurumID),
                                       DBLocal.CreateParameter("@SubeID", SqlDbType.UniqueIdentifier, new Guid(SubeID)),
                                       DBLocal.CreateParameter("@ServislerID", SqlDbType.UniqueIdentifier, new Guid(ServislerID)),
                                       DBLocal.CreateParameter("@UrunSeriNo", SqlDbType.NVarChar, UrunSeriNo)
                                   };

                DBLocal.ExecuteStoredPrecodure("[Insert-UpdateServisHareket1]", para);

            }
            catch (Exception ex)
            {
                // Builds a log entry from the time and the exception message and appends it to
                // ErrorLog.txt, relative to the process's current directory. It then rethrows with
                // throw;, so the caller still receives the original exception and stack trace.
                string hataMesaji = "\r\nHata- " + DateTime.Now;
                hataMesaji += "Sql Kodu  :\n";
                hataMesaji += "Hata Mesajı  :\n" + ex.Message + "\n";

                System.IO.File.AppendAllText("ErrorLog.txt", hataMesaji);
                throw;
            }
        }

        public DataTable ServisListe(string BayiID, DateTime BaslangicTarihi, DateTime BitisTarihi, int ServisDurumID, int ServisTurID)
        {
            // Convert.ToByte throws OverflowException for a ServisDurumID outside 0–255, e.g. 300.
            // That failure and any other, including malformed BayiID text, is swallowed and
            // returned as null without logging, so callers must check for null.
            try
            {
                SqlParameter[] para = { 
                                       DBLocal.CreateParameter("@BayiID", SqlDbType.UniqueIdentifier, new Guid(BayiID)),
                                       DBLocal.CreateParameter("@BaslangicTarihi", SqlDbType.DateTime, BaslangicTarihi),
                                       DBLocal.CreateParameter("@BitisTarihi", SqlDbType.DateTime, BitisTarihi),
                                       DBLocal.CreateParameter("@ServisDurumID", SqlDbType.TinyInt, Convert.ToByte(ServisDurumID)),
                                       DBLocal.CreateParameter("@ServisTurID", SqlDbType.Int, ServisTurID),
                                   };
                return DBLocal.GetDataTableByStoredProcedure("[SelectServisHareketleri]", para);
            }
            catch (Exception)
            {
                return null;
            }
        }

        public DataTable gridServisLİstesiCek()
        {
            // The inner joins drop calls whose status, customer or type row is missing; the newest
            // notifications come first.
            return DBLocal.MyReader("Select HareketID,ServisBildirimTarihi,ArizaBaslangicTarihi,ArizaBitisTarihi,ServisTurAdi,ServisHareketleri.CariID,CariAdi,ServisiBildiren,ServisHareketleri.ServisTurID,UrunSeriNo,HddDetayi,TuketiciSikayeti,YapilanIslem,Aksesuarlari,ServisNotu,ServislerID,TesAlanPersonelID,SorPeronelID,KonPersonelID,ServisiOnaylayan,ServisUcreti,ServisKdvOrani,DegisenParcaKontrol,ServisHareketleri.ServisDurumID,ServisHareketleri.SubeID from ServisHareketleri inner join ServisDurumu on ServisHareketleri.ServisDurumID=ServisDurumu.ServisDurumID inner join Cariler on ServisHareketleri.CariID= Cariler.CariID inner join ServisTurleri on ServisTurleri.ServisTurID= ServisHareketleri.ServisTurID order by ServisBildirimTarihi desc");
        }
        public void ServisEkle(string ServisAdi, string Konu, string YetkiliKodu)
        {
            string sqlKomut = "";
            sqlKomut += "insert into Servisler (ServisAdi,YetkiliKodu,Konu,BayiID,Tarih)";
            sqlKomut += "values('" + SqlMetin(ServisAdi) + "','" + SqlMetin(YetkiliKodu) + "','" + SqlMetin(Konu) + "',";
            // BayiID comes from a subquery over BayiBilgisi, which SQL Server rejects if that
            // table holds more than one row. The date is today's short date text read with style
            // 103, so the culture must print the day first.
            sqlKomut += "(select BayiID from BayiBilgisi),convert(date,'" + DateTime.Today.ToShortDateString() + "',103))";
            SqlConnection baglan = new SqlConnection(DBLocal.SqlConnStringOlustur());
            SqlCommand cmd = new SqlCommand(sqlKomut, baglan);
            try
            {
                baglan.Open();
                cmd.ExecuteNonQuery();
            }
            finally
            {
                // Runs whether or not the insert throws, so the connection is closed and the
                // command disposed on every path.
                baglan.Close();
                cmd.Dispose();
            }
        }
        public string bayiID()
        {
            DataTable dt = DBLocal.MyReader("select BayiID from BayiBilgisi");
            // Reads the first BayiBilgisi row; an empty table makes Rows[0] throw
            // IndexOutOfRangeException.
            string id = dt.Rows[0]["BayiID"].ToString();
            return id;
        }

        public DataTable gridServisListesiCek2()
        {
            return DBLocal.MyReader("select ServisTurID,ServisTurAdi from ServisTurleri");
        }
        public DataTable DurumListesiCek()
        {
            return DBLocal.MyReader("select ServisDurumID, ServisDurumAdi from ServisDurumu");
        }
        public void servissil(string ServisKodu)
        {
            // The delete runs through MyReader and its result is discarded; rows are matched on
            // ServisKodu.
            DBLocal.MyReader("delete from ServisHareketleri where ServisKodu='" + SqlMetin(ServisKodu) + "' ");
        }
        public DataTable ServisHareketiCek(string ServisKodu)
        {
            // The argument is compared with ServisHareketleri.ServisTurID, so this returns the
            // calls of one service type, newest first.
            return DBLocal.MyReader("Select HareketID,ServisBildirimTarihi,ArizaBaslangicTarihi,ArizaBitisTarihi,ServisTurAdi,ServisHareketleri.CariID,CariAdi,ServisiBildiren,ServisHareketleri.ServisTurID,UrunSeriNo,HddDetayi,TuketiciSikayeti,YapilanIslem,Aksesuarlari,ServisNotu,ServislerID,TesAlanPersonelID,SorPeronelID,KonPersonelID,ServisiOnaylayan,ServisUcreti,ServisKdvOrani,DegisenParcaKontrol,ServisHareketleri.ServisDurumID,ServisHareketleri.SubeID from ServisHareketleri inner join ServisDurumu on ServisHareketleri.ServisDurumID=ServisDurumu.ServisDurumID inner join Cariler on ServisHareketleri.CariID= Cariler.CariID inner join ServisTurleri on ServisTurleri.ServisTurID= ServisHareketleri.ServisTurID where ServisHareketleri.ServisTurID='" + SqlMetin(ServisKodu) + "' order by ServisBildirimTarihi desc");
        }
        public void ServisCagrisiSil(string HareketID)
        {
            // Deletes calls whose HareketID equals the given text, again through MyReader with the
            // result discarded.
            DBLocal.MyReader("delete from ServisHareketleri Where HareketID='" + SqlMetin(HareketID) + "'");
        }

    }
}
