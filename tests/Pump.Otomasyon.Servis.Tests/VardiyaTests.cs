/*
 * Exercises the shift (vardiya) layer against a database. Each xUnit test seeds rows through the
 * domain classes or with raw parameterised SQL through Veri.Calistir. It then reads them back
 * through the reports of Vardiya, YakitHareket, TankHareketleri, PetrolTank and Veresiye and
 * checks totals, names and row order. Most tests take a shift movement id from Veri.YeniVardiya
 * and key both the inserted rows and the report queries to it. Sales use fixed unit prices, so
 * each expected money total is litres times price, and each stock figure follows from the seeded
 * tank readings.
 */
using System;
using System.Data;
using System.Linq;
using Xunit;

namespace Pump.Otomasyon.Servis.Tests
{
    /// <summary>
    /// Tests share Veri, Istasyon and Kutular helpers. Several tests build stations with different
    /// numbers (21, 31, 41, 42, 51), so their pumps, tanks and tank names can be told apart in
    /// shared report tables.
    /// </summary>
    public class VardiyaTests : Ortak
    {
        /// <summary>
        /// Filters a DataTable into an array, keeping the table's row order. The Cast is needed
        /// because DataRowCollection is not generic and LINQ's Where needs an
        /// IEnumerable&lt;DataRow&gt;.
        /// </summary>
        static DataRow[] Satirlar(DataTable dt, Func<DataRow, bool> kosul)
        {
            return dt.Rows.Cast<DataRow>().Where(kosul).ToArray();
        }

        /// <summary>
        /// Defines a shift, redefines it under the same id, reads it back and deletes it.
        /// </summary>
        [Fact]
        public void VardiyaTanimlaListeleSil()
        {
            Vardiya v = new Vardiya();
            Guid id = Guid.NewGuid();
            // The start of 00:00 is written first so that the second call can be seen to overwrite
            // it.
            Assert.True(v.VardiyaTanimla(new Vardiya { VardiyaID = id, VardiyaKodu = "07", VardiyaAdi = "Gece", BaslangicSaati = new TimeSpan(0, 0, 0), BitisSaati = new TimeSpan(8, 0, 0) }));
            // Same VardiyaID with a new name and a start of 00:30. The Single on the next line
            // expects an update of the existing row, not a second row.
            Assert.True(v.VardiyaTanimla(new Vardiya { VardiyaID = id, VardiyaKodu = "07", VardiyaAdi = "Gece Vardiyası", BaslangicSaati = new TimeSpan(0, 30, 0), BitisSaati = new TimeSpan(8, 0, 0) }));
            DataRow satir = Satirlar(v.VardiyaListesi(), r => (Guid)r["VardiyaID"] == id).Single();
            Assert.Equal("Gece Vardiyası", satir["VardiyaAdi"]);
            Assert.Equal(new TimeSpan(0, 30, 0), satir["BaslangicSaati"]);
            // Exactly one definition with code "99" is expected in the list. It is the code
            // VardiyaDongusu later sees as the open shift right after Veri.YeniVardiya.
            Assert.Single(Satirlar(v.VardiyaListesi(), r => r["VardiyaKodu"].ToString() == "99"));
            v.VardiyaSil(id);
            // After VardiyaSil no row with that id may remain in VardiyaListesi.
            Assert.Empty(Satirlar(v.VardiyaListesi(), r => (Guid)r["VardiyaID"] == id));
        }

