/*
 * Wraps ADO.NET access to SQL Server. The settings list, read from local.cnf or passed in, is
 * turned into a connection string. Every query method goes through Calistir, which opens a new
 * SqlConnection for that one command, runs a delegate on the command, then disposes both.
 * Result-set methods pass through Doldur to fill a DataSet, while scalar and non-query methods
 * give Calistir their own delegate. The baglanti field is opened and closed only by ConnectionOpen
 * and ConnectionClose and is never given to a command, so those two calls do not affect any query
 * method.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;

namespace Pump.Otomasyon.Data
{
    public class DataBaseConnection
    {
        /// <summary>
        /// Settings are read by position: 0 server, 1 database, 2 user ID, 3 password (optional).
        /// </summary>
        private ArrayList ayarlar;
        private SqlConnection baglanti;

        // local.cnf: sunucu, veritabani, kullanici, sifre (her satirda bir deger)
        public DataBaseConnection()
            : this(new DosyaIslemleri("local.cnf").DosyaOku())
        {
        }

        /// <summary>
        /// The connection string is built here, so a list with fewer than three entries already
        /// fails at construction with the ArrayList index error.
        /// </summary>
        public DataBaseConnection(ArrayList ayarlar)
        {
            this.ayarlar = ayarlar;
            baglanti = new SqlConnection(SqlConnStringOlustur());
        }

        public static Guid GuidOlustur()
        {
            return Guid.NewGuid();
        }

        public string SqlConnStringOlustur()
        {
            SqlConnectionStringBuilder sb = new SqlConnectionStringBuilder();
            sb.DataSource = ayarlar[0].ToString();
            sb.InitialCatalog = ayarlar[1].ToString();
            sb.UserID = ayarlar[2].ToString();
            // With only three entries the password is an empty string.
            sb.Password = ayarlar.Count > 3 ? ayarlar[3].ToString() : string.Empty;
            return sb.ConnectionString;
        }

        public void ConnectionOpen()
        {
            if (baglanti.State != ConnectionState.Open)
                baglanti.Open();
        }

        public void ConnectionClose()
        {
            if (baglanti.State != ConnectionState.Closed)
                baglanti.Close();
        }

        public SqlParameter CreateParameter(string name, SqlDbType type, object value)
        {
            SqlParameter prm = new SqlParameter(name, type);
            // A C# null is replaced by DBNull.Value so that the parameter is sent as SQL NULL.
            prm.Value = value ?? DBNull.Value;
            return prm;
        }

        // Her komut havuzdan alinan kendi baglantisinda calisir
        private T Calistir<T>(string sql, CommandType tip, SqlParameter[] prm, Func<SqlCommand, T> islem)
        {
            // The connection string is rebuilt for each call. ADO.NET pools physical connections
            // that share the same string, so each call does not open a fresh server session.
            using (SqlConnection conn = new SqlConnection(SqlConnStringOlustur()))
            using (SqlCommand cmd = new SqlCommand(sql, conn))
            {
                cmd.CommandType = tip;
                if (prm != null)
                    cmd.Parameters.AddRange(prm);
                conn.Open();
                try
                {
                    return islem(cmd);
                }
                finally
                {
                    // This runs even when the delegate throws. It detaches the caller's
                    // SqlParameter objects, because one that is still in this command's collection
                    // cannot be added to another command.
                    cmd.Parameters.Clear();
                }
            }
        }

        private DataSet Doldur(string sql, CommandType tip, SqlParameter[] prm)
        {
            return Calistir(sql, tip, prm, cmd =>
            {
                DataSet ds = new DataSet();
                new SqlDataAdapter(cmd).Fill(ds);
                // A statement or procedure that returns no result set leaves Tables empty, and the
                // placeholder keeps callers' Tables[0] from failing.
                if (ds.Tables.Count == 0)
                    ds.Tables.Add(new DataTable());
                return ds;
            });
        }

        public object MyScalar(string sql)
        {
            // ExecuteScalar gives the first column of the first row, null when there are no rows,
            // and DBNull when that value is SQL NULL.
            return Calistir(sql, CommandType.Text, null, cmd => cmd.ExecuteScalar());
        }

        public DataTable GetDataTable(string sql)
        {
            return Doldur(sql, CommandType.Text, null).Tables[0];
        }

        public DataTable MyReader(string sql)
        {
            return GetDataTable(sql);
        }

        public DataTable SelectSQLCalistir(string sql)
        {
            return GetDataTable(sql);
        }

        public DataSet DBSelect(string sql)
        {
            return Doldur(sql, CommandType.Text, null);
        }

        public int SQLCalistir(string sql, SqlParameter[] prm)
        {
            // Returns the number of rows affected, or -1 for a statement that changes no rows.
            return Calistir(sql, CommandType.Text, prm, cmd => cmd.ExecuteNonQuery());
        }

        public int ExecuteStoredPrecodure(string procName, SqlParameter[] prm)
        {
            return Calistir(procName, CommandType.StoredProcedure, prm, cmd => cmd.ExecuteNonQuery());
        }

        public DataTable GetDataTableByStoredProcedure(string procName)
        {
            // A null parameter array is skipped by Calistir, so the procedure runs with no
            // arguments.
            return GetDataTableByStoredProcedure(procName, null);
        }

        public DataTable GetDataTableByStoredProcedure(string procName, SqlParameter[] prm)
        {
            return Doldur(procName, CommandType.StoredProcedure, prm).Tables[0];
        }
    }
}
