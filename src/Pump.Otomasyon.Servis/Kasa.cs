/*
 * Stores and reads cash-register records (Kasalar) through DataBaseConnection. Each instance gets
 * a new GUID as KasaID when it is built and opens its own DataBaseConnection. Saving and the
 * single-record lookup go through stored procedures with typed parameters. The full listing uses a
 * fixed SELECT. Deleting builds its SQL text from the GUID.
 */
using System;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using Pump.Otomasyon.Data;

namespace Pump.Otomasyon.Servis
{
    public class Kasa
    {
        /// <summary>
        /// Created per instance in the constructor, so every Kasa, including one built only to
        /// carry values, has its own connection object.
        /// </summary>
        private DataBaseConnection DBLocal;

        public Kasa()
        {
            // A fresh object already has a generated key, so a caller can pass it straight to
            // KasaKaydet without setting KasaID first.
            KasaID = DataBaseConnection.GuidOlustur();
            DBLocal = new DataBaseConnection();
        }

        public Guid KasaID { get; set; }
        public string KasaKodu { get; set; }
        public string KasaAdi { get; set; }
        public string KasaSorumlusu { get; set; }
        public Guid KasaSorumlusuID { get; set; }
        public Guid KasaParentID { get; set; }



        /// <summary>
        /// Saves the fields of the argument k, not of this instance. The integer returned is
        /// whatever ExecuteStoredPrecodure reports for the procedure.
        /// </summary>
        public int KasaKaydet(Kasa k)
        {
            SqlParameter[] Parameters = 
            { 
                 DBLocal.CreateParameter("@KasaID", SqlDbType.UniqueIdentifier,k.KasaID),
                 DBLocal.CreateParameter("@KasaKodu", SqlDbType.NVarChar,k.KasaKodu),
                 DBLocal.CreateParameter("@KasaAdi", SqlDbType.NVarChar, k.KasaAdi),
                 DBLocal.CreateParameter("@KasaSorumlusu", SqlDbType.NVarChar, k.KasaSorumlusu),
                 DBLocal.CreateParameter("@KasaSorumlusuID", SqlDbType.UniqueIdentifier, k.KasaSorumlusuID),
                 DBLocal.CreateParameter("@KasaParentID", SqlDbType.UniqueIdentifier, k.KasaParentID)
            };
            int result = DBLocal.ExecuteStoredPrecodure("Insert-UpdateKasalar", Parameters);
            return result;
        }
        public DataTable KasaListesi()
        {
            // Only four columns are selected, so the sorumlu ID and parent ID are not in this
            // table.
            string Sql = "select KasaID,KasaKodu,KasaAdi,KasaSorumlusu from Kasalar";
            return DBLocal.GetDataTable(Sql);
        }

        /// <summary>
        /// Returns the first row whose first column equals ID, or null when the procedure returns
        /// no such row. The first column is cast to Guid, so it must be a uniqueidentifier.
        /// </summary>
        public DataRow KasaListFromKey(Guid ID)
        {
            SqlParameter[] Parameters = 
            { 
                DBLocal.CreateParameter("@KasaID", SqlDbType.UniqueIdentifier,ID),
            };
            DataTable dtKasaListesi = DBLocal.GetDataTableByStoredProcedure("KasaBilgileriListele", Parameters);
            foreach (DataRow drKasaListesi in dtKasaListesi.Rows)
            {
                if ((Guid)drKasaListesi.ItemArray[0] == ID)
                {
                   return drKasaListesi ;
                }
            }
            return null;
        }
        /// <summary>
        /// Passes KasaID to the KasaKodList procedure and returns its result table unchanged.
        /// </summary>
        public DataTable NodesFromID(Guid KasaID)
        {
            SqlParameter[] Parameters = 
            { 
                 DBLocal.CreateParameter("@KasaID", SqlDbType.UniqueIdentifier, KasaID),
            };
            DataTable dtNodes = DBLocal.GetDataTableByStoredProcedure("KasaKodList", Parameters);
            return dtNodes;
        }

        public object KasaSil(Guid KasaID)
        {
            // The GUID's default string form (hyphenated, 36 characters) is placed inside quotes
            // in the DELETE text. The returned object is passed straight through from MyScalar.
            object result = DBLocal.MyScalar("Delete From Kasalar Where KasaID='" + KasaID + "'");
            return result;
        }
    }
}