        /// <summary>
        /// Walks the shift rotation with three definitions covering the day (08–16, 16–00, 00–08).
        /// It checks the open code, the next-code lookup and the movement code built from the date
        /// and the shift code.
        /// </summary>
        [Fact]
        public void VardiyaDongusu()
        {
            Vardiya v = new Vardiya();
            Guid sabah = Guid.NewGuid(), aksam = Guid.NewGuid(), gece = Guid.NewGuid();
            v.VardiyaTanimla(new Vardiya { VardiyaID = sabah, VardiyaKodu = "01", VardiyaAdi = "Sabah", BaslangicSaati = new TimeSpan(8, 0, 0), BitisSaati = new TimeSpan(16, 0, 0) });
            v.VardiyaTanimla(new Vardiya { VardiyaID = aksam, VardiyaKodu = "02", VardiyaAdi = "Akşam", BaslangicSaati = new TimeSpan(16, 0, 0), BitisSaati = new TimeSpan(0, 0, 0) });
            v.VardiyaTanimla(new Vardiya { VardiyaID = gece, VardiyaKodu = "03", VardiyaAdi = "Gece", BaslangicSaati = new TimeSpan(0, 0, 0), BitisSaati = new TimeSpan(8, 0, 0) });
            // The finally block removes the three shift definitions even when an assertion fails,
            // so later runs can define codes 01–03 again.
            try
            {
                string bugun = DateTime.Now.ToString("ddMMyy");
                Veri.YeniVardiya();
                // Right after Veri.YeniVardiya the open shift code is "99", and SiradakiVKod maps
                // "99" to the first defined code, "01".
                Assert.Equal("99", v.ReturnAcikVardiyaKod());
                Assert.Equal("01", v.SiradakiVKod("99"));

                // Each VardiyaKapatAc closes the open shift and opens the next code. The trace is
                // 99 → 01 → 02 → 03 → 01, with SiradakiVKod("03") wrapping back to "01".
                v.VardiyaKapatAc();
                Assert.Equal("01", v.ReturnAcikVardiyaKod());
                v.VardiyaHKod();
                // VardiyaHKodu is today's date as ddMMyy followed by the two-character shift code,
                // so today's first morning shift ends in "01".
                Assert.Equal(bugun + "01", v.VardiyaHKodu);
                Assert.Equal("02", v.SiradakiVKod("01"));
                v.VardiyaKapatAc();
                Assert.Equal("02", v.ReturnAcikVardiyaKod());
                Assert.Equal("03", v.SiradakiVKod("02"));
                v.VardiyaKapatAc();
                Assert.Equal("03", v.ReturnAcikVardiyaKod());
                Assert.Equal("01", v.SiradakiVKod("03"));
                v.VardiyaKapatAc();
                Assert.Equal("01", v.ReturnAcikVardiyaKod());

                // VardiyaHList is expected to put the open shift first and every closed one after
                // it.
                Vardiya acik = v.VardiyaHList().First();
                Assert.Equal("Açık", acik.VardiyaDurum);
                Assert.Equal("Sabah", acik.VardiyaAdi);
                Assert.Equal(DateTime.Today, acik.VardiyaHTarih);
                Assert.Equal(bugun + "01", acik.VardiyaHKodu);
                Assert.All(v.VardiyaHList().Skip(1), k => Assert.Equal("Kapalı", k.VardiyaDurum));
                // Filtering by today's ddMMyy plus "02" must return at least one movement, and all
                // of them must belong to the Akşam definition.
                Assert.All(Vardiya.VardiyaFiltrele(bugun + "02"), k => Assert.Equal("Akşam", k.VardiyaAdi));
                Assert.NotEmpty(Vardiya.VardiyaFiltrele(bugun + "02"));
                // For a shift opened today the closing-time lookup is expected to convert to
                // midnight of today, equal to DateTime.Today.
                Assert.Equal(DateTime.Today, Convert.ToDateTime(v.VardiyaKapanisSaati(acik.VardiyaHID.ToString())));
                Assert.Contains(v.VardiyaSira().Rows.Cast<DataRow>(), r => (Guid)r["VardiyaHID"] == acik.VardiyaHID);

                // Sets the shift's deficit to 12.5 and VardiyaDurumu to 1 before saving. The
                // read-back on the next lines checks that the value persisted.
                acik.VardiyaAcigi = 12.5m;
                acik.VardiyaDurumu = 1;
                Assert.True(v.VardiyaInsertUpdate(acik));
                Assert.Equal(12.5m, v.VardiyaHList().First(k => k.VardiyaHID == acik.VardiyaHID).VardiyaAcigi);

                // VardiyaKapat closes the open shift, keeps its id in v.VardiyaHID, and leaves no
                // movement row with VardiyaDurumu = 1. VardiyaOlustur("02") then makes "02" the
                // open code.
                v.VardiyaKapat();
                Assert.Equal(acik.VardiyaHID, v.VardiyaHID);
                Assert.Equal(0, Convert.ToInt32(Veri.Deger("Select count(*) from VardiyaHareketi where VardiyaDurumu=1")));
                v.VardiyaOlustur("02");
                Assert.Equal("02", v.ReturnAcikVardiyaKod());
            }
            finally
            {
                v.VardiyaSil(sabah);
                v.VardiyaSil(aksam);
                v.VardiyaSil(gece);
            }
        }

        /// <summary>
        /// Checks the nozzle index reports between an opening and a closing total.
        /// </summary>
        [Fact]
        public void TabancaEndeksleri()
        {
            // The test uses ist.TabancaID, ist.BeyinID, ist.TankID and ist.PortID.
            Istasyon ist = new Istasyon(21, 221);
            Guid onceki = Veri.YeniVardiya();
            Vardiya v = new Vardiya();
            Guid vHID = Veri.YeniVardiya();
            // AcilanVardiyaTotal takes the earlier shift id, while the reports below query the
            // newer vHID.
            v.AcilanVardiyaTotal(onceki.ToString());

            // Nozzle 1 goes from 1000 to 1040.5, a sale of 40.5 litres. The report expects 10
            // litres for nozzle 2.
            new PetrolTabanca().TabancaEkle(new PetrolTabanca { TabancaID = ist.TabancaID[0], TabancaNo = 1, YakitKodu = 2, BeyinID = ist.BeyinID, TankID = ist.TankID, IlkEndeks = 1000, SonEndeks = 1040.5m });
            new PetrolTabanca().TabancaEkle(new PetrolTabanca { TabancaID = ist.TabancaID[1], TabancaNo = 2, YakitKodu = 2, BeyinID = ist.BeyinID, TankID = ist.TankID, IlkEndeks = 1000, SonEndeks = 1110 });
            // KapananVardiyaTotal runs after the closing indexes are written, so the reports below
            // see them.
            v.KapananVardiyaTotal();

            DataRow[] rapor = Satirlar(v.TabancaEndeksRaporu(vHID.ToString()), r => r["PompaNo"].ToString() == "21");
            Assert.Equal(new[] { 40.5m, 10m }, rapor.Select(r => Convert.ToDecimal(r["ToplamSatış(lt)"])));
            // 1812.375 is 40.5 litres × 44.75, kept unrounded in the detailed report.
            Assert.Equal(1812.375m, Convert.ToDecimal(rapor[0]["ToplamSatıs(tl)"]));
            Assert.Equal(1000m, rapor[0]["AcılışEndeksi"]);
            DataRow kumule = Satirlar(v.TabancaEndeksRaporuKumule(vHID.ToString()), r => Convert.ToInt32(r["YakitKodu"]) == 2).Single();
            // The cumulative row for fuel code 2 adds the two nozzles: 40.5 + 10 = 50.5 litres.
            // ToplamEndeksLitre must agree with it.
            Assert.Equal(50.5m, Convert.ToDecimal(kumule["ToplamSatis(lt)"]));
            Assert.Equal(50.5m, v.ToplamEndeksLitre(vHID));
            DataRow yuvarlanan = Satirlar(v.PompaEndeksler(vHID.ToString(), true), r => r["PompaNo"].ToString() == "21").First();
            // With the flag set to true, PompaEndeksler returns the same 1812.375 rounded to two
            // decimals, 1812.38.
            Assert.Equal(1812.38m, yuvarlanan["ToplamSatisTutari"]);

            // The live index table is expected to show nozzle 1's last index, 1040.5, under
            // "Okunan Endeks".
            Assert.Contains(v.AnlikTabancaEndeksleri().Rows.Cast<DataRow>(), r => (Guid)r["TabancaID"] == ist.TabancaID[0] && (decimal)r["Okunan Endeks"] == 1040.5m);
            Assert.Equal(2, Satirlar(v.AnlikTabancaEndeksleri(true), r => r["PompaNo"].ToString() == "21").Length);
            // Both flag values of AnlikTabancaEndeksleri return the same number of rows.
            Assert.Equal(v.AnlikTabancaEndeksleri(true).Rows.Count, v.AnlikTabancaEndeksleri(false).Rows.Count);

            // The two counts start equal. After a pump, an ABU on the station's port and a beyin
            // with one nozzle are added, TotalSayısı is one ahead of TotalTabancaSayısı.
            Assert.Equal(v.TotalTabancaSayısı(), v.TotalSayısı());
            PetrolArabirim pa = new PetrolArabirim();
            Guid pompa = Guid.NewGuid(), abu = Guid.NewGuid();
            pa.Pompa_Kaydet(pompa, 22, "P22", 22);
            pa.AbuEkle(new PetrolArabirim { AbuID = abu, AbuAdres = 222, AbuTipi = 1, PortID = ist.PortID }, pompa);
            new PetrolBeyin().BeyinEkle(new PetrolBeyin { BeyinID = Guid.NewGuid(), BeyinNo = 1, ArabirimID = abu, TabancaSayisi = 1, PompaNo = "22" });
            Assert.Equal(v.TotalTabancaSayısı() + 1, v.TotalSayısı());
            // Deletes in reverse order of creation, beyin first. BeyinSil is given the ABU id, not
            // the beyin id.
            new PetrolBeyin().BeyinSil(abu);
            pa.AbuSil(abu);
            pa.PompaSil(pompa);

            // After VardiyaKapatIptal every row of the index report for vHID is expected to show a
            // closing index of 0.
            v.VardiyaKapatIptal();
            Assert.All(v.TabancaEndeksRaporu(vHID.ToString()).Rows.Cast<DataRow>(), r => Assert.Equal(0m, r["KapanışEndeksi"]));
        }

