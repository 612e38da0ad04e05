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
            Thread.CurrentThread.CurrentCulture = new CultureInfo("tr-TR");
            Thread.CurrentThread.CurrentUICulture = new CultureInfo("tr-TR");
        }
    }
}

namespace Pump.Otomasyon.Servis.Tests
{
    using System;

    // Istasyonun ilk gunu: port, pompa, ABU, beyin, tabancalar ve tank, kutuphanenin kendi siniflariyla
    public class Istasyon
    {
        public Guid PortID = Guid.NewGuid(), PompaID = Guid.NewGuid(), AbuID = Guid.NewGuid(), BeyinID = Guid.NewGuid(), TankID = Guid.NewGuid();
        public Guid[] TabancaID = { Guid.NewGuid(), Guid.NewGuid() };

        public Istasyon(byte pompaNo, int abuAdres, string tankAdres = null)
        {
            new PetrolPort().PortEkle(new PetrolPort { PortID = PortID, PortAdi = "COM" + abuAdres, SeriBaudRate = 9600, SeriDataBit = 8, PortTipi = 1 });
            PetrolArabirim pa = new PetrolArabirim();
            pa.Pompa_Kaydet(PompaID, pompaNo, "P" + pompaNo, pompaNo);
            pa.AbuEkle(new PetrolArabirim { AbuID = AbuID, AbuAdres = abuAdres, AbuTipi = 2, PortID = PortID }, PompaID);
            new PetrolBeyin().BeyinEkle(new PetrolBeyin { BeyinID = BeyinID, BeyinNo = 1, ArabirimID = AbuID, TabancaSayisi = 2, PompaNo = pompaNo.ToString() });
            new PetrolTank().TankKaydet(new PetrolTank { TankID = TankID, TankKodu = "T" + pompaNo, TankAdi = "Tank " + pompaNo, YakitKodu = 2,
                TankKapasitesi = 20000, Adres = tankAdres, PortID = PortID, Yukseklik = 2000, Ofset = 0 });
            for (int i = 0; i < 2; i++)
                new PetrolTabanca().TabancaEkle(new PetrolTabanca { TabancaID = TabancaID[i], TabancaNo = (byte)(i + 1), YakitKodu = 2, BeyinID = BeyinID,
                    TankID = TankID, IlkEndeks = 1000, SonEndeks = 1000 + 100 * i });
        }
    }
}
