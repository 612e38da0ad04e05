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

        private static string SqlMetin(string deger)
        {
            return deger == null ? null : deger.Replace("'", "''");
        }

        public string[] BelgeTurList(string ModulAdi)
        {
            try
            {
                DataTable dtTurIDx = DBLocal.MyReader("Select TurID From Moduller where ModulAdi='" + SqlMetin(ModulAdi) + "'");
                string[] dtTurID = dtTurIDx.Rows.Count > 0 ? dtTurIDx.Rows[0]["TurID"].ToString().Split(',') : new string[0];
                string[] BelgeTurleri = new string[dtTurID.Length];
                if (dtTurIDx.Rows.Count > 0 && dtTurIDx.Rows[0]["TurID"].ToString().Length > 0)
                {
                    for (int i = 0; i < dtTurID.Length; i++)
                    {
                        DataTable dtBelgeTuru = DBLocal.MyReader("SELECT TurID,TurAdi FROM ModulHareketTurleri where TurID='" + SqlMetin(dtTurID[i]) + "'");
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
            DBLocal = new DataBaseConnection();
            try
            {
                DataTable dtTipIDx = DBLocal.MyReader("Select TipID From ModulHareketTurleri where TurAdi='" + SqlMetin(TurAdi) + "'");
                string[] dtTipID = dtTipIDx.Rows.Count > 0 ? dtTipIDx.Rows[0]["TipID"].ToString().Split(',') : new string[0];
                string[] BelgeTipleri = new string[dtTipID.Length];
                if (dtTipIDx.Rows.Count > 0 && dtTipIDx.Rows[0]["TipID"].ToString().Length > 0)
                {
                    for (int i = 0; i < dtTipID.Length; i++)
                    {
                        DataTable dtBelgeTipi = DBLocal.MyReader("SELECT TipID,TipAdi FROM ModulHareketTipleri where TipID='" + SqlMetin(dtTipID[i]) + "'");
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

        public int BelgeTurIDGetir(string TurAdi)
        {
            DataTable dtTurIDx = DBLocal.MyReader("SELECT TurID FROM ModulHareketTurleri where TurAdi='" + SqlMetin(TurAdi) + "'");
            int dtTurID = Convert.ToInt32(dtTurIDx.Rows[0]["TurID"].ToString());
            return dtTurID;
        }

        public int BelgeTipIDGetir(string TipAdi)
        {
            DataTable dtTipIDx = DBLocal.MyReader("SELECT TipID FROM ModulHareketTipleri where TipAdi='" + SqlMetin(TipAdi) + "'");
            int dtTipID = Convert.ToInt32(dtTipIDx.Rows[0]["TipID"].ToString());
            return dtTipID;
        }

    }
}