        /// <summary>
        /// Creates a current account of type 1, the type used for staff in these tests. CariID is
        /// read back from the same object after CariEkle, so CariEkle is expected to assign it.
        /// </summary>
        static Guid Personel(string kod, string ad)
        {
            Cari c = new Cari { CariKodu = kod, CariAdi = ad, CariTipID = 1, Aktif = true };
            c.CariEkle(c);
            return c.CariID;
        }

        /// <summary>
        /// Builds a current-account movement stamped with DateTime.Now. Its HareketTipID comes from
        /// the movement kind and sub-kind through Servisler and is narrowed to a byte.
        /// </summary>
        static CariHareket Hareket(Guid cari, Guid belge, string tur, string tip, decimal alacak, decimal borc, Guid karsi, Guid personel)
        {
            return new CariHareket
            {
                CariID = cari, BelgeID = belge, Alacak = alacak, Borc = borc, KarsiHesapID = karsi, PersonelID = personel, Tarih = DateTime.Now,
                ValorTarihi = DateTime.Now, DegistirilmeTarihi = DateTime.Now, HareketTipID = (byte)new Servisler().HareketTipIDFromHareket(tur, tip)
            };
        }

        /// <summary>
        /// Books the deliveries of one shift against the shift's own account and checks the cash,
        /// card and credit lists and their totals.
        /// </summary>
        [Fact]
        public void VardiyaTeslimatlari()
        {
            Guid vHID = Veri.YeniVardiya();
            Vardiya v = new Vardiya();
            // VardiyaCariID supplies the account that all tahsilat rows are booked to. Its name is
            // expected to come back as "Pompa Satışları" in the cash list.
            Guid pompaSatislari = v.VardiyaCariID();
            Guid personel = Personel("P-T1", "Ali Pompacı");
            Cari c = new Cari { CariKodu = "M-T1", CariAdi = "Müşteri Ltd", CariTipID = 2, Aktif = true };
            c.CariEkle(c);
            Guid musteri = c.CariID;
            Kasa kasa = new Kasa { KasaKodu = "K-T1", KasaAdi = "Merkez Kasa" };
            kasa.KasaKaydet(kasa);
            // The fixed id is used as the counter account of the Visa collection. The
            // card-delivery list is expected to show one row for it.
            Guid pos = new Guid("8344961d-11fc-4fa8-a78f-190e32ccedd6");

            CariHareket ch = new CariHareket();
            // HareketKaydet returns 1 for a saved movement. Only the first call is checked.
            Assert.Equal(1, ch.HareketKaydet(Hareket(pompaSatislari, vHID, "Tahsilat", "Nakit", 500, 0, kasa.KasaID, personel)));
            ch.HareketKaydet(Hareket(pompaSatislari, vHID, "Tahsilat", "Nakit", 250.25m, 0, kasa.KasaID, personel));
            ch.HareketKaydet(Hareket(pompaSatislari, vHID, "Tahsilat", "Visa", 300, 0, pos, personel));
            Veresiye fis = new Veresiye { VeresiyeID = Guid.NewGuid(), SeriNoID = 1, BelgeNo = "V-1", BelgeTarih = DateTime.Today, MusteriID = musteri, YakitKodu = 2, Miktar = 4, BirimFiyat = 50, Tutar = 200, Plaka = "06 AB 06", VardiyaHID = vHID };
            new Veresiye().VeresiyeFisEkle(fis);
            // The credit slip is booked as a debt of 200 on the customer, with the shift account
            // as the counter account, and linked to the slip's id.
            ch.HareketKaydet(Hareket(musteri, fis.VeresiyeID, "Veresiye", "Borç", 0, 200, pompaSatislari, personel));

            DataTable nakit = v.NakitTeslimatListesi(vHID);
            // Two rows are expected, one for each cash collection. The Visa collection is not in
            // this list.
            Assert.Equal(2, nakit.Rows.Count);
            Assert.Equal("Merkez Kasa", nakit.Rows[0]["KasaAdi"]);
            Assert.Equal("Ali Pompacı", nakit.Rows[0]["PersonelAdi"]);
            Assert.Equal("Pompa Satışları", nakit.Rows[0]["Vardiya"]);
            Assert.Equal("Banka POS 1", v.KrediKartıTeslimat(vHID).Rows.Cast<DataRow>().Single()["PosAdi"]);
            DataRow veresiye = v.VeresiyeFisTeslimat(vHID).Rows.Cast<DataRow>().Single();
            Assert.Equal("Müşteri Ltd", veresiye["Musteri"]);
            Assert.Equal(200m, veresiye["Borc"]);

            Servisler s = new Servisler();
            // Cash total is 500 + 250.25 = 750.25. A type id with no movements, such as 99, must
            // give 0 rather than fail.
            Assert.Equal(750.25m, v.ToplamTeslimat(vHID, (byte)s.HareketTipIDFromHareket("Tahsilat", "Nakit")));
            Assert.Equal(300m, v.ToplamTeslimat(vHID, (byte)s.HareketTipIDFromHareket("Tahsilat", "Visa")));
            Assert.Equal(200m, v.ToplamTeslimat(vHID, (byte)s.HareketTipIDFromHareket("Veresiye", "Borç")));
            Assert.Equal(0m, v.ToplamTeslimat(vHID, 99));
        }

