/*
 * Reads and writes general module parameters in the local database. ParametreKayit saves a
 * personnel id together with a module type and kind through a stored procedure and reports the
 * result in a message box. The two getters each resolve a Cari row, one through the Parametreler
 * table and one through a document, and both return null when the first lookup finds nothing.
 */
using System;
using System.Windows.Forms;
using System.Data.SqlClient;
using System.Data;
using Pump.Otomasyon.Data;

namespace Pump.Otomasyon.Servis
{
    public class GenelParametreler
    {
        public void ParametreKayit(Guid PersonelID, int ModulTur, int ModulTip)
        {


            // Uses the parameterless DataBaseConnection constructor, unlike the Firma methods,
            // which read local.cnf.
            DataBaseConnection DBLocal = new DataBaseConnection();

            DBLocal.ConnectionOpen();

            SqlParameter[] Parameters = new SqlParameter[3];

            Parameters[0] = DBLocal.CreateParameter("@PersonelID", SqlDbType.UniqueIdentifier, PersonelID);
            Parameters[1] = DBLocal.CreateParameter("@ModulTur", SqlDbType.Int, ModulTur);
            Parameters[2] = DBLocal.CreateParameter("@ModulTip", SqlDbType.Int, ModulTip);

            // A return of 0 means failure. Both branches close the connection after showing their
            // message.
            if (DBLocal.ExecuteStoredPrecodure("GenelParametrelerInsertUpdate", Parameters) == 0)
            {
                MessageBox.Show("Parametreler Kaydedilemedi");
                DBLocal.ConnectionClose();
            }
            else
            {
                MessageBox.Show("Parametreler Başarıyla Kaydedildi");
                DBLocal.ConnectionClose();
            }
        }
        public System.Data.DataTable DisSatisCarisiGetir()
        {
            DataBaseConnection DBLocal = new DataBaseConnection();

            // Only the first matching PID row is used. Callers must handle the null returned when
            // no parameter with ModulTur 8 and ModulTip 21 exists.
            System.Data.DataTable dt = DBLocal.MyReader("Select PID From Parametreler where ModulTur=8 and ModulTip=21");
            if(dt.Rows.Count != 0)
            {
            System.Data.DataTable dt1 = DBLocal.MyReader("Select CariID,CariKodu,CariAdi From Cariler where CariID='" + dt.Rows[0]["PID"].ToString().Replace("'", "''") + "'");
                return dt1;
            }
            else
            {
                return null;
            }
        }
        public System.Data.DataTable SeciliDisSatisCarisiGetir(string BelgeID )
        {
            DataBaseConnection DBLocal = new DataBaseConnection();

            // A null BelgeID becomes an empty string so that Replace does not throw. The result is
            // null when the document has no row.
            System.Data.DataTable dt = DBLocal.MyReader("Select CariID From IrsaliyeFatura where BelgeID='" + (BelgeID ?? "").Replace("'", "''") + "'");
            if (dt.Rows.Count != 0)
            {
                System.Data.DataTable dt1 = DBLocal.MyReader("Select CariID,CariKodu,CariAdi From Cariler where CariID='" + dt.Rows[0]["CariID"].ToString().Replace("'", "''") + "'");
                return dt1;
            }
            else
            {
                return null;
            }
        }
    }
}
