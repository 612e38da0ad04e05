/*
 * Reads and writes tank fuel movements and turns them into a report list in which consecutive
 * readings carry the pump sales between them. The class is both the row model and the service. The
 * two StokHareket overloads load movements ordered by Tarih for one tank or one fuel code, and
 * TankHareketListe and StokHareketListe walk those lists for every tank or every active fuel.
 * During the walk, SatisHareket sums sales between two readings and DolumBitisBul finds the row
 * that closes a fill. TankHareketKaydet is the only write path, through a stored procedure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pump.Otomasyon.Data;
using System.Data.SqlClient;
using System.Data;
using System.Threading;

namespace Pump.Otomasyon.Servis
{
    public class TankHareketleri
    {
        DataBaseConnection DBLocal;

        public Thread DevirAl { get; set; }
        public TankHareketleri(List<PetrolTank> tankList)
        {
            DBLocal = new DataBaseConnection();
            TankListe = tankList;
        }
        public TankHareketleri()
        {
            DBLocal = new DataBaseConnection();
        }

        #region Propeties

        public Guid BayiID { get; set; }
        public Guid HareketID { get; set; }
        public Guid TankID { get; set; }
        public string TankKodu { get; set; }
        public string TankAdi { get; set; }
        public int YakitKodu { get; set; }
        public decimal YakitMiktar { get; set; }
        public decimal YakitBirimFiyat { get; set; }
        public DateTime Tarih { get; set; }
        public string Saat { get; set; }
        public Guid VardiyaHID { get; set; }
        public int Kontrol { get; set; }
        public Guid BelgeID { get; set; }
        public int HareketTipi { get; set; }
        /// <summary>
        /// OkunanDeger, TankGiris and PompaSatis do not come from a column. The StokHareket
        /// overloads copy YakitMiktar into the first two according to HareketTipi, and the list
        /// walks set PompaSatis.
        /// </summary>
        public decimal OkunanDeger { get; set; }
        public decimal TankGiris { get; set; }
        public string YakitAdi { get; set; }
        public string HareketAdi { get; set; }
        public decimal PompaSatis { get; set; }

        public List<PetrolTank> TankListe { get; set; }
        #endregion

        private static string SqlMetin(string deger)
        {
            return deger == null ? null : deger.Replace("'", "''");
        }

        /// <summary>
        /// Amounts of zero or below are dropped without a call or an error. tankid must be GUID
        /// text, otherwise the Guid constructor throws before anything is sent.
        /// </summary>
        public void TankHareketKaydet(string tankid, int ykodu, decimal ymiktar, byte harekettipi)
        {
            if (ymiktar > 0)//miktar sıfır değilse
            {
                SqlParameter[] para = { DBLocal.CreateParameter("@TankID", SqlDbType.UniqueIdentifier, new Guid(tankid))
                                    ,DBLocal.CreateParameter("@YakitKodu", SqlDbType.Int, ykodu)
                                    ,DBLocal.CreateParameter("@YakitMiktari", SqlDbType.Decimal, ymiktar)
                                    ,DBLocal.CreateParameter("@HareketTipID", SqlDbType.TinyInt, harekettipi)
                                    };
                DBLocal.ExecuteStoredPrecodure("TankHareketiKaydet", para);
            }
        }

        public List<TankHareketleri> StokHareket(string TankID, DateTime TarihBaslangic, DateTime TarihBitis)
        {
            // Dates are inserted as their default ToString text and read by SQL Server with style
            // 103 (dd/mm/yyyy), so the current culture must print the day first. BETWEEN includes
            // both ends. The left join keeps rows whose HareketTipi has no name and labels them
            // 'Okunan Miktar'.
            DataTable dt = DBLocal.GetDataTable("Select TankHareketleri.BayiID,TankKodu+' - '+TankAdi As TankAdi,TankHareketleri.TankID,Tarih,CONVERT(nvarchar(50),Tarih,8) AS Saat,TankHareketleri.YakitKodu,YakitAdi,TankHareketleri.HareketTipi,YakitMiktari,ISNULL(AkaryakitHareketTipleri.HareketAdi,'Okunan Miktar') as HareketAdi from TankHareketleri inner join Tank on Tank.TankID=TankHareketleri.TankID inner join Yakit on  Yakit.YakitKodu=TankHareketleri.YakitKodu left outer join AkaryakitHareketTipleri on AkaryakitHareketTipleri.HareketTipID=TankHareketleri.HareketTipi where TankHareketleri.TankID='"
                                                    + SqlMetin(TankID) + "' and Tarih between CONVERT(datetime,'" + TarihBaslangic + "',103) and CONVERT(datetime,'" + TarihBitis + "',103)  order by Tarih");
            List<TankHareketleri> stokHareket = new List<TankHareketleri>();
            foreach (DataRow dr in dt.Rows)
            {
                TankHareketleri hareket = new TankHareketleri();
                // Null columns are replaced instead of throwing: Guid.Empty, empty text, zero, and
                // the current time for a null Tarih or Saat.
                hareket.BayiID = dr["BayiID"] == DBNull.Value ? Guid.Empty : new Guid(dr["BayiID"].ToString());
                hareket.TankID = dr["TankID"] == DBNull.Value ? Guid.Empty : new Guid(dr["TankID"].ToString());
                hareket.TankAdi = dr["TankAdi"] == DBNull.Value ? "" : (string)dr["TankAdi"];
                hareket.Tarih = dr["Tarih"] == DBNull.Value ? DateTime.Now : (DateTime)dr["Tarih"];
                hareket.Saat = dr["Saat"] == DBNull.Value ? DateTime.Now.ToLongDateString() : (string)dr["Saat"];
                hareket.YakitKodu = dr["YakitKodu"] == DBNull.Value ? 0 : (int)dr["YakitKodu"];
                hareket.HareketTipi = dr["HareketTipi"] == DBNull.Value ? 0 : Convert.ToInt32(dr["HareketTipi"].ToString());
                hareket.YakitMiktar = dr["YakitMiktari"] == DBNull.Value ? 0 : (decimal)dr["YakitMiktari"];
                hareket.YakitAdi = dr["YakitAdi"] == DBNull.Value ? "" : (string)dr["YakitAdi"];
                hareket.HareketAdi = dr["HareketAdi"] == DBNull.Value ? "" : (string)dr["HareketAdi"];

                // Type 5 is copied to TankGiris; types 0, 100 and 101 are copied to OkunanDeger;
                // any other type leaves both at zero.
                if (hareket.HareketTipi == 5)//tank giriş
                    hareket.TankGiris = hareket.YakitMiktar;
                else if (hareket.HareketTipi == 0 || hareket.HareketTipi == 100 || hareket.HareketTipi == 101)
                    hareket.OkunanDeger = hareket.YakitMiktar;

                stokHareket.Add(hareket);
            }

            return stokHareket;
        }
        public List<TankHareketleri> StokHareket(int YakitKodu, DateTime TarihBaslangic, DateTime TarihBitis)
        {
            // Rows are grouped by time, type and dealer, and YakitMiktari is summed, so tanks of
            // the same fuel recorded at the same Tarih merge: amounts of 300 and 200 give one row
            // of 500. TankID and TankAdi are not selected and stay empty.
            DataTable dt = DBLocal.GetDataTable("Select TankHareketleri.BayiID,BayiLisansNo,BayiAdi,Tarih,CONVERT(nvarchar(50),Tarih,8) AS Saat,TankHareketleri.YakitKodu,YakitAdi,TankHareketleri.HareketTipi,ISNULL(SUM(YakitMiktari),0) as YakitMiktari,ISNULL(AkaryakitHareketTipleri.HareketAdi,'Okunan Miktar') as HareketAdi from TankHareketleri inner join BayiBilgisi on BayiBilgisi.BayiID=TankHareketleri.BayiID inner join Yakit on Yakit.YakitKodu=TankHareketleri.YakitKodu left outer join AkaryakitHareketTipleri on AkaryakitHareketTipleri.HareketTipID=TankHareketleri.HareketTipi where TankHareketleri.YakitKodu="
                                                + YakitKodu + " and Tarih between CONVERT(datetime,'" + TarihBaslangic + "',103) and CONVERT(datetime,'" + TarihBitis + "',103) group by Tarih,HareketAdi,TankHareketleri.BayiID,BayiLisansNo,BayiAdi,TankHareketleri.YakitKodu,YakitAdi,TankHareketleri.HareketTipi Order by Tarih");
            List<TankHareketleri> stokHareket = new List<TankHareketleri>();
            foreach (DataRow dr in dt.Rows)
            {
                TankHareketleri hareket = new TankHareketleri();
                hareket.BayiID = dr["BayiID"] == DBNull.Value ? Guid.Empty : new Guid(dr["BayiID"].ToString());
                hareket.Saat = dr["Saat"] == DBNull.Value ? DateTime.Now.ToLongDateString() : (string)dr["Saat"];
                hareket.Tarih = dr["Tarih"] == DBNull.Value ? DateTime.Now : (DateTime)dr["Tarih"];
                hareket.YakitKodu = dr["YakitKodu"] == DBNull.Value ? 0 : (int)dr["YakitKodu"];
                hareket.HareketTipi = dr["HareketTipi"] == DBNull.Value ? 0 : Convert.ToInt32(dr["HareketTipi"].ToString());
                hareket.YakitMiktar = dr["YakitMiktari"] == DBNull.Value ? 0 : (decimal)dr["YakitMiktari"];
                hareket.YakitAdi = dr["YakitAdi"] == DBNull.Value ? "" : (string)dr["YakitAdi"];
                hareket.HareketAdi = dr["HareketAdi"] == DBNull.Value ? "" : (string)dr["HareketAdi"];

                // Unlike the per-tank overload, only type 0 fills OkunanDeger here; rows of types
                // 100 and 101 keep it at zero.
                if (hareket.HareketTipi == 5)//tank giriş
                    hareket.TankGiris = hareket.YakitMiktar;
                else if (hareket.HareketTipi == 0)
                    hareket.OkunanDeger = hareket.YakitMiktar;

                stokHareket.Add(hareket);
            }

            return stokHareket;
        }
        public List<TankHareketleri> StokHareketListe(DateTime TarihBaslangic, DateTime TarihBitis)
        {

            //Database bakılacak Kapalı Olanlar okunmayacak.
            DataTable dtYakit = DBLocal.GetDataTable("Select YakitKodu from Yakit where YakitDurum=1");

            //Geçici olarak tüm yakıt kodlarındaki hareketlerin listesi
            List<TankHareketleri> StokHareketGecici = new List<TankHareketleri>();

            // Each active fuel's list is walked separately and its kept rows are appended in
            // order, so the result is grouped by fuel code.
            foreach (DataRow dr in dtYakit.Rows)
            {
                List<TankHareketleri> StokHareketList = StokHareket(int.Parse(dr["YakitKodu"].ToString()), TarihBaslangic, TarihBitis);
                // The loop stops one short of the end because branches read i + 1. The last row
                // enters the result only through the check at the bottom, and a list with zero or
                // one rows adds nothing.
                for (int i = 0; i < StokHareketList.Count - 1; i++)
                {
                    // Rows with a zero or negative amount are skipped whole, including the
                    // end-of-list check, so a non-positive second-to-last row also keeps the last
                    // row out.
                    if (StokHareketList[i].YakitMiktar > 0)
                    {
                        // Two readings in a row put the sales between them onto the later reading.
                        // Example: readings at 08:00 and 12:00 with nothing between them. The
                        // later row gets SatisHareket(fuel, 08:00, 12:00) as PompaSatis and the
                        // earlier row is added now. If this was the last pair, the later row is
                        // added by the bottom check.
                        if (StokHareketList[i].HareketTipi == 0 && StokHareketList[i + 1].HareketTipi == 0)//Okunan bittiği sıradaki miktar alınacak
                        {
                            StokHareketList[i + 1].PompaSatis = SatisHareket(int.Parse(dr["YakitKodu"].ToString()), StokHareketList[i].Tarih, StokHareketList[i + 1].Tarih);
                            StokHareketGecici.Add(StokHareketList[i]);
                        }
                        else if (StokHareketList[i].HareketTipi == 0)//Okunan bitince
                        {
                            // A reading followed by a non-reading is added with PompaSatis left at
                            // zero.
                            StokHareketGecici.Add(StokHareketList[i]);
                        }
                        else if (StokHareketList[i].HareketTipi == 5)//Dolum
                        {
                            //dolum hareketi bitiş miktarını bulur
                            TankHareketleri tHareket = DolumBitisBul(StokHareketList, StokHareketList[i].Tarih);
                            // The fill's closing amount comes from the first type-101 row at or
                            // after its Tarih, or 0 if there is none.
                            StokHareketList[i].OkunanDeger = (tHareket == null ? 0 : tHareket.YakitMiktar);
                            StokHareketGecici.Add(StokHareketList[i]);
                            // i jumps to the closing row and the for step then moves past it, so
                            // the closing row and any rows in between are not added here.
                            if (tHareket != null)
                                i = StokHareketList.IndexOf(tHareket);
                        }
                        else if (StokHareketList[i].HareketTipi == 100)
                        {
                            // Type 100 rows are kept unchanged. Type 101 rows reached by the loop
                            // itself match no branch and are not added.
                            StokHareketGecici.Add(StokHareketList[i]);
                        }

                        // This check uses i after any jump. If a closing row sits second to last,
                        // the last row is still added, but if the closing row is the last row,
                        // nothing more is added.
                        if (i == StokHareketList.Count - 2)
                            StokHareketGecici.Add(StokHareketList[i + 1]);
                    }
                }
            }
            return StokHareketGecici;
        }

        public List<TankHareketleri> TankHareketListe(DateTime TarihBaslangic, DateTime TarihBitis)
        {
            // Every tank in Tank is processed. The walk below repeats the one in StokHareketListe,
            // using the per-tank overloads of StokHareket and SatisHareket.
            DataTable dtTank = DBLocal.GetDataTable("Select TankID From Tank");
            List<TankHareketleri> TankHareketGecici = new List<TankHareketleri>();

            foreach (DataRow dr in dtTank.Rows)
            {
                List<TankHareketleri> TankHareketList = StokHareket(dr["TankID"].ToString(), TarihBaslangic, TarihBitis);

                for (int i = 0; i < TankHareketList.Count - 1; i++)
                {
                    if (TankHareketList[i].YakitMiktar > 0)
                    {
                        if (TankHareketList[i].HareketTipi == 0 && TankHareketList[i + 1].HareketTipi == 0)//Okunan bittiği sıradaki miktar alınacak
                        {
                            TankHareketList[i + 1].PompaSatis = SatisHareket(dr["TankID"].ToString(), TankHareketList[i].Tarih, TankHareketList[i + 1].Tarih);
                            TankHareketGecici.Add(TankHareketList[i]);
                        }
                        else if (TankHareketList[i].HareketTipi == 0)//Okunan bitince
                        {
                            TankHareketGecici.Add(TankHareketList[i]);
                        }
                        else if (TankHareketList[i].HareketTipi == 5)//Dolum
                        {
                            //dolum hareketi bitiş miktarını bulur
                            TankHareketleri tHareket = DolumBitisBul(TankHareketList, TankHareketList[i].Tarih);
                            TankHareketList[i].OkunanDeger = (tHareket == null ? 0 : tHareket.YakitMiktar);
                            TankHareketGecici.Add(TankHareketList[i]);
                            if (tHareket != null)
                                i = TankHareketList.IndexOf(tHareket);
                        }
                        else if (TankHareketList[i].HareketTipi == 100)
                        {
                            TankHareketGecici.Add(TankHareketList[i]);
                        }

                        if (i == TankHareketList.Count - 2)
                            TankHareketGecici.Add(TankHareketList[i + 1]);
                    }
                }
            }
            return TankHareketGecici;
        }
        public decimal SatisHareket(string TankID, DateTime TarihBaslangic, DateTime TarihBitis)
        {
            // Sums YakitMiktari of movement types 1 and 14 from Tabanca rows whose TankID is this
            // tank, with both ends of the range included. ISNULL turns an empty range into 0. The
            // inner joins with BayiBilgisi and Yakit leave out movements without a matching row
            // there.
            decimal miktar = Convert.ToDecimal(DBLocal.GetDataTable("Select ISNULL(SUM(YakitMiktari),0) as YakitMiktari from YakitHareketleri inner join Tabanca on Tabanca.TabancaID=YakitHareketleri.TabancaID inner join Tank on Tank.TankID=Tabanca.TankID inner join BayiBilgisi on BayiBilgisi.BayiID=YakitHareketleri.BayiID inner join Yakit on Yakit.YakitKodu=YakitHareketleri.YakitKodu where Tabanca.TankID='" + SqlMetin(TankID) + "' and Tarih between CONVERT(datetime,'" + TarihBaslangic.ToString() + "',103) and CONVERT(datetime,'" + TarihBitis.ToString() + "',103)  and (HareketTipi=1 or HareketTipi=14)").Rows[0]["YakitMiktari"]);
            return miktar;
        }
        public decimal SatisHareket(int YakitKodu, DateTime TarihBaslangic, DateTime TarihBitis)
        {
            // Same sum, restricted by fuel code instead of tank and with no Tabanca join, so
            // movements count whatever Tabanca they belong to.
            decimal miktar = Convert.ToDecimal(DBLocal.GetDataTable("Select ISNULL(SUM(YakitMiktari),0) as YakitMiktari from YakitHareketleri inner join BayiBilgisi on BayiBilgisi.BayiID=YakitHareketleri.BayiID inner join Yakit on Yakit.YakitKodu=YakitHareketleri.YakitKodu where YakitHareketleri.YakitKodu=" + YakitKodu + " and Tarih between CONVERT(datetime,'" + TarihBaslangic.ToString() + "',103) and CONVERT(datetime,'" + TarihBitis.ToString() + "',103)  and (HareketTipi=1 or HareketTipi=14)").Rows[0]["YakitMiktari"]);


            return miktar;
        }
        public TankHareketleri DolumBitisBul(List<TankHareketleri> StokHareket, DateTime tarih)
        {
            // Scans in list order and returns the first type-101 row dated at or after tarih.
            // Because the lists are ordered by Tarih, this is the earliest such row; null means
            // none exists.
            foreach (TankHareketleri hareket in StokHareket)
                if (hareket.Tarih >= tarih)
                    if (hareket.HareketTipi == 101)
                        return hareket;
            return null;
        }

    }
}
