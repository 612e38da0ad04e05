/*
 * Stores and reads credit-sale slips and a day's fuel sales through a DataBaseConnection created
 * per instance. The class is both a data record and a gateway: VeresiyeFisEkle writes the fields
 * of the Veresiye passed in, not its own, through a stored procedure. The listing, delete and
 * daily-sales methods build SQL text and hand it to MyReader or MyScalar. Shift rows are selected
 * by a VardiyaHID guid and daily rows by a date string.
 */
using System;
using System.Data.SqlClient;
using System.Data;
using Pump.Otomasyon.Data;

namespace Pump.Otomasyon.Servis
{
    public class Veresiye
    {
        /// <summary>
        /// Created in the constructor, so every Veresiye gets its own connection object, including
        /// one built only to carry data.
        /// </summary>
        private DataBaseConnection DBLocal;
        public Veresiye()
        {
            DBLocal = new DataBaseConnection();
        }
        public Guid VeresiyeID { get; set; }
        public int SeriNoID { get; set; }
        public string BelgeNo { get; set; }
        public DateTime BelgeTarih { get; set; }
        public Guid MusteriID { get; set; }
        public byte YakitKodu { get; set; }
        public decimal Miktar { get; set; }
        public decimal BirimFiyat { get; set; }
        public decimal Tutar { get; set; }
        public string Plaka { get; set; }
        public Guid PersonelID { get; set; }
        public Guid VardiyaHID { get; set; }
        public string YakitAdi { get; set;}

        /// <summary>
        /// Doubles each apostrophe so the value can sit inside a single-quoted SQL literal without
        /// ending it; null passes through as null.
        /// </summary>
        private static string Temizle(string deger)
        {
            return deger == null ? null : deger.Replace("'", "''");
        }

        public void VeresiyeFisEkle(Veresiye v)
        {
            // @BelgeTarihi is typed Date, so only the calendar day of BelgeTarih is sent.
            SqlParameter[] Para ={ DBLocal.CreateParameter("@VeresiyeID", SqlDbType.UniqueIdentifier, v.VeresiyeID) ,
                                 DBLocal.CreateParameter("@SeriNoID", SqlDbType.Int, v.SeriNoID),
                                 DBLocal.CreateParameter("@BelgeNo", SqlDbType.NVarChar, v.BelgeNo),
                                 DBLocal.CreateParameter("@BelgeTarihi",SqlDbType.Date,v.BelgeTarih),
                                 DBLocal.CreateParameter("@MusteriID", SqlDbType.UniqueIdentifier, v.MusteriID),
                                 DBLocal.CreateParameter("@YakitKodu", SqlDbType.TinyInt, v.YakitKodu),
                                 DBLocal.CreateParameter("@Miktar", SqlDbType.Decimal, v.Miktar),
                                 DBLocal.CreateParameter("@BirimFiyat", SqlDbType.Decimal, v.BirimFiyat),
                                 DBLocal.CreateParameter("@Tutar", SqlDbType.Decimal, v.Tutar),
                                 DBLocal.CreateParameter("@Plaka", SqlDbType.NVarChar, v.Plaka),
                                 DBLocal.CreateParameter("@VardiyaHID", SqlDbType.UniqueIdentifier, v.VardiyaHID)
                               }; 
            DBLocal.ExecuteStoredPrecodure("Insert-UpdateVeresiyeFis", Para);
        }
        public DataTable VeresiyeListesi(Guid vHID)
        {
            // The guid is written between quotes in its default hyphenated form. The inner joins
            // leave out any slip whose fuel code or customer has no matching Yakit or Cariler row.
            return DBLocal.MyReader("Select VeresiyeID,SeriNoID,BelgeNo,BelgeTarihi,MusteriID,Cariler.CariAdi,VeresiyeFis.YakitKodu,Yakit.YakitAdi,Miktar,BirimFiyat,Tutar,Plaka,VardiyaHID From VeresiyeFis inner join Yakit on Yakit.YakitKodu=VeresiyeFis.YakitKodu inner join Cariler on Cariler.CariID=VeresiyeFis.MusteriID where VardiyaHID='"+vHID+"'");
        }

        public void VeresiyeFisSil(Guid veresiyeID)
        {
            // Removes the slip by its id through MyScalar; an id with no matching row deletes
            // nothing.
            DBLocal.MyScalar("Delete from VeresiyeFis where VeresiyeID='"+veresiyeID+"'");
        }

        public DataTable GunlukSatislar(string Tarih)
        {
            // Tarih must be text that SQL Server style 121 accepts, such as yyyy-mm-dd, because a
            // time of day is appended and converted with that style; for a day D the range runs
            // from D 00:00:00.000 to D 23:59:59.999.
            string bastime = Temizle(Tarih) + " 00:00:00.000";
            string endtime = Temizle(Tarih) + " 23:59:59.999";
            string Sorgu = "select YakitHareketleri.YakitKodu,Yakit.YakitAdi,YakitHareketleri.Plaka,YakitHareketleri.YakitBirimFiyati,YakitHareketleri.YakitMiktari,YakitHareketleri.YakitTutar from YakitHareketleri inner join Yakit on Yakit.YakitKodu=YakitHareketleri.YakitKodu where  Tarih between convert(datetime, '" + bastime + "', 121) and convert(datetime, '" + endtime + "', 121)  ";
            return DBLocal.MyReader(Sorgu);
        }

    }
}
