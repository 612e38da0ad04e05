/*
 * Runs a background loop that links tank filling movements to delivery-note invoices
 * (IrsaliyeFatura). The constructor starts a low-priority background thread on IrsaliyeEsletir and
 * then loads IrsaliyeList. The two run at the same time, and the loop does not read that list.
 * Each pass selects fillings old enough and still unlinked. It looks for invoices on the filling's
 * date or up to two days earlier. It links the filling to the first invoice that carries the same
 * fuel code and still has enough quantity left. Any exception in a pass is appended to
 * ErrorLog.txt, and the loop starts over.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pump.Otomasyon.Data;
using System.Threading;
using System.Data;
using System.Data.SqlClient;
using System.IO;
namespace Pump.Otomasyon.Servis
{
    public class OtomatikIrsaliyeEsletir
    {
        DataBaseConnection DBLocal = new DataBaseConnection();
        /// <summary>
        /// Replaced on every pass by the latest query result. It is only touched by the worker
        /// thread.
        /// </summary>
        DataTable dteslesmeyendolum = new DataTable();
        PetrolTank pt = new PetrolTank();
       IrsaliyeFatura ifatura = new IrsaliyeFatura();
       List<IrsaliyeFatura> irsaliyeList;
       public Thread IrsaliyeKontrol { get; set; }
       public List<IrsaliyeFatura> IrsaliyeList { get { return irsaliyeList; } set { irsaliyeList = value; } }
        public OtomatikIrsaliyeEsletir()
        {
            // Because the thread is a background thread, it does not keep the process alive.
            // Because it starts inside the constructor, the loop is already running when
            // construction returns.
            IrsaliyeKontrol = new Thread(IrsaliyeEsletir);
            IrsaliyeKontrol.IsBackground = true;
            IrsaliyeKontrol.Priority = ThreadPriority.Lowest;
            IrsaliyeKontrol.Start();
             IrsaliyeList = ifatura.IrsaliyeFaturaListe();
        }
        
        public void IrsaliyeEsletir()
        {
            // Never exits. Passes repeat back to back, with the only pause being the 10 ms sleep
            // for dates without invoices.
            while (true)
            {
                try{
              // Selects HareketTipi 5 rows whose BelgeID is NULL or equal to the GUID in the
              // filter, dated at or before two days ago. The date is written with
              // ToShortDateString and parsed by SQL style 103 (dd/mm/yyyy), so the current
              // culture's short date format must match that style.
              dteslesmeyendolum = DBLocal.GetDataTable("Select HareketID,Tarih,YakitKodu from TankHareketleri where (BelgeID is NULL or BelgeID='00000000-0000-0000-0000-000000000000') and HareketTipi=5 and Tarih<=convert(datetime,'" + DateTime.Now.AddDays(-2).ToShortDateString() + " 00:00:00.000',103)");
                foreach (DataRow drdolum in dteslesmeyendolum.Rows)//Eşleşmeyen dolumları dön
                {
                    for (int i = 0; i >= -2; i--)//dolum gününe, yoksa 1 gün, yoksa 2 gün öncesine bak,var ise daha geriye bakmasın
                    {
                        // Offsets i = 0, -1, -2 check the filling date, then one and two days
                        // before. For a filling on the 10th, the dates checked are the 10th, 9th
                        // and 8th.
                        DataTable dtirsaliye = DBLocal.GetDataTable("Select * from IrsaliyeFatura where BelgeTarihi=convert(date,'" + Convert.ToDateTime(drdolum["Tarih"]).AddDays(i).ToShortDateString() + "',103)");
                        if (dtirsaliye.Rows.Count > 0)//Irsaliye Var ise
                        {
                            bool eslesti = false;
                            foreach (DataRow drirsaliye in dtirsaliye.Rows)
                            {
                                IrsaliyeFatura irs = ifatura.Irsaliye(drirsaliye["BelgeID"].ToString());
                                foreach (StokHareketleri stok in irs.STHareketList)
                                {
                                    if (drdolum["YakitKodu"].ToString() == stok.YakitKodu.ToString())//Irsaliyedeki ürün tankdakine eşit ise
                                    {
                                        SqlParameter[] Parameters =
                                       {      
                                         DBLocal.CreateParameter("@IrsaliyeID",SqlDbType.UniqueIdentifier,irs.BelgeID),
                                        };
                                        // Asks the procedure how much of this invoice is still
                                        // unmatched. Only KalanMiktar from the first row is used.
                                        DataTable dtkapatilan = DBLocal.GetDataTableByStoredProcedure("IrsaliyeKapatilanMiktar", Parameters);
                                        if (dtkapatilan.Rows.Count > 0)
                                        {
                                            // The factor is parsed from "0,03" with the current
                                            // culture. With a comma decimal separator the factor
                                            // is 0.03, so for Miktar 10000 the limit is 300. A
                                            // KalanMiktar of 500 would then link the filling,
                                            // while 250 would not.
                                            if (Convert.ToDecimal(dtkapatilan.Rows[0]["KalanMiktar"].ToString()) > stok.Miktar * Convert.ToDecimal("0,03"))//ve kalan miktar ürün miktarının %3'ünden büyük ise
                                            {
                                                pt.TankDolumUpdate(drdolum["HareketID"].ToString(), irs.BelgeID.ToString());
                                                eslesti = true;
                                                break;
                                            }
                                        }
                                    }
                                }
                                // Stops scanning further invoices of this date once the filling
                                // has been linked.
                                if (eslesti) break;
                            }
                            // Runs whenever the date had any invoices, matched or not, so older
                            // days are not checked after the first date that has invoices.
                            break;
                        }
                        else//Irsaliye Yok ise
                        {
                            Thread.Sleep(10);
                        }
                     }
                    }
                }
                catch (Exception ex)
                {
                  
                        // The text is appended to ErrorLog.txt in the process's current directory,
                        // so each failure adds one entry and the loop then continues.
                        string log="\r\nHata- " + DateTime.Now;
                    log =log+ "Hata Mesajı  :\n" + ex.Message + ex.StackTrace + ex.TargetSite?.Name + ex.InnerException + "\n";
                      File.AppendAllText("ErrorLog.txt",log);  
                    
                }
            }
        }
    }
}
