/*
 * Writes firm and personnel records to the local database through stored procedures and tells the
 * user the outcome with message boxes. Every method that touches the database reads the connection
 * string from local.cnf through DosyaIslemleri.DosyaOku, wraps it in a DataBaseConnection, opens
 * it, fills a SqlParameter array whose names match the procedure, calls ExecuteStoredPrecodure and
 * closes the connection at the end. PersonelKaydet and PersonelDuzelt send the same 36-parameter
 * layout to one insert-update procedure and differ only in where CariID comes from. PersonelSil
 * first resolves CariID from the personnel code and asks for confirmation before deleting.
 */
using System;
using System.Windows.Forms;
using System.Data.SqlClient;
using System.Data;
using Pump.Otomasyon.Data;

namespace Pump.Otomasyon.Servis
{
    /// <summary>
    /// All members are static and the class keeps no fields, so each call stands alone and shares
    /// nothing with earlier calls or with any instance.
    /// </summary>
    public class Firma
    {
         /// <summary>
         /// Sends the firm's tax and contact fields to IstasyonInsert-UpdateFirma. The code, the
         /// four Duzey fields and the user name are sent as empty strings, and KulNo is sent as 1,
         /// whatever the caller passes.
         /// </summary>
         public static void FirmaKaydet(string FirmaAdi, string VergiDairesi, string VergiNo, string Adres1, string Adres2, string Telefon1, string Telefon2, string Telefon3, string Faks)
         {


             // The local connection string is read from local.cnf anew on every call, so a change
             // to that file takes effect on the next save.
             DosyaIslemleri dosya = new DosyaIslemleri(@"local.cnf");
             DataBaseConnection DBLocal = new DataBaseConnection(dosya.DosyaOku());
             dosya = new DosyaIslemleri(@"remote.elp");
             DataBaseConnection DBRemote = new DataBaseConnection(dosya.DosyaOku());

             DBLocal.ConnectionOpen();

             // The array length must equal the number of slots filled below, 17 here. Any slot
             // left unassigned would stay null inside the array handed to the procedure call.
             SqlParameter[] Parameters = new SqlParameter[17];

             // FirmaNoID is fixed at 3 rather than taken from an argument. FirmaSil sends the same
             // 3, so saving and deleting always address the same firm id.
             Parameters[0] = DBLocal.CreateParameter("@FirmaNoID", SqlDbType.Int, 3);
             Parameters[1] = DBLocal.CreateParameter("@FirmaKodu", SqlDbType.NVarChar, "");
             Parameters[2] = DBLocal.CreateParameter("@FirmaAdi", SqlDbType.NVarChar, FirmaAdi);
             Parameters[3] = DBLocal.CreateParameter("@Duzey1", SqlDbType.NVarChar, "");
             Parameters[4] = DBLocal.CreateParameter("@Duzey2", SqlDbType.NVarChar, "");
             Parameters[5] = DBLocal.CreateParameter("@Duzey3", SqlDbType.NVarChar, "");
             Parameters[6] = DBLocal.CreateParameter("@Duzey4", SqlDbType.NVarChar, "");
             Parameters[7] = DBLocal.CreateParameter("@KulNo", SqlDbType.Int, 1);
             Parameters[8] = DBLocal.CreateParameter("@KulAdi", SqlDbType.NVarChar, "");
             Parameters[9] = DBLocal.CreateParameter("@VergiDairesi", SqlDbType.NVarChar, VergiDairesi);
             Parameters[10] = DBLocal.CreateParameter("@VergiNo", SqlDbType.NVarChar, VergiNo);
             Parameters[11] = DBLocal.CreateParameter("@Adres1", SqlDbType.NVarChar, Adres1);
             Parameters[12] = DBLocal.CreateParameter("@Adres2", SqlDbType.NVarChar, Adres2);
             Parameters[13] = DBLocal.CreateParameter("@Telefon1", SqlDbType.NVarChar, Telefon1);
             Parameters[14] = DBLocal.CreateParameter("@Telefon2", SqlDbType.NVarChar, Telefon2);
             Parameters[15] = DBLocal.CreateParameter("@Telefon3", SqlDbType.NVarChar, Telefon3);
             Parameters[16] = DBLocal.CreateParameter("@Faks", SqlDbType.NVarChar, Faks);

                 // A return of 0 from ExecuteStoredPrecodure is read as failure. Any other value,
                 // including a negative one, shows the success message.
                 if (DBLocal.ExecuteStoredPrecodure("IstasyonInsert-UpdateFirma", Parameters) == 0)
             {
                 MessageBox.Show("Firma Ekleme işleminde hata oluştu");
             }
             else
             {
                 MessageBox.Show("Firma Başarıyla Eklendi");
             }
             DBLocal.ConnectionClose();
         }


