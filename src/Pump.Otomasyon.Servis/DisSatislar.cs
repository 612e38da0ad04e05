/*
 * Saves, reads and deletes outside-sale documents spread over the IrsaliyeFatura,
 * YakitHareketleri, EPDKTablo5 and KapatanBelgeler tables through DataBaseConnection. The static
 * save methods pass typed parameters to stored procedures and report the result with a MessageBox.
 * The instance methods build SQL text, quoting string values with SqlMetni, and run it through
 * MyReader. The tables are linked by BelgeID: a fuel movement (HareketID) belongs to a document. A
 * KapatanBelgeler row with KapatanID equal to that HareketID ties the movement to another
 * document's BelgeID. Lookups follow this chain.
 */
using System;
using System.Linq;
using Pump.Otomasyon.Data;
using System.Data;
using System.Windows.Forms;
using System.Data.SqlClient;

namespace Pump.Otomasyon.Servis
{
    public class DisSatislar
    {
       /// <summary>
       /// Holds the last list loaded by DisSatisListesiGetir. DisSatislarSil also refreshes it,
       /// because it returns that same list.
       /// </summary>
       private DataTable dtList = new DataTable();
        /// <summary>
        /// Doubles each single quote so the value can sit inside a '...' SQL literal; for example
        /// O'Neil becomes O''Neil. Null is passed through unchanged.
        /// </summary>
        private static string SqlMetni(string deger)
        {
            return deger == null ? null : deger.Replace("'", "''");
        }
        #region Kayit Eylemleri
         /// <summary>
         /// Opens a connection, runs the IrsaliyeFatura stored procedure with the header values,
         /// and treats a return of 0 as failure. Both the failure path and the success path close
         /// the connection before leaving; the other save methods follow the same pattern.
         /// </summary>
         public static void IrsaliyeFaturaKayit(Guid BelgeID,string BelgeSeri,string BelgeNo,DateTime BelgeTarihi
                                                                           ,DateTime BelgeFiiliSevkTarihi,string KDVDurumu,decimal BelgeToplami,decimal KDVToplami
                                                                           ,decimal GenelToplam,decimal IskontoToplami,decimal KesafetToplami,int BelgeTipID,Guid CariID)
        {
            DataBaseConnection DBLocal = new DataBaseConnection();
            DBLocal.ConnectionOpen();
            SqlParameter[] parametreler = new SqlParameter[] {  DBLocal.CreateParameter("@BelgeID",SqlDbType.UniqueIdentifier,BelgeID),
                                                               //Parametrelerin Tanıtılması
                                                               DBLocal.CreateParameter("@BelgeSeri",SqlDbType.NVarChar,BelgeSeri),
                                                               DBLocal.CreateParameter("@BelgeNo",SqlDbType.NVarChar,BelgeNo),
                                                               DBLocal.CreateParameter("@BelgeTarihi",SqlDbType.DateTime,BelgeTarihi),
                                                               DBLocal.CreateParameter("@BelgeFiiliSevkTarihi",SqlDbType.DateTime,BelgeFiiliSevkTarihi),
                                                               DBLocal.CreateParameter("@KDVDurumu",SqlDbType.NVarChar,KDVDurumu),
                                                               DBLocal.CreateParameter("@BelgeToplami",SqlDbType.Decimal,BelgeToplami),
                                                               DBLocal.CreateParameter("@KDVToplami",SqlDbType.Decimal,KDVToplami),
                                                               DBLocal.CreateParameter("@GenelToplam",SqlDbType.Decimal,GenelToplam), 
                                                               DBLocal.CreateParameter("@IskontoToplami",SqlDbType.Decimal,IskontoToplami),
                                                               DBLocal.CreateParameter("@KesafetToplami",SqlDbType.Decimal,KesafetToplami),
                                                               DBLocal.CreateParameter("@BelgeTipID",SqlDbType.Int,BelgeTipID),
                                                               DBLocal.CreateParameter("@CariID",SqlDbType.UniqueIdentifier,CariID)
                                                              };
            // The return value of ExecuteStoredPrecodure is the only success test; any non-zero
            // value counts as saved.
            int sonuc = DBLocal.ExecuteStoredPrecodure("IrsaliyeFaturaKayit", parametreler);
            if (sonuc == 0)
            {
                MessageBox.Show("İrsaliye Kayıt İşleminde Hata Oluştu");
                DBLocal.ConnectionClose();
                return;
            }
            MessageBox.Show("Irsaliye Başarıyla Kaydedildi");
            DBLocal.ConnectionClose();
        }
        /// <summary>
        /// Saves the EPDK table 5 row that ties a document and a distributor waybill
        /// (DagiticiIrsaliyeID) to a province and a fuel code.
        /// </summary>
        public static void EPDKTablo5Kayit(Guid BelgeID,string SatisYapilanIl,Guid DagiticiIrsaliyeID,Guid Tablo5ID,int YakitKodu)
        {
            //Parametrelerin tanıtılması
            DataBaseConnection DBLocal = new DataBaseConnection();
            DBLocal.ConnectionOpen();
            SqlParameter[] parametreler = new SqlParameter[] { DBLocal.CreateParameter("@Tablo5ID", SqlDbType.UniqueIdentifier, Tablo5ID),
                                                               DBLocal.CreateParameter("@BelgeID",SqlDbType.UniqueIdentifier,BelgeID),
                                                               DBLocal.CreateParameter("@DagiticiIrsaliyeID",SqlDbType.UniqueIdentifier,DagiticiIrsaliyeID),
                                                               DBLocal.CreateParameter("@SatisYapilanIl",SqlDbType.NVarChar,SatisYapilanIl),
                                                               DBLocal.CreateParameter("@YakitKodu",SqlDbType.Int,YakitKodu)
                                                              };
            int sonuc = DBLocal.ExecuteStoredPrecodure("EPDKTablo5Kayit", parametreler);
            if (sonuc == 0)
            {
                MessageBox.Show("EPDKTablo5 Kayıt İşleminde Hata Oluştu");
                DBLocal.ConnectionClose();
               return;
            }
            MessageBox.Show("EPDKTablo5 Başarıyla Kaydedildi");
            DBLocal.ConnectionClose();
        }
        /// <summary>
        /// Saves one fuel movement line of the document through the DSYakithareketleriKayit
        /// procedure. The caller supplies HareketID, and KapatanBelgelerKayit later uses it as
        /// KapatanID.
        /// </summary>
        public static void YakithareketleriKayit(DateTime Tarih,int YakitKodu,decimal YakitMiktari,decimal YakitBirimFiyati,decimal YakitTutar
                                                                               ,Guid BelgeID,Guid HareketID)
        {
            //Parametrelerin tanıtılması
            DataBaseConnection DBLocal = new DataBaseConnection();
            DBLocal.ConnectionOpen();
            SqlParameter[] parametreler = new SqlParameter[] {  DBLocal.CreateParameter("@Tarih",SqlDbType.DateTime,Tarih),
                                                               DBLocal.CreateParameter("@YakitKodu",SqlDbType.Int,YakitKodu),
                                                               DBLocal.CreateParameter("@YakitMiktari",SqlDbType.Decimal,YakitMiktari),
                                                               DBLocal.CreateParameter("@YakitBirimFiyati",SqlDbType.Decimal,YakitBirimFiyati),
                                                               DBLocal.CreateParameter("@YakitTutar",SqlDbType.Decimal,YakitTutar),
                                                               DBLocal.CreateParameter("@BelgeID",SqlDbType.UniqueIdentifier,BelgeID),
                                                               DBLocal.CreateParameter("@HareketID",SqlDbType.UniqueIdentifier,HareketID)
                                                              };
            int sonuc = DBLocal.ExecuteStoredPrecodure("DSYakithareketleriKayit", parametreler);
            if (sonuc == 0)
            {
                MessageBox.Show("Yakit Hareketleri Kayıt İşleminde Hata Oluştu");
                DBLocal.ConnectionClose();
                return;
            }
            MessageBox.Show("yakit Hareketleri Başarıyla Kaydedildi");
            DBLocal.ConnectionClose();
        }
        /// <summary>
        /// Links a document to the movement that closes it. Several lookups below rely on this row,
        /// including DisSatisKalemleriGetir, DagiticiIrsaliyeGetir and IkinciGridYukleSon.
        /// </summary>
        public static void KapatanBelgelerKayit(Guid BelgeID,Guid KapatanID)
        {
            //Parametrelerin tanıtılması
            DataBaseConnection DBLocal = new DataBaseConnection();
            DBLocal.ConnectionOpen();
            SqlParameter[] parametreler = new SqlParameter[] {  DBLocal.CreateParameter("@BelgeID",SqlDbType.UniqueIdentifier,BelgeID),
                                                               DBLocal.CreateParameter("@KapatanID",SqlDbType.UniqueIdentifier,KapatanID)
                                                              };
            int sonuc = DBLocal.ExecuteStoredPrecodure("DSKapatanBelgelerKayit", parametreler);
            if (sonuc == 0)
            {
                MessageBox.Show("Kapatan Belge Kayıt İşleminde Hata Oluştu");
                DBLocal.ConnectionClose();
                return;
            }
            MessageBox.Show("Kapatan Belge Başarıyla Kaydedildi");
            DBLocal.ConnectionClose();
        }
        #endregion
        #region Silme Eylemleri
        /// <summary>
        /// Deletes an outside sale with its dependent rows first and its header last. It then
        /// returns the reloaded list.
        /// </summary>
        public DataTable DisSatislarSil(string SBelgeID)           
        {        
            DataBaseConnection DBLocal = new DataBaseConnection();
            // The inner join returns movements only while the IrsaliyeFatura header still exists.
            // If the header is already gone, the loop deletes nothing.
            DataTable dtKapatan = DBLocal.MyReader("select HareketID from YakitHareketleri inner join IrsaliyeFatura on YakitHareketleri.BelgeID=IrsaliyeFatura.BelgeID where YakitHareketleri.BelgeID='" + SqlMetni(SBelgeID) + "'");
               
            // For each movement it removes the closing links, then the movement, then the
            // document's EPDK rows. With two movements, the EPDK delete runs twice and the second
            // run finds no rows, so six MessageBoxes appear before the header is deleted.
            for (int i = 0; i < dtKapatan.Rows.Count; i++)
            {
                DBLocal.MyReader("Delete From KapatanBelgeler Where KapatanID='" + dtKapatan.Rows[i]["HareketID"].ToString() + "'");
                MessageBox.Show("Kapatan Silindi");
                DBLocal.MyReader("Delete From YakitHareketleri Where HareketID='" + dtKapatan.Rows[i]["HareketID"].ToString() + "'");
                MessageBox.Show("Yakithareketleri Silindi");
                DBLocal.MyReader("Delete From EPDKTablo5 Where BelgeID='" + SqlMetni(SBelgeID) + "'");
                MessageBox.Show("EPDK Tablosu Silindi Silindi");
            }
                // Runs even when the document had no movements, so a bare header is still removed.
                DBLocal.MyReader("Delete From IrsaliyeFatura Where BelgeID='" + SqlMetni(SBelgeID) + "'");
                MessageBox.Show("Dis Satis Silindi");
      
            return DisSatisListesiGetir();
        }
        /// <summary>
        /// Returns true when any EPDK row of the document has a Kontrol value other than "0" or
        /// "1". For example, a row with 2 gives true. No rows, or only 0 and 1 values, give false.
        /// </summary>
        public bool EPDKTablosuGittiMi(string BelgeID)
        {
            DataBaseConnection DBLocal = new DataBaseConnection();
            DataTable dt = DBLocal.MyReader("Select Kontrol From EPDKTablo5 Where BelgeID='" + SqlMetni(BelgeID) + "' order by Kontrol");
            bool epdkGitti = false;
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                // Every row is checked and the flag is never reset, so the ORDER BY has no effect
                // on the result.
                if (dt.Rows[i]["Kontrol"].ToString() != "0"&&dt.Rows[i]["Kontrol"].ToString() != "1")
                {
                    epdkGitti = true;
                }
            }
                return epdkGitti;
            
        }
        /// <summary>
        /// Removes one movement and its closing link, without showing any message.
        /// </summary>
        public void DisSatisDetaylarSil(string HareketID)
        {
            DataBaseConnection DBLocal = new DataBaseConnection();
            DBLocal.MyReader("Delete From Yakithareketleri Where HareketID='" + SqlMetni(HareketID) + "'");  
            DBLocal.MyReader("Delete From KapatanBelgeler Where KapatanID='" + SqlMetni(HareketID) + "'");      
        }        
        #endregion
        #region Duzenle Eylemleri
        /// <summary>
        /// Returns every column of the document header, for loading an edit form.
        /// </summary>
        public DataTable DisSatislarDuzenle(string DBelgeID)
        {
            DataBaseConnection DBLocal = new DataBaseConnection();
            DataTable dt = DBLocal.MyReader("Select * From IrsaliyeFatura Where BelgeID='" + SqlMetni(DBelgeID) + "'");
            return dt;
        }  
        /// <summary>
        /// Returns the first HareketID at index 0 and the first Tablo5ID at index 1 for the
        /// document. If either query finds no rows, Rows[0] throws.
        /// </summary>
        public string[] DisSatislarDuzenleBilgileri(string YeniIrsaliyeID)
        {
            string[] idler = new string[2];
            DataBaseConnection DBLocal = new DataBaseConnection();
            DataTable dt =DBLocal.MyReader("Select HareketID From YakitHareketleri Where BelgeID='" + SqlMetni(YeniIrsaliyeID) + "'");
            DataTable dt2 = DBLocal.MyReader("select Tablo5ID from EPDKTablo5 where BelgeID='" + SqlMetni(YeniIrsaliyeID) + "'");
            idler[0] = dt.Rows[0]["HareketID"].ToString();
            idler[1] = dt2.Rows[0]["Tablo5ID"].ToString();
            return idler;
        }
        public DataTable DisSatisKalemleriGetir(string BelgeID)
        {
            DataBaseConnection DBLocal = new DataBaseConnection();
            // Each movement of the document is matched, through KapatanBelgeler, to stock
            // movements of the documents it closes that have the same fuel code. Because the joins
            // are inner joins, a movement with no closing link or no matching stock row is left
            // out.
            DataTable dt = DBLocal.MyReader("select HareketID,YakitHareketleri.BelgeID,YakitHareketleri.YakitKodu,Yakit.YakitAdi,YakitMiktari,yakithareketleri.YakitBirimFiyati,StokHareketleri.IskontoTutar,StokHareketleri.IskontoOran,StokHareketleri.Kesafet,StokHareketleri.KesafetTutar,Stokhareketleri.Tutar from YakitHareketleri inner join Yakit on Yakit.YakitKodu=YakitHareketleri.YakitKodu join StokHareketleri on StokHareketleri.BelgeID in(select kapatanbelgeler.BelgeID from KapatanBelgeler where KapatanBelgeler.KapatanID=YakitHareketleri.HareketID) and StokHareketleri.YakitKodu=YakitHareketleri.YakitKodu  where yakithareketleri.BelgeID='" + SqlMetni(BelgeID) + "' order by yakitkodu");
            return dt;
        }
        /// <summary>
        /// Runs the same query as DisSatisYapilanIl. It throws when no EPDK row has the given
        /// Tablo5ID.
        /// </summary>
        public string SatisYapilanIlGetir(string EPDKID)
        {
            DataBaseConnection DBLocal = new DataBaseConnection();
            DataTable dt = DBLocal.MyReader("Select SatisYapilanIl From EPDKTablo5 Where Tablo5ID='" + SqlMetni(EPDKID) + "'");
            return dt.Rows[0]["SatisYapilanIl"].ToString();
        }
        /// <summary>
        /// Follows the chain from document to its first movement, to the first document that
        /// movement closes, to that document's header fields. If any step finds no rows, Rows[0]
        /// throws.
        /// </summary>
        public DataTable DagiticiIrsaliyeGetir(string DBelgeID)
        {
            DataBaseConnection DBLocal = new DataBaseConnection();
            DataTable dt = DBLocal.MyReader("Select HareketID From YakitHareketleri Where BelgeID='" + SqlMetni(DBelgeID) + "'");
            DataTable dt1 = DBLocal.MyReader("Select BelgeID From KapatanBelgeler Where KapatanID='" + dt.Rows[0]["HareketID"].ToString() + "'");
            DataTable dtDagitici = DBLocal.MyReader("Select BelgeID,BelgeSeri,BelgeNo,BelgeTarihi From IrsaliyeFatura Where BelgeID='" + dt1.Rows[0]["BelgeID"].ToString() + "'");
            return dtDagitici;
        }
        #endregion
        #region Bölüm Silmeleri
        /// <summary>
        /// Deletes only the movement row. Any KapatanBelgeler and EPDKTablo5 rows for it are left
        /// to KapatanBelgeSil and EPDKTablo5Sil.
        /// </summary>
        public void YakitHareketiSil(string HareketID)
        {
            DataBaseConnection DBLocal = new DataBaseConnection();
            DBLocal.MyReader("Delete From YakitHareketleri Where HareketID='" + SqlMetni(HareketID) + "'");
            MessageBox.Show("Yakit hareketi Silindi");
        }
        public void EPDKTablo5Sil(string BelgeID, int YakitKodu)
        {
            DataBaseConnection DBLocal = new DataBaseConnection();
            // YakitKodu is an int, so it is written into the SQL as a number without quotes.
            DBLocal.MyReader("Delete From EPDKTablo5 Where BelgeID='" + SqlMetni(BelgeID) + "' and YakitKodu=" + YakitKodu + "");
            MessageBox.Show("EPDK Verisi Silindi ");
        }
        public void KapatanBelgeSil(string KapatanID)
        {
            DataBaseConnection DBLocal = new DataBaseConnection();
            DBLocal.MyReader("Delete From KapatanBelgeler Where KapatanID='" + SqlMetni(KapatanID) + "'");
            MessageBox.Show("Kapatan Belge Verisi Silindi ");
        } 
        #endregion
        /// <summary>
        /// Lists only movements with HareketTipi 3. A row is produced per movement, so a document
        /// with two such movements appears twice.
        /// </summary>
        public DataTable DisSatisListesiGetir()
        {
            DataBaseConnection DBLocal = new DataBaseConnection();
            dtList = DBLocal.MyReader("select IrsaliyeFatura.BelgeID,BelgeSeri,BelgeNo,BelgeTarihi,YakitHareketleri.YakitMiktari,KDVDurumu,YakitHareketleri.YakitKodu FROM IrsaliyeFatura inner join YakitHareketleri on YakitHareketleri.BelgeID=IrsaliyeFatura.BelgeID where YakitHareketleri.HareketTipi=3 ");
            return dtList;
        }
        public string DisSatisYapilanIl(string EPDKTabloID)
        {
            DataBaseConnection DBLocal = new DataBaseConnection();
            DataTable dt = DBLocal.MyReader("Select SatisYapilanIl From EPDKTablo5 Where Tablo5ID='" + SqlMetni(EPDKTabloID) + "'");
            return dt.Rows[0]["SatisYapilanIl"].ToString();
        }
        #region İkinci Grid Yukleme
        /// <summary>
        /// Returns the Miktar values of the stock movements recorded on the document for the given
        /// fuel code.
        /// </summary>
        public DataTable BirinciGridYukle(string BelgeID,int YakitKodu)
        {
            DataBaseConnection DBLocal = new DataBaseConnection();
           return DBLocal.MyReader("Select Miktar from StokHareketleri where BelgeID='"+SqlMetni(BelgeID)+"' and YakitKodu='"+YakitKodu+"'");
        }
        /// <summary>
        /// Lists the movements that close the given document, through KapatanBelgeler, for one fuel
        /// code, with the fuel name and the movement type name.
        /// </summary>
        public DataTable IkinciGridYukleSon(string BelgeID, int YakitKodu)
        {
            DataBaseConnection DBLocal = new DataBaseConnection();
            return DBLocal.MyReader("Select Tarih,yakithareketleri.YakitKodu,Yakit.YakitAdi,YakitMiktari,AkaryakitHareketTipleri.HareketAdi from YakitHareketleri inner  join Yakit on Yakit.YakitKodu=YakitHareketleri.YakitKodu join AkaryakitHareketTipleri on AkaryakitHareketTipleri.HareketTipID=YakitHareketleri.HareketTipi join KapatanBelgeler on YakitHareketleri.HareketID=KapatanBelgeler.KapatanID where KapatanBelgeler.BelgeID='"+SqlMetni(BelgeID)+"' and  Yakithareketleri.YakitKodu='"+YakitKodu+"'");
        }
        #endregion
    }
}
