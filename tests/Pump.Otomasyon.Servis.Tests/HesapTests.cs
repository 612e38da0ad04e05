/*
 * Round trips for the account-side data classes against the shared database. It covers a Cari tree
 * and its movements, addresses and lookup lists, banks and bank accounts, cash boxes, card types
 * and cards given to and taken from accounts, users with groups and rights, dealer data, and the
 * company and staff forms. IDs exist once an object is built, so ana.CariID can serve as a parent
 * before ana is saved. Each save method is called twice on one object: the first call inserts, the
 * second updates that row, and both return 1. Rows from other tests stay, so counts are compared
 * as deltas and filters pick the test's own codes. Some rows must already exist, such as the PS
 * account, five Yetki rows and one BayiBilgisi row.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace Pump.Otomasyon.Servis.Tests
{
    public class HesapTests : Ortak
    {
        [Fact]
        public void CariAgaci()
        {
            // The root count is read first so later checks are deltas. ana and personel have no
            // parent, so two roots are added; alt is a child.
            int kokler = new Cari().RootSayisi();
            Cari ana = new Cari { CariKodu = "C-ANA", CariAdi = "Ana Firma", CariTipID = 2, Aktif = true };
            Cari alt = new Cari { CariKodu = "C-ALT", CariAdi = "Şube 1", ParentID = ana.CariID, CariTipID = 2, Aktif = true };
            Cari personel = new Cari { CariKodu = "C-PER", CariAdi = "Ayşe Kasiyer", CariYetkili = "Ayşe", CariTipID = 1, Aktif = true };
            Assert.Equal(1, new Cari().CariEkle(ana));
            new Cari().CariEkle(alt);
            new Cari().CariEkle(personel);
            Assert.Equal(kokler + 2, new Cari().RootSayisi());
            alt.CariAdi = "Şube";
            // Saving alt again with its existing CariID renames it in place; the Single on C-ALT
            // below shows no second row appears.
            Assert.Equal(1, new Cari().CariEkle(alt));

            Cari c = new Cari();
            // NodesFromID returns only direct children: ana has alt, and alt has none.
            Assert.Equal(alt.CariID, c.NodesFromID(ana.CariID).Rows.Cast<DataRow>().Single()["CariID"]);
            Assert.Equal(0, c.NodesFromID(alt.CariID).Rows.Count);
            Assert.Equal("Şube", c.CariListFromKey(alt.CariID)["CariAdi"]);
            // An unknown key gives null, not an exception.
            Assert.Null(c.CariListFromKey(Guid.NewGuid()));
            Assert.Single(c.CariList().Select("CariKodu='C-ALT'"));
            // FillCariTip filters on CariTipID: both type 2 rows appear under 2, and neither
            // appears under 1.
            Assert.Equal(2, c.FillCariTip(2).Select("CariKodu in ('C-ANA','C-ALT')").Length);
            Assert.Empty(c.FillCariTip(1).Select("CariKodu='C-ANA'"));
            // PersonelListesi holds only CariTipID 1 records and maps CariYetkili.
            Cari p = c.PersonelListesi().Single(k => k.CariID == personel.CariID);
            Assert.Equal("Ayşe", p.CariYetkili);
            Assert.DoesNotContain(c.PersonelListesi(), k => k.CariID == ana.CariID);
            Assert.Single(c.PersonelData().Select("CariAdi='Ayşe Kasiyer'"));
            Assert.Single(c.CariData().Select("CariKodu='C-PER' and CariTipID=1"));
            // Exactly one row with code PS is expected to exist already.
            Assert.Equal("PS", c.PompaSatislariCarisi().Rows.Cast<DataRow>().Single()["CariKodu"]);

            // The child is removed before its parent. Afterwards the count is kokler + 1 because
            // personel is still a root. For example, 4 roots at the start become 6 after adding
            // and 5 after deleting ana.
            c.CariSil(alt.CariID);
            c.CariSil(ana.CariID);
            Assert.Null(c.CariListFromKey(ana.CariID));
            Assert.Equal(kokler + 1, new Cari().RootSayisi());
        }

        [Fact]
        public void CariHareketleri()
        {
            Cari cari = new Cari { CariKodu = "C-HAR", CariAdi = "Hareketli", CariTipID = 2, Aktif = true };
            cari.CariEkle(cari);
            CariHareket h = new CariHareket { CariID = cari.CariID, Tarih = DateTime.Now, ValorTarihi = DateTime.Now, DegistirilmeTarihi = DateTime.Now, Borc = 150.75m, Aciklama = "Fatura", DovizTur = "TL" };
            Assert.Equal(1, new CariHareket().HareketKaydet(h));
            // A second movement, one minute later, carries only Alacak.
            new CariHareket().HareketKaydet(new CariHareket { CariID = cari.CariID, Tarih = DateTime.Now.AddMinutes(1), ValorTarihi = DateTime.Now, DegistirilmeTarihi = DateTime.Now, Alacak = 100 });
            h.Borc = 160;
            // Saving h again updates its row rather than adding a third. Two rows come back: h
            // first with Borc 160, then the Alacak row.
            Assert.Equal(1, new CariHareket().HareketKaydet(h));

            // HareketGetir takes the account ID as a string.
            DataTable dt = new CariHareket().HareketGetir(cari.CariID.ToString());
            Assert.Equal(2, dt.Rows.Count);
            Assert.Equal(160m, dt.Rows[0]["Borc"]);
            Assert.Equal("Fatura", dt.Rows[0]["Aciklama"]);
            Assert.Equal(100m, dt.Rows[1]["Alacak"]);
        }

        [Fact]
        public void AdresIlIlce()
        {
            Adres a = new Adres();
            Guid sahip = Guid.NewGuid();
            // The address belongs to the sahip Guid passed as ID, and AdresListbyID finds it by
            // that owner.
            Assert.Equal(1, a.AdresEkleGuncelle(new Adres { AdresTipi = "Fatura", Ilce = "Çankaya", ID = sahip, AdresSatir1 = "Atatürk Blv. 1", Telefon1 = "0312 000 00 00" }));
            Adres kayit = Assert.Single(a.AdresListbyID(sahip));
            kayit.AdresSatir2 = "Kat 3";
            // Saving the loaded record updates it: there is still one row, with the new second
            // line and the original Ilce.
            Assert.Equal(1, a.AdresEkleGuncelle(kayit));
            kayit = Assert.Single(a.AdresListbyID(sahip));
            Assert.Equal("Kat 3", kayit.AdresSatir2);
            Assert.Equal("Çankaya", kayit.Ilce);
            Assert.Empty(a.AdresListbyID(Guid.NewGuid()));

            // IlList returns one name per IllerList row. IlceList(6) must hold exactly the two
            // names shown, and an unknown number gives none.
            Assert.Contains("Ankara", a.IlList());
            Assert.Equal(a.IllerList().Rows.Count, a.IlList().Length);
            Assert.Equal(new[] { "Çankaya", "Keçiören" }, a.IlceList(6).Rows.Cast<DataRow>().Select(r => r["Ilce"].ToString()).OrderBy(x => x));
            Assert.Equal(0, a.IlceList(99).Rows.Count);
        }

        [Fact]
        public void BankaVeHesaplari()
        {
            // Only ana is a root, so the root count rises by one. sube is its child and is saved
            // twice; the second save changes Sehir in place.
            int kokler = new Banka().RootSayisi();
            Banka ana = new Banka { BankaKodu = "B-1", BankaAdi = "Ziraat", OlusturmaTarihi = DateTime.Now, DegistirmeTarihi = DateTime.Now };
            Banka sube = new Banka { BankaKodu = "B-1-1", BankaAdi = "Ziraat Kızılay", BankaParentID = ana.BankaID, Sehir = "İstanbul", OlusturmaTarihi = DateTime.Now, DegistirmeTarihi = DateTime.Now };
            Assert.Equal(1, new Banka().BankaEkle(ana));
            new Banka().BankaEkle(sube);
            sube.Sehir = "Ankara";
            Assert.Equal(1, new Banka().BankaEkle(sube));
            Assert.Equal(kokler + 1, new Banka().RootSayisi());
            Assert.Equal(sube.BankaID, new Banka().NodesFromID(ana.BankaID).Rows.Cast<DataRow>().Single()["BankaID"]);
            Assert.Equal("Ankara", new Banka().BankaListFromKey(sube.BankaID)["Sehir"]);
            // The pattern B-1% matches both the parent code and the child code.
            Assert.Equal(2, new Banka().BankaList().Select("BankaKodu like 'B-1%'").Length);

            BankaHesap hesap = new BankaHesap { BankaID = sube.BankaID, HesapNo = "TR01", HesapAdi = "Vadesiz", FaizOrani = 1f, ParaBirimi = "TL",
                MutabakatTarihi = DateTime.Today, OlusturmaTarihi = DateTime.Now, DegistirmeTarihi = DateTime.Now };
            Assert.Equal(1, new BankaHesap().BankaHesapEkle(hesap));
            hesap.FaizOrani = 1.5f;
            Assert.Equal(1, new BankaHesap().BankaHesapEkle(hesap));
            // HesapListFromKey joins the bank, so BankaAdi is the branch's name. FaizOrani comes
            // back as a double, and 1.5 is exact in float, so the updated rate compares equal.
            DataRow h = new BankaHesap().HesapListFromKey(hesap.HesapID);
            Assert.Equal("Ziraat Kızılay", h["BankaAdi"]);
            Assert.Equal(1.5, h["FaizOrani"]);
            Assert.Single(new BankaHesap().BankaHesapList().Select("HesapNo='TR01'"));
            // After deletion the key lookup returns null.
            new BankaHesap().BankaHesapSil(hesap.HesapID);
            Assert.Null(new BankaHesap().HesapListFromKey(hesap.HesapID));

            // The branch is deleted before its parent.
            new Banka().BankaSil(sube.BankaID);
            new Banka().BankaSil(ana.BankaID);
            Assert.Null(new Banka().BankaListFromKey(ana.BankaID));
        }

        [Fact]
        public void Kasalar()
        {
            Kasa ana = new Kasa { KasaKodu = "K-1", KasaAdi = "Ana Kasa", KasaSorumlusu = "Ahmet" };
            Kasa alt = new Kasa { KasaKodu = "K-1-1", KasaAdi = "Market Kasası", KasaParentID = ana.KasaID };
            // KasaKaydet inserts on the first call and updates on the second; both return 1.
            Assert.Equal(1, new Kasa().KasaKaydet(ana));
            new Kasa().KasaKaydet(alt);
            ana.KasaSorumlusu = "Mehmet";
            Assert.Equal(1, new Kasa().KasaKaydet(ana));
            Assert.Equal("Mehmet", new Kasa().KasaListFromKey(ana.KasaID)["KasaSorumlusu"]);
            Assert.Equal(alt.KasaID, new Kasa().NodesFromID(ana.KasaID).Rows.Cast<DataRow>().Single()["KasaID"]);
            Assert.Single(new Kasa().KasaListesi().Select("KasaKodu='K-1-1'"));
            // After the child is deleted, the parent has no children left.
            new Kasa().KasaSil(alt.KasaID);
            Assert.Null(new Kasa().KasaListFromKey(alt.KasaID));
            Assert.Equal(0, new Kasa().NodesFromID(ana.KasaID).Rows.Count);
        }

        [Fact]
        public void KartTurleriVePromosyonlar()
        {
            KartTuru kt = new KartTuru();
            Guid yetki = Guid.NewGuid();
            // The test sets KartTurID itself, so IDs 60 to 62 can be filtered as a range at the
            // end.
            Assert.Equal(1, kt.InsertUpdateKart(new KartTuru { KartTurID = 60, kartAdi = "Filo", Indirim = true, IndirimOran = 3.5f, KrediLimit = 5000, Veresiye = true, DegistirmeYetkisi = yetki }));
            // The list overload saves each item, and 61 and 62 name 60 as their parent.
            kt.InsertUpdateKart(new System.Collections.Generic.List<KartTuru> {
                new KartTuru { KartTurID = 61, kartAdi = "Filo Motorin", KartTuruParentID = 60, UrunKodu = "2", IndirimOran = 1, DegistirmeYetkisi = yetki },
                new KartTuru { KartTurID = 62, kartAdi = "Filo Benzin", KartTuruParentID = 60, UrunKodu = "1", IndirimOran = 0.5f } });

            // KokDizin returns root types with their child types in PromosyonUygulanacakUrunler.
            // Child 61 keeps the DegistirmeYetkisi it was saved with.
            KartTuru filo = kt.KokDizin().Single(k => k.KartTurID == 60);
            Assert.Equal(3.5f, filo.IndirimOran);
            Assert.True(filo.Veresiye);
            Assert.Equal(yetki, filo.DegistirmeYetkisi);
            Assert.Equal(yetki, filo.PromosyonUygulanacakUrunler.Single(k => k.KartTurID == 61).DegistirmeYetkisi);
            Assert.Equal(new[] { 61, 62 }, filo.PromosyonUygulanacakUrunler.Select(k => k.KartTurID).OrderBy(x => x));
            // AltDizinBul gives direct children and none for a leaf. ReturnKartTurParentID gives 0
            // for a root.
            Assert.Equal(new[] { 61, 62 }, kt.AltDizinBul(60).Select(k => k.KartTurID).OrderBy(x => x));
            Assert.Empty(kt.AltDizinBul(61));
            Assert.DoesNotContain(kt.KokDizin(), k => k.KartTurID == 61);
            Assert.Equal(60, kt.ReturnKartTurParentID(62));
            Assert.Equal(0, kt.ReturnKartTurParentID(60));
            // KartlariGetir lists only root types, while EnBuyukSeri and KartTurleri also list
            // children.
            Assert.Single(kt.KartlariGetir().Select("KartTurID=60"));
            Assert.Empty(kt.KartlariGetir().Select("KartTurID=61"));
            Assert.Equal(3, kt.EnBuyukSeri().Select("KartTurID>=60 and KartTurID<=62").Length);
            Assert.Single(kt.KartTurleri().Select("KartAdi='Filo Benzin'"));
            Assert.Equal("Filo", kt.CarininKartTurAdi(60));

            // Deleting 60 also removes 61 and 62, as the empty range check below expects. A
            // non-numeric ID must not throw.
            kt.KartTuruSil("60");
            kt.KartTuruSil("yok");
            Assert.Empty(kt.KartTurleri().Select("KartTurID>=60 and KartTurID<=62"));
        }

        [Fact]
        public void KartlarCariyeVerilirGeriAlinir()
        {
            KartTuru kt = new KartTuru();
            kt.InsertUpdateKart(new KartTuru { KartTurID = 70, kartAdi = "Müşteri Kartı", IndirimOran = 2 });
            // Before any account holds them, KartTuru.KartData lists both type 70 cards.
            Assert.Equal(1, kt.KartKaydet(new KartTuru { KartSeriNo = "S70-1", KartTurID = 70, KartNo = "7001", Aktif = 1, KartTipi = "M" }));
            kt.KartKaydet(new KartTuru { KartSeriNo = "S70-2", KartTurID = 70, KartNo = "7002", Aktif = 1, KartTipi = "M" });
            Assert.Equal(2, kt.KartData().Select("KartNo in ('7001','7002')").Length);

            Cari musteri = new Cari { CariKodu = "C-KART", CariAdi = "Kartlı Müşteri", CariTipID = 2, Aktif = true };
            Cari personel = new Cari { CariKodu = "C-KPER", CariAdi = "Kartlı Pompacı", CariTipID = 1, Aktif = true };
            musteri.CariEkle(musteri);
            personel.CariEkle(personel);
            // The dealer ID comes from TeknikServis and is stored on each card given out.
            string bayi = new TeknikServis().bayiID();
            Kart k = new Kart();
            // updateKartCari finds the card by KartNo and also sets a plate; updateKart finds it
            // by KartSeriNo.
            Assert.Equal(1, k.updateKartCari("7001", musteri.CariID.ToString(), bayi, "06 KRT 01", "M", 70));
            Assert.Equal(1, k.updateKart("S70-2", personel.CariID.ToString(), bayi, "", "P", 70, "1"));

            Assert.Equal("06 KRT 01", k.KartListFromID(musteri.CariID).Rows.Cast<DataRow>().Single()["Plaka"]);
            Kart m = k.MusteriKartListesi().Single(x => x.KartSeriNo == "S70-1");
            Assert.Equal(musteri.CariID, m.CariID);
            Assert.Equal("Müşteri Kartı", m.KartAdi);
            Assert.Equal(2f, m.IndirimOran);
            Assert.Equal("Kartlı Pompacı", k.PerKartListesi().Single(x => x.KartSeriNo == "S70-2").CariAdi);
            // A card with NULL BayiID is read as Guid.Empty in PerKartListesi.
            Veri.Calistir("Update Kartlar set BayiID=NULL where KartSeriNo='S70-2'");
            Assert.Equal(Guid.Empty, k.PerKartListesi().Single(x => x.KartSeriNo == "S70-2").BayiID);
            Assert.Equal(2, k.KartListesi().Count(x => x.KartTipID == 70));
            // Kart.KartData shows given-out cards with the account name. KartTuru.KartData now
            // lists neither card, so it shows only cards without an account.
            Assert.Equal("Kartlı Müşteri", k.KartData().Select("KartSeriNo='S70-1'")[0]["CariAdi"]);
            Assert.Equal("7001", kt.CarininKartlari(musteri.CariID.ToString()).Rows.Cast<DataRow>().Single()["KartNo"]);
            // An account ID with no cards gives zero rows.
            Assert.Equal(0, kt.CarininKartlari("cari-yok").Rows.Count);
            Assert.Empty(kt.KartData().Select("KartNo in ('7001','7002')"));

            // deleteCarifromKart frees card 7001, which then shows in KartTuru.KartData again;
            // deleteKart removes S70-2 entirely.
            k.deleteCarifromKart("7001");
            Assert.Equal(0, k.KartListFromID(musteri.CariID).Rows.Count);
            Assert.Single(kt.KartData().Select("KartNo='7001'"));
            k.deleteKart("S70-2");
            Assert.Empty(k.KartData().Select("KartSeriNo='S70-2'"));
        }

        [Fact]
        public void KullanicilarGruplarYetkiler()
        {
            Kullanicilar k = new Kullanicilar();
            // The new user's ID is the one k got at construction, so k.KullaniciID finds the
            // record throughout.
            k.KullaniciEkle(new Kullanicilar { KullaniciID = k.KullaniciID, KullaniciKodu = "U1", KullaniciGirisAdi = "ali", Sifre = "1", TamAd = "Ali Veli", SubeAdi = "Merkez", Aktif = 1 });
            Kullanicilar kayit = k.KullaniciList().Single(x => x.KullaniciID == k.KullaniciID);
            Assert.Equal("ali", kayit.KullaniciGirisAdi);
            Assert.Equal("Merkez", kayit.SubeAdi);
            kayit.TamAd = "Ali Veli Can";
            k.KullaniciGuncelle(kayit);
            Assert.Equal("Ali Veli Can", k.KullaniciList().Single(x => x.KullaniciID == k.KullaniciID).TamAd);

            Grup g = new Grup();
            // GrupEkle returns the new group's ID.
            int yonetici = Convert.ToInt32(g.GrupEkle(new Grup { GrupAdi = "Yöneticiler" }));
            int kasiyer = Convert.ToInt32(g.GrupEkle(new Grup { GrupAdi = "Kasiyerler" }));
            Assert.Equal("Kasiyerler", g.GrupListesi().Single(x => x.GrupID == kasiyer).GrupAdi);
            g.GrupKullaniciEkle(new Grup { GrupID = yonetici, KullaniciID = k.KullaniciID });
            Assert.Equal("Yöneticiler", k.KullaniciGrupList(k.KullaniciID).Single().GrupAdi);
            // GrupListByStoredProcedure joins users and groups and carries the user's full name
            // and SubeAdi.
            Grup uye = g.GrupListByStoredProcedure().Single(x => x.KullaniciAdi == "Ali Veli Can");
            Assert.Equal("Yöneticiler", uye.GrupAdi);
            Assert.Equal("Merkez", uye.SubeAdi);

            // YetkiID 2 gives the renamed group the rows checked below: IslemID 1 and 2, with read
            // allowed and delete not. The other group gets none of the five rights rows.
            g.GrupGuncelle(new Grup { GrupID = kasiyer, GrupAdi = "Kasa Personeli", YetkiID = 2 });
            Assert.Equal("Kasa Personeli", g.GrupListesi().Single(x => x.GrupID == kasiyer).GrupAdi);
            Yetki y = new Yetki();
            Assert.Equal(5, y.YetkiList().Count);
            Assert.Equal(new[] { 1, 2 }, y.YetkiList(kasiyer).Select(x => x.IslemID));
            Assert.All(y.YetkiList(kasiyer), x => { Assert.True(x.Okuma); Assert.False(x.Silme); });
            Assert.Empty(y.YetkiList(yonetici));

            // GrupSil and KullaniciSil return the remaining list. Memberships are removed before
            // the user.
            Assert.DoesNotContain(g.GrupSil(kasiyer), x => x.GrupID == kasiyer);
            k.KullaniciGrupSil(k.KullaniciID);
            Assert.Empty(k.KullaniciGrupList(k.KullaniciID));
            Assert.DoesNotContain(k.KullaniciSil(k.KullaniciID), x => x.KullaniciID == k.KullaniciID);
        }

        [Fact]
        public void BayiBilgileri()
        {
            Bayi b = new Bayi();
            // BayiListesiGoster is true when a dealer row exists.
            Assert.True(b.BayiListesiGoster());
            DataRow satir = b.GetDataTableRow();
            Assert.Equal("Merkez Petrol", satir["BayiAdi"]);
            // StringFormatla gives the licence field in the shape shown and a DBNull field as "0".
            Assert.Equal("BAY/939-51/12345", Bayi.StringFormatla(satir, "BayiLisansNo"));
            DataTable bos = new DataTable();
            bos.Columns.Add("Bos");
            bos.Rows.Add(DBNull.Value);
            Assert.Equal("0", Bayi.StringFormatla(bos.Rows[0], "Bos"));
            Assert.Single(b.BayiBilgi().Rows.Cast<DataRow>());
            Assert.Equal("Örnek Dağıtım A.Ş.", b.BayiData().Rows[0]["DagiticiAdi"]);

            // bayi kaydi henuz girilmemis istasyon: satir bos gelir, alanlar "0" okunur
            Veri.Calistir("Delete from BayiBilgisi");
            // satir was read into memory before the delete, so the finally can put the row back
            // even when an assertion fails.
            try
            {
                Bayi kayitsiz = new Bayi();
                Assert.False(kayitsiz.BayiListesiGoster());
                Assert.Equal("0", Bayi.StringFormatla(kayitsiz.GetDataTableRow(), "BayiAdi"));
            }
            finally
            {
                // ItemArray's values become @p0 to @p5 in column order through Veri.Calistir.
                Veri.Calistir("Insert into BayiBilgisi values (@p0,@p1,@p2,@p3,@p4,@p5)", satir.ItemArray);
            }
        }

        [Fact]
        public void FirmaVeIstasyonPersoneli()
        {
            // Kutular answers each message box with OK; the first save shows exactly one box.
            Assert.Single(Kutular.Cevapla(DialogResult.OK, () => Firma.FirmaKaydet("Merkez Petrol Ltd", "Çankaya", "1234567890", "Adres 1", "", "0312", "", "", "")));
            // Saving again under a new name updates the row with FirmaNoID 3 instead of adding
            // one.
            Kutular.Cevapla(DialogResult.OK, () => Firma.FirmaKaydet("Merkez Petrol A.Ş.", "Çankaya", "1234567890", "Adres 1", "", "0312", "", "", ""));
            Assert.Equal("Merkez Petrol A.Ş.", Veri.Deger("Select FirmaAdi from IstasyonFirma where FirmaNoID=3"));
            // FirmaSil shows one box and removes that row, so the scalar read then returns null.
            Assert.Single(Kutular.Cevapla(DialogResult.OK, () => Firma.FirmaSil()));
            Assert.Null(Veri.Deger("Select FirmaAdi from IstasyonFirma where FirmaNoID=3"));

            Assert.Single(Kutular.Cevapla(DialogResult.OK, () => Firma.PersonelKaydet("IP1", "Hasan Usta", "Adres", "", "Ankara", "Çankaya", "0555", "", "", "0555", "VD", "1", "Pompacı")));
            // The generated CariID is read back for the edit and the checks that follow.
            string id = Veri.Deger("Select CariID from IstasyonCariler where CariKodu='IP1'").ToString();
            Kutular.Cevapla(DialogResult.OK, () => Firma.PersonelDuzelt(id, "IP1", "Hasan Usta Yılmaz", "Adres", "", "Ankara", "Çankaya", "0555", "", "", "0555", "VD", "1", "Vardiya Amiri"));
            Assert.Equal("Vardiya Amiri", Veri.Deger("Select CariTipAdi from IstasyonCariler where CariID='" + id + "'"));
            // After the edit, SubeID reads 0.
            Assert.Equal(0, Convert.ToInt32(Veri.Deger("Select SubeID from IstasyonCariler where CariID='" + id + "'")));
            // PersonelBosalt runs without Kutular, so it is expected to show no box.
            Firma.PersonelBosalt("IP1", "Hasan", "", "", "", "", "", "", "", "", "", "");
            // Answered No, PersonelSil shows two boxes and keeps the record; answered Yes, it
            // shows one box and deletes it.
            Assert.Equal(2, Kutular.Cevapla(DialogResult.No, () => Firma.PersonelSil("IP1", "Hasan", "", "", "", "", "", "", "", "", "", "")).Count);
            Assert.NotNull(Veri.Deger("Select CariID from IstasyonCariler where CariKodu='IP1'"));
            Assert.Single(Kutular.Cevapla(DialogResult.Yes, () => Firma.PersonelSil("IP1", "Hasan", "", "", "", "", "", "", "", "", "", "")));
            Assert.Null(Veri.Deger("Select CariID from IstasyonCariler where CariKodu='IP1'"));
        }
    }
}
