/*
 * Loads, saves and deletes currency records in the Doviz table. Each method creates its own
 * DataBaseConnection. KayitliDovizleriGetir and DovizSil store theirs in the DBLocal field, while
 * DovizKaydetGuncelle uses a local variable with the same name. The DAdi, DKod, DAlis and DSatis
 * properties are plain storage; none of the methods here reads or writes them. Results are
 * reported to the user with MessageBox dialogs.
 */
using Pump.Otomasyon.Data;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Windows.Forms;

namespace Pump.Otomasyon.Servis
{
    public class Doviz
    {
        #region Field,Property
        /// <summary>
        /// Overwritten on each call to KayitliDovizleriGetir or DovizSil, so it only holds the most
        /// recent connection object.
        /// </summary>
        DataBaseConnection DBLocal;
        private string _dAdi;
        private string _dKod;
        private decimal _dAlis;
        private decimal _dSatis;
        public string DAdi
        {
            get { return _dAdi; }
            set { _dAdi = value; }
        }
        public string DKod
        {
            get { return _dKod; }
            set { _dKod = value; }
        }
        public decimal DAlis
        {
            get { return _dAlis; }
            set { _dAlis = value; }
        }
        public decimal DSatis
        {
            get { return _dSatis; }
            set { _dSatis = value; }
        }

        #endregion
        #region Dovizleri Getir
        public DataTable KayitliDovizleriGetir()
        {
            DBLocal = new DataBaseConnection();
            return DBLocal.GetDataTable("select * from Doviz");
        }
        #endregion
        #region Kaydet ve Güncelle Eylemi
        /// <summary>
        /// The single stored procedure Insert-UpdateDoviz handles both new and existing currencies.
        /// Durum only chooses the message: 0 means a new record and 1 means an edit. Any other
        /// value shows no message on either outcome.
        /// </summary>
        public void DovizKaydetGuncelle(string DovizAdi,string DovizKod,decimal DovizAlis,decimal DovizSatis,int Durum)
        {
            DataBaseConnection DBLocal = new DataBaseConnection();
            DBLocal.ConnectionOpen();
            SqlParameter[] parametreler = new SqlParameter[] {DBLocal.CreateParameter("@DovizAdi",SqlDbType.NVarChar,DovizAdi),
                                                              DBLocal.CreateParameter("@DovizKod",SqlDbType.NVarChar,DovizKod),
                                                              DBLocal.CreateParameter("@DovizAlis",SqlDbType.Decimal,DovizAlis),
                                                              DBLocal.CreateParameter("@DovizSatis",SqlDbType.Decimal,DovizSatis)};
            // A return value of 0 is treated as failure; any other value counts as success.
            int sonuc = DBLocal.ExecuteStoredPrecodure("Insert-UpdateDoviz", parametreler);
            if (sonuc == 0)
            {
                // With a failure and a Durum other than 0 or 1, neither branch returns, and the
                // connection is closed at the end of the method.
                if (Durum == 0)
                {
                    MessageBox.Show("Doviz Kaydedilemedi", "Hata", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    DBLocal.ConnectionClose();
                    return;
                }
                else if (Durum == 1)
                {
                    MessageBox.Show("Doviz Düzenlenemedi", "Hata", MessageBoxButtons.OK, MessageBoxIcon.Hand); 
                    DBLocal.ConnectionClose();
                    return;
                }
            }
            else
            {
                if (Durum == 0)
                {
                    MessageBox.Show("Doviz Kaydedildi", "Kayıt İşlemleri", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                 }
                else if (Durum == 1)
                {
                    MessageBox.Show("Doviz Düzenlendi", "Kayıt İşlemleri", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
            }
            // Reached on every success path, so the connection is closed once per call.
            DBLocal.ConnectionClose();
        }
        #endregion
        #region Silme Eylemi
        /// <summary>
        /// Asks for confirmation first; answering No returns without touching the database.
        /// </summary>
        public void DovizSil(string DovizKod)
        {
            DBLocal = new DataBaseConnection();
            DialogResult msj = MessageBox.Show("Seçili Dövizi Silmek istediğinize Emin Misiniz?", "Silme İşlemleri",MessageBoxButtons.YesNo ,MessageBoxIcon.Question);
            if (msj == DialogResult.Yes)
            {
                try
                {
                    // A null code is replaced before Replace is called. Quotes are doubled so the
                    // code fits inside the SQL literal.
                    DBLocal.MyReader("Delete From Doviz Where DovizKod='" + (DovizKod ?? string.Empty).Replace("'", "''") + "'");
                    MessageBox.Show("Silme İşlemi Başarı İle Tamamlandı", "Silme İşlemleri", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
                catch (Exception)
                {
                    // Any exception from the delete is caught here and only reported to the user;
                    // nothing is rethrown.
                    MessageBox.Show("Silme İşleminde Hata Oluştu", "Hata", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
            
            }
        }   
        #endregion
    }
}
