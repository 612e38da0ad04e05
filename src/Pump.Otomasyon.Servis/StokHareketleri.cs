/*
 * Describes one fuel stock movement (document, fuel code, quantity, price, discounts) and reads
 * such movements. BirinciGridYukle and IkinciGridYukleSon return raw tables for one document and
 * fuel code. StokHareketleriList turns the StokHareketleri rows of a document into objects of this
 * same class. All three build SQL text and pass each string argument through SqlMetin before
 * placing it inside a quoted literal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using Pump.Otomasyon.Data;

namespace Pump.Otomasyon.Servis
{
    public class StokHareketleri
    {
        #region Değişkenler

        private Guid _BelgeID;
        private int _YakitKodu;
        private String _YakitAdi;
        private decimal _YakitBirimFiyati;
        private Decimal _Miktar;
        private String _Birim;
        private Decimal _Kesafet;
        private double _IskontoOran;
        private Decimal _KesafetTutar;
        private Decimal _IskontoTutar;
        private Decimal _Tutar;
        private Guid _HareketID;
        /// <summary>
        /// Created by the field initializer, so each StokHareketleri, including every one built in
        /// StokHareketleriList, constructs its own DataBaseConnection.
        /// </summary>
        DataBaseConnection DBLocal = new DataBaseConnection();
        #endregion

        #region Propertys
        public Guid BelgeID
        {
            get { return _BelgeID; }
            set { _BelgeID = value; }
        }
        public int YakitKodu
        {
            get { return _YakitKodu; }
            set { _YakitKodu = value; }
        }
        public string YakitAdi
        {
            get { return _YakitAdi; }
            set { _YakitAdi = value; }
        }
        public decimal YakitBirimFiyati
        {
            get { return _YakitBirimFiyati; }
            set { _YakitBirimFiyati = value; }
        }
        public decimal Miktar
        {
            get { return _Miktar; }
            set { _Miktar = value; }
        }
        public string Birim
        {
            get { return _Birim; }
            set { _Birim = value; }
        }
        public decimal Kesafet
        {
            get { return _Kesafet; }
            set { _Kesafet = value; }
        }
        public double IskontoOran
        {
            get { return _IskontoOran; }
            set { _IskontoOran = value; }
        }
        public decimal KesafetTutar
        {
            get { return _KesafetTutar; }
            set { _KesafetTutar = value; }
        }
        public decimal IskontoTutar
        {
            get { return _IskontoTutar; }
            set { _IskontoTutar = value; }
        }
        public decimal Tutar
        {
            get { return _Tutar; }
            set { _Tutar = value; }
        }
        public Guid HareketID
        {
            get { return _HareketID; }
            set { _HareketID = value; }
        }


        #endregion

        #region Methodlar


        public DataTable BirinciGridYukle(string BelgeID, int YakitKodu)
        {
            // YakitKodu is also written inside quotes, so the column is compared with a string
            // literal.
            return DBLocal.MyReader("Select Miktar from StokHareketleri where BelgeID='"
                + SqlMetin(BelgeID) + "' and YakitKodu='" + YakitKodu + "'");
        }

        public DataTable IkinciGridYukleSon(string BelgeID, int YakitKodu)
        {
            // Returns only fuel movements whose HareketID is listed as a KapatanID for this
            // BelgeID in KapatanBelgeler, with the fuel name and movement type name joined in.
            return DBLocal.MyReader("Select Tarih,yakithareketleri.YakitKodu,Yakit.YakitAdi,YakitMiktari,AkaryakitHareketTipleri.HareketAdi from YakitHareketleri inner  join Yakit on Yakit.YakitKodu=YakitHareketleri.YakitKodu join AkaryakitHareketTipleri on AkaryakitHareketTipleri.HareketTipID=YakitHareketleri.HareketTipi join KapatanBelgeler on YakitHareketleri.HareketID=KapatanBelgeler.KapatanID where KapatanBelgeler.BelgeID='" + SqlMetin(BelgeID) + "' and  Yakithareketleri.YakitKodu='" + YakitKodu + "'");
        }

        private static string SqlMetin(string deger)
        {
            // Doubles every apostrophe so the text stays inside a single-quoted SQL literal, e.g.
            // a'b becomes a''b. Null passes through as null, which string concatenation then
            // writes as nothing.
            return deger == null ? null : deger.Replace("'", "''");
        }


        #endregion

        public List<StokHareketleri> StokHareketleriList(string BelgeID)
        {
            #region Stok Listesi
            List<StokHareketleri> stokList = new List<StokHareketleri>();

            // The join maps StokKartID to Yakit.YakitID to obtain YakitKodu, so movements with no
            // matching Yakit row are left out.
            DataTable dt = DBLocal.GetDataTable("Select StokHareketID,BelgeID,Yakit.YakitKodu,Miktar from StokHareketleri inner join Yakit on Yakit.YakitID=StokHareketleri.StokKartID where BelgeID='" + SqlMetin(BelgeID) + "'");

            foreach (DataRow dr in dt.Rows)
            {
                // Only HareketID, BelgeID, YakitKodu and Miktar are filled; the other properties
                // keep their defaults. The Guid constructor throws FormatException if a column's
                // text is not a GUID.
                StokHareketleri s = new StokHareketleri();
                s.HareketID = new Guid(dr["StokHareketID"].ToString());
                s.BelgeID = new Guid(dr["BelgeID"].ToString());
                s.YakitKodu = Convert.ToInt32(dr["YakitKodu"].ToString());
                s.Miktar = Convert.ToDecimal(dr["Miktar"].ToString());
                stokList.Add(s);
            }

            #endregion

            return stokList;
        }
    }
}
