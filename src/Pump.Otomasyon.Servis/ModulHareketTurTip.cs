/*
 * Resolves document types (tür) and subtypes (tip) for a module from comma-separated ID lists
 * stored in the database. A module row holds the TurIDs of its types. Each type row holds the
 * TipIDs of its subtypes. Each ID is looked up one by one to get its display name. The name-to-ID
 * methods go the other way and return the integer ID for a given name. All queries are built as
 * text, with quotes doubled by SqlMetin.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Pump.Otomasyon.Data;


namespace Pump.Otomasyon.Servis
{
    public class ModulHareketTurTip
    {
        DataBaseConnection DBLocal;

        public ModulHareketTurTip()
        {
            DBLocal = new DataBaseConnection();
        }

        /// <summary>
        /// Doubles single quotes so the value fits inside a quoted SQL literal; null stays null.
        /// </summary>
        private static string SqlMetin(string deger)
        {
            return deger == null ? null : deger.Replace("'", "''");
        }

        /// <summary>
        /// Example: if TurID is "1,3", two lookups return the TurAdi of 1 and of 3, in that order.
        /// A missing module or an empty TurID returns the single entry "Tür Yok". Any exception,
        /// such as an ID with no matching row at Rows[0], returns null instead.
        /// </summary>
        public string[] BelgeTurList(string ModulAdi)
        {
            try
            {
                DataTable dtTurID = DBLocal.MyReader("Select TurID From Moduller where ModulAdi='" + SqlMetin(ModulAdi) + "'");
                string[] turIDler = dtTurID.Rows.Count > 0 ? dtTurID.Rows[0]["TurID"].ToString().Split(',') : new string[0];
                string[] BelgeTurleri = new string[turIDler.Length];
                if (dtTurID.Rows.Count > 0 && dtTurID.Rows[0]["TurID"].ToString().Length > 0)
                {
                    for (int i = 0; i < turIDler.Length; i++)
                    {
                        DataTable dtBelgeTuru = DBLocal.MyReader("SELECT TurID,TurAdi FROM ModulHareketTurleri where TurID='" + SqlMetin(turIDler[i]) + "'");
                        BelgeTurleri[i] = dtBelgeTuru.Rows[0]["TurAdi"].ToString();
                    }
                }
                else
                {
                    string[] belgeTur = { "Tür Yok" };
                    return belgeTur;
                }
                return BelgeTurleri;
            }
            catch (Exception)
            {
            }
            return null;
        }

        public string[] BelgeTipList(string TurAdi)
        {
            // Replaces the connection set by the constructor on each call.
            DBLocal = new DataBaseConnection();
            try
            {
                // Same flow as BelgeTurList, one level down. The type named TurAdi supplies a
                // comma-separated TipID list, each ID is resolved to TipAdi, and an empty result
                // gives {"Tip Yok"}.
                DataTable dtTipID = DBLocal.MyReader("Select TipID From ModulHareketTurleri where TurAdi='" + SqlMetin(TurAdi) + "'");
                string[] tipIDler = dtTipID.Rows.Count > 0 ? dtTipID.Rows[0]["TipID"].ToString().Split(',') : new string[0];
                string[] BelgeTipleri = new string[tipIDler.Length];
                if (dtTipID.Rows.Count > 0 && dtTipID.Rows[0]["TipID"].ToString().Length > 0)
                {
                    for (int i = 0; i < tipIDler.Length; i++)
                    {
                        DataTable dtBelgeTipi = DBLocal.MyReader("SELECT TipID,TipAdi FROM ModulHareketTipleri where TipID='" + SqlMetin(tipIDler[i]) + "'");
                        BelgeTipleri[i] = dtBelgeTipi.Rows[0]["TipAdi"].ToString();
                    }
                }
                else
                {
                    string[] belgeTip = { "Tip Yok" };
                    return belgeTip;
                }
                return BelgeTipleri;
            }
            catch (Exception)
            {
            }
            return null;
        }

        /// <summary>
        /// Takes the first matching row and converts TurID to int. Unlike the list methods there is
        /// no catch here, so an unknown name or a non-numeric ID throws to the caller.
        /// </summary>
        public int BelgeTurIDGetir(string TurAdi)
        {
            DataTable dtTurID = DBLocal.MyReader("SELECT TurID FROM ModulHareketTurleri where TurAdi='" + SqlMetin(TurAdi) + "'");
            int turID = Convert.ToInt32(dtTurID.Rows[0]["TurID"].ToString());
            return turID;
        }

        /// <summary>
        /// Mirror of BelgeTurIDGetir for subtypes; it also throws when no row matches.
        /// </summary>
        public int BelgeTipIDGetir(string TipAdi)
        {
            DataTable dtTipID = DBLocal.MyReader("SELECT TipID FROM ModulHareketTipleri where TipAdi='" + SqlMetin(TipAdi) + "'");
            int tipID = Convert.ToInt32(dtTipID.Rows[0]["TipID"].ToString());
            return tipID;
        }

    }
}