        /// <summary>
        /// Inserts two fuel sales for one shift and checks the sales, staff, card and pump reports.
        /// </summary>
        [Fact]
        public void VardiyaYakitSatislari()
        {
            Istasyon ist = new Istasyon(31, 231);
            Guid vHID = Veri.YeniVardiya();
            Guid personel = Personel("P-T2", "Veli Pompacı");
            KartTuru kt = new KartTuru();
            kt.InsertUpdateKart(new KartTuru { KartTurID = 31, kartAdi = "Personel Kartı" });
            // Card type 32 grants a discount of 2.5 percent. Type 31 has no discount.
            kt.InsertUpdateKart(new KartTuru { KartTurID = 32, kartAdi = "İndirim Kartı", Indirim = true, IndirimOran = 2.5f });
            kt.KartKaydet(new KartTuru { KartSeriNo = "PK31", KartTurID = 31, KartNo = "1031", Aktif = 1, KartTipi = "P" });
            kt.KartKaydet(new KartTuru { KartSeriNo = "MK31", KartTurID = 32, KartNo = "2031", Aktif = 1, KartTipi = "M" });
            Guid bayi = new Guid(new TeknikServis().bayiID());
            // Binds card PK31 to the staff account created above, so sales with that card are
            // credited to "Veli Pompacı".
            new Kart().updateKart("PK31", personel.ToString(), bayi.ToString(), "", "P", 31, "");

            // Unit price is fixed at 44.75 for fuel code 2, so 20 litres give 895 and 10 litres
            // give 447.5.
            string satis = "Insert into YakitHareketleri (HareketID,BayiID,Tarih,YakitKodu,YakitMiktari,YakitBirimFiyati,YakitTutar,Plaka,PompaciKartNo,MusteriKartNo,OdemeTuru,TabancaID,HareketTipi,VardiyaHID) values (@p0,@p1,@p2,2,@p3,44.75,@p4,@p5,@p6,@p7,@p8,@p9,@p10,@p11)";
            DateTime ilk = DateTime.Now.AddMinutes(-5);
            // The first sale is five minutes earlier, with plate, staff card PK31, customer card
            // MK31, OdemeTuru 1 and HareketTipi 1.
            Veri.Calistir(satis, Guid.NewGuid(), bayi, ilk, 20m, 895m, "06 ABC 06", "PK31", "MK31", 1, ist.TabancaID[0], 1, vHID);
            // The second sale has no plate and no cards, with OdemeTuru 2 and HareketTipi 14.
            Veri.Calistir(satis, Guid.NewGuid(), bayi, DateTime.Now, 10m, 447.5m, null, null, null, 2, ist.TabancaID[1], 14, vHID);

            YakitHareket yh = new YakitHareket();
            DataTable hareketler = yh.YakitHareketiGetir(vHID);
            Assert.Equal(2, hareketler.Rows.Count);
            // Row 0 is the earlier sale. Its date is formatted dd.MM.yy and its time is expected
            // as HH:mm:ss digits.
            Assert.Equal(ilk.ToString("dd.MM.yy"), hareketler.Rows[0]["Tarih"]);
            Assert.Matches(@"^\d\d:\d\d:\d\d$", hareketler.Rows[0]["Saat"].ToString());
            Assert.Equal("Veli Pompacı", hareketler.Rows[0]["PersonelAdı"]);
            Assert.Equal(2, yh.YakitHareketiGetir(vHID, true).Rows.Count);
            // Filtered by 1, only the 895 sale counts. Unfiltered, the total is 895 + 447.5 =
            // 1342.5 over 20 + 10 = 30 litres.
            Assert.Equal(895m, yh.PompaSatisToplam(vHID, 1));
            Assert.Equal(1342.5m, yh.PompaSatisToplam(vHID.ToString()));
            Assert.Equal(30m, yh.PompaSatisToplamLitre(vHID));
            Assert.Equal(30m, yh.PompaSatisToplamLitre(vHID.ToString()));
            Assert.Equal("Kredi Kartı", yh.PompaSatislari(vHID, 2).Rows.Cast<DataRow>().Single()["OdemeTipiAdi"]);
            DataRow stok = yh.VardiyaStokDurumu(vHID.ToString()).Rows.Cast<DataRow>().Single();
            Assert.Equal(30m, stok["ToplamLitre"]);
            Assert.Equal(1342.5m, stok["ToplamSatis"]);
            Assert.Equal(895m, yh.VardiyaPersonelSatisLari(vHID.ToString()).Select("PersonelAdi='Veli Pompacı'")[0]["ToplamTutar"]);
            Assert.Equal("Merkez Petrol", yh.BayiBilgisi().Rows[0]["BayiAdi"]);
            Assert.Equal(44.75m, yh.OrtalamaBrFiyatSatislar(vHID.ToString()).Rows.Cast<DataRow>().Single()["OrtBirimFiyat"]);
            DataTable performans = yh.GenelPerformansTablosu(vHID.ToString());
            // The cardless second sale is counted under "Kartsız Satış", and the first sale's 20
            // litres under the staff member.
            Assert.Equal(1, performans.Select("CariAdi='Kartsız Satış'")[0]["SatisSayisi"]);
            Assert.Equal(20m, performans.Select("CariAdi='Veli Pompacı'")[0]["SatisMiktari"]);

            Vardiya v = new Vardiya();
            DataRow pers = v.VPersonelListesi(vHID).Rows.Cast<DataRow>().Single();
            Assert.Equal(personel, pers["CariID"]);
            Assert.Equal(895m, pers["ToplamPompaSatislari"]);
            DataRow indirimli = v.IndirimliSatislar(vHID.ToString()).Rows.Cast<DataRow>().Single();
            Assert.Equal("İndirim Kartı", indirimli["KartAdi"]);
            // ToplamSatış for the discount card is 20, the litres of the first sale, not its
            // amount of 895.
            Assert.Equal(20m, indirimli["ToplamSatış"]);
            DataRow[] pompa = Satirlar(v.PompaEndeksler(vHID.ToString()), r => r["PompaKodu"].ToString() == "P31");
            // Pump P31 rows come back in nozzle order: 20 and 10 litres, 895 and 447.5.
            Assert.Equal(new[] { 20m, 10m }, pompa.Select(r => (decimal)r["Litre"]));
            Assert.Equal(new[] { 895m, 447.5m }, pompa.Select(r => (decimal)r["Tutar"]));
        }