         /// <summary>
         /// Deletes the firm with the fixed FirmaNoID 3 through IstasyonDeleteByFirmaNoID. Unlike
         /// PersonelSil, it asks for no confirmation.
         /// </summary>
         public static void FirmaSil()
         {

             DosyaIslemleri dosya = new DosyaIslemleri(@"local.cnf");
             DataBaseConnection DBLocal = new DataBaseConnection(dosya.DosyaOku());

             DBLocal.ConnectionOpen();
             SqlParameter[] Parameters = new SqlParameter[1];
             Parameters[0] = DBLocal.CreateParameter("FirmaNoID", SqlDbType.Int, 3);
             int res;
             res = DBLocal.ExecuteStoredPrecodure("[IstasyonDeleteByFirmaNoID]", Parameters);

             // Same rule as FirmaKaydet: only a result of exactly 0 counts as failure.
             if (res == 0)
                 MessageBox.Show("Firma Silme işleminde hata oluştu");
             else
                 MessageBox.Show("Silme İşlemi Başarılı");
             DBLocal.ConnectionClose();
         }

         /// <summary>
         /// Saves a personnel record as a Cari row by mapping each Personel argument onto the
         /// matching Cari parameter. The 36 names must match what IstasyonInsert-UpdatePersonel
         /// expects, because PersonelDuzelt sends the same layout to the same procedure.
         /// </summary>
         public static void PersonelKaydet(string PersonelKodu, string PersonelAdi, string PersonelAdres1, string PersonelAdres2, string PersonelIl, string PersonelIlce, string PersonelTelefon1, string PersonelTelefon2, string PersonelFaks, string PersonelCepTel, string PersonelVergiDairesi, string PersonelVergiNo, string PersonelTipAdi)
         {


             DosyaIslemleri dosya = new DosyaIslemleri(@"local.cnf");
             DataBaseConnection DBLocal = new DataBaseConnection(dosya.DosyaOku());
             dosya = new DosyaIslemleri(@"remote.elp");
             DataBaseConnection DBRemote = new DataBaseConnection(dosya.DosyaOku());

             DBLocal.ConnectionOpen();

             SqlParameter[] Parameters = new SqlParameter[36];

             // A new Guid is generated on every call, so this method never passes an existing
             // CariID. PersonelDuzelt is the path that sends a known id.
             Parameters[0] = DBLocal.CreateParameter("@CariID", SqlDbType.UniqueIdentifier, Guid.NewGuid());
             Parameters[1] = DBLocal.CreateParameter("@CariKodu", SqlDbType.NVarChar, PersonelKodu);
             Parameters[2] = DBLocal.CreateParameter("@CariAdi", SqlDbType.NVarChar, PersonelAdi);
             Parameters[3] = DBLocal.CreateParameter("@CariYetkili", SqlDbType.NVarChar, "");
             Parameters[4] = DBLocal.CreateParameter("@CariAdres1", SqlDbType.NVarChar, PersonelAdres1);
             Parameters[5] = DBLocal.CreateParameter("@CariAdres2", SqlDbType.NVarChar, PersonelAdres2);
             Parameters[6] = DBLocal.CreateParameter("@CariIl", SqlDbType.NVarChar, PersonelIl);
             Parameters[7] = DBLocal.CreateParameter("@CariIlce", SqlDbType.NVarChar, PersonelIlce);
             Parameters[8] = DBLocal.CreateParameter("@CariTelefon1", SqlDbType.NVarChar, PersonelTelefon1);
             Parameters[9] = DBLocal.CreateParameter("@CariTelefon2", SqlDbType.NVarChar, PersonelTelefon2);
             // CariTelefon3 and CariYetkili have no matching argument and are always sent as empty
             // strings.
             Parameters[10] = DBLocal.CreateParameter("@CariTelefon3", SqlDbType.NVarChar, "");
             Parameters[11] = DBLocal.CreateParameter("@CariFax", SqlDbType.NVarChar, PersonelFaks);
             Parameters[12] = DBLocal.CreateParameter("@CariCepTel", SqlDbType.NVarChar, PersonelCepTel);
             Parameters[13] = DBLocal.CreateParameter("@CariVergiDairesi", SqlDbType.NVarChar, PersonelVergiDairesi);
             Parameters[14] = DBLocal.CreateParameter("@CariVergiNo", SqlDbType.NVarChar, PersonelVergiNo);
             // CariTipID is a fixed Guid, identical to the one in PersonelDuzelt, while CariTipAdi
             // comes from the caller. The type id and the type name are therefore set
             // independently of each other.
             Parameters[15] = DBLocal.CreateParameter("@CariTipID", SqlDbType.UniqueIdentifier, new Guid("45CFC3B0-5AED-4D52-9D21-FAD7653DEE50"));
             Parameters[16] = DBLocal.CreateParameter("@CariTipAdi", SqlDbType.NVarChar, PersonelTipAdi);
             // The block from SubeID through BayiTankkapasitesi is not fed from any argument. It
             // receives zeros, empty strings and, for the license start date, the current time.
             Parameters[17] = DBLocal.CreateParameter("@SubeID", SqlDbType.Int, 0);
             Parameters[18] = DBLocal.CreateParameter("@BayiLisansNo", SqlDbType.NVarChar, "");
             Parameters[19] = DBLocal.CreateParameter("@DagiticiLisansNo", SqlDbType.NVarChar, "");
             Parameters[20] = DBLocal.CreateParameter("@DagiticiAdi", SqlDbType.NVarChar, "");
             Parameters[21] = DBLocal.CreateParameter("@BayiTipi", SqlDbType.NVarChar, "");
             Parameters[22] = DBLocal.CreateParameter("@BayiLisansBaslangicTarihi", SqlDbType.DateTime, DateTime.Now);
             Parameters[23] = DBLocal.CreateParameter("@BayiEnlem", SqlDbType.Decimal, 0d);
             Parameters[24] = DBLocal.CreateParameter("@BayiBoylam", SqlDbType.Decimal, 0d);
             Parameters[25] = DBLocal.CreateParameter("@BayiTankSayisi", SqlDbType.Int, 0);
             Parameters[26] = DBLocal.CreateParameter("@BayiPompaSayisi", SqlDbType.Int, 0);
             Parameters[27] = DBLocal.CreateParameter("@BayiTankkapasitesi", SqlDbType.Decimal, 0d);
             // Each DateTime.Now is read separately, so the creation time, the modification time
             // and the license date can differ by a few milliseconds.
             Parameters[28] = DBLocal.CreateParameter("@OlusturulmaTarihi", SqlDbType.DateTime, DateTime.Now);
             Parameters[29] = DBLocal.CreateParameter("@OlusturanKullaniciKodu", SqlDbType.NVarChar, "");
             Parameters[30] = DBLocal.CreateParameter("@OlusturanKullaniciAdi", SqlDbType.NVarChar, "");
             Parameters[31] = DBLocal.CreateParameter("@DegistirilmeTarihi", SqlDbType.DateTime, DateTime.Now);
             Parameters[32] = DBLocal.CreateParameter("@DegistirenKullaniciKodu", SqlDbType.NVarChar, "");
             Parameters[33] = DBLocal.CreateParameter("@DegistirenKullaniciAdi", SqlDbType.NVarChar, "");
             // Aktarim and CariAktif are both sent as 1, so every record saved here is marked
             // active.
             Parameters[34] = DBLocal.CreateParameter("@Aktarim", SqlDbType.SmallInt, 1);
             Parameters[35] = DBLocal.CreateParameter("@CariAktif", SqlDbType.Bit, 1);

             if (DBLocal.ExecuteStoredPrecodure("IstasyonInsert-UpdatePersonel", Parameters) == 0)
             {
                 MessageBox.Show("Personel Ekleme işleminde hata oluştu");
             }
             else
             {
                 MessageBox.Show("Personel Başarıyla Eklendi");
             }
             DBLocal.ConnectionClose();
         }

