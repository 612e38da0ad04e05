/*
 * Looks up document type names and their kind names in BelgeTipleri and BelgeTurleri using SQL
 * text built from string arguments, with each value passed through SqlMetin before it is quoted.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Pump.Otomasyon.Data;

namespace Pump.Otomasyon.Servis
{
    public class BelgeTurTip
    {
        DataBaseConnection DBLocal;
        public BelgeTurTip()
        {
            DBLocal = new DataBaseConnection();
        }

        public string[] BelgeTipList()
        {
            DataTable dt = DBLocal.MyReader("Select BelgeTipiAdi from BelgeTipleri");
            string[] BelgeAdi = new string[dt.Rows.Count];
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                BelgeAdi[i] = dt.Rows[i]["BelgeTipiAdi"].ToString();
            }
            return BelgeAdi;
        }

        public string[] BelgeTurList(string BelgeAdi)
        {
            string[] BelgeTurAdi;
            try
            {
                DataTable dt = DBLocal.MyReader("Select BelgeTurID From BelgeTipleri where BelgeTipiAdi='" + SqlMetin(BelgeAdi) + "'");
                // BelgeTurID holds a comma-separated list of ids; for example, "3,5" splits into
                // two ids, and the loop looks up each one's name in BelgeTurleri.
                string[] BelgeTurID = dt.Rows.Count > 0 ? dt.Rows[0]["BelgeTurID"].ToString().Split(',') : new string[0];
                BelgeTurAdi = new string[BelgeTurID.Length];
                if (dt.Rows.Count > 0 && dt.Rows[0]["BelgeTurID"].ToString().Length > 0)
                {
                    for (int i = 0; i < BelgeTurID.Length; i++)
                    {
                        DataTable dtt = DBLocal.MyReader("SELECT BelgeTurID,BelgeTurAdi FROM BelgeTurleri where BelgeTurID='" + SqlMetin(BelgeTurID[i]) + "'");
                        // An id with no row in BelgeTurleri makes Rows[0] throw, and the catch
                        // then returns null for the whole list.
                        BelgeTurAdi[i] = dtt.Rows[0]["BelgeTurAdi"].ToString();
                    }
                }
                else
                {
                    // When no type matches or its id list is empty, the result is a one-element
                    // placeholder array rather than an empty one.
                    BelgeTurAdi = new string[] { "Tür Yok" };
                }
            }
            catch (Exception)
            {
                BelgeTurAdi = null;
            }
            return BelgeTurAdi;
        }

        /// <summary>
        /// Rows[0] is read without a check, so an unknown name throws; BelgeTurIDGetir behaves the
        /// same way.
        /// </summary>
        public int BelgeTipIDGetir(string BelgeTipAdi)
        {
            DataTable dt = DBLocal.MyReader("Select BelgeTipiID From BelgeTipleri where BelgeTipiAdi='" + SqlMetin(BelgeTipAdi) + "'");
            int BelgeTipID = Convert.ToInt32(dt.Rows[0]["BelgeTipiID"].ToString());
            return BelgeTipID;
        }

        public int BelgeTurIDGetir(string BelgeTurAdi)
        {
            DataTable dt = DBLocal.MyReader("Select BelgeTurID From BelgeTurleri where BelgeTurAdi='" + SqlMetin(BelgeTurAdi) + "'");
            int BelgeTurID = Convert.ToInt32(dt.Rows[0]["BelgeTurID"].ToString());
            return BelgeTurID;
        }

        /// <summary>
        /// Doubles single quotes so the value stays inside a quoted SQL literal, so a'b becomes
        /// a''b; null is returned as null.
        /// </summary>
        private static string SqlMetin(string deger)
        {
            return deger == null ? null : deger.Replace("'", "''");
        }
    }
}