        /// <summary>
        /// Adds a credit slip, checks its listing and the daily sales query, then deletes the slip.
        /// </summary>
        [Fact]
        public void VeresiyeFisleri()
        {
            Guid vHID = Veri.YeniVardiya();
            Cari c = new Cari { CariKodu = "M-T3", CariAdi = "Nakliyat A.Ş.", CariTipID = 2, Aktif = true };
            c.CariEkle(c);
            Veresiye v = new Veresiye();
            // 10 litres × 42.5 = 425.
            Veresiye fis = new Veresiye { VeresiyeID = Guid.NewGuid(), SeriNoID = 7, BelgeNo = "V-7", BelgeTarih = DateTime.Today, MusteriID = c.CariID, YakitKodu = 1, Miktar = 10, BirimFiyat = 42.5m, Tutar = 425, Plaka = "34 XY 34", VardiyaHID = vHID };
            v.VeresiyeFisEkle(fis);
            DataRow satir = v.VeresiyeListesi(vHID).Rows.Cast<DataRow>().Single();
            Assert.Equal("Nakliyat A.Ş.", satir["CariAdi"]);
            Assert.Equal("Kurşunsuz Benzin 95", satir["YakitAdi"]);
            Assert.Equal(425m, satir["Tutar"]);

            // A matching sale row with the same plate is inserted for today, so GunlukSatislar
            // finds it for today and not for yesterday.
            Veri.Calistir("Insert into YakitHareketleri (HareketID,Tarih,YakitKodu,YakitMiktari,YakitBirimFiyati,YakitTutar,Plaka,OdemeTuru,HareketTipi,VardiyaHID) values (@p0,@p1,1,10,42.5,425,'34 XY 34',3,1,@p2)",
                Guid.NewGuid(), DateTime.Now, vHID);
            // GunlukSatislar takes the day as a yyyy-MM-dd string.
            Assert.Single(v.GunlukSatislar(DateTime.Today.ToString("yyyy-MM-dd")).Select("Plaka='34 XY 34'"));
            Assert.Empty(v.GunlukSatislar(DateTime.Today.AddDays(-1).ToString("yyyy-MM-dd")).Select("Plaka='34 XY 34'"));

            v.VeresiyeFisSil(fis.VeresiyeID);
            Assert.Equal(0, v.VeresiyeListesi(vHID).Rows.Count);
        }

