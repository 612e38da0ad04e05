/*
 * Looks up movement type IDs with string-built SQL through one DataBaseConnection. The named
 * turn's TipID column holds a comma-separated list, and each listed ID is checked against
 * ModulHareketTipleri for the given type name.
 */
using System;
using System.Data;
using Pump.Otomasyon.Data;

namespace Pump.Otomasyon.Servis
{
    public class Servisler
    {
        DataBaseConnection DBLocal;
        public Servisler()
        {
            DBLocal = new DataBaseConnection();
        }

        private static string SqlMetin(string deger)
        {
            return deger == null ? null : deger.Replace("'", "''");
        }

        // Hareket turunun (Tahsilat, Veresiye ...) tipleri arasindan adi verilen tipin ID'sini dondurur
        public int HareketTipIDFromHareket(string turAdi, string tipAdi)
        {
            DataTable dtTur = DBLocal.MyReader("Select TipID From ModulHareketTurleri where TurAdi='" + SqlMetin(turAdi) + "'");
            foreach (DataRow drTur in dtTur.Rows)
            {
                // For "3, x,7", 3 and 7 are tried in that order and x is skipped; the first ID
                // that has the type name wins.
                foreach (string tipID in drTur["TipID"].ToString().Split(','))
                {
                    int id;
                    if (!int.TryParse(tipID.Trim(), out id))
                        continue;
                    DataTable dtTip = DBLocal.MyReader("Select TipID From ModulHareketTipleri where TipID=" + id + " and TipAdi='" + SqlMetin(tipAdi) + "'");
                    if (dtTip.Rows.Count > 0)
                        return Convert.ToInt32(dtTip.Rows[0]["TipID"]);
                }
            }
            // 0 means the turn is unknown or none of its IDs has that type name.
            return 0;
        }
    }
}