         public static void PersonelBosalt(string PersonelKodu, string PersonelAdi, string PersonelAdres1, string PersonelAdres2, string PersonelIl, string PersonelIlce, string PersonelTelefon1, string PersonelTelefon2, string PersonelFaks, string PersonelCepTel, string PersonelVergiDairesi, string PersonelVergiNo)
         {
             PersonelKodu = "";
             PersonelAdi = "";
             PersonelAdres1 = "";
             PersonelAdres2 = "";
             PersonelIl = "";
             PersonelIlce = "";
             PersonelTelefon1 = "";
             PersonelTelefon2 = "";
             PersonelFaks = "";
             PersonelCepTel = "";
             PersonelVergiDairesi = "";
             PersonelVergiNo = "";

         }

         /// <summary>
         /// Updates an existing personnel record in the same way as PersonelKaydet. The differences
         /// are that CariID is parsed from the caller's string instead of generated, and that the
         /// messages speak of editing.
         /// </summary>
         public static void PersonelDuzelt(string CariID, string PersonelKodu, string PersonelAdi, string PersonelAdres1, string PersonelAdres2, string PersonelIl, string PersonelIlce, string PersonelTelefon1, string PersonelTelefon2, string PersonelFaks, string PersonelCepTel, string PersonelVergiDairesi, string PersonelVergiNo, string PersonelTipAdi)
         {

             DosyaIslemleri dosya = new DosyaIslemleri(@"local.cnf");
             DataBaseConnection DBLocal = new DataBaseConnection(dosya.DosyaOku());
             dosya = new DosyaIslemleri(@"remote.elp");
             DataBaseConnection DBRemote = new DataBaseConnection(dosya.DosyaOku());

             DBLocal.ConnectionOpen();


             SqlParameter[] Parameters = new SqlParameter[36];

             // new Guid(string) throws FormatException for a malformed id and
             // ArgumentNullException for null, so an invalid CariID stops the method here before
             // the procedure runs.
             Parameters[0] = DBLocal.CreateParameter("CariID", SqlDbType.UniqueIdentifier, new Guid(CariID));
             Parameters[1] = DBLocal.CreateParameter("CariKodu", SqlDbType.NVarChar, PersonelKodu);
             Parameters[2] = DBLocal.CreateParameter("CariAdi", SqlDbType.NVarChar, PersonelAdi);
             Parameters[3] = DBLocal.CreateParameter("@CariYetkili", SqlDbType.NVarChar, "");
             Parameters[4] = DBLocal.CreateParameter("@CariAdres1", SqlDbType.NVarChar, PersonelAdres1);
             Parameters[5] = DBLocal.CreateParameter("@CariAdres2", SqlDbType.NVarChar, PersonelAdres2);
             Parameters[6] = DBLocal.CreateParameter("@CariIl", SqlDbType.NVarChar, PersonelIl);
             Parameters[7] = DBLocal.CreateParameter("@CariIlce", SqlDbType.NVarChar, PersonelIlce);
             Parameters[8] = DBLocal.CreateParameter("@CariTelefon1", SqlDbType.NVarChar, PersonelTelefon1);
             Parameters[9] = DBLocal.CreateParameter("@CariTelefon2", SqlDbType.NVarChar, PersonelTelefon2);
             Parameters[10] = DBLocal.CreateParameter("@CariTelefon3", SqlDbType.NVarChar, "");
             Parameters[11] = DBLocal.CreateParameter("@CariFax", SqlDbType.NVarChar, PersonelFaks);
             Parameters[12] = DBLocal.CreateParameter("@CariCepTel", SqlDbType.NVarChar, PersonelCepTel);
             Parameters[13] = DBLocal.CreateParameter("@CariVergiDairesi", SqlDbType.NVarChar, PersonelVergiDairesi);
             Parameters[14] = DBLocal.CreateParameter("@CariVergiNo", SqlDbType.NVarChar, PersonelVergiNo);
             Parameters[15] = DBLocal.CreateParameter("@CariTipID", SqlDbType.UniqueIdentifier, new Guid("45CFC3B0-5AED-4D52-9D21-FAD7653DEE50"));
             Parameters[16] = DBLocal.CreateParameter("@CariTipAdi", SqlDbType.NVarChar, PersonelTipAdi);
             Parameters[17] = DBLocal.CreateParameter("@SubeID", SqlDbType.Int, 0);
             Parameters[18] = DBLocal.CreateParameter("@BayiLisansNo", SqlDbType.NVarChar, "");
             Parameters[19] = DBLocal.CreateParameter("@DagiticiLisansNo", SqlDbType.NVarChar, "");
             Parameters[20] = DBLocal.CreateParameter("@DagiticiAdi", SqlDbType.NVarChar, "");
             Parameters[21] = DBLocal.CreateParameter("@BayiTipi", SqlDbType.NVarChar, "");
             Parameters[22] = DBLocal.CreateParameter("@BayiLisansBaslangicTarihi", SqlDbType.DateTime, DateTime.Now);
             Parameters[23] = DBLocal.CreateParameter("@BayiEnlem", SqlDbType.Decimal, 0d);
             Parameters[24] = DBLocal.CreateParameter("@BayiBoylam", SqlDbType.Decimal, 0d);
             Parameters[25] = DBLocal.CreateParameter("@BayiTankSayisi", SqlDbType.Int, 0);
             Parameters[26] = DBLocal.CreateParameter("@BayiPompaSayisi", SqlDbType.Int, 0);
             Parameters[27] = DBLocal.CreateParameter("@BayiTankkapasitesi", SqlDbType.Decimal, 0d);
             // On an edit, OlusturulmaTarihi is still sent as the current time, just like
             // DegistirilmeTarihi.
             Parameters[28] = DBLocal.CreateParameter("@OlusturulmaTarihi", SqlDbType.DateTime, DateTime.Now);
             Parameters[29] = DBLocal.CreateParameter("@OlusturanKullaniciKodu", SqlDbType.NVarChar, "");
             Parameters[30] = DBLocal.CreateParameter("@OlusturanKullaniciAdi", SqlDbType.NVarChar, "");
             Parameters[31] = DBLocal.CreateParameter("@DegistirilmeTarihi", SqlDbType.DateTime, DateTime.Now);
             Parameters[32] = DBLocal.CreateParameter("@DegistirenKullaniciKodu", SqlDbType.NVarChar, "");
             Parameters[33] = DBLocal.CreateParameter("@DegistirenKullaniciAdi", SqlDbType.NVarChar, "");
             Parameters[34] = DBLocal.CreateParameter("@Aktarim", SqlDbType.SmallInt, 1);
             Parameters[35] = DBLocal.CreateParameter("@CariAktif", SqlDbType.Bit, 1);

             // Uses the same procedure as PersonelKaydet. Only the CariID value and the message
             // texts differ between the two methods.
             if (DBLocal.ExecuteStoredPrecodure("IstasyonInsert-UpdatePersonel", Parameters) == 0)
             {
                 MessageBox.Show("Personel Düzeltme işleminde hata oluştu");
             }
             else
             {
                 MessageBox.Show("Personel Bilgileri Başarıyla Düzenlendi");
             }
             DBLocal.ConnectionClose();
         }

