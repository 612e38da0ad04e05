using System;
using System.Data;
using System.IO;
using System.Linq;
using Xunit;

namespace Pump.Otomasyon.Servis.Tests
{
    public class EkipmanTests : Ortak
    {
        [Fact]
        public void PompaAbuBeyinVeTabancalariListelenir()
        {
            int pompaSayisi = new PetrolBeyin().PompaSayisi();
            Istasyon ist = new Istasyon(11, 211);
            Assert.Equal(pompaSayisi + 1, new PetrolBeyin().PompaSayisi());

            Guid beyin2 = Guid.NewGuid();
            Assert.True(new PetrolBeyin().BeyinEkle(new PetrolBeyin { BeyinID = beyin2, BeyinNo = 2, ArabirimID = ist.AbuID, TabancaSayisi = 1, PompaNo = "11" }));
            Assert.True(new PetrolTabanca().TabancaEkle(new PetrolTabanca { TabancaID = Guid.NewGuid(), TabancaNo = 3, YakitKodu = 1, BeyinID = beyin2, TankID = ist.TankID, IlkEndeks = 5, SonEndeks = 7, TTS = 1 }));
            PetrolKartOkuyucu ko = new PetrolKartOkuyucu();
            ko.KartOkuyucuKaydet(new PetrolKartOkuyucu { Adres = 311, Tip = 1, PortID = ist.PortID });
            Guid okuyucu = (Guid)ko.KartOkuyucuGetir().Select("Adres=311")[0]["KartOkuyucuID"];
            Assert.True(new PetrolBeyin().UpdateBeyin(new PetrolBeyin { BeyinID = beyin2, PompaNo = "11B", KartOkuyucuAktif = true, KartOkuyucuID = okuyucu, HaneKaydir = true, HaneleriKaydir = 2 }));
            Assert.True(new PetrolBeyin().UpdateBeyin(new PetrolBeyin { BeyinID = ist.BeyinID, PompaNo = "11A" }));

            PetrolArabirim abu = Assert.Single(new PetrolArabirim().ArabirimListesi(ist.PompaID));
            Assert.Equal(211, abu.AbuAdres);
            Assert.Equal(2, abu.AbuTipi);
            Assert.Equal("COM211", abu.PortAdi);
            Assert.Equal(2, abu.BeyinListesi.Count);
            PetrolBeyin b1 = abu.BeyinListesi[0], b2 = abu.BeyinListesi[1];
            Assert.Equal("11A", b1.PompaNo);
            Assert.False(b1.KartOkuyucuAktif);
            Assert.Equal(Guid.Empty, b1.KartOkuyucuID);
            Assert.Equal(new byte[] { 1, 2 }, b1.TabancaListesi.Select(t => t.TabancaNo));
            Assert.Equal("Motorin", b1.TabancaListesi[1].YakitAdi);
            Assert.Equal(1100m, b1.TabancaListesi[1].SonEndeks);
            Assert.Equal("Tank 11", b1.TabancaListesi[1].TankAdi);
            Assert.True(b2.KartOkuyucuAktif);
            Assert.Equal(okuyucu, b2.KartOkuyucuID);
            Assert.Equal(311, b2.KartOkuyucuAdres);
            Assert.True(b2.HaneKaydir);
            Assert.Equal(2, b2.HaneleriKaydir);
            Assert.Equal(1, b2.TabancaListesi.Single().TTS);

            Assert.Equal(new[] { 2, 3 }, new PetrolArabirim().AbuBeyinTabancaSay(ist.AbuID));
            Assert.Equal(2, new PetrolBeyin(ist.BeyinID).TabancaListesi.Count);
            Assert.Equal(3, new PetrolBeyin().PompaList(ist.PompaID).Rows.Count);
            Assert.Single(new PetrolArabirim().PompaList().Select("PompaKodu='P11'"));
            Assert.Equal(3, new PetrolTabanca().TabancaListForAbuID(ist.AbuID).Count);
            PetrolTabanca tabanca = Assert.Single(new PetrolTabanca().TabancaList(ist.TabancaID[0]));
            Assert.Equal(1000m, tabanca.IlkEndeks);
            Assert.Contains(new PetrolTabanca().TabancaList(Guid.Empty), t => t.TabancaID == ist.TabancaID[1]);

            Assert.False(new PetrolArabirim().AbuAdresKontrol(211));
            Assert.True(new PetrolArabirim().AbuAdresKontrol(211, ist.AbuID));
            Assert.False(new PetrolArabirim().AbuAdresKontrol(211, Guid.NewGuid()));
            Assert.True(new PetrolArabirim().AbuAdresKontrol(299));
        }

