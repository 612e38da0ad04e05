/*
 * Sets up one station through the service classes: a serial port, a pump whose single ABU sits on
 * that port, a two-nozzle brain under that ABU, and the tank both nozzles draw from. It then opens
 * a shift and prints the pump's ABU, brain and nozzle lists and the shift list as the database
 * returns them.
 */
using System;
using Pump.Otomasyon.Servis;

namespace Ornek
{
    // Istasyonun ilk gunu: bir seri port, ABU'su o porta bagli bir pompa, iki tabancali bir beyin ve bir tank
    // kaydedilir, ilk vardiya acilir; sonra pompa ve vardiyalar veritabanindan okunup yazilir.
    class Program
    {
        static void Main()
        {
            // No byte order mark is written, so names such as "Motorin Tankı" print as UTF-8
            // without stray bytes at the start.
            Console.OutputEncoding = new System.Text.UTF8Encoding(false);
            PetrolPort port = new PetrolPort { PortID = Guid.NewGuid(), PortAdi = "COM1", SeriParity = "None", SeriStopBiti = "One", SeriBaudRate = 9600, SeriDataBit = 8, BeklemeSuresi = 200, PortTipi = 1 };
            port.PortEkle(port);

            PetrolArabirim arabirim = new PetrolArabirim();
            // The IDs are made here so the records below can refer to them: the ABU to pompaID,
            // the brain to abuID, and the nozzles to beyinID.
            Guid pompaID = Guid.NewGuid(), abuID = Guid.NewGuid(), beyinID = Guid.NewGuid();
            arabirim.Pompa_Kaydet(pompaID, 1, "P1", 1);
            arabirim.AbuEkle(new PetrolArabirim { AbuID = abuID, AbuAdres = 1, AbuTipi = 2, PortID = port.PortID }, pompaID);

            PetrolTank tank = new PetrolTank { TankID = Guid.NewGuid(), TankKodu = "T1", TankAdi = "Motorin Tankı", YakitKodu = 2, TankKapasitesi = 20000, Yukseklik = 2000 };
            tank.TankKaydet(tank);
            new PetrolBeyin().BeyinEkle(new PetrolBeyin { BeyinID = beyinID, BeyinNo = 1, ArabirimID = abuID, TabancaSayisi = 2, PompaNo = "1" });
            // Nozzles 1 and 2 match TabancaSayisi = 2 and carry the tank's YakitKodu 2.
            for (byte no = 1; no <= 2; no++)
                new PetrolTabanca().TabancaEkle(new PetrolTabanca { TabancaID = Guid.NewGuid(), TabancaNo = no, YakitKodu = 2, BeyinID = beyinID, TankID = tank.TankID });

            Vardiya vardiya = new Vardiya();
            vardiya.VardiyaOlustur();

            Console.WriteLine("Pompa P1");
            foreach (PetrolArabirim abu in arabirim.ArabirimListesi(pompaID))
            {
                Console.WriteLine("  ABU {0} ({1})", abu.AbuAdres, abu.PortAdi);
                foreach (PetrolBeyin beyin in abu.BeyinListesi)
                {
                    Console.WriteLine("    Beyin {0}, pompa no {1}, {2} tabanca", beyin.BeyinNo, beyin.PompaNo, beyin.TabancaSayisi);
                    foreach (PetrolTabanca tabanca in beyin.TabancaListesi)
                        Console.WriteLine("      Tabanca {0}: {1}, {2}, endeks {3}", tabanca.TabancaNo, tabanca.YakitAdi, tabanca.TankAdi, tabanca.SonEndeks);
                }
            }
            Console.WriteLine("Vardiyalar");
            foreach (Vardiya v in vardiya.VardiyaHList())
                Console.WriteLine("  {0} {1} {2} {3}", v.VardiyaHKodu, v.VardiyaAdi, v.VardiyaHTarih.ToShortDateString(), v.VardiyaDurum);
        }
    }
}
