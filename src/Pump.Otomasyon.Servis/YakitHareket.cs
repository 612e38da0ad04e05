/*
 * Reports the fuel dispensing rows of one shift, identified by a VardiyaHID value, as tables and
 * totals. Each method builds one SQL text and runs it through a DataBaseConnection, then either
 * returns the table or adds up its first column in C#. Most shift queries keep only HareketTipi 1
 * or 14. The exceptions are the two-argument YakitHareketiGetir and the payment-type
 * PompaSatisToplam, and BayiBilgisi reads no shift at all. Guid arguments are written into the
 * text as they are, while string arguments pass through Temizle first.
 */
using System;
using System.Data;
using Pump.Otomasyon.Data;

namespace Pump.Otomasyon.Servis
{
    public class YakitHareket
    {
        /// <summary>
        /// Shared by every query method except GenelPerformansTablosu, which makes its own local
        /// connection.
        /// </summary>
        private DataBaseConnection DBLocal;
        public YakitHareket()
        {

            DBLocal = new DataBaseConnection();
        }

        Guid hareketID;

        public Guid HareketID
        {
            get { return hareketID; }
            set { hareketID = value; }
        }

        /// <summary>
        /// Each ' becomes '' so that a string shift id stays inside its quoted SQL literal.
        /// </summary>
        private static string Temizle(string deger)
        {
            return deger == null ? null : deger.Replace("'", "''");
        }

        public DataTable YakitHareketiGetir(Guid vHID)
        {
           
             // The date is formatted with style 4 (dd.mm.yy) and the time with style 8 (hh:mi:ss).
             // Tabanca is left-joined, but the inner join that follows on Tabanca.BeyinID keeps
             // only rows whose nozzle and its Beyin row exist. Rows sort by the full timestamp and
             // then by the time text, descending.
             DataTable DT = DBLocal.MyReader("Select CONVERT(nvarchar(50),YakitHareketleri.Tarih,4) AS Tarih,CONVERT(nvarchar(50),YakitHareketleri.Tarih,8) AS Saat,Yakit.YakitAdi,Beyin.PompaNo,Tabanca.TabancaNo,YakitMiktari,YakitHareketleri.YakitBirimFiyati,YakitTutar,YakitHareketleri.Plaka,Cariler.CariAdi as PersonelAdı,Cariler.CariID,OdemeTipi.OdemeTipiAdi from YakitHareketleri inner join Yakit on Yakit.YakitKodu=YakitHareketleri.YakitKodu  left outer join Kartlar on Kartlar.KartSeriNo=YakitHareketleri.PompaciKartNo left outer join Cariler on Cariler.CariID=Kartlar.CariID inner join OdemeTipi on OdemeTipi.OdemeTipiID=YakitHareketleri.OdemeTuru inner join BayiBilgisi on BayiBilgisi.BayiID=YakitHareketleri.BayiID left outer join Tabanca on Tabanca.TabancaID=YakitHareketleri.TabancaID inner join Beyin on Beyin.BeyinID=Tabanca.BeyinID where (YakitHareketleri.HareketTipi=1 or YakitHareketleri.HareketTipi=14) and VardiyaHID='" + vHID + "' order by YakitHareketleri.Tarih,Saat desc");
             return DT ;
        }  

        public DataTable YakitHareketiGetir(Guid vHID, bool t)
        {

            // Unlike the one-argument version, this returns every movement type of the shift, with
            // no nozzle or pump columns, no date columns and no ordering.
            DataTable DT = DBLocal.MyReader(" select Yakit.YakitAdi,YakitMiktari,YakitHareketleri.YakitBirimFiyati,YakitTutar,YakitHareketleri.Plaka,Cariler.CariAdi as PersonelAdı,  OdemeTipi.OdemeTipiAdi from YakitHareketleri inner join Yakit on Yakit.YakitKodu=YakitHareketleri.YakitKodu  left outer join Kartlar on Kartlar.KartSeriNo=YakitHareketleri.PompaciKartNo left outer join Cariler on Cariler.CariID=Kartlar.CariID inner join OdemeTipi on OdemeTipi.OdemeTipiID=YakitHareketleri.OdemeTuru inner join BayiBilgisi on BayiBilgisi.BayiID=YakitHareketleri.BayiID where VardiyaHID='" + vHID + "'");
            return DT;
        }  