         /// <summary>
         /// Deletes a personnel record located by its code. Only PersonelKodu reaches the query;
         /// the other arguments do not affect which row is removed.
         /// </summary>
         public static void PersonelSil(string PersonelKodu, string PersonelAdi, string PersonelAdres1, string PersonelAdres2, string PersonelIl, string PersonelIlce, string PersonelTelefon1, string PersonelTelefon2, string PersonelFaks, string PersonelCepTel, string PersonelVergiDairesi, string PersonelVergiNo)
         {

             DosyaIslemleri dosya = new DosyaIslemleri(@"local.cnf");
             DataBaseConnection DBLocal = new DataBaseConnection(dosya.DosyaOku());
             dosya = new DosyaIslemleri(@"remote.elp");
             DataBaseConnection DBRemote = new DataBaseConnection(dosya.DosyaOku());

             DBLocal.ConnectionOpen();
             SqlParameter[] Parameters = new SqlParameter[1];
             // CariID is fetched with MyScalar by code. Single quotes are doubled, so a code such
             // as AB'C becomes AB''C inside the literal, and the N prefix keeps the literal
             // Unicode. A null PersonelKodu throws at Replace.
             Parameters[0] = DBLocal.CreateParameter("CariID", SqlDbType.UniqueIdentifier, DBLocal.MyScalar("Select CariID from IstasyonCariler where CariKodu=N'" + PersonelKodu.Replace("'", "''") + "'"));
             // The lookup has already run by the time the user is asked, so the query happens even
             // when the deletion is then cancelled.
             DialogResult result = MessageBox.Show("Silmeye devam etmek istiyormusunuz?", "Mesaj", MessageBoxButtons.YesNo);

             if (result == DialogResult.Yes)
             {
             // On Yes, the record is removed through IstasyonDeleteCariById. The return value is
             // not inspected, and no message is shown on this path.
             DBLocal.ExecuteStoredPrecodure("[IstasyonDeleteCariById]", Parameters);

             PersonelKodu = "";
             PersonelAdi = "";
             PersonelAdres1 = "";
             PersonelAdres2 = "";
             PersonelIl = "";
             PersonelIlce = "";
             PersonelTelefon1 = "";
             PersonelTelefon2 = "";
             PersonelFaks = "";
             PersonelCepTel = "";
             PersonelVergiDairesi = "";
             PersonelVergiNo = "";
             }
             else if (result == DialogResult.No)
             {
                 MessageBox.Show("Silme işlemi iptal edildi");
             }
             // Reached on both the Yes and No paths, so the connection is closed either way.
             DBLocal.ConnectionClose();
         }

    }
}
