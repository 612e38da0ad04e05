/*
 * Reads the BayiBilgisi table once at construction and serves its first row or the whole table
 * from that cached copy, while BayiData runs a fresh query for a fixed set of columns.
 */
using System.Data;
using Pump.Otomasyon.Data;

namespace Pump.Otomasyon.Servis
{
    public class Bayi
    {
        private DataBaseConnection DBConnect;
        private DataTable dt;
        public Bayi()
        {
            DBConnect = new DataBaseConnection();
            dt = DBConnect.DBSelect("Select * from BayiBilgisi").Tables[0];
        }

        public DataTable BayiData()
        {
            return DBConnect.MyReader("Select BayiID,BayiLisansNo,BayiAdi,DagiticiID,DagiticiLisansNo,DagiticiAdi from BayiBilgisi");
        }

        /// <summary>
        /// Empty and DBNull cells become "0"; for example, an empty cell gives "0" and "12" stays
        /// "12".
        /// </summary>
        public static string StringFormatla(DataRow row, string ColumnName)
        {
            return string.IsNullOrEmpty(row[ColumnName].ToString()) ? "0" : row[ColumnName].ToString();
        }

        public bool BayiListesiGoster()
        {
            if (dt != null & dt.Rows.Count > 0)
            {
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// When the cache has no rows, this returns a new row with the table's columns that is not
        /// added to the table.
        /// </summary>
        public DataRow GetDataTableRow()
        {
            if (BayiListesiGoster())
            {
                return dt.Rows[0];
            }
            else
            {
                return dt.NewRow();
            }
        }



        public DataTable BayiBilgi()
        {
            return dt;
        }


    }
}