        /// <summary>
        /// Seeds five tank readings and one sale for fuel code 3, then checks the movement lists,
        /// the stock reports and the outbound transfers.
        /// </summary>
        [Fact]
        public void TankHareketleriVeStokRaporlari()
        {
            Istasyon ist = new Istasyon(41, 241, null, 3);
            Guid vHID = Veri.YeniVardiya();
            Guid bayi = new Guid(new TeknikServis().bayiID());
            DateTime gun = DateTime.Today;
            // Readings at 01:00, 03:00, 04:00, 04:30 and 05:00 are plain (0), 0, fill (5), 101 and
            // plain (0) again, in that order. A 200 litre sale at 02:00 falls between the first
            // two readings.
            string okuma = "Insert into TankHareketleri (HareketID,BayiID,TankID,Tarih,YakitKodu,YakitMiktari,HareketTipi,VardiyaHID) values (@p0,@p1,@p2,@p3,3,@p4,@p5,@p6)";
            Veri.Calistir(okuma, Guid.NewGuid(), bayi, ist.TankID, gun.AddHours(1), 5000m, 0, vHID);
            Veri.Calistir(okuma, Guid.NewGuid(), bayi, ist.TankID, gun.AddHours(3), 4800m, 0, vHID);
            Veri.Calistir(okuma, Guid.NewGuid(), bayi, ist.TankID, gun.AddHours(4), 3000m, 5, vHID);
            Veri.Calistir(okuma, Guid.NewGuid(), bayi, ist.TankID, gun.AddHours(4.5), 7700m, 101, vHID);
            Veri.Calistir(okuma, Guid.NewGuid(), bayi, ist.TankID, gun.AddHours(5), 7600m, 0, vHID);
            Veri.Calistir("Insert into YakitHareketleri (HareketID,BayiID,Tarih,YakitKodu,YakitMiktari,YakitBirimFiyati,YakitTutar,OdemeTuru,TabancaID,HareketTipi,VardiyaHID) values (@p0,@p1,@p2,3,200,21.3,4260,1,@p3,1,@p4)",
                Guid.NewGuid(), bayi, gun.AddHours(2), ist.TabancaID[0], vHID);

            TankHareketleri th = new TankHareketleri();
            DateTime bas = gun, son = gun.AddHours(23);
            var hareketler = th.StokHareket(ist.TankID.ToString(), bas, son);
            // StokHareket returns all five rows in time order. The type 5 row reports its quantity
            // as TankGiris, and the type 101 row reports its quantity as OkunanDeger.
            Assert.Equal(new[] { 0, 0, 5, 101, 0 }, hareketler.Select(h => h.HareketTipi));
            Assert.Equal("T41 - Tank 41", hareketler[0].TankAdi);
            Assert.Equal(3000m, hareketler[2].TankGiris);
            Assert.Equal(7700m, hareketler[3].OkunanDeger);
            Assert.Equal("Tank Dolum", hareketler[2].HareketAdi);
            Assert.Equal("Okunan Miktar", hareketler[0].HareketAdi);
            // DolumBitisBul returns the very same list instance of the type 101 reading that
            // follows the fill at 04:00.
            Assert.Same(hareketler[3], th.DolumBitisBul(hareketler, hareketler[2].Tarih));
            // The 01:00–03:00 window holds the 02:00 sale of 200. The 03:00–05:00 window holds
            // none. The overload by fuel code gives the same result.
            Assert.Equal(200m, th.SatisHareket(ist.TankID.ToString(), gun.AddHours(1), gun.AddHours(3)));
            Assert.Equal(0m, th.SatisHareket(ist.TankID.ToString(), gun.AddHours(3), gun.AddHours(5)));
            Assert.Equal(200m, th.SatisHareket(3, gun.AddHours(1), gun.AddHours(3)));
            Assert.Equal(5, th.StokHareket(3, bas, son).Count);

            var liste = th.TankHareketListe(bas, son).Where(h => h.TankID == ist.TankID).ToList();
            // TankHareketListe drops the type 101 row, keeping four rows. The 200 sale is attached
            // to the 4800 reading, and the fill row carries the 7700 reading as OkunanDeger.
            Assert.Equal(new decimal[] { 5000, 4800, 3000, 7600 }, liste.Select(h => h.YakitMiktar));
            Assert.Equal(200m, liste[1].PompaSatis);
            Assert.Equal(7700m, liste[2].OkunanDeger);
            var stokListe = th.StokHareketListe(bas, son).Where(h => h.YakitKodu == 3).ToList();
            Assert.Equal(new decimal[] { 5000, 4800, 3000, 7600 }, stokListe.Select(h => h.YakitMiktar));
            Assert.Equal(200m, stokListe[1].PompaSatis);

            Vardiya v = new Vardiya();
            DataRow tank = v.VardiyaStokDurum(vHID, vHID).Select("TankAdı='Tank 41'")[0];
            // The figures after the two name columns are opening 5000 (first reading), sales 200,
            // fills 3000, closing 7600 (last reading) and 0.
            Assert.Equal(new[] { 5000m, 200m, 3000m, 7600m, 0m }, tank.ItemArray.Skip(2).Select(d => decimal.Parse(d.ToString())));
            DataRow yakit = v.VardiyaMevcutStokDurum(vHID, vHID).Select("StokAdı='LPG'")[0];
            Assert.Equal(new[] { 5000m, 200m, 3000m, 7600m, 0m }, yakit.ItemArray.Skip(1).Select(d => decimal.Parse(d.ToString())));

            // Records outbound movements of type 3 for 150, 0, 60 and 40 litres. The listing below
            // expects only 150, 60 and 40, so the zero-quantity call adds no row.
            th.TankHareketKaydet(ist.TankID.ToString(), 3, 150, 3);
            th.TankHareketKaydet(ist.TankID.ToString(), 3, 0, 3);
            PetrolTank pt = new PetrolTank();
            pt.TankHareketKaydet(ist.TankID.ToString(), 3, 60, 3);
            Guid belge = Guid.NewGuid();
            // This overload also stores a document id. Exactly one tank movement carries it
            // afterwards.
            pt.TankHareketKaydet(ist.TankID.ToString(), 3, 40, 3, belge.ToString());
            DataRow[] aktarilan = Satirlar(pt.TankHareketAktarilan(), r => (Guid)r["TankID"] == ist.TankID && Convert.ToInt32(r["HareketTipi"]) == 3);
            Assert.Equal(new[] { 150m, 60m, 40m }, aktarilan.Select(r => (decimal)r["YakitMiktari"]).OrderByDescending(m => m));
            Assert.All(aktarilan, r => Assert.Equal("Merkez Petrol", r["BayiAdi"]));
            // Each transfer is priced at 21.3, the same unit price as the sale inserted above.
            Assert.All(aktarilan, r => Assert.Equal(21.3m, r["YakitBirimFiyati"]));
            Assert.All(aktarilan, r => Assert.Equal("Dış Satış", r["HareketAdi"]));
            Assert.Equal(1, Convert.ToInt32(Veri.Deger("Select count(*) from TankHareketleri where BelgeID='" + belge + "'")));
            // The "KöyPompaDolum" column sums the transfers: 150 + 60 + 40 = 250.
            Assert.Equal(250m, decimal.Parse(v.VardiyaStokDurum(vHID, vHID).Select("TankAdı='Tank 41'")[0]["KöyPompaDolum"].ToString()));
        }

