/*
 * Keeps exactly one OtmUpdate process running. The constructor starts a background thread at the
 * lowest priority that loops for the life of the process. Every five minutes (300000 ms) it starts
 * OtmUpdate.exe if no process name contains "OtmUpdate". If more than one such process is found,
 * it kills all of them and starts a single fresh one. Errors are appended to Update.txt, followed
 * by a second five-minute wait.
 */
using System;
using System.Linq;
using System.Threading;
using System.Diagnostics;
using System.Windows.Forms;
using System.Security.Cryptography;
using System.IO;

namespace Pump.Otomasyon.Servis
{
    public class OtmUpdateKontrol
    {
        public OtmUpdateKontrol()
        {
            // The thread starts as soon as the object is built. Creating a second instance starts
            // a second watcher loop.
            ProgramThread = new Thread(() => { ProgramKontrolMetodu(); });
            ProgramThread.IsBackground = true;
            ProgramThread.Priority = ThreadPriority.Lowest;
            ProgramThread.Start();
        }

        public Thread ProgramThread { get; set; }
        private void ProgramKontrolMetodu()
        {
            while (true)
            {
                try
                {
                    // The first check happens five minutes after start, not immediately.
                    Thread.Sleep(300000);
                    if (!IsProcessOpen("OtmUpdate"))
                        Process.Start(@"C:\PompaOtomasyon\OtmUpdate.exe");
                    else
                        if (OpenProcessCount("OtmUpdate") > 1)
                        {
                            KillProcess("OtmUpdate");
                            Process.Start(@"C:\PompaOtomasyon\OtmUpdate.exe");
                        }
                     
                }
                catch(Exception ex)
                {
                    try
                    {
                        // Creates the log file if it does not exist, then appends the timestamp
                        // and the error message. A failure while writing the log is swallowed so
                        // the loop keeps running.
                        if (!File.Exists(@"C:\PompaOtomasyon\Update.txt"))
                           File.Create(@"C:\PompaOtomasyon\Update.txt").Dispose();
                     using(StreamWriter yz = File.AppendText(@"C:\PompaOtomasyon\Update.txt"))
                     {
                         yz.WriteLine(DateTime.Now+ "\rHata :"+ ex.Message);
                         yz.Close();
                     }
                    }
                    catch (Exception)
                    {
                    }
                 // After an error, this wait adds to the one at the top of the loop, so the next
                 // check comes about ten minutes later.
                 Thread.Sleep(300000);
                }
            }
        }

        private int OpenProcessCount(string name)
        {
            var sayi = 0;
            foreach (Process process in Process.GetProcesses())
            {
                // Contains is a case-sensitive substring test, so any process whose name includes
                // "OtmUpdate" is counted. KillProcess and IsProcessOpen match names the same way.
                if (process.ProcessName.Contains(name))
                    sayi++;
            }
            return sayi;
        }

        public void KillProcess(string name)
        {
            foreach (Process process in Process.GetProcesses())
            {
                if (process.ProcessName.Contains(name))
                {
                    process.Kill();
                }
            }
        }

        public bool IsProcessOpen(string name)
        {
            foreach (Process process in Process.GetProcesses())
            {
                if (process.ProcessName.Contains(name))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
