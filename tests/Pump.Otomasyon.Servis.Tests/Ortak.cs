/*
 * Shared scaffolding for the tests. The Ortak base class puts every test in tr-TR, and test
 * classes derive from it. Istasyon saves a small pump station through the library's own save
 * methods. Veri runs raw SQL and opens a fresh shift, and Kutular answers modal message boxes from
 * a watcher thread.
 */
using System.Globalization;
using System.Threading;
using Xunit;

// Every test shares the stand-in's one database and the station's open shift: run them one at a time
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Pump.Otomasyon.Servis.Tests
{
    // Her test istasyon programi gibi tr-TR kulturunde calisir
    public abstract class Ortak
    {
        protected Ortak()
        {
            // The current thread gets the culture for the test body. DefaultThreadCurrentCulture
            // also covers later threads that set no culture of their own, such as Kutular's
            // watcher.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("tr-TR");
            Thread.CurrentThread.CurrentUICulture = new CultureInfo("tr-TR");
            CultureInfo.DefaultThreadCurrentCulture = new CultureInfo("tr-TR");
        }
    }
}

namespace Pump.Otomasyon.Servis.Tests
{
    using System;

    // Istasyonun ilk gunu: port, pompa, ABU, beyin, tabancalar ve tank, kutuphanenin kendi siniflariyla
    public class Istasyon
    {
        /// <summary>
        /// Each instance gets fresh IDs, so two Istasyon objects never share records.
        /// </summary>
        public Guid PortID = Guid.NewGuid(), PompaID = Guid.NewGuid(), AbuID = Guid.NewGuid(), BeyinID = Guid.NewGuid(), TankID = Guid.NewGuid();
        public Guid[] TabancaID = { Guid.NewGuid(), Guid.NewGuid() };

        /// <summary>
        /// Records are saved so each refers to IDs saved before it: port, pump, ABU on the port and
        /// pump, beyin on the ABU, tank on the port, then nozzles on the beyin and tank.
        /// </summary>
        public Istasyon(byte pompaNo, int abuAdres, string tankAdres = null, byte yakitKodu = 2)
        {
            // The port is named after the ABU address; for example, 3 gives COM3.
            new PetrolPort().PortEkle(new PetrolPort { PortID = PortID, PortAdi = "COM" + abuAdres, SeriBaudRate = 9600, SeriDataBit = 8, PortTipi = 1 });
            PetrolArabirim pa = new PetrolArabirim();
            pa.Pompa_Kaydet(PompaID, pompaNo, "P" + pompaNo, pompaNo);
            pa.AbuEkle(new PetrolArabirim { AbuID = AbuID, AbuAdres = abuAdres, AbuTipi = 2, PortID = PortID }, PompaID);
            new PetrolBeyin().BeyinEkle(new PetrolBeyin { BeyinID = BeyinID, BeyinNo = 1, ArabirimID = AbuID, TabancaSayisi = 2, PompaNo = pompaNo.ToString() });
            new PetrolTank().TankKaydet(new PetrolTank { TankID = TankID, TankKodu = "T" + pompaNo, TankAdi = "Tank " + pompaNo, YakitKodu = yakitKodu,
                TankKapasitesi = 20000, Adres = tankAdres, PortID = PortID, Yukseklik = 2000, Ofset = 0 });
            // Two nozzles numbered 1 and 2 both start at IlkEndeks 1000; the first has SonEndeks
            // 1000 and the second 1100.
            for (int i = 0; i < 2; i++)
                new PetrolTabanca().TabancaEkle(new PetrolTabanca { TabancaID = TabancaID[i], TabancaNo = (byte)(i + 1), YakitKodu = yakitKodu, BeyinID = BeyinID,
                    TankID = TankID, IlkEndeks = 1000, SonEndeks = 1000 + 100 * i });
        }
    }
}

namespace Pump.Otomasyon.Servis.Tests
{
    using System;
    using System.Collections.Generic;
    using System.Data.SqlClient;
    using System.Linq;
    using System.Threading;
    using System.Windows.Forms;
    using Pump.Otomasyon.Data;

    public static class Veri
    {
        // Istasyonun baska programlarinin yazdigi satirlar (pompa satislari, tank okumalari) duz INSERT ile girilir
        public static int Calistir(string sql, params object[] degerler)
        {
            // Values bind by position as @p0, @p1 and so on, and null becomes DBNull. For example,
            // Calistir("... values (@p0,@p1)", 5, null) sends 5 and NULL.
            SqlParameter[] prm = degerler.Select((d, i) => new SqlParameter("@p" + i, d ?? DBNull.Value)).ToArray();
            return new DataBaseConnection().SQLCalistir(sql, prm);
        }

        public static object Deger(string sql)
        {
            return new DataBaseConnection().MyScalar(sql);
        }

        // Acik vardiyayi kapatip '99' vardiyasini yeniden acar: testin satislari kendi vardiyasinda kalir
        public static Guid YeniVardiya()
        {
            // An open shift has VardiyaDurumu 1. It is closed first so the query below finds the
            // newly opened one.
            if (Convert.ToInt32(Deger("Select count(*) from VardiyaHareketi where VardiyaDurumu=1")) > 0)
                new Vardiya().VardiyaKapat();
            new Vardiya().VardiyaOlustur();
            return (Guid)Deger("Select VardiyaHID from VardiyaHareketi where VardiyaDurumu=1");
        }
    }

    // Mesaj kutularini istasyondaki kullanici gibi cevaplar; gorulen kutularin basliklarini dondurur
    public static class Kutular
    {
        public static List<string> Cevapla(DialogResult cevap, Action islem)
        {
            List<string> basliklar = new List<string>();
            HashSet<Form> cevaplanan = new HashSet<Form>();
            bool bitti = false;
            // The watcher polls Application.OpenForms every 20 ms while islem runs on this thread
            // and blocks in the modal box.
            Thread bekci = new Thread(() =>
            {
                while (!bitti)
                {
                    foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
                    {
                        // Forms without a handle, hidden forms and forms already answered are
                        // skipped; cevaplanan keeps one box from being answered twice.
                        if (!f.IsHandleCreated || !f.Visible || cevaplanan.Contains(f)) continue;
                        try
                        {
                            // Invoke runs on the form's UI thread, where the title is recorded and
                            // setting DialogResult closes the modal box with that answer. A form
                            // that closes before the call makes Invoke throw; the error is
                            // ignored, and the form is not marked answered.
                            f.Invoke((MethodInvoker)(() => { lock (basliklar) basliklar.Add(f.Text); f.DialogResult = cevap; }));
                            cevaplanan.Add(f);
                        }
                        catch (Exception) { }
                    }
                    Thread.Sleep(20);
                }
            });
            // As a background thread, it cannot keep the process alive.
            bekci.IsBackground = true;
            bekci.Start();
            // Setting bitti and joining means no box is answered, and basliklar is not changed,
            // after the method returns.
            try { islem(); }
            finally { bitti = true; bekci.Join(); }
            return basliklar;
        }
    }
}