        [Fact]
        public void StokRaporlariVardiyaAraligi()
        {
            // Ayni gunde iki vardiya: tek vardiya kendi okuma, satis ve dolumlarini; iki vardiya ilk okumadan son okumaya toplami verir
            Istasyon ist = new Istasyon(42, 242, null, 3);
            // Readings are dated yesterday and split between two shift ids created in order, h1
            // then h2.
            Guid bayi = new Guid(new TeknikServis().bayiID());
            DateTime gun = DateTime.Today.AddDays(-1);
            string okuma = "Insert into TankHareketleri (HareketID,BayiID,TankID,Tarih,YakitKodu,YakitMiktari,HareketTipi,VardiyaHID) values (@p0,@p1,@p2,@p3,3,@p4,@p5,@p6)";
            string satis = "Insert into YakitHareketleri (HareketID,BayiID,Tarih,YakitKodu,YakitMiktari,YakitBirimFiyati,YakitTutar,OdemeTuru,TabancaID,HareketTipi,VardiyaHID) values (@p0,@p1,@p2,3,@p3,21.3,0,1,@p4,1,@p5)";
            Guid h1 = Veri.YeniVardiya();
            Veri.Calistir(okuma, Guid.NewGuid(), bayi, ist.TankID, gun.AddHours(6), 9000m, 0, h1);
            Veri.Calistir(satis, Guid.NewGuid(), bayi, gun.AddHours(7), 40m, ist.TabancaID[0], h1);
            Veri.Calistir(okuma, Guid.NewGuid(), bayi, ist.TankID, gun.AddHours(13), 8960m, 0, h1);
            Guid h2 = Veri.YeniVardiya();
            Veri.Calistir(okuma, Guid.NewGuid(), bayi, ist.TankID, gun.AddHours(14), 8960m, 0, h2);
            Veri.Calistir(satis, Guid.NewGuid(), bayi, gun.AddHours(15), 60m, ist.TabancaID[1], h2);
            Veri.Calistir(okuma, Guid.NewGuid(), bayi, ist.TankID, gun.AddHours(16), 5000m, 5, h2);
            Veri.Calistir(okuma, Guid.NewGuid(), bayi, ist.TankID, gun.AddHours(21), 13900m, 0, h2);

            Vardiya v = new Vardiya();
            // Skips the leading name columns, two for the tank view and one for the fuel view, and
            // parses the rest as decimals.
            Func<DataRow, int, decimal[]> rakamlar = (r, bas) => r.ItemArray.Skip(bas).Select(d => decimal.Parse(d.ToString())).ToArray();
            // h1: opening 9000, sales 40, no fill, closing 8960 (9000 − 40).
            Assert.Equal(new[] { 9000m, 40m, 0m, 8960m, 0m }, rakamlar(v.VardiyaStokDurum(h1, h1).Select("TankAdı='Tank 42'")[0], 2));
            // h2: opening 8960, sales 60, fill 5000, closing 13900 (8960 − 60 + 5000).
            Assert.Equal(new[] { 8960m, 60m, 5000m, 13900m, 0m }, rakamlar(v.VardiyaStokDurum(h2, h2).Select("TankAdı='Tank 42'")[0], 2));
            // For the range h1..h2 the opening comes from h1 (9000) and the closing from h2
            // (13900). Sales add up to 40 + 60 = 100 and fills to 5000.
            Assert.Equal(new[] { 9000m, 100m, 5000m, 13900m, 0m }, rakamlar(v.VardiyaStokDurum(h1, h2).Select("TankAdı='Tank 42'")[0], 2));
            Assert.Equal(new[] { 9000m, 40m, 0m, 8960m, 0m }, rakamlar(v.VardiyaMevcutStokDurum(h1, h1).Select("StokAdı='LPG'")[0], 1));
            Assert.Equal(new[] { 9000m, 100m, 5000m, 13900m, 0m }, rakamlar(v.VardiyaMevcutStokDurum(h1, h2).Select("StokAdı='LPG'")[0], 1));
        }

        /// <summary>
        /// Inserts a waybill header and one stock line for a fuel code and returns the header's
        /// BelgeID. The date parameter fills both BelgeTarihi and BelgeFiiliTarihi.
        /// </summary>
        static Guid Irsaliye(string no, DateTime tarih, byte yakitKodu, decimal miktar)
        {
            Guid belge = Guid.NewGuid();
            Guid cari = new Guid("fdd464c4-7433-48d8-8b99-675723e52bfc");
            // Looks up the stock card id for the fuel code, so the stock line points at that
            // fuel's card.
            Guid yakit = (Guid)Veri.Deger("Select YakitID from Yakit where YakitKodu=" + yakitKodu);
            Veri.Calistir("Insert into IrsaliyeFatura (BelgeID,BelgeSeri,BelgeNo,BelgeTarihi,CariID,BelgeFiiliTarihi,BelgeTurID,BelgeTipID) values (@p0,'A',@p1,@p2,@p3,@p2,8,2)", belge, no, tarih, cari);
            Veri.Calistir("Insert into StokHareketleri (StokHareketID,BelgeID,StokKartID,YakitKodu,Miktar) values (@p0,@p1,@p2,@p3,@p4)", Guid.NewGuid(), belge, yakit, (int)yakitKodu, miktar);
            return belge;
        }