        public decimal PompaSatisToplam(Guid vHID,int odemetipi)
        {
            decimal toplam = 0;
            // Adds up YakitTutar for the shift rows whose OdemeTuru equals odemetipi, whatever
            // their HareketTipi. No rows give 0, and a NULL amount makes Convert.ToDecimal throw.
            // Example: amounts of 100.50 and 49.50 return 150.00.
            DataTable DT = DBLocal.MyReader("Select YakitTutar from YakitHareketleri where VardiyaHID='" + vHID + "' and OdemeTuru="+ odemetipi);
            foreach (DataRow dr in DT.Rows)
            {
                toplam += Convert.ToDecimal(dr.ItemArray[0]);
            }
            return toplam;
        }

        public decimal PompaSatisToplam(string vHID)
        {
            decimal toplam = 0;
            // Same summing loop, but over sale rows (HareketTipi 1 or 14) of every payment type,
            // with the id taken as text.
            DataTable DT = DBLocal.MyReader("Select YakitTutar from YakitHareketleri where VardiyaHID='" + Temizle(vHID) + "' and (HareketTipi=1 or HareketTipi=14)");
            foreach (DataRow dr in DT.Rows)
            {
                toplam += Convert.ToDecimal(dr.ItemArray[0]);
            }
            return toplam;
        }

        public decimal PompaSatisToplamLitre(Guid vHID)
        {
            decimal toplamlitre = 0;
            // Sums litres rather than amounts, with the same row filter as the string overload of
            // PompaSatisToplam.
            DataTable DT = DBLocal.MyReader("Select YakitMiktari from YakitHareketleri where VardiyaHID='" + vHID.ToString() + "' and (HareketTipi=1 or HareketTipi=14)");
            foreach (DataRow dr in DT.Rows)
            {
                toplamlitre += Convert.ToDecimal(dr.ItemArray[0]);
            }
            return toplamlitre;
        }

        public decimal PompaSatisToplamLitre(string vHID)
        {
            decimal toplamlitre = 0;
            // Text-id twin of the method above; both return 0 when the shift has no sale rows.
            DataTable DT = DBLocal.MyReader("Select YakitMiktari from YakitHareketleri where VardiyaHID='" + Temizle(vHID) + "' and (HareketTipi=1 or HareketTipi=14)");
            foreach (DataRow dr in DT.Rows)
            {
                toplamlitre += Convert.ToDecimal(dr.ItemArray[0]);
            }
            return toplamlitre;
        }

        public DataTable PompaSatislari(Guid vHID,int odemetipi)
        {
            // Detail rows for one payment type, with the dealer's licence number and the same date
            // and time columns as YakitHareketiGetir; the query has no ORDER BY.
            DataTable DT = DBLocal.MyReader("Select BayiBilgisi.BayiLisansNo,Yakit.YakitAdi,YakitMiktari,YakitHareketleri.YakitBirimFiyati,YakitTutar,YakitHareketleri.Plaka,Cariler.CariAdi as PersonelAdı,Cariler.CariID, OdemeTipi.OdemeTipiAdi,CONVERT(nvarchar(50),YakitHareketleri.Tarih,4) AS Tarih,CONVERT(nvarchar(50),YakitHareketleri.Tarih,8) AS Saat from YakitHareketleri inner join Yakit on Yakit.YakitKodu=YakitHareketleri.YakitKodu  left outer join Kartlar on Kartlar.KartSeriNo=YakitHareketleri.PompaciKartNo left outer join Cariler on Cariler.CariID=Kartlar.CariID inner join OdemeTipi on OdemeTipi.OdemeTipiID=YakitHareketleri.OdemeTuru inner join BayiBilgisi on BayiBilgisi.BayiID=YakitHareketleri.BayiID where VardiyaHID='" + vHID + "' and (HareketTipi=1 or HareketTipi=14) and OdemeTuru=" + odemetipi + "");
            return DT;
        }
        public DataTable VardiyaStokDurumu(string vHID)
        {
            // The grouping includes the unit price, so a fuel sold at two prices in one shift
            // yields two rows. For example, 10 litres at 40 and 5 litres at 42 give rows of 400
            // and 210.
            DataTable DT = DBLocal.MyReader("Select distinct(YakitHareketleri.YakitKodu) as StokKodu ,Yakit.YakitAdi as StokAdi,YakitHareketleri.YakitBirimFiyati as BirimFiyat,SUM(YakitHareketleri.YakitMiktari) as ToplamLitre, SUM(YakitHareketleri.YakitTutar) as ToplamSatis from YakitHareketleri inner join Yakit on Yakit.YakitKodu=YakitHareketleri.YakitKodu  where (HareketTipi=1 or HareketTipi=14) and VardiyaHID='" + Temizle(vHID) + "' group by YakitHareketleri.YakitKodu,Yakit.YakitAdi,YakitHareketleri.YakitBirimFiyati");
            return DT;
        }

