/*
 * Round trips for port and card-reader records. PortEkle inserts a new port and updates one whose
 * PortID matches a stored row, and serial and TCP ports come back from separate lists. Reader
 * save, update, lookup and delete are checked the same way, including lookups by a string that is
 * not a Guid.
 */
using System;
using System.Data;
using Xunit;

namespace Pump.Otomasyon.Servis.Tests
{
    public class PortTests : Ortak
    {
        [Fact]
        public void PortKaydetListeleGuncelleSil()
        {
            PetrolPort p = new PetrolPort();
            PetrolPort seri = new PetrolPort { PortAdi = "COM7", SeriParity = "None", SeriStopBiti = "One", SeriBaudRate = 9600, SeriDataBit = 8, BeklemeSuresi = 100, PortTipi = 1 };
            PetrolPort tcp = new PetrolPort { PortAdi = "127.0.0.1", TcpPort = 4001, BeklemeSuresi = 50, PortTipi = 2, Parametre = "x" };
            Assert.True(p.PortEkle(seri));
            Assert.True(p.PortEkle(tcp));

            DataRow kayit = p.SeriPortListesi().Select("PortAdi='COM7'")[0];
            // DataBit is read back as a byte.
            Assert.Equal((byte)8, kayit["DataBit"]);
            Assert.Single(p.TcpPortListesi().Select("PortAdi='127.0.0.1' and TcpPort=4001"));
            // The PortTipi 2 port does not appear among serial ports.
            Assert.Empty(p.SeriPortListesi().Select("PortAdi='127.0.0.1'"));

            // Taking PortID from the stored row makes the next PortEkle update it, so BaudRate
            // becomes 19200 without a second COM7 row.
            seri.PortID = (Guid)kayit["PortID"];
            seri.SeriBaudRate = 19200;
            Assert.True(p.PortEkle(seri));
            Assert.Equal(19200, p.SeriPortListesi().Select("PortAdi='COM7'")[0]["BaudRate"]);

            Assert.Equal(1, p.PortKontrol("COM7"));
            // A name containing a quote must return 0, not fail.
            Assert.Equal(0, p.PortKontrol("COM'99"));
            p.PortSil(seri.PortID);
            Assert.Equal(0, p.PortKontrol("COM7"));
        }

        [Fact]
        public void KartOkuyucuKaydetGuncelleKontrolSil()
        {
            PetrolPort p = new PetrolPort();
            p.PortEkle(new PetrolPort { PortAdi = "COM8", PortTipi = 1 });
            Guid portID = (Guid)p.SeriPortListesi().Select("PortAdi='COM8'")[0]["PortID"];

            PetrolKartOkuyucu k = new PetrolKartOkuyucu();
            Assert.Equal(1, k.KartOkuyucuKaydet(new PetrolKartOkuyucu { Adres = 41, Tip = 6, PortID = portID }));
            Assert.Equal(1, k.KartOkuyucuKaydet(new PetrolKartOkuyucu { Adres = 42, Tip = 2, PortID = portID }));
            DataRow okuyucu = k.KartOkuyucuGetir().Select("Adres=41")[0];
            Guid id = (Guid)okuyucu["KartOkuyucuID"];

            DataRow tip = k.KartOkuyucuListesiGetir().Select("Adres=42")[0];
            // The listing resolves Tip to its type name in Tipi and PortID to the port's name in
            // Port.
            Assert.Equal("ARFID10 Reader", tip["Tipi"]);
            Assert.Equal("COM8", tip["Port"]);

            // Updating by KartOkuyucuID changes the address and type of the same record.
            Assert.Equal(1, k.KartOkuyucuGuncelle(new PetrolKartOkuyucu { KartOkuyucuID = id, Adres = 43, Tip = 7, PortID = portID }));
            Assert.Equal("Tuva Reader 13.56", k.KartOkuyucuListesiGetir().Select("Adres=43")[0]["Tipi"]);

            Assert.True(k.KartOkuyucuKontrol(id.ToString()));
            // A non-Guid string or an unknown Guid gives false, and deleting a non-Guid string
            // must not throw.
            Assert.False(k.KartOkuyucuKontrol("okuyucu-yok"));
            Assert.False(k.KartOkuyucuKontrol(Guid.NewGuid().ToString()));
            k.KartOkuyucuSil(id.ToString());
            k.KartOkuyucuSil("okuyucu-yok");
            Assert.False(k.KartOkuyucuKontrol(id.ToString()));
        }
    }
}