        [Fact]
        public void TankDolumlariIrsaliyeyleEslesir()
        {
            // W51-1 is today's 5000 litre waybill and W51-2 is yesterday's 3000 litre waybill,
            // both for fuel code 4.
            Istasyon ist = new Istasyon(51, 251, null, 4);
            Veri.YeniVardiya();
            string tank = ist.TankID.ToString();
            Guid w1 = Irsaliye("W51-1", DateTime.Today, 4, 5000), w2 = Irsaliye("W51-2", DateTime.Today.AddDays(-1), 4, 3000);
            PetrolTank pt = new PetrolTank();

            // bugun dolum baslangici yokken bitis gelirse hicbir hareket degismez
            pt.TankDolumUpdate(tank, 4, 5);
            // The Single lookup further down expects exactly one unmatched fill afterwards, so
            // these end-of-fill calls left nothing behind.
            pt.TankDolumUpdate(tank, 4, 8000, 5);
            pt.TankDolumUpdate(tank, 4, 8000, 5, w2.ToString());

            // dolum baslangici, bitis endeksiyle dolum; sonra elle eslestirme
            Assert.False(pt.DolumKontrol(tank));
            // A type 100 record at 5000 marks a fill as started, which DolumKontrol reports. The
            // end reading of 8000 completes it as a fill of 8000 − 5000 = 3000.
            pt.TankHareketKaydet(tank, 4, 5000, 100);
            Assert.True(pt.DolumKontrol(tank));
            pt.TankDolumUpdate(tank, 4, 8000, 5);
            Assert.False(pt.DolumKontrol(tank));
            DataRow dolum = pt.EslesmeyenTankDolumlari(4, DateTime.Today.ToShortDateString()).Select("TankAdi='Tank 51'").Single();
            Assert.Equal(3000m, dolum["YakitMiktari"]);
            Guid hareket = (Guid)dolum["HareketID"];
            // The match is run with dialogs answered OK, and exactly one answered dialog is
            // expected.
            Assert.Single(Kutular.Cevapla(System.Windows.Forms.DialogResult.OK, () => pt.EslesmeKaydet(hareket, w1)));
            Assert.Empty(pt.EslesmeyenTankDolumlari(4, DateTime.Today.ToShortDateString()).Select("TankAdi='Tank 51'"));
            // W51-1 stays open because only 3000 of its 5000 litres are matched.
            Assert.Contains("W51-1", pt.IrsaliyeFaturaAcik());

            // irsaliyesi bilinen dolum: kalan 2000 litre kapanir
            pt.TankHareketKaydet(tank, 4, 2000, 100, w1.ToString());
            // A fill started with W51-1 and ended at 4000 adds 4000 − 2000 = 2000 litres, closing
            // the remaining 2000, so W51-1 leaves the open list while W51-2 stays.
            pt.TankDolumUpdate(tank, 4, 4000, 5, w1.ToString());
            Assert.DoesNotContain("W51-1", pt.IrsaliyeFaturaAcik());
            Assert.Contains("W51-2", pt.IrsaliyeFaturaAcik());

            // irsaliyeyi kendisi bulan dolum
            pt.TankHareketKaydet(tank, 4, 1000, 100);
            // An end with no level and no document finds a waybill by itself. The counts after it
            // give W51-1 two closing records and W51-2 one.
            pt.TankDolumUpdate(tank, 4, 5);
            Assert.Equal(2, Convert.ToInt32(Veri.Deger("Select count(*) from KapatanBelgeler where BelgeID='" + w1 + "'")));
            Assert.Equal(1, Convert.ToInt32(Veri.Deger("Select count(*) from KapatanBelgeler where BelgeID='" + w2 + "'")));

            // eslesmeyen dolumu irsaliyeye baglama
            new TankHareketleri().TankHareketKaydet(tank, 4, 2000, 5);
            // The type 5 row written through TankHareketleri is the only unmatched fill for Tank
            // 51. The two-argument overload then links it to W51-2.
            Guid son = (Guid)pt.EslesmeyenTankDolumlari(4, DateTime.Today.ToShortDateString()).Select("TankAdi='Tank 51'").Single()["HareketID"];
            pt.TankDolumUpdate(son.ToString(), w2.ToString());
            Assert.DoesNotContain("W51-2", pt.IrsaliyeFaturaAcik());
            Assert.Empty(pt.EslesmeyenTankDolumlari(4, DateTime.Today.ToShortDateString()).Select("TankAdi='Tank 51'"));

            Guid w3 = Irsaliye("W51-3", DateTime.Today, 4, 1000);
            DataRow[] liste = pt.IrsaliyeFaturaListe().Select("BelgeNo like 'W51-%'");
            // The unfiltered list holds all three W51 documents. Filtered by fuel code 4, only
            // W51-3 is returned, and code 1 returns none of them.
            Assert.Equal(3, liste.Length);
            Assert.Equal(new[] { "W51-3" }, pt.IrsaliyeFaturaListe(4).Select("BelgeNo like 'W51-%'").Select(r => r["BelgeNo"].ToString()));
            Assert.Empty(pt.IrsaliyeFaturaListe(1).Select("BelgeNo like 'W51-%'"));
            Assert.Contains(new IrsaliyeFatura().IrsaliyeFaturaAcikListe(), i => i.BelgeID == w3);
        }
    }
}
