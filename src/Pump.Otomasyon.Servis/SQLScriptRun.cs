/*
 * Checks for numbered .sql script files under C:\PompaOtomasyon, runs a script's text against the
 * database batch by batch, and records each run in SQLScriptCalistirmaLog. The methods do not
 * depend on each other. The DBConnect and dt fields are shared, but every call that uses them
 * assigns them afresh. SQLScriptExecute opens and closes its own SqlConnection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Text.RegularExpressions;
using System.Data.SqlClient;
using Pump.Otomasyon.Data;
using System.Data;

namespace Pump.Otomasyon.Servis
{
    public class SQLScriptRun
    {
        DataBaseConnection DBConnect;
        DataTable dt;
        public int SonSQLScriptIDGetir()
        {
            DBConnect = new DataBaseConnection();
            // Takes the newest log row by Tarih; an empty log gives 0 rather than an exception.
            dt = DBConnect.DBSelect("select top 1 SID from SQLScriptCalistirmaLog order by Tarih desc").Tables[0];

            if (dt.Rows.Count > 0)
                return Convert.ToInt32(dt.Rows[0]["SID"].ToString());
            else
                return 0;
        }
        public bool SonScriptVarMiKontrol(int SID)
        {
            // The file name is the ID itself, e.g. SID 7 checks C:\PompaOtomasyon\7.sql.
            bool sonVarmi = File.Exists(@"C:\PompaOtomasyon\" + SID + ".sql");

            if (sonVarmi)
                return true;
            else
                return false;
        }
        public bool IlkScriptVarMiKontrol()
        {
            bool dosyaVarmi = File.Exists(@"C:\PompaOtomasyon\1.sql");
            if (dosyaVarmi)
                return true;
            else
                return false;
        }
        public void CalisanSQLScriptKayit(int SID, bool Durum, string HataMesaji)
        {
            DataBaseConnection cls = new DataBaseConnection();

            cls.ConnectionOpen();

            SqlParameter[] para ={cls.CreateParameter("@SID", SqlDbType.Int,SID)
                               , cls.CreateParameter("@Durum", SqlDbType.Bit,Durum)
                               , cls.CreateParameter("@HataMesaji", SqlDbType.NVarChar,HataMesaji)};
            cls.ExecuteStoredPrecodure("InsertSQLScriptCalistirmaLog", para);
            cls.ConnectionClose();
        }
        public String SQLScriptExecute(string script)
        {
            string sonuc = "";
            DBConnect = new DataBaseConnection();
            SqlConnection conn = new SqlConnection(DBConnect.SqlConnStringOlustur());

            // Split script on GO command, a line of its own
            IEnumerable<string> commandStrings = Regex.Split(script, @"^[ \t]*GO[ \t]*\r?$", RegexOptions.Multiline);

            // Open connection
            conn.Open();

            // RegexOptions.Multiline makes ^ and $ match at each line, and \r? absorbs the
            // carriage return of CRLF text. The match is case-sensitive, so only an upper-case GO
            // separates batches. Blank pieces, such as the text after a trailing GO, are skipped
            // below.
            foreach (string commandString in commandStrings)
            {
                if (commandString.Trim() != string.Empty)
                {
                    SqlCommand cmd = new SqlCommand(commandString, conn);
                    // A failing batch does not stop the loop. Its message overwrites sonuc, so the
                    // caller gets only the last error, and an empty string means every batch ran
                    // without an exception.
                    try
                    {
                        cmd.ExecuteNonQuery();
                    }
                    catch (Exception exx)
                    {
                        sonuc = exx.Message;
                    }
                }
            }
            conn.Close();
            return sonuc;
        }
    }
}
