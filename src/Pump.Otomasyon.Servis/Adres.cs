/*
 * Holds one address and moves address and location data to and from the database through a
 * DataBaseConnection that each instance creates. AdresEkleGuncelle sends every property of a given
 * Adres to one stored procedure. AdresListbyID rebuilds Adres objects from a stored procedure
 * result by column position. IllerList, IlceList and IlList query the Iller and Ilceler tables
 * directly with SQL text. The methods read their argument rather than the instance they are called
 * on, so any Adres can be used to call them.
 */
namespace Pump.Otomasyon.Servis
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;
    using System.Linq;
    using System.Windows.Forms;
    using Pump.Otomasyon.Data;

    public class Adres
    {
        /// <summary>
        /// Connection helper owned by this instance; every Adres built in AdresListbyID also
        /// creates its own.
        /// </summary>
        DataBaseConnection DBLocal;
        public Adres()
        {
            DBLocal = new DataBaseConnection();
        }

        public int AdresID { get; set; }
        public string AdresTipi { get; set; }
        public Guid ID { get; set; }
        public string Ilce { get; set; }
        public string AdresSatir1 { get; set; }
        public string AdresSatir2 { get; set; }
        public string Telefon1 { get; set; }
        public string Telefon2 { get; set; }
        public string Faks { get; set; }

        /// <summary>
        /// Passes all nine properties of a, including AdresID, to the Insert-UpdateAdres stored
        /// procedure and returns the integer that ExecuteStoredPrecodure reports.
        /// </summary>
        public int AdresEkleGuncelle(Adres a)
        {
            SqlParameter[] prm ={
                                   DBLocal.CreateParameter("@AdresID", SqlDbType.Int, a.AdresID),
                                   DBLocal.CreateParameter("@AdresTipi", SqlDbType.NVarChar, a.AdresTipi),
                                   DBLocal.CreateParameter("@Ilce", SqlDbType.NVarChar, a.Ilce),
                                   DBLocal.CreateParameter("@ID", SqlDbType.UniqueIdentifier, a.ID),
                                   DBLocal.CreateParameter("@AdresSatir1", SqlDbType.NVarChar, a.AdresSatir1),
                                   DBLocal.CreateParameter("@AdresSatir2", SqlDbType.NVarChar, a.AdresSatir2),
                                   DBLocal.CreateParameter("@Telefon1", SqlDbType.NVarChar, a.Telefon1),
                                   DBLocal.CreateParameter("@Telefon2", SqlDbType.NVarChar, a.Telefon2),
                                   DBLocal.CreateParameter("@Faks", SqlDbType.NVarChar, a.Faks),
                               };
            int sonuc = DBLocal.ExecuteStoredPrecodure("Insert-UpdateAdres", prm);
            return sonuc;
        }

        /// <summary>
        /// Each row is mapped by column index, so the procedure must return columns in the order
        /// AdresID, AdresTipi, Ilce, ID, AdresSatir1, AdresSatir2, Telefon1, Telefon2, Faks; an
        /// empty result yields an empty list.
        /// </summary>
        public List<Adres> AdresListbyID(Guid ID)
        {
            SqlParameter[] prm ={
                                   
                                   DBLocal.CreateParameter("@ID", SqlDbType.UniqueIdentifier,ID)
                               };
            DataTable dt = DBLocal.GetDataTableByStoredProcedure("AdresListbyID", prm);
            List<Adres> adresListesi = new List<Adres>();
            foreach (DataRow item in dt.Rows)
            {
                Adres adres = new Adres();
                // A direct cast, so a DBNull or non-int value in the first column throws
                // InvalidCastException.
                adres.AdresID = (int)item.ItemArray[0];
                adres.AdresTipi = item.ItemArray[1].ToString();
                adres.Ilce = item.ItemArray[2].ToString();
                // The Guid is parsed from the column's text, and DBNull becomes an empty string,
                // which makes the Guid constructor throw FormatException.
                adres.ID = new Guid(item.ItemArray[3].ToString());
                adres.AdresSatir1 = item.ItemArray[4].ToString();
                adres.AdresSatir2 = item.ItemArray[5].ToString();
                adres.Telefon1 = item.ItemArray[6].ToString();
                adres.Telefon2 = item.ItemArray[7].ToString();
                adres.Faks = item.ItemArray[8].ToString();
                adresListesi.Add(adres);
            }
            return adresListesi;
        }

        public DataTable IllerList()
        {
            DataTable dt = DBLocal.MyReader("Select * from Iller");
            return dt;
        }

        /// <summary>
        /// Any exception from the query is caught and null is returned, so callers have to check
        /// for null as well as for an empty table.
        /// </summary>
        public DataTable IlceList(int IlID)
        {
            DataTable dt2;
            try
            {
                // The int is joined into the SQL text, so an IlID of 34 gives the filter IlID=34.
                DataTable dt = DBLocal.MyReader("Select * From Ilceler where IlID=" + IlID + "");
                dt2 = dt;
            }
            catch (Exception)
            {
                dt2 = null;
            }
            return dt2;
        }

        /// <summary>
        /// Returns only the Il names in the order the table returns them; an empty Iller table
        /// gives a zero-length array.
        /// </summary>
        public string[] IlList()
        {
            DataTable dt = DBLocal.MyReader("Select Il from Iller");
            string[] iller = new string[dt.Rows.Count];
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                iller[i] = dt.Rows[i]["Il"].ToString();
            }
            return iller;
        }
    }
}
