/*
 * Drives the service library end to end against the shared database, the file system, a recording
 * of hub calls and a separate process. One test runs a GO-separated SQL script and checks its run
 * log. One publishes hub notifications and reads them back as JSON lines from the file named by
 * CRM_HUB_KAYIT. One watches and kills a process started from the path in OTM_UPDATE.
 * HubAdresiniAyarla must run before the first connect, and files created under C:\PompaOtomasyon
 * are removed in finally blocks.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Web.Script.Serialization;
using Pump.Otomasyon.Data;
using Xunit;

namespace Pump.Otomasyon.Servis.Tests
{
    public class EntegrasyonTests : Ortak
    {
        [Fact]
        public void SqlBetigiCalistirilirVeKaydedilir()
        {
            SQLScriptRun s = new SQLScriptRun();
            string betik = "CREATE TABLE BetikDeneme (ID INT, KATEGORI NVARCHAR(20))\nGO\nINSERT INTO BetikDeneme VALUES (1, N'bir')\nGO\n" +
                           "CREATE PROCEDURE BetikDenemeSay AS BEGIN SELECT COUNT(*) AS Adet FROM BetikDeneme END\nGO\n" +
                           "INSERT INTO OlmayanTablo VALUES (1)\nGO\nINSERT INTO BetikDeneme VALUES (2, N'iki')\n";
            // The script has five batches, and the fourth inserts into a missing table. The error
            // text is expected back as a return value, not thrown, and it must name that table.
            // The batches on either side still run, so the count read next is 2.
            string hata = s.SQLScriptExecute(betik);
            Assert.Contains("OlmayanTablo", hata);
            Assert.Equal(2, new DataBaseConnection().GetDataTableByStoredProcedure("BetikDenemeSay").Rows[0]["Adet"]);
            // A single successful batch without GO returns an empty string.
            Assert.Equal("", s.SQLScriptExecute("INSERT INTO BetikDeneme VALUES (3, N'üç')"));

            // With an empty run log the last script ID is 0; after SIDs 1 and 2 are logged it is
            // 2.
            Assert.Equal(0, s.SonSQLScriptIDGetir());
            s.CalisanSQLScriptKayit(1, true, "");
            Thread.Sleep(20);
            s.CalisanSQLScriptKayit(2, false, new string('x', 5000));
            Assert.Equal(2, s.SonSQLScriptIDGetir());
            // The 5000-character message must come back at full length.
            Assert.Equal(5000, Veri.Deger("Select HataMesaji from SQLScriptCalistirmaLog where SID=2").ToString().Length);

            string ilk = @"C:\PompaOtomasyon\1.sql", son = @"C:\PompaOtomasyon\2.sql";
            // The check stays false until 1.sql exists; with 1.sql and 2.sql present, number 2 is
            // found and number 3 is not.
            Assert.False(s.IlkScriptVarMiKontrol());
            File.WriteAllText(ilk, betik);
            File.WriteAllText(son, betik);
            try
            {
                Assert.True(s.IlkScriptVarMiKontrol());
                Assert.True(s.SonScriptVarMiKontrol(2));
                Assert.False(s.SonScriptVarMiKontrol(3));
            }
            finally
            {
                File.Delete(ilk);
                File.Delete(son);
            }
        }

        static object[] Dizi(object liste)
        {
            // JavaScriptSerializer turns a JSON array into an ArrayList, so its items are copied
            // into an object[] that Assert.Equal compares item by item.
            return ((System.Collections.IEnumerable)liste).Cast<object>().ToArray();
        }

        /// <summary>
        /// Polls the recording every 100 ms for up to 30 seconds until it has at least adet
        /// non-blank lines, then parses each line as one JSON object. On timeout it returns what it
        /// has, so the count check fails instead of hanging. It returns every recorded line, so a
        /// later call includes the earlier ones too.
        /// </summary>
        static List<Dictionary<string, object>> HubCagrilari(int adet)
        {
            string dosya = Environment.GetEnvironmentVariable("CRM_HUB_KAYIT");
            DateTime sinir = DateTime.Now.AddSeconds(30);
            string[] satirlar = new string[0];
            while (DateTime.Now < sinir)
            {
                satirlar = File.ReadAllLines(dosya).Where(x => x.Trim() != "").ToArray();
                if (satirlar.Length >= adet) break;
                Thread.Sleep(100);
            }
            return satirlar.Select(x => new JavaScriptSerializer().Deserialize<Dictionary<string, object>>(x)).ToList();
        }

        // Mono's settings provider reads only the entry program's config, and a test host has none of its own:
        // the hub address of this test assembly's config is handed to the library's setting here
        static void HubAdresiniAyarla()
        {
            ClientSettingsSection bolum = (ClientSettingsSection)ConfigurationManager.GetSection("applicationSettings/Pump.Otomasyon.Servis.Properties.Settings");
            // The settings type is found by name in the assembly holding CrmSignalR, and its
            // static Default instance is read through reflection.
            Type tip = typeof(CrmSignalR).Assembly.GetType("Pump.Otomasyon.Servis.Properties.Settings");
            ApplicationSettingsBase ayarlar = (ApplicationSettingsBase)tip.GetProperty("Default").GetValue(null);
            // The config keeps the value as XML, so its inner text is copied; a missing entry
            // makes Get return null and this line throw.
            ayarlar["CrmHubAdresi"] = bolum.Settings.Get("CrmHubAdresi").Value.ValueXml.InnerText;
        }

        [Fact]
        public void CrmBildirimleriYayinlanir()
        {
            HubAdresiniAyarla();
            // Connecting publishes one call. Its first argument joins a fixed tag, the second
            // argument and a fixed text with '|', and its second argument is the first connect
            // argument.
            CrmSignalR.CrmSignalRConnect("DAG-1", "IST-7", "Merkez Petrol");
            Dictionary<string, object> acilis = Assert.Single(HubCagrilari(1));
            Assert.Equal("DravidorNotificationHub", acilis["hub"].ToString(), true);
            Assert.Equal("Publish", acilis["method"]);
            Assert.Equal(new object[] { "Software|IST-7|Program Açıldı", "DAG-1" }, Dizi(acilis["args"]));

            // The connect values are kept for later sends: the notification JSON carries station
            // ID, name and distributor, and the call's second argument is again the first connect
            // argument.
            CrmSignalR.CrmDataSend("m-1", "Tank 1 su alarmı", CrmSignalR.MyNotifyStatusIcon.Warning, CrmSignalR.MyNotifyEnum.Alert);
            List<Dictionary<string, object>> cagrilar = HubCagrilari(2);
            Assert.Equal(2, cagrilar.Count);
            object[] args = Dizi(cagrilar[1]["args"]);
            Assert.Equal("DAG-1", args[1]);
            var bildirim = new JavaScriptSerializer().Deserialize<CrmSignalR.SignalRResultNotify>((string)args[0]);
            Assert.Equal("IST-7", bildirim.StationId);
            Assert.Equal("Merkez Petrol", bildirim.StationName);
            Assert.Equal("DAG-1", bildirim.DistributorId);
            Assert.Equal("m-1", bildirim.Result.MessageId);
            Assert.Equal("Tank 1 su alarmı", bildirim.Result.Message);
            Assert.Equal(CrmSignalR.MyNotifyStatusIcon.Warning, bildirim.Result.NotifyStatusIcon);
            Assert.Equal(CrmSignalR.MyNotifyEnum.Alert, bildirim.Result.MessageType);
        }

        [Fact]
        public void GuncellemeProgramiIzlenir()
        {
            OtmUpdateKontrol k = new OtmUpdateKontrol();
            // The watcher thread is already running when the constructor returns.
            Assert.True(k.ProgramThread.IsAlive);
            Assert.False(k.IsProcessOpen("OtmUpdate"));
            Process p = Process.Start(Environment.GetEnvironmentVariable("OTM_UPDATE"));
            try
            {
                Assert.True(k.IsProcessOpen("OtmUpdate"));
                k.KillProcess("OtmUpdate");
                // KillProcess must end the process within 10 seconds.
                Assert.True(p.WaitForExit(10000));
                Assert.False(k.IsProcessOpen("OtmUpdate"));
            }
            finally
            {
                if (!p.HasExited) p.Kill();
            }

            // gunluk dosyasi yazilamasa da izleme is parcacigi hatasini disari kacirmaz
            string gunluk = @"C:\PompaOtomasyon\Update.txt";
            File.Delete(gunluk);
            // A directory with the log file's name makes writes to that path fail.
            Directory.CreateDirectory(gunluk);
            Exception kacan = null;
            // Records any exception that escapes a thread while the watcher is stopped.
            UnhandledExceptionEventHandler yakala = (s, e) => kacan = (Exception)e.ExceptionObject;
            AppDomain.CurrentDomain.UnhandledException += yakala;
            try
            {
                // Join must return within 10 seconds.
                k.ProgramThread.Abort();
                Assert.True(k.ProgramThread.Join(10000));
            }
            finally
            {
                AppDomain.CurrentDomain.UnhandledException -= yakala;
                Directory.Delete(gunluk);
            }
            Assert.Null(kacan);
        }
    }
}