        public DataTable VardiyaPersonelSatisLari(string vHID)
        {
            // Sales whose card has no Kartlar or Cariler match fall into one group with a NULL
            // PersonelAdi.
            DataTable DT = DBLocal.MyReader("Select Distinct(Cariler.CariAdi) as PersonelAdi,SUM(YakitHareketleri.YakitTutar) as 'ToplamTutar',SUM(YakitHareketleri.YakitMiktari) as 'ToplamLitre' from YakitHareketleri  left outer join Kartlar on Kartlar.KartSeriNo=YakitHareketleri.PompaciKartNo left outer join Cariler on Cariler.CariID=Kartlar.CariID where  (HareketTipi=1 or HareketTipi=14) and VardiyaHID='"+Temizle(vHID)+"' group by Cariler.CariAdi");
            return DT;
        }

        public DataTable BayiBilgisi()
        {
            // Returns BayiAdi from every BayiBilgisi row, regardless of shift.
            DataTable DT = DBLocal.MyReader("select BayiAdi from BayiBilgisi");
            return DT;
        }

        public DataTable OrtalamaBrFiyatSatislar(string vHID)
        {
       

            // The average price per fuel is total amount divided by total litres, cast to three
            // decimals: 630 over 15 litres gives 42.000. A fuel whose litres sum to zero makes SQL
            // Server raise a divide-by-zero error.
            DataTable DT = DBLocal.MyReader("  select Yakit.YakitAdi, sum(YakitHareketleri.YakitMiktari) as ToplamLitre, sum(YakitHareketleri.YakitTutar) as ToplamTutar,cast((sum(YakitHareketleri.YakitTutar)/sum(YakitHareketleri.YakitMiktari)) as decimal(18,3)) as OrtBirimFiyat from YakitHareketleri inner join Yakit on Yakit.YakitKodu=YakitHareketleri.YakitKodu where (YakitHareketleri.HareketTipi=1 or YakitHareketleri.HareketTipi=14) and VardiyaHID ='" + Temizle(vHID) + "' group by Yakit.YakitAdi");
            return DT;
        }

        public DataTable GenelPerformansTablosu(string HareketID)
        {
            // This local connection hides the class field for this call only.
            DataBaseConnection DBLocal = new DataBaseConnection();
            // Rows without a matched person are reported under the literal name 'Kartsız Satış'.
            // SatisSayisi counts the sale rows in each group.
            DataTable DT=DBLocal.MyReader("select (CASE WHEN (Cariler.CariAdi IS null) THEN 'Kartsız Satış' ELSE Cariler.CariAdi END) as CariAdi ,COUNT(*)as SatisSayisi,SUM(YakitTutar)as SatisTutari, SUM(YakitMiktari) as SatisMiktari from YakitHareketleri left join Kartlar on Kartlar.KartSeriNo=YakitHareketleri.PompaciKartNo left join Cariler on cariler.CariID=Kartlar.CariID left join VardiyaHareketi on YakitHareketleri.HareketID=VardiyaHareketi.VardiyaHID where (YakitHareketleri.HareketTipi=1 or YakitHareketleri.HareketTipi=14) and YakitHareketleri.VardiyaHID='"+Temizle(HareketID)+"' group by Cariler.CariAdi");            
            return DT;
        }

    }
}