        [Fact]
        public void CocuguOlanSilinmez()
        {
            Istasyon ist = new Istasyon(13, 213);
            Guid bosBeyin = Guid.NewGuid();
            new PetrolBeyin().BeyinEkle(new PetrolBeyin { BeyinID = bosBeyin, BeyinNo = 2, ArabirimID = ist.AbuID, TabancaSayisi = 0, PompaNo = "13" });
            PetrolArabirim pa = new PetrolArabirim();
            PetrolBeyin pb = new PetrolBeyin();
            PetrolTabanca pt = new PetrolTabanca();

            Assert.False(pa.PompaSil(ist.PompaID));
            Assert.False(pa.AbuSil(ist.AbuID));
            Assert.False(pb.BeyinSil(ist.AbuID));
            Assert.False(pb.BeyinSil(ist.BeyinID, 1));
            Assert.True(pb.BeyinSil(bosBeyin, 2));

            pt.TabancaSil(ist.BeyinID, 1);
            Assert.Equal(2, Assert.Single(pt.TabancaListForBeyinID(ist.BeyinID)).TabancaNo);
            pt.TabancaSil(ist.BeyinID);
            Assert.Empty(pt.TabancaListForAbuID(ist.AbuID));

            Assert.False(pa.AbuSil(ist.AbuID));
            Assert.True(pb.BeyinSil(ist.AbuID));
            Assert.True(pa.AbuSil(ist.AbuID));
            Assert.True(pa.PompaSil(ist.PompaID));
            Assert.Empty(pa.ArabirimListesi(ist.PompaID));
            Assert.Empty(pa.PompaList().Select("PompaKodu='P13'"));
        }

        [Fact]
        public void TankKaydetListeleSil()
        {
            PetrolTank t = new PetrolTank();
            Guid id = Guid.NewGuid();
            PetrolTank tank = new PetrolTank { TankID = id, TankKodu = "T90", TankAdi = "Benzin", YakitKodu = 1, TankKapasitesi = 15000, Adres = "9", Yukseklik = 1800.5m, SpeedOfWire = 2.5f };
            Assert.True(t.TankKaydet(tank));
            tank.TankAdi = "Benzin Tankı";
            Assert.True(t.TankKaydet(tank));

            DataRow satir = Assert.Single(t.TankListesi(id).Rows.Cast<DataRow>());
            Assert.Equal("Benzin Tankı", satir["TankAdi"]);
            Assert.Equal(1800.5m, satir["Yukseklik"]);
            DataRow birlesik = t.TankListesi().Select("TankID='" + id + "'")[0];
            Assert.Equal("Kurşunsuz Benzin 95", birlesik["YakitAdi"]);
            Assert.Equal(DBNull.Value, birlesik["PortAdi"]);
            Assert.Contains(t.TankListesi(Guid.Empty).Rows.Cast<DataRow>(), r => (Guid)r["TankID"] == id);
            Assert.Contains(t.YakitKoduListe().Rows.Cast<DataRow>(), r => Convert.ToInt32(r["YakitKodu"]) == 1);

            t.TankSil(id);
            Assert.Equal(0, t.TankListesi(id).Rows.Count);
        }

        [Fact]
        public void KalibrasyonDosyadanVeOtomatik()
        {
            PetrolTank t = new PetrolTank();
            string dosya = Path.GetTempFileName();
            File.WriteAllLines(dosya, new[] { "0 x 0", "10 x 12,5", "20 x 30,75" });
            Assert.Equal(3, t.KalibrasyonDosyaOkuKaydet(dosya, "K1").Count);
            DataTable k1 = t.KalibrasyonGetir("K1");
            Assert.Equal(new[] { 0m, 12.5m, 30.75m }, k1.Rows.Cast<DataRow>().Select(r => (decimal)r["Litre"]));
            Assert.Equal(20m, k1.Rows[2]["Yükseklik(mm)"]);
            Assert.Equal("var", t.KalibrasyonKontrol("K1"));
            Assert.Equal("yok", t.KalibrasyonKontrol("K404"));
            t.KalibrasyonSil("K1");
            Assert.Equal("yok", t.KalibrasyonKontrol("K1"));

            new Istasyon(14, 214, "K2");
            Assert.Equal("", t.OtomatikKalibrasyon("K404", 1000));
            decimal yarisi = Convert.ToDecimal(t.OtomatikKalibrasyon("K2", 1000));
            Assert.InRange(yarisi, 9000m, 11000m);
            t.cmOtomatikKalibrasyon("K2");
            DataTable k2 = t.KalibrasyonGetir("K2");
            Assert.Equal(201, k2.Rows.Count);
            Assert.Equal(2000m, k2.Rows[200]["Yükseklik(mm)"]);
            Assert.Equal(yarisi, k2.Rows[100]["Litre"]);
            Assert.All(k2.Rows.Cast<DataRow>(), r => Assert.Equal((byte)0, r["Aktif"]));

            t.cmSayacGuncelle("K2", 1000, 9999.5m);
            t.cmSayacGuncelle("K2", 2005, 20100);
            k2 = t.KalibrasyonGetir("K2");
            Assert.Equal(202, k2.Rows.Count);
            Assert.Equal(9999.5m, k2.Rows[100]["Litre"]);
            t.KalibrasyonGuncelle("K2", 1);
            Assert.All(t.KalibrasyonGetir("K2").Rows.Cast<DataRow>(), r => Assert.Equal((byte)1, r["Aktif"]));
        }

        [Fact]
        public void AktifYakitlar()
        {
            string[] adlar = new Yakitlar().aktifYakitlar().Rows.Cast<DataRow>().Select(r => r["YakitAdi"].ToString()).ToArray();
            Assert.Contains("Motorin", adlar);
            Assert.DoesNotContain("Gazyağı", adlar);
        }
    }
}
