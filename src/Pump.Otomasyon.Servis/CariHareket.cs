/*
 * Represents one movement on a Cari account, with Alacak and Borc amounts, a value date, a
 * currency amount and links to a document, a person and a counter account. Each instance creates
 * its own DataBaseConnection. HareketKaydet writes a complete movement through one stored
 * procedure. HareketGetir lists the movements of one Cari, whose id it takes as text.
 */
namespace Pump.Otomasyon.Servis
{
    using System;
    using System.Data;
    using System.Data.SqlClient;
    using System.Windows.Forms;
    using Pump.Otomasyon.Data;

    public class CariHareket
    {
        DataBaseConnection DBLocal;
        public CariHareket()
        {
            // A new key is made at construction, so saving a new movement does not need
            // CariHareketID to be set first.
            CariHareketID=DataBaseConnection.GuidOlustur();
            DBLocal=new DataBaseConnection();
        }

        public Guid CariHareketID { get; set; }
        public Guid CariID { get; set; }
        public DateTime Tarih { get; set; }
        public decimal Alacak { get; set; }
        public string Aciklama { get; set; }
        public decimal Borc { get; set; }
        public Guid KullaniciID { get; set; }
        /// <summary>
        /// Declared as int but sent as TinyInt, so only values from 0 to 255 fit.
        /// </summary>
        public int OncelikSiraNo { get; set; }
        public DateTime ValorTarihi { get; set; }
        public Guid PersonelID { get; set; }
        public Guid KarsiHesapID { get; set; }
        public decimal DovizTutar { get; set; }
        public string DovizTur { get; set; }
        public Guid BelgeID { get; set; }     
        /// <summary>
        /// These are byte-typed to match the TinyInt parameters they are sent as.
        /// </summary>
        public byte HareketTipID { get; set; }
        public byte HareketTurID { get; set; }
        public DateTime DegistirilmeTarihi { get; set; }

      /// <summary>
      /// Sends all seventeen properties of h to Insert-UpdateCariHareketler and returns the integer
      /// that ExecuteStoredPrecodure reports. An unset DateTime holds DateTime.MinValue, which is
      /// outside the SQL Server datetime range, so Tarih, ValorTarihi and DegistirilmeTarihi need
      /// real values.
      /// </summary>
      public int HareketKaydet(CariHareket h)
      {
          SqlParameter[] prm ={
                                   DBLocal.CreateParameter("@CariHareketID", SqlDbType.UniqueIdentifier, h.CariHareketID),
                                   DBLocal.CreateParameter("@CariID", SqlDbType.UniqueIdentifier, h.CariID),
                                   DBLocal.CreateParameter("@Tarih", SqlDbType.DateTime, h.Tarih),
                                   DBLocal.CreateParameter("@Alacak", SqlDbType.Decimal, h.Alacak),
                                   DBLocal.CreateParameter("@Aciklama", SqlDbType.NVarChar, h.Aciklama),
                                   DBLocal.CreateParameter("@Borc", SqlDbType.Decimal, h.Borc),
                                   DBLocal.CreateParameter("@KullaniciID", SqlDbType.UniqueIdentifier, h.KullaniciID),
                                   DBLocal.CreateParameter("@OncelikSiraNo", SqlDbType.TinyInt, h.OncelikSiraNo),
                                   DBLocal.CreateParameter("@ValorTarihi", SqlDbType.DateTime,h.ValorTarihi),
                                   DBLocal.CreateParameter("@PersonelID", SqlDbType.UniqueIdentifier, h.PersonelID),
                                   DBLocal.CreateParameter("@KarsiHesapID", SqlDbType.UniqueIdentifier, h.KarsiHesapID),
                                   DBLocal.CreateParameter("@DovizTutar", SqlDbType.Decimal, h.DovizTutar),
                                   DBLocal.CreateParameter("@DovizTur", SqlDbType.NVarChar, h.DovizTur),
                                   DBLocal.CreateParameter("@BelgeID", SqlDbType.UniqueIdentifier, h.BelgeID),
                                   DBLocal.CreateParameter("@HareketTipID", SqlDbType.TinyInt, h.HareketTipID),
                                   DBLocal.CreateParameter("@HareketTurID", SqlDbType.TinyInt, h.HareketTurID),
                                   DBLocal.CreateParameter("@DegistirilmeTarihi", SqlDbType.DateTime, h.DegistirilmeTarihi),
                               };
          int sonuc = DBLocal.ExecuteStoredPrecodure("Insert-UpdateCariHareketler", prm);
          return sonuc;
      }

       /// <summary>
       /// ID has to be Guid text in a form the Guid constructor accepts. Other text throws
       /// FormatException and null throws ArgumentNullException, in both cases before the query
       /// runs.
       /// </summary>
       public DataTable HareketGetir(string ID)
       {
           SqlParameter[] prm ={
                               DBLocal.CreateParameter("@CariID", SqlDbType.UniqueIdentifier, new Guid(ID)),
                           };
           DataTable dt = DBLocal.GetDataTableByStoredProcedure("SelectCariHareketleri", prm);
           return dt;
       }
    }
}
