-- Pump.Otomasyon.Servis database: tables, views, stored procedures and the seed rows the code looks up.
-- T-SQL for Microsoft SQL Server; each batch ends at a separator line.

CREATE TABLE Port (
    PortID UNIQUEIDENTIFIER NOT NULL PRIMARY KEY,
    PortAdi NVARCHAR(50) NOT NULL,
    Parity NVARCHAR(10) NULL,
    StopBiti NVARCHAR(10) NULL,
    BaudRate INT NULL,
    DataBit TINYINT NULL,
    SorguBekleme INT NULL,
    TcpPort INT NULL,
    PortTipi TINYINT NOT NULL,
    Parametre NVARCHAR(100) NULL
);
GO
CREATE TABLE KartOkuyucu (
    KartOkuyucuID UNIQUEIDENTIFIER NOT NULL DEFAULT NEWID() PRIMARY KEY,
    Adres INT NOT NULL,
    Tip INT NOT NULL,
    PortID UNIQUEIDENTIFIER NULL
);
GO
CREATE PROCEDURE [Insert-UpdatePort]
    @PortID UNIQUEIDENTIFIER, @PortAdi NVARCHAR(50), @Parity NVARCHAR(10), @StopBiti NVARCHAR(10), @BaudRate INT,
    @DataBit TINYINT, @SorguBekleme INT, @TcpPort INT, @PortTipi TINYINT, @Parametre NVARCHAR(100)
AS
BEGIN
    UPDATE Port SET PortAdi = @PortAdi, Parity = @Parity, StopBiti = @StopBiti, BaudRate = @BaudRate, DataBit = @DataBit,
        SorguBekleme = @SorguBekleme, TcpPort = @TcpPort, PortTipi = @PortTipi, Parametre = @Parametre
    WHERE PortID = @PortID;
    INSERT INTO Port (PortID, PortAdi, Parity, StopBiti, BaudRate, DataBit, SorguBekleme, TcpPort, PortTipi, Parametre)
    SELECT CASE WHEN @PortID = '00000000-0000-0000-0000-000000000000' THEN NEWID() ELSE @PortID END,
        @PortAdi, @Parity, @StopBiti, @BaudRate, @DataBit, @SorguBekleme, @TcpPort, @PortTipi, @Parametre
    WHERE NOT EXISTS (SELECT 1 FROM Port WHERE PortID = @PortID);
END
GO
CREATE TABLE BayiBilgisi (
    BayiID UNIQUEIDENTIFIER NOT NULL PRIMARY KEY,
    BayiLisansNo NVARCHAR(50) NULL,
    BayiAdi NVARCHAR(100) NOT NULL,
    DagiticiID UNIQUEIDENTIFIER NULL,
    DagiticiLisansNo NVARCHAR(50) NULL,
    DagiticiAdi NVARCHAR(100) NULL
);
GO
CREATE TABLE Dagitici (
    DagiticiID UNIQUEIDENTIFIER NOT NULL PRIMARY KEY,
    DagiticiAdi NVARCHAR(100) NOT NULL,
    DagiticiLisansNo NVARCHAR(50) NULL
);
GO
CREATE TABLE Yakit (
    YakitID UNIQUEIDENTIFIER NOT NULL PRIMARY KEY,
    YakitKodu TINYINT NOT NULL UNIQUE,
    YakitAdi NVARCHAR(50) NOT NULL,
    YakitAdi2 NVARCHAR(50) NULL,
    YakitBirimFiyati DECIMAL(18,3) NOT NULL DEFAULT 0,
    YakitDurum BIT NOT NULL DEFAULT 1
);
GO
CREATE TABLE PompaTanim (
    PompaID UNIQUEIDENTIFIER NOT NULL PRIMARY KEY,
    PompaNo TINYINT NOT NULL,
    PompaKodu NVARCHAR(50) NULL,
    PompaNo1 TINYINT NULL
);
GO
CREATE TABLE Arabirim (
    ArabirimID UNIQUEIDENTIFIER NOT NULL PRIMARY KEY,
    ArabirimAdresi INT NOT NULL,
    ArabirimTipi TINYINT NOT NULL,
    PompaID UNIQUEIDENTIFIER NOT NULL,
    PortID UNIQUEIDENTIFIER NOT NULL,
    AdaNo TINYINT NULL
);
GO
CREATE TABLE Beyin (
    BeyinID UNIQUEIDENTIFIER NOT NULL PRIMARY KEY,
    BeyinNo TINYINT NOT NULL,
    BeyinArabirimID UNIQUEIDENTIFIER NOT NULL,
    TabancaSayisi TINYINT NOT NULL,
    PompaNo NVARCHAR(10) NULL,
    KartOkuyucuAktif BIT NOT NULL DEFAULT 0,
    KartOkuyucuID UNIQUEIDENTIFIER NULL,
    HaneKaydir BIT NULL,
    HaneleriKaydir INT NULL,
    Kontrol TINYINT NOT NULL DEFAULT 0
);
GO
CREATE TABLE Tank (
    TankID UNIQUEIDENTIFIER NOT NULL PRIMARY KEY,
    TankKodu NVARCHAR(20) NOT NULL,
    TankAdi NVARCHAR(50) NOT NULL,
    YakitKodu TINYINT NOT NULL,
    TankKapasitesi DECIMAL(18,2) NOT NULL DEFAULT 0,
    Aciklama NVARCHAR(200) NULL,
    Adres NVARCHAR(20) NULL,
    PortID UNIQUEIDENTIFIER NULL,
    Ofset DECIMAL(18,2) NULL,
    Yukseklik DECIMAL(18,2) NULL,
    Protokol NVARCHAR(50) NULL,
    SpeedOfWire FLOAT NULL,
    YakitOfset DECIMAL(18,2) NULL,
    SuOfset DECIMAL(18,2) NULL,
    ProbeBoyu DECIMAL(18,2) NULL,
    SuAlarmSeviye DECIMAL(18,2) NULL,
    SuAlarmMiktar DECIMAL(18,2) NULL,
    YakitAlarmSeviye DECIMAL(18,2) NULL,
    YakitAlarmMiktar DECIMAL(18,2) NULL,
    MaxYakitMiktar DECIMAL(18,2) NULL,
    MinYakitMiktar DECIMAL(18,2) NULL,
    MaxSuMiktar DECIMAL(18,2) NULL,
    YakitIhtiyacMiktar DECIMAL(18,2) NULL
);
GO
CREATE TABLE Tabanca (
    TabancaID UNIQUEIDENTIFIER NOT NULL PRIMARY KEY,
    TabancaNo TINYINT NOT NULL,
    TabancaYakitKodu TINYINT NOT NULL,
    BeyinID UNIQUEIDENTIFIER NOT NULL,
    TankID UNIQUEIDENTIFIER NOT NULL,
    IlkEndeks DECIMAL(18,2) NOT NULL DEFAULT 0,
    SonEndeks DECIMAL(18,2) NOT NULL DEFAULT 0,
    TasitID VARCHAR(50) NULL,
    TTS TINYINT NULL
);
GO
CREATE TABLE KalibrasyonTablosu (
    KalibrasyonID INT IDENTITY(1,1) PRIMARY KEY,
    PropAdres NVARCHAR(20) NOT NULL,
    Yukseklik DECIMAL(18,2) NOT NULL,
    Litre DECIMAL(18,2) NOT NULL,
    Aktif TINYINT NOT NULL DEFAULT 0
);
GO
CREATE TABLE Vardiya (
    VardiyaID UNIQUEIDENTIFIER NOT NULL PRIMARY KEY,
    VardiyaKodu NVARCHAR(10) NOT NULL,
    VardiyaAdi NVARCHAR(50) NOT NULL,
    BaslangicSaati TIME NULL,
    BitisSaati TIME NULL,
    VardiyaSiraNo TINYINT NOT NULL DEFAULT 0
);
GO
CREATE TABLE VardiyaHareketi (
    VardiyaHID UNIQUEIDENTIFIER NOT NULL PRIMARY KEY,
    VardiyaID UNIQUEIDENTIFIER NOT NULL,
    VardiyaHKodu NVARCHAR(20) NOT NULL,
    VardiyaHTarih DATE NOT NULL,
    VardiyaDurumu TINYINT NOT NULL,
    VardiyaSorumlusu UNIQUEIDENTIFIER NULL,
    VardiyaAcigi DECIMAL(18,2) NOT NULL DEFAULT 0,
    VardiyaFazlasi DECIMAL(18,2) NOT NULL DEFAULT 0,
    OnayDurumu TINYINT NOT NULL DEFAULT 0,
    Kontrol TINYINT NOT NULL DEFAULT 0
);
GO
CREATE TABLE VardiyaTabancaEndeks (
    VardiyaHID UNIQUEIDENTIFIER NOT NULL,
    TabancaID UNIQUEIDENTIFIER NOT NULL,
    IlkEndeks DECIMAL(18,2) NOT NULL DEFAULT 0,
    SonEndeks DECIMAL(18,2) NOT NULL DEFAULT 0
);
GO
CREATE TABLE AkaryakitHareketTipleri (
    HareketTipID TINYINT NOT NULL PRIMARY KEY,
    HareketAdi NVARCHAR(50) NOT NULL
);
GO
CREATE TABLE OdemeTipi (
    OdemeTipiID INT NOT NULL PRIMARY KEY,
    OdemeTipiAdi NVARCHAR(50) NOT NULL
);
GO
CREATE TABLE YakitHareketleri (
    HareketID UNIQUEIDENTIFIER NOT NULL PRIMARY KEY,
    BayiID UNIQUEIDENTIFIER NULL,
    Tarih DATETIME NOT NULL,
    YakitKodu TINYINT NOT NULL,
    YakitMiktari DECIMAL(18,2) NOT NULL DEFAULT 0,
    YakitBirimFiyati DECIMAL(18,3) NOT NULL DEFAULT 0,
    YakitTutar DECIMAL(18,2) NOT NULL DEFAULT 0,
    Plaka NVARCHAR(20) NULL,
    PompaciKartNo NVARCHAR(50) NULL,
    MusteriKartNo NVARCHAR(50) NULL,
    OdemeTuru INT NULL,
    TabancaID UNIQUEIDENTIFIER NULL,
    HareketTipi TINYINT NOT NULL,
    VardiyaHID UNIQUEIDENTIFIER NULL,
    BelgeID UNIQUEIDENTIFIER NULL,
    Kontrol TINYINT NOT NULL DEFAULT 0
);
GO
CREATE TABLE TankHareketleri (
    HareketID UNIQUEIDENTIFIER NOT NULL PRIMARY KEY,
    BayiID UNIQUEIDENTIFIER NULL,
    TankID UNIQUEIDENTIFIER NOT NULL,
    Tarih DATETIME NOT NULL,
    YakitKodu INT NOT NULL,
    YakitMiktari DECIMAL(18,2) NOT NULL DEFAULT 0,
    YakitBirimFiyati DECIMAL(18,3) NULL,
    HareketTipi TINYINT NOT NULL,
    VardiyaHID UNIQUEIDENTIFIER NULL,
    BelgeID UNIQUEIDENTIFIER NULL,
    YakitSeviyesi DECIMAL(18,2) NULL,
    SuMiktar DECIMAL(18,2) NULL,
    SuSeviyesi DECIMAL(18,2) NULL,
    Sicaklik DECIMAL(18,2) NULL,
    Kontrol TINYINT NOT NULL DEFAULT 0
);
GO
CREATE TABLE VeresiyeFis (
    VeresiyeID UNIQUEIDENTIFIER NOT NULL PRIMARY KEY,
    SeriNoID INT NULL,
    BelgeNo NVARCHAR(20) NULL,
    BelgeTarihi DATE NULL,
    MusteriID UNIQUEIDENTIFIER NOT NULL,
    YakitKodu TINYINT NOT NULL,
    Miktar DECIMAL(18,2) NOT NULL DEFAULT 0,
    BirimFiyat DECIMAL(18,3) NOT NULL DEFAULT 0,
    Tutar DECIMAL(18,2) NOT NULL DEFAULT 0,
    Plaka NVARCHAR(20) NULL,
    VardiyaHID UNIQUEIDENTIFIER NULL
);
GO
CREATE TABLE Cariler (
    CariID UNIQUEIDENTIFIER NOT NULL PRIMARY KEY,
    CariKodu NVARCHAR(50) NULL,
    CariAdi NVARCHAR(100) NOT NULL,
    CariYetkili NVARCHAR(100) NULL,
    CariParentID UNIQUEIDENTIFIER NULL,
    CariIl NVARCHAR(50) NULL,
    CariTelefon NVARCHAR(30) NULL,
    CariVergiDairesi NVARCHAR(50) NULL,
    CariVergiNo NVARCHAR(20) NULL,
    CariTipID INT NOT NULL DEFAULT 0,
    SubeID UNIQUEIDENTIFIER NULL,
    OlusturanKullaniciKodu NVARCHAR(50) NULL,
    OlusturulmaTarihi DATETIME NULL,
    DegistirenKullaniciKodu NVARCHAR(50) NULL,
    DegistirilmeTarihi DATETIME NULL,
    Aktarim SMALLINT NOT NULL DEFAULT 0,
    CariAktif BIT NOT NULL DEFAULT 1
);
GO
CREATE TABLE CariHareketler (
    CariHareketID UNIQUEIDENTIFIER NOT NULL PRIMARY KEY,
    CariID UNIQUEIDENTIFIER NOT NULL,
    Tarih DATETIME NULL,
    Alacak DECIMAL(18,2) NOT NULL DEFAULT 0,
    Aciklama NVARCHAR(200) NULL,
    Borc DECIMAL(18,2) NOT NULL DEFAULT 0,
    KullaniciID UNIQUEIDENTIFIER NULL,
    OncelikSiraNo TINYINT NULL,
    ValorTarihi DATETIME NULL,
    CariHesapID UNIQUEIDENTIFIER NULL,
    KarsiHesapID UNIQUEIDENTIFIER NULL,
    DovizTutar DECIMAL(18,2) NULL,
    DovizTur NVARCHAR(10) NULL,
    BelgeID UNIQUEIDENTIFIER NULL,
    HareketTipID TINYINT NULL,
    HareketTurID TINYINT NULL,
    DegistirilmeTarihi DATETIME NULL
);
GO
CREATE TABLE Kasalar (
    KasaID UNIQUEIDENTIFIER NOT NULL PRIMARY KEY,
    KasaKodu NVARCHAR(50) NULL,
    KasaAdi NVARCHAR(100) NOT NULL,
    KasaSorumlusu NVARCHAR(100) NULL,
    KasaSorumlusuID UNIQUEIDENTIFIER NULL,
    KasaParentID UNIQUEIDENTIFIER NULL
);
GO
CREATE TABLE POS (
    PosID UNIQUEIDENTIFIER NOT NULL PRIMARY KEY,
    PosAdi NVARCHAR(100) NOT NULL
);
GO
CREATE TABLE Kullanicilar (
    KullaniciID UNIQUEIDENTIFIER NOT NULL UNIQUE,
    KullaniciNo INT IDENTITY(1,1) PRIMARY KEY,
    KullaniciKodu NVARCHAR(50) NULL,
    KullaniciGirisAdi NVARCHAR(50) NULL,
    Sifre NVARCHAR(50) NULL,
    KullaniciTamAdi NVARCHAR(100) NULL,
    SubeID UNIQUEIDENTIFIER NULL,
    KullaniciSubeAdi NVARCHAR(100) NULL,
    Aktif BIT NOT NULL DEFAULT 1
);
GO
CREATE TABLE Gruplar (
    GrupID INT IDENTITY(1,1) PRIMARY KEY,
    GrupAdi NVARCHAR(50) NOT NULL,
    YetkiID INT NULL
);
GO
CREATE TABLE GrupKullanicilari (
    GrupID INT NOT NULL,
    KullaniciID UNIQUEIDENTIFIER NOT NULL
);
GO
CREATE TABLE Yetkiler (
    YetkiID INT NOT NULL,
    IslemID INT NOT NULL,
    Okuma BIT NOT NULL DEFAULT 0,
    Duzeltme BIT NOT NULL DEFAULT 0,
    Ekleme BIT NOT NULL DEFAULT 0,
    Silme BIT NOT NULL DEFAULT 0,
    PRIMARY KEY (YetkiID, IslemID)
);
GO
CREATE TABLE Iller (
    IlID INT NOT NULL PRIMARY KEY,
    Il NVARCHAR(50) NOT NULL
);
GO
CREATE TABLE Ilceler (
    IlceID INT NOT NULL PRIMARY KEY,
    IlID INT NOT NULL,
    Ilce NVARCHAR(50) NOT NULL
);
GO
CREATE TABLE Adresler (
    AdresID INT IDENTITY(1,1) PRIMARY KEY,
    AdresTipi NVARCHAR(20) NULL,
    Ilce NVARCHAR(50) NULL,
    ID UNIQUEIDENTIFIER NOT NULL,
    AdresSatir1 NVARCHAR(200) NULL,
    AdresSatir2 NVARCHAR(200) NULL,
    Telefon1 NVARCHAR(30) NULL,
    Telefon2 NVARCHAR(30) NULL,
    Faks NVARCHAR(30) NULL
);
GO
CREATE TABLE Bankalar (
    BankaID UNIQUEIDENTIFIER NOT NULL PRIMARY KEY,
    BankaKodu NVARCHAR(50) NULL,
    BankaAdi NVARCHAR(100) NOT NULL,
    BankaParentID UNIQUEIDENTIFIER NULL,
    AdresID UNIQUEIDENTIFIER NULL,
    Sehir NVARCHAR(50) NULL,
    Telefon NVARCHAR(30) NULL,
    Web NVARCHAR(100) NULL,
    E_Mail NVARCHAR(100) NULL,
    Yetkili NVARCHAR(100) NULL,
    Not1 NVARCHAR(200) NULL,
    Not2 NVARCHAR(200) NULL,
    OlusturanKullaniciID UNIQUEIDENTIFIER NULL,
    OlusturmaTarihi SMALLDATETIME NULL,
    DegistirenKullaniciID UNIQUEIDENTIFIER NULL,
    DegistirmeTarihi SMALLDATETIME NULL
);
GO
CREATE TABLE BankaHesaplari (
    HesapID UNIQUEIDENTIFIER NOT NULL PRIMARY KEY,
    BankaID UNIQUEIDENTIFIER NOT NULL,
    HesapTuruID INT NULL,
    HesapNo NVARCHAR(50) NULL,
    HesapAdi NVARCHAR(100) NULL,
    MutabakatTarihi DATETIME NULL,
    FaizOrani FLOAT NULL,
    Komisyon FLOAT NULL,
    ParaBirimi NVARCHAR(10) NULL,
    DevredenBorc FLOAT NULL,
    DevredenAlacak FLOAT NULL,
    Aciklama NVARCHAR(200) NULL,
    OlusturanKullaniciID UNIQUEIDENTIFIER NULL,
    OlusturmaTarihi SMALLDATETIME NULL,
    DegistirenKullaniciID UNIQUEIDENTIFIER NULL,
    DegistirmeTarihi SMALLDATETIME NULL
);
GO
CREATE TABLE KartTurleri (
    KartTurID INT NOT NULL PRIMARY KEY,
    KartAdi NVARCHAR(50) NOT NULL,
    Indirim BIT NOT NULL DEFAULT 0,
    IndirimOran FLOAT NOT NULL DEFAULT 0,
    Puan BIT NOT NULL DEFAULT 0,
    PuanOran FLOAT NOT NULL DEFAULT 0,
    Arttirim BIT NOT NULL DEFAULT 0,
    ArttirimOran FLOAT NOT NULL DEFAULT 0,
    Veresiye BIT NOT NULL DEFAULT 0,
    IndirimYuzdemi BIT NOT NULL DEFAULT 0,
    ArttirimYuzdemi BIT NOT NULL DEFAULT 0,
    PuanTur NVARCHAR(20) NULL,
    PuanKatsayi1 FLOAT NOT NULL DEFAULT 0,
    PuanGetiri1 FLOAT NOT NULL DEFAULT 0,
    PuanKatsayi2 FLOAT NOT NULL DEFAULT 0,
    PuanGetiri2 FLOAT NOT NULL DEFAULT 0,
    PuanKatsayi3 FLOAT NOT NULL DEFAULT 0,
    PuanGetiri3 FLOAT NOT NULL DEFAULT 0,
    KrediLimit FLOAT NOT NULL DEFAULT 0,
    KartTurParentID INT NULL,
    UrunKodu NVARCHAR(20) NULL,
    DegistirmeYetkisi UNIQUEIDENTIFIER NULL
);
GO
CREATE TABLE Kartlar (
    KartSeriNo NVARCHAR(50) NOT NULL PRIMARY KEY,
    KartTurID INT NULL,
    KartNo NVARCHAR(50) NULL,
    CariID UNIQUEIDENTIFIER NULL,
    Plaka NVARCHAR(20) NULL,
    BayiID UNIQUEIDENTIFIER NULL,
    Aktif BIT NULL,
    KartTipi NVARCHAR(5) NULL,
    Filo NVARCHAR(50) NULL,
    KmHesaplama VARCHAR(20) NULL
);
GO
CREATE TABLE IstasyonFirma (
    FirmaNoID INT NOT NULL PRIMARY KEY,
    FirmaKodu NVARCHAR(50) NULL,
    FirmaAdi NVARCHAR(100) NULL,
    Duzey1 NVARCHAR(50) NULL,
    Duzey2 NVARCHAR(50) NULL,
    Duzey3 NVARCHAR(50) NULL,
    Duzey4 NVARCHAR(50) NULL,
    KulNo INT NULL,
    KulAdi NVARCHAR(50) NULL,
    VergiDairesi NVARCHAR(50) NULL,
    VergiNo NVARCHAR(20) NULL,
    Adres1 NVARCHAR(200) NULL,
    Adres2 NVARCHAR(200) NULL,
    Telefon1 NVARCHAR(30) NULL,
    Telefon2 NVARCHAR(30) NULL,
    Telefon3 NVARCHAR(30) NULL,
    Faks NVARCHAR(30) NULL
);
GO
CREATE TABLE IstasyonCariler (
    CariID UNIQUEIDENTIFIER NOT NULL PRIMARY KEY,
    CariKodu NVARCHAR(50) NULL,
    CariAdi NVARCHAR(100) NULL,
    CariYetkili NVARCHAR(100) NULL,
    CariAdres1 NVARCHAR(200) NULL,
    CariAdres2 NVARCHAR(200) NULL,
    CariIl NVARCHAR(50) NULL,
    CariIlce NVARCHAR(50) NULL,
    CariTelefon1 NVARCHAR(30) NULL,
    CariTelefon2 NVARCHAR(30) NULL,
    CariTelefon3 NVARCHAR(30) NULL,
    CariFax NVARCHAR(30) NULL,
    CariCepTel NVARCHAR(30) NULL,
    CariVergiDairesi NVARCHAR(50) NULL,
    CariVergiNo NVARCHAR(20) NULL,
    CariTipID UNIQUEIDENTIFIER NULL,
    CariTipAdi NVARCHAR(50) NULL,
    SubeID INT NULL,
    BayiLisansNo NVARCHAR(50) NULL,
    DagiticiLisansNo NVARCHAR(50) NULL,
    DagiticiAdi NVARCHAR(100) NULL,
    BayiTipi NVARCHAR(50) NULL,
    BayiLisansBaslangicTarihi DATETIME NULL,
    BayiEnlem DECIMAL(18,6) NULL,
    BayiBoylam DECIMAL(18,6) NULL,
    BayiTankSayisi INT NULL,
    BayiPompaSayisi INT NULL,
    BayiTankkapasitesi DECIMAL(18,2) NULL,
    OlusturulmaTarihi DATETIME NULL,
    OlusturanKullaniciKodu NVARCHAR(50) NULL,
    OlusturanKullaniciAdi NVARCHAR(100) NULL,
    DegistirilmeTarihi DATETIME NULL,
    DegistirenKullaniciKodu NVARCHAR(50) NULL,
    DegistirenKullaniciAdi NVARCHAR(100) NULL,
    Aktarim SMALLINT NULL,
    CariAktif BIT NULL
);
GO
CREATE TABLE IrsaliyeFatura (
    BelgeID UNIQUEIDENTIFIER NOT NULL PRIMARY KEY,
    BelgeSeri NVARCHAR(10) NULL,
    BelgeNo NVARCHAR(20) NULL,
    BelgeTarihi DATETIME NOT NULL,
    CariID UNIQUEIDENTIFIER NOT NULL,
    BelgeFiiliTarihi DATETIME NOT NULL,
    KDVDurumu NVARCHAR(20) NULL,
    BelgeToplami DECIMAL(18,2) NOT NULL DEFAULT 0,
    KDVToplami DECIMAL(18,2) NOT NULL DEFAULT 0,
    GenelToplam DECIMAL(18,2) NOT NULL DEFAULT 0,
    IskontoToplami DECIMAL(18,2) NOT NULL DEFAULT 0,
    KesafetToplami DECIMAL(18,2) NOT NULL DEFAULT 0,
    BelgeTurID INT NOT NULL,
    BelgeTipID INT NOT NULL,
    Kontrol TINYINT NOT NULL DEFAULT 0
);
GO
CREATE TABLE StokHareketleri (
    StokHareketID UNIQUEIDENTIFIER NOT NULL PRIMARY KEY,
    BelgeID UNIQUEIDENTIFIER NOT NULL,
    StokKartID UNIQUEIDENTIFIER NOT NULL,
    YakitKodu TINYINT NOT NULL,
    Miktar DECIMAL(18,2) NOT NULL DEFAULT 0,
    Birim NVARCHAR(10) NULL,
    YakitBirimFiyati DECIMAL(18,3) NOT NULL DEFAULT 0,
    Kesafet DECIMAL(18,4) NOT NULL DEFAULT 0,
    IskontoOran FLOAT NOT NULL DEFAULT 0,
    KesafetTutar DECIMAL(18,2) NOT NULL DEFAULT 0,
    IskontoTutar DECIMAL(18,2) NOT NULL DEFAULT 0,
    Tutar DECIMAL(18,2) NOT NULL DEFAULT 0
);
GO
CREATE TABLE KapatanBelgeler (
    BelgeID UNIQUEIDENTIFIER NOT NULL,
    BelgeTipID INT NULL,
    BelgeTurID INT NULL,
    KapatanID UNIQUEIDENTIFIER NOT NULL,
    Kontrol TINYINT NOT NULL DEFAULT 0
);
GO
CREATE TABLE EPDKTablo5 (
    Tablo5ID UNIQUEIDENTIFIER NOT NULL PRIMARY KEY,
    BelgeID UNIQUEIDENTIFIER NOT NULL,
    DagiticiIrsaliyeID UNIQUEIDENTIFIER NULL,
    SatisYapilanIl NVARCHAR(50) NULL,
    YakitKodu INT NOT NULL,
    Kontrol TINYINT NOT NULL DEFAULT 0
);
GO
CREATE TABLE StokKarti (
    StokID UNIQUEIDENTIFIER NOT NULL PRIMARY KEY,
    StokParentID UNIQUEIDENTIFIER NULL,
    StokKodu NVARCHAR(50) NOT NULL,
    StokKisaAdi NVARCHAR(50) NULL,
    StokAdi1 NVARCHAR(100) NULL,
    StokAdi2 NVARCHAR(100) NULL,
    BirimAdi1 NVARCHAR(10) NULL,
    AlisKdvOrani FLOAT NULL,
    SatisKdvOrani FLOAT NULL,
    Aciklama1 NVARCHAR(200) NULL
);
GO
CREATE TABLE Doviz (
    DovizID INT IDENTITY(1,1) PRIMARY KEY,
    DovizAdi NVARCHAR(50) NOT NULL,
    DovizKod NVARCHAR(10) NOT NULL UNIQUE,
    DovizAlis DECIMAL(18,4) NOT NULL DEFAULT 0,
    DovizSatis DECIMAL(18,4) NOT NULL DEFAULT 0
);
GO
CREATE TABLE Parametreler (
    ID INT IDENTITY(1,1) PRIMARY KEY,
    Otomasyon TINYINT NULL,
    VardiyaTakip TINYINT NULL,
    PID UNIQUEIDENTIFIER NULL,
    ModulTur INT NULL,
    ModulTip INT NULL,
    FiyatTazele TINYINT NULL,
    IndirimliFiyatGor TINYINT NULL,
    TotalVardiyaAl TINYINT NULL,
    OtoIrsEsleme TINYINT NULL,
    SifreliVardiya TINYINT NULL,
    FiloAktif TINYINT NULL,
    OtoDolum TINYINT NULL,
    OtoEndeks TINYINT NULL,
    Kablosuz TINYINT NULL,
    LpgGonderilmesin TINYINT NULL,
    SifreliRapor TINYINT NULL,
    Kablosuz2 TINYINT NULL,
    VardiyaDosyasi TINYINT NULL
);
GO
CREATE TABLE BelgeTurleri (
    BelgeTurID INT NOT NULL PRIMARY KEY,
    BelgeTurAdi NVARCHAR(50) NOT NULL
);
GO
CREATE TABLE BelgeTipleri (
    BelgeTipiID INT NOT NULL PRIMARY KEY,
    BelgeTipiAdi NVARCHAR(50) NOT NULL,
    BelgeTurID NVARCHAR(100) NULL
);
GO
CREATE TABLE Moduller (
    ModulID INT NOT NULL PRIMARY KEY,
    ModulAdi NVARCHAR(50) NOT NULL,
    TurID NVARCHAR(100) NULL
);
GO
CREATE TABLE ModulHareketTurleri (
    TurID INT NOT NULL PRIMARY KEY,
    TurAdi NVARCHAR(50) NOT NULL,
    TipID NVARCHAR(100) NULL
);
GO
CREATE TABLE ModulHareketTipleri (
    TipID INT NOT NULL PRIMARY KEY,
    TipAdi NVARCHAR(50) NOT NULL
);
GO
CREATE TABLE ServisDurumu (
    ServisDurumID TINYINT NOT NULL PRIMARY KEY,
    ServisDurumAdi NVARCHAR(50) NOT NULL
);
GO
CREATE TABLE ServisTurleri (
    ServisTurID INT NOT NULL PRIMARY KEY,
    ServisTurAdi NVARCHAR(50) NOT NULL
);
GO
CREATE TABLE Servisler (
    ServislerID UNIQUEIDENTIFIER NOT NULL DEFAULT NEWID() PRIMARY KEY,
    ServisAdi NVARCHAR(100) NULL,
    YetkiliKodu NVARCHAR(50) NULL,
    Konu NVARCHAR(200) NULL,
    BayiID UNIQUEIDENTIFIER NULL,
    Tarih DATE NULL
);
GO
CREATE TABLE ServisHareketleri (
    HareketID UNIQUEIDENTIFIER NOT NULL UNIQUE,
    ServisKodu INT IDENTITY(1,1) PRIMARY KEY,
    ServisBildirimTarihi DATETIME NULL,
    ArizaBaslangicTarihi DATETIME NULL,
    ArizaBitisTarihi DATETIME NULL,
    ServisTurID INT NOT NULL,
    CariID UNIQUEIDENTIFIER NOT NULL,
    ServisiBildiren NVARCHAR(100) NULL,
    UrunSeriNo NVARCHAR(50) NULL,
    HddDetayi NVARCHAR(200) NULL,
    TuketiciSikayeti NVARCHAR(500) NULL,
    YapilanIslem NVARCHAR(500) NULL,
    Aksesuarlari NVARCHAR(200) NULL,
    ServisNotu NVARCHAR(500) NULL,
    ServislerID UNIQUEIDENTIFIER NULL,
    TesAlanPersonelID UNIQUEIDENTIFIER NULL,
    SorPeronelID UNIQUEIDENTIFIER NULL,
    KonPersonelID UNIQUEIDENTIFIER NULL,
    ServisiOnaylayan NVARCHAR(100) NULL,
    ServisUcreti DECIMAL(18,2) NULL,
    ServisKdvOrani DECIMAL(18,2) NULL,
    DegisenParcaKontrol BIT NULL,
    ServisDurumID TINYINT NOT NULL,
    SubeID UNIQUEIDENTIFIER NULL
);
GO
CREATE TABLE SQLScriptCalistirmaLog (
    LogID INT IDENTITY(1,1) PRIMARY KEY,
    SID INT NOT NULL,
    Durum BIT NOT NULL,
    HataMesaji NVARCHAR(MAX) NULL,
    Tarih DATETIME NOT NULL DEFAULT GETDATE()
);
GO
CREATE VIEW v_Pompa AS
SELECT PompaTanim.PompaID, PompaTanim.PompaNo, PompaTanim.PompaKodu, Arabirim.ArabirimID, Arabirim.ArabirimAdresi,
    Arabirim.ArabirimTipi, Beyin.BeyinID, Beyin.BeyinNo, Beyin.PompaNo AS BeyinPompaNo, Tabanca.TabancaID,
    Tabanca.TabancaNo, Tabanca.TabancaYakitKodu, Yakit.YakitAdi
FROM PompaTanim
INNER JOIN Arabirim ON Arabirim.PompaID = PompaTanim.PompaID
LEFT JOIN Beyin ON Beyin.BeyinArabirimID = Arabirim.ArabirimID
LEFT JOIN Tabanca ON Tabanca.BeyinID = Beyin.BeyinID
LEFT JOIN Yakit ON Yakit.YakitKodu = Tabanca.TabancaYakitKodu;
GO

INSERT INTO BayiBilgisi (BayiID, BayiLisansNo, BayiAdi, DagiticiID, DagiticiLisansNo, DagiticiAdi)
VALUES ('f9c99190-4017-4894-8e14-60ec94bddb62', 'BAY/939-51/12345', N'Merkez Petrol', 'd25b174d-727c-4e23-860f-70eda4e60329', 'DAG/1234-5/678', N'Örnek Dağıtım A.Ş.');
INSERT INTO Dagitici (DagiticiID, DagiticiAdi, DagiticiLisansNo)
VALUES ('d25b174d-727c-4e23-860f-70eda4e60329', N'Örnek Dağıtım A.Ş.', 'DAG/1234-5/678');
INSERT INTO Yakit (YakitID, YakitKodu, YakitAdi, YakitAdi2, YakitBirimFiyati, YakitDurum) VALUES
    ('2e157976-3697-456f-969b-2f4d8b10af65', 1, N'Kurşunsuz Benzin 95', 'KB95', 42.5, 1),
    ('23120a0f-068e-441d-a763-21c9c45b89e4', 2, N'Motorin', 'MOT', 44.75, 1),
    ('34991ad5-3c6a-44a9-90c0-59900e9e7dec', 3, N'LPG', 'LPG', 21.3, 1),
    ('ecf5a711-aad1-45c1-84bc-0184c45aab3f', 4, N'Gazyağı', 'GAZ', 30, 0);
INSERT INTO Vardiya (VardiyaID, VardiyaKodu, VardiyaAdi, BaslangicSaati, BitisSaati, VardiyaSiraNo)
VALUES ('197bba32-6b1d-4c85-8d6c-f1d2d4da5465', '99', N'Sistem Vardiyası', '00:00:00', '23:59:59', 0);
INSERT INTO Cariler (CariID, CariKodu, CariAdi, CariTipID, Aktarim, CariAktif)
VALUES ('fdd464c4-7433-48d8-8b99-675723e52bfc', 'PS', N'Pompa Satışları', 0, 0, 1);
INSERT INTO POS (PosID, PosAdi) VALUES ('8344961d-11fc-4fa8-a78f-190e32ccedd6', N'Banka POS 1');
INSERT INTO StokKarti (StokID, StokKodu, StokKisaAdi, StokAdi1, BirimAdi1, AlisKdvOrani, SatisKdvOrani) VALUES
    ('25eefce8-f101-49be-8604-cc3701649cab', 'KB95', 'KB95', N'Kurşunsuz Benzin 95', 'LT', 20, 20),
    ('099c7092-8de1-4d47-aab7-fc33fe052df3', 'MOT', 'MOT', N'Motorin', 'LT', 20, 20);
INSERT INTO Parametreler (Otomasyon, VardiyaTakip, FiyatTazele, IndirimliFiyatGor, TotalVardiyaAl, OtoIrsEsleme, SifreliVardiya,
    FiloAktif, OtoDolum, OtoEndeks, Kablosuz, LpgGonderilmesin, SifreliRapor, Kablosuz2, VardiyaDosyasi)
VALUES (1, 1, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0);
INSERT INTO OdemeTipi (OdemeTipiID, OdemeTipiAdi) VALUES (1, N'Nakit'), (2, N'Kredi Kartı'), (3, N'Veresiye'), (4, N'Filo');
INSERT INTO AkaryakitHareketTipleri (HareketTipID, HareketAdi) VALUES
    (1, N'Pompa Satışı'), (3, N'Dış Satış'), (5, N'Tank Dolum'), (14, N'Otomasyon Satışı'), (100, N'Dolum Başlangıç'), (101, N'Dolum Bitiş');
INSERT INTO BelgeTurleri (BelgeTurID, BelgeTurAdi) VALUES (8, N'İrsaliye'), (9, N'Fatura'), (10, N'İrsaliyeli Fatura');
INSERT INTO BelgeTipleri (BelgeTipiID, BelgeTipiAdi, BelgeTurID) VALUES
    (1, N'Satış', '8,9,10'), (2, N'Alış', '8,9'), (5, N'Tank Dolum', '8'), (6, N'Virman', '');
INSERT INTO Moduller (ModulID, ModulAdi, TurID) VALUES (1, N'Cari', '1,2,3'), (2, N'Kasa', '1,2'), (3, N'Rapor', '');
INSERT INTO ModulHareketTurleri (TurID, TurAdi, TipID) VALUES
    (1, N'Tahsilat', '1,2,3'), (2, N'Ödeme', '4,5'), (3, N'Veresiye', '6,7'), (4, N'Devir', '');
INSERT INTO ModulHareketTipleri (TipID, TipAdi) VALUES
    (1, N'Nakit'), (2, N'Visa'), (3, N'Çek'), (4, N'Nakit'), (5, N'Visa'), (6, N'Borç'), (7, N'Alacak');
INSERT INTO ServisDurumu (ServisDurumID, ServisDurumAdi) VALUES (1, N'Açık'), (2, N'İşlemde'), (3, N'Kapalı');
INSERT INTO ServisTurleri (ServisTurID, ServisTurAdi) VALUES (1, N'Arıza'), (2, N'Bakım'), (3, N'Kurulum');
INSERT INTO Iller (IlID, Il) VALUES (6, N'Ankara'), (34, N'İstanbul'), (35, N'İzmir');
INSERT INTO Ilceler (IlceID, IlID, Ilce) VALUES
    (1, 6, N'Çankaya'), (2, 6, N'Keçiören'), (3, 34, N'Kadıköy'), (4, 34, N'Beşiktaş'), (5, 35, N'Karşıyaka');
INSERT INTO Yetkiler (YetkiID, IslemID, Okuma, Duzeltme, Ekleme, Silme) VALUES
    (1, 1, 1, 1, 1, 1), (1, 2, 1, 1, 1, 1), (1, 3, 1, 1, 1, 1), (2, 1, 1, 0, 0, 0), (2, 2, 1, 0, 0, 0);
GO

CREATE PROCEDURE [Insert-UpdatePompa] @PompaID UNIQUEIDENTIFIER, @PompaNo TINYINT, @PompaKodu NVARCHAR(50), @PompaNo1 TINYINT
AS
BEGIN
    UPDATE PompaTanim SET PompaNo = @PompaNo, PompaKodu = @PompaKodu, PompaNo1 = @PompaNo1 WHERE PompaID = @PompaID;
    INSERT INTO PompaTanim (PompaID, PompaNo, PompaKodu, PompaNo1)
    SELECT CASE WHEN @PompaID = '00000000-0000-0000-0000-000000000000' THEN NEWID() ELSE @PompaID END, @PompaNo, @PompaKodu, @PompaNo1
    WHERE NOT EXISTS (SELECT 1 FROM PompaTanim WHERE PompaID = @PompaID);
END
GO
CREATE PROCEDURE [Insert-UpdateAbu] @AbuID UNIQUEIDENTIFIER, @AbuAdres INT, @AbuTipi TINYINT, @PompaID UNIQUEIDENTIFIER, @PortID UNIQUEIDENTIFIER
AS
BEGIN
    UPDATE Arabirim SET ArabirimAdresi = @AbuAdres, ArabirimTipi = @AbuTipi, PompaID = @PompaID, PortID = @PortID,
        AdaNo = (SELECT PompaNo FROM PompaTanim WHERE PompaID = @PompaID)
    WHERE ArabirimID = @AbuID;
    INSERT INTO Arabirim (ArabirimID, ArabirimAdresi, ArabirimTipi, PompaID, PortID, AdaNo)
    SELECT CASE WHEN @AbuID = '00000000-0000-0000-0000-000000000000' THEN NEWID() ELSE @AbuID END, @AbuAdres, @AbuTipi, @PompaID, @PortID,
        (SELECT PompaNo FROM PompaTanim WHERE PompaID = @PompaID)
    WHERE NOT EXISTS (SELECT 1 FROM Arabirim WHERE ArabirimID = @AbuID);
END
GO
CREATE PROCEDURE AbuListForPompaID @PompaID UNIQUEIDENTIFIER
AS
BEGIN
    SELECT Arabirim.ArabirimID, Arabirim.ArabirimAdresi, Arabirim.ArabirimTipi, Arabirim.PortID, Port.PortTipi, Port.PortAdi, Port.TcpPort
    FROM Arabirim INNER JOIN Port ON Port.PortID = Arabirim.PortID
    WHERE Arabirim.PompaID = @PompaID ORDER BY Arabirim.ArabirimAdresi;
END
GO
CREATE PROCEDURE [Insert-UpdateBeyin] @BeyinID UNIQUEIDENTIFIER, @BeyinNo TINYINT, @BeyinAbuID UNIQUEIDENTIFIER, @TSay TINYINT, @PompaNo NVARCHAR(10)
AS
BEGIN
    UPDATE Beyin SET BeyinNo = @BeyinNo, BeyinArabirimID = @BeyinAbuID, TabancaSayisi = @TSay, PompaNo = @PompaNo, Kontrol = 0 WHERE BeyinID = @BeyinID;
    INSERT INTO Beyin (BeyinID, BeyinNo, BeyinArabirimID, TabancaSayisi, PompaNo, KartOkuyucuAktif, Kontrol)
    SELECT CASE WHEN @BeyinID = '00000000-0000-0000-0000-000000000000' THEN NEWID() ELSE @BeyinID END, @BeyinNo, @BeyinAbuID, @TSay, @PompaNo, 0, 0
    WHERE NOT EXISTS (SELECT 1 FROM Beyin WHERE BeyinID = @BeyinID);
END
GO
CREATE PROCEDURE [Insert-UpdateTabanca] @TabancaID UNIQUEIDENTIFIER, @TabancaNo TINYINT, @TabancaYakitKodu TINYINT, @BeyinID UNIQUEIDENTIFIER,
    @TankID UNIQUEIDENTIFIER, @IlkEndeks DECIMAL(18,2), @SonEndeks DECIMAL(18,2), @TasitID VARCHAR(50), @TTS TINYINT
AS
BEGIN
    UPDATE Tabanca SET TabancaNo = @TabancaNo, TabancaYakitKodu = @TabancaYakitKodu, BeyinID = @BeyinID, TankID = @TankID,
        IlkEndeks = @IlkEndeks, SonEndeks = @SonEndeks, TasitID = @TasitID, TTS = @TTS
    WHERE TabancaID = @TabancaID;
    INSERT INTO Tabanca (TabancaID, TabancaNo, TabancaYakitKodu, BeyinID, TankID, IlkEndeks, SonEndeks, TasitID, TTS)
    SELECT CASE WHEN @TabancaID = '00000000-0000-0000-0000-000000000000' THEN NEWID() ELSE @TabancaID END,
        @TabancaNo, @TabancaYakitKodu, @BeyinID, @TankID, @IlkEndeks, @SonEndeks, @TasitID, @TTS
    WHERE NOT EXISTS (SELECT 1 FROM Tabanca WHERE TabancaID = @TabancaID);
END
GO
CREATE PROCEDURE TabancaListbyID @TabancaID UNIQUEIDENTIFIER
AS
BEGIN
    SELECT Tabanca.TabancaID, Tabanca.TabancaNo, Tabanca.TabancaYakitKodu, Tabanca.BeyinID, Yakit.YakitAdi, Tabanca.TankID, Tank.TankAdi,
        Tabanca.IlkEndeks, Tabanca.SonEndeks
    FROM Tabanca INNER JOIN Yakit ON Yakit.YakitKodu = Tabanca.TabancaYakitKodu LEFT JOIN Tank ON Tank.TankID = Tabanca.TankID
    WHERE @TabancaID = '00000000-0000-0000-0000-000000000000' OR Tabanca.TabancaID = @TabancaID
    ORDER BY Tabanca.TabancaNo;
END
GO
CREATE PROCEDURE TabancaListForBeyinID @BeyinID UNIQUEIDENTIFIER
AS
BEGIN
    SELECT Tabanca.TabancaID, Tabanca.TabancaNo, Tabanca.TabancaYakitKodu, Tabanca.BeyinID, Yakit.YakitAdi, Tabanca.TankID, Tank.TankAdi,
        Tabanca.IlkEndeks, Tabanca.SonEndeks, Tabanca.TasitID, Tabanca.TTS
    FROM Tabanca INNER JOIN Yakit ON Yakit.YakitKodu = Tabanca.TabancaYakitKodu LEFT JOIN Tank ON Tank.TankID = Tabanca.TankID
    WHERE Tabanca.BeyinID = @BeyinID ORDER BY Tabanca.TabancaNo;
END
GO
CREATE PROCEDURE TabancaListForAbuID @AbuID UNIQUEIDENTIFIER
AS
BEGIN
    SELECT Tabanca.TabancaID, Tabanca.TabancaNo, Tabanca.TabancaYakitKodu, Tabanca.BeyinID, Yakit.YakitAdi, Tabanca.TankID, Tank.TankAdi,
        Tabanca.IlkEndeks, Tabanca.SonEndeks
    FROM Tabanca INNER JOIN Beyin ON Beyin.BeyinID = Tabanca.BeyinID INNER JOIN Yakit ON Yakit.YakitKodu = Tabanca.TabancaYakitKodu
        LEFT JOIN Tank ON Tank.TankID = Tabanca.TankID
    WHERE Beyin.BeyinArabirimID = @AbuID ORDER BY Beyin.BeyinNo, Tabanca.TabancaNo;
END
GO
CREATE PROCEDURE [Insert-UpdateTank] @TankID UNIQUEIDENTIFIER, @TankKodu NVARCHAR(20), @TankAdi NVARCHAR(50), @YakitKodu INT,
    @TankKapasitesi FLOAT, @Aciklama NVARCHAR(200), @Adres NVARCHAR(20), @PortID UNIQUEIDENTIFIER, @Ofset DECIMAL(18,2),
    @Yukseklik DECIMAL(18,2), @Protokol NVARCHAR(50), @SpeedOfWire FLOAT, @YakitOfset DECIMAL(18,2), @SuOfset DECIMAL(18,2),
    @ProbeBoyu DECIMAL(18,2), @SuAlarmSeviye DECIMAL(18,2), @SuAlarmMiktar DECIMAL(18,2), @YakitAlarmSeviye DECIMAL(18,2),
    @YakitAlarmMiktar DECIMAL(18,2), @MaxYakitMiktar DECIMAL(18,2), @MinYakitMiktar DECIMAL(18,2), @MaxSuMiktar DECIMAL(18,2),
    @YakitIhtiyacMiktar DECIMAL(18,2)
AS
BEGIN
    UPDATE Tank SET TankKodu = @TankKodu, TankAdi = @TankAdi, YakitKodu = @YakitKodu, TankKapasitesi = @TankKapasitesi, Aciklama = @Aciklama,
        Adres = @Adres, PortID = @PortID, Ofset = @Ofset, Yukseklik = @Yukseklik, Protokol = @Protokol, SpeedOfWire = @SpeedOfWire,
        YakitOfset = @YakitOfset, SuOfset = @SuOfset, ProbeBoyu = @ProbeBoyu, SuAlarmSeviye = @SuAlarmSeviye, SuAlarmMiktar = @SuAlarmMiktar,
        YakitAlarmSeviye = @YakitAlarmSeviye, YakitAlarmMiktar = @YakitAlarmMiktar, MaxYakitMiktar = @MaxYakitMiktar,
        MinYakitMiktar = @MinYakitMiktar, MaxSuMiktar = @MaxSuMiktar, YakitIhtiyacMiktar = @YakitIhtiyacMiktar
    WHERE TankID = @TankID;
    INSERT INTO Tank (TankID, TankKodu, TankAdi, YakitKodu, TankKapasitesi, Aciklama, Adres, PortID, Ofset, Yukseklik, Protokol, SpeedOfWire,
        YakitOfset, SuOfset, ProbeBoyu, SuAlarmSeviye, SuAlarmMiktar, YakitAlarmSeviye, YakitAlarmMiktar, MaxYakitMiktar, MinYakitMiktar,
        MaxSuMiktar, YakitIhtiyacMiktar)
    SELECT CASE WHEN @TankID = '00000000-0000-0000-0000-000000000000' THEN NEWID() ELSE @TankID END, @TankKodu, @TankAdi, @YakitKodu,
        @TankKapasitesi, @Aciklama, @Adres, @PortID, @Ofset, @Yukseklik, @Protokol, @SpeedOfWire, @YakitOfset, @SuOfset, @ProbeBoyu,
        @SuAlarmSeviye, @SuAlarmMiktar, @YakitAlarmSeviye, @YakitAlarmMiktar, @MaxYakitMiktar, @MinYakitMiktar, @MaxSuMiktar, @YakitIhtiyacMiktar
    WHERE NOT EXISTS (SELECT 1 FROM Tank WHERE TankID = @TankID);
END
GO
CREATE PROCEDURE TankHareketiKaydet @HareketID UNIQUEIDENTIFIER = NULL, @TankID UNIQUEIDENTIFIER, @YakitKodu INT, @YakitMiktari DECIMAL(18,2),
    @HareketTipID TINYINT, @BelgeID UNIQUEIDENTIFIER = NULL, @YakitSeviyesi DECIMAL(18,2) = NULL, @SuMiktar DECIMAL(18,2) = NULL,
    @SuSeviyesi DECIMAL(18,2) = NULL, @Sicaklik DECIMAL(18,2) = NULL, @Tarih DATETIME = NULL
AS
BEGIN
    INSERT INTO TankHareketleri (HareketID, BayiID, TankID, Tarih, YakitKodu, YakitMiktari, YakitBirimFiyati, HareketTipi, VardiyaHID, BelgeID,
        YakitSeviyesi, SuMiktar, SuSeviyesi, Sicaklik, Kontrol)
    SELECT ISNULL(@HareketID, NEWID()), (SELECT BayiID FROM BayiBilgisi), @TankID, ISNULL(@Tarih, GETDATE()), @YakitKodu, @YakitMiktari,
        (SELECT YakitBirimFiyati FROM Yakit WHERE YakitKodu = @YakitKodu), @HareketTipID,
        (SELECT VardiyaHID FROM VardiyaHareketi WHERE VardiyaDurumu = 1), @BelgeID, @YakitSeviyesi, @SuMiktar, @SuSeviyesi, @Sicaklik, 0;
END
GO
CREATE PROCEDURE IrsaliyeKapatilanMiktar @IrsaliyeID UNIQUEIDENTIFIER
AS
BEGIN
    SELECT IrsaliyeFatura.BelgeID, IrsaliyeFatura.BelgeSeri, IrsaliyeFatura.BelgeNo, IrsaliyeFatura.BelgeTarihi,
        ISNULL((SELECT SUM(StokHareketleri.Miktar) FROM StokHareketleri WHERE StokHareketleri.BelgeID = IrsaliyeFatura.BelgeID), 0)
        - ISNULL((SELECT SUM(TankHareketleri.YakitMiktari) FROM KapatanBelgeler
                  INNER JOIN TankHareketleri ON TankHareketleri.HareketID = KapatanBelgeler.KapatanID
                  WHERE KapatanBelgeler.BelgeID = IrsaliyeFatura.BelgeID), 0) AS KalanMiktar
    FROM IrsaliyeFatura WHERE IrsaliyeFatura.BelgeID = @IrsaliyeID;
END
GO
CREATE PROCEDURE [Insert-UpdateVardiya] @VardiyaID UNIQUEIDENTIFIER, @VardiyaKodu NVARCHAR(10), @VardiyaAdi NVARCHAR(50), @BaslangicSaati TIME, @BitisSaati TIME
AS
BEGIN
    UPDATE Vardiya SET VardiyaKodu = @VardiyaKodu, VardiyaAdi = @VardiyaAdi, BaslangicSaati = @BaslangicSaati, BitisSaati = @BitisSaati
    WHERE VardiyaID = @VardiyaID;
    INSERT INTO Vardiya (VardiyaID, VardiyaKodu, VardiyaAdi, BaslangicSaati, BitisSaati, VardiyaSiraNo)
    SELECT CASE WHEN @VardiyaID = '00000000-0000-0000-0000-000000000000' THEN NEWID() ELSE @VardiyaID END, @VardiyaKodu, @VardiyaAdi,
        @BaslangicSaati, @BitisSaati, (SELECT ISNULL(MAX(VardiyaSiraNo), 0) + 1 FROM Vardiya WHERE VardiyaKodu <> '99')
    WHERE NOT EXISTS (SELECT 1 FROM Vardiya WHERE VardiyaID = @VardiyaID);
END
GO
CREATE PROCEDURE [Insert-UpdateVardiyaH] @VardiyaHID UNIQUEIDENTIFIER, @VardiyaID UNIQUEIDENTIFIER, @VardiyaHKodu NVARCHAR(20), @VardiyaHTarih DATE,
    @VardiyaDurumu TINYINT, @VardiyaSorumlusu UNIQUEIDENTIFIER, @VardiyaAcigi DECIMAL(18,2), @VardiyaFazlasi DECIMAL(18,2), @OnayDurumu TINYINT
AS
BEGIN
    UPDATE VardiyaHareketi SET VardiyaID = @VardiyaID, VardiyaHKodu = @VardiyaHKodu, VardiyaHTarih = @VardiyaHTarih, VardiyaDurumu = @VardiyaDurumu,
        VardiyaSorumlusu = @VardiyaSorumlusu, VardiyaAcigi = @VardiyaAcigi, VardiyaFazlasi = @VardiyaFazlasi, OnayDurumu = @OnayDurumu
    WHERE VardiyaHID = @VardiyaHID;
    INSERT INTO VardiyaHareketi (VardiyaHID, VardiyaID, VardiyaHKodu, VardiyaHTarih, VardiyaDurumu, VardiyaSorumlusu, VardiyaAcigi, VardiyaFazlasi,
        OnayDurumu, Kontrol)
    SELECT CASE WHEN @VardiyaHID = '00000000-0000-0000-0000-000000000000' THEN NEWID() ELSE @VardiyaHID END, @VardiyaID, @VardiyaHKodu,
        @VardiyaHTarih, @VardiyaDurumu, @VardiyaSorumlusu, @VardiyaAcigi, @VardiyaFazlasi, @OnayDurumu, 0
    WHERE NOT EXISTS (SELECT 1 FROM VardiyaHareketi WHERE VardiyaHID = @VardiyaHID);
END
GO
-- The stock of a tank between two shifts: the first, the second and the shifts opened between them, in the order of
-- each shift's first tank reading (a station runs several shifts a day, so the shift's date cannot order them).
-- Opening and closing are the first and last tank readings (type 0); sales are pump sales (1, 14) through
-- the tank's nozzles; fillings are type 5; village-pump fillings are fuel sent out of the tank (type 3).
CREATE PROCEDURE VardiyaStokDurumu @VardiyaHID1 UNIQUEIDENTIFIER, @TankID UNIQUEIDENTIFIER, @VardiyaHID2 UNIQUEIDENTIFIER
AS
BEGIN
    WITH Sira AS (
        SELECT VardiyaHID, MIN(Tarih) AS Acilis FROM TankHareketleri WHERE HareketTipi = 0 GROUP BY VardiyaHID),
    Aralik AS (
        SELECT VardiyaHID FROM Sira
        WHERE Acilis BETWEEN (SELECT Acilis FROM Sira WHERE VardiyaHID = @VardiyaHID1) AND (SELECT Acilis FROM Sira WHERE VardiyaHID = @VardiyaHID2)
        UNION SELECT @VardiyaHID1 UNION SELECT @VardiyaHID2),
    Okuma AS (
        SELECT TankID, Tarih, YakitMiktari FROM TankHareketleri WHERE HareketTipi = 0 AND VardiyaHID IN (SELECT VardiyaHID FROM Aralik))
    SELECT Tank.TankAdi, Yakit.YakitAdi,
        ISNULL((SELECT O.YakitMiktari FROM Okuma O WHERE O.TankID = Tank.TankID
                AND O.Tarih = (SELECT MIN(Tarih) FROM Okuma WHERE TankID = Tank.TankID)), 0) AS TankAcilis,
        ISNULL((SELECT SUM(YH.YakitMiktari) FROM YakitHareketleri YH INNER JOIN Tabanca ON Tabanca.TabancaID = YH.TabancaID
                WHERE Tabanca.TankID = Tank.TankID AND YH.HareketTipi IN (1, 14) AND YH.VardiyaHID IN (SELECT VardiyaHID FROM Aralik)), 0) AS PompaSatis,
        ISNULL((SELECT SUM(YakitMiktari) FROM TankHareketleri WHERE TankID = Tank.TankID AND HareketTipi = 5
                AND VardiyaHID IN (SELECT VardiyaHID FROM Aralik)), 0) AS TankDolum,
        ISNULL((SELECT O.YakitMiktari FROM Okuma O WHERE O.TankID = Tank.TankID
                AND O.Tarih = (SELECT MAX(Tarih) FROM Okuma WHERE TankID = Tank.TankID)), 0) AS TankKapanis,
        ISNULL((SELECT SUM(YakitMiktari) FROM TankHareketleri WHERE TankID = Tank.TankID AND HareketTipi = 3
                AND VardiyaHID IN (SELECT VardiyaHID FROM Aralik)), 0) AS KoyPompaDolum
    FROM Tank INNER JOIN Yakit ON Yakit.YakitKodu = Tank.YakitKodu
    WHERE Tank.TankID = @TankID;
END
GO
-- The same for a fuel over all of its tanks
CREATE PROCEDURE MevcutStokDurumuRapor @VardiyaHID1 UNIQUEIDENTIFIER, @YakitKodu TINYINT, @VardiyaHID2 UNIQUEIDENTIFIER
AS
BEGIN
    WITH Sira AS (
        SELECT VardiyaHID, MIN(Tarih) AS Acilis FROM TankHareketleri WHERE HareketTipi = 0 GROUP BY VardiyaHID),
    Aralik AS (
        SELECT VardiyaHID FROM Sira
        WHERE Acilis BETWEEN (SELECT Acilis FROM Sira WHERE VardiyaHID = @VardiyaHID1) AND (SELECT Acilis FROM Sira WHERE VardiyaHID = @VardiyaHID2)
        UNION SELECT @VardiyaHID1 UNION SELECT @VardiyaHID2),
    Okuma AS (
        SELECT TankHareketleri.TankID, Tank.YakitKodu, TankHareketleri.Tarih, TankHareketleri.YakitMiktari
        FROM TankHareketleri INNER JOIN Tank ON Tank.TankID = TankHareketleri.TankID
        WHERE TankHareketleri.HareketTipi = 0 AND TankHareketleri.VardiyaHID IN (SELECT VardiyaHID FROM Aralik))
    SELECT Yakit.YakitAdi,
        ISNULL((SELECT SUM(O.YakitMiktari) FROM Okuma O WHERE O.YakitKodu = Yakit.YakitKodu
                AND O.Tarih = (SELECT MIN(Tarih) FROM Okuma WHERE TankID = O.TankID)), 0) AS TankAcilis,
        ISNULL((SELECT SUM(YakitMiktari) FROM YakitHareketleri WHERE YakitKodu = Yakit.YakitKodu AND HareketTipi IN (1, 14)
                AND VardiyaHID IN (SELECT VardiyaHID FROM Aralik)), 0) AS PompaSatis,
        ISNULL((SELECT SUM(YakitMiktari) FROM TankHareketleri WHERE YakitKodu = Yakit.YakitKodu AND HareketTipi = 5
                AND VardiyaHID IN (SELECT VardiyaHID FROM Aralik)), 0) AS TankDolum,
        ISNULL((SELECT SUM(O.YakitMiktari) FROM Okuma O WHERE O.YakitKodu = Yakit.YakitKodu
                AND O.Tarih = (SELECT MAX(Tarih) FROM Okuma WHERE TankID = O.TankID)), 0) AS TankKapanis,
        ISNULL((SELECT SUM(YakitMiktari) FROM TankHareketleri WHERE YakitKodu = Yakit.YakitKodu AND HareketTipi = 3
                AND VardiyaHID IN (SELECT VardiyaHID FROM Aralik)), 0) AS KoyPompaDolum
    FROM Yakit WHERE Yakit.YakitKodu = @YakitKodu;
END
GO
CREATE PROCEDURE [Insert-UpdateVeresiyeFis] @VeresiyeID UNIQUEIDENTIFIER, @SeriNoID INT, @BelgeNo NVARCHAR(20), @BelgeTarihi DATE,
    @MusteriID UNIQUEIDENTIFIER, @YakitKodu TINYINT, @Miktar DECIMAL(18,2), @BirimFiyat DECIMAL(18,3), @Tutar DECIMAL(18,2),
    @Plaka NVARCHAR(20), @VardiyaHID UNIQUEIDENTIFIER
AS
BEGIN
    UPDATE VeresiyeFis SET SeriNoID = @SeriNoID, BelgeNo = @BelgeNo, BelgeTarihi = @BelgeTarihi, MusteriID = @MusteriID, YakitKodu = @YakitKodu,
        Miktar = @Miktar, BirimFiyat = @BirimFiyat, Tutar = @Tutar, Plaka = @Plaka, VardiyaHID = @VardiyaHID
    WHERE VeresiyeID = @VeresiyeID;
    INSERT INTO VeresiyeFis (VeresiyeID, SeriNoID, BelgeNo, BelgeTarihi, MusteriID, YakitKodu, Miktar, BirimFiyat, Tutar, Plaka, VardiyaHID)
    SELECT CASE WHEN @VeresiyeID = '00000000-0000-0000-0000-000000000000' THEN NEWID() ELSE @VeresiyeID END, @SeriNoID, @BelgeNo, @BelgeTarihi,
        @MusteriID, @YakitKodu, @Miktar, @BirimFiyat, @Tutar, @Plaka, @VardiyaHID
    WHERE NOT EXISTS (SELECT 1 FROM VeresiyeFis WHERE VeresiyeID = @VeresiyeID);
END
GO
CREATE PROCEDURE [Insert-UpdateCariler] @CariID UNIQUEIDENTIFIER, @CariKodu NVARCHAR(50), @CariAdi NVARCHAR(100), @CariParentID UNIQUEIDENTIFIER,
    @CariYetkili NVARCHAR(100), @CariIl NVARCHAR(50), @CariTelefon NVARCHAR(30), @CariVergiDairesi NVARCHAR(50), @CariVergiNo NVARCHAR(20),
    @CariTipID INT, @SubeID UNIQUEIDENTIFIER, @OlusturanKullaniciKodu NVARCHAR(50), @DegKullaniciKodu NVARCHAR(50), @Aktarim SMALLINT, @CariAktif BIT
AS
BEGIN
    UPDATE Cariler SET CariKodu = @CariKodu, CariAdi = @CariAdi, CariParentID = NULLIF(@CariParentID, '00000000-0000-0000-0000-000000000000'),
        CariYetkili = @CariYetkili, CariIl = @CariIl, CariTelefon = @CariTelefon, CariVergiDairesi = @CariVergiDairesi, CariVergiNo = @CariVergiNo,
        CariTipID = @CariTipID, SubeID = @SubeID, DegistirenKullaniciKodu = @DegKullaniciKodu, DegistirilmeTarihi = GETDATE(),
        Aktarim = @Aktarim, CariAktif = @CariAktif
    WHERE CariID = @CariID;
    INSERT INTO Cariler (CariID, CariKodu, CariAdi, CariParentID, CariYetkili, CariIl, CariTelefon, CariVergiDairesi, CariVergiNo, CariTipID, SubeID,
        OlusturanKullaniciKodu, OlusturulmaTarihi, DegistirenKullaniciKodu, DegistirilmeTarihi, Aktarim, CariAktif)
    SELECT @CariID, @CariKodu, @CariAdi, NULLIF(@CariParentID, '00000000-0000-0000-0000-000000000000'), @CariYetkili, @CariIl, @CariTelefon,
        @CariVergiDairesi, @CariVergiNo, @CariTipID, @SubeID, @OlusturanKullaniciKodu, GETDATE(), @DegKullaniciKodu, GETDATE(), @Aktarim, @CariAktif
    WHERE NOT EXISTS (SELECT 1 FROM Cariler WHERE CariID = @CariID);
END
GO
-- The account with that id; an empty id lists the personnel (CariTipID 1)
CREATE PROCEDURE CariBilgileriListele @CariID UNIQUEIDENTIFIER
AS
BEGIN
    SELECT CariID, CariKodu, CariAdi, CariYetkili, CariParentID, CariIl, CariTelefon, CariVergiDairesi, CariVergiNo, CariTipID, SubeID, CariAktif
    FROM Cariler
    WHERE CariID = @CariID OR (@CariID = '00000000-0000-0000-0000-000000000000' AND CariTipID = 1)
    ORDER BY CariKodu;
END
GO
CREATE PROCEDURE CariKodList @CariID UNIQUEIDENTIFIER
AS
BEGIN
    SELECT CariID, CariKodu, CariAdi, CariParentID FROM Cariler WHERE CariParentID = @CariID ORDER BY CariKodu;
END
GO
CREATE PROCEDURE CariTipListe @CariTipID INT
AS
BEGIN
    SELECT CariID, CariKodu, CariAdi, CariTipID FROM Cariler WHERE CariTipID = @CariTipID ORDER BY CariKodu;
END
GO
CREATE PROCEDURE [Insert-UpdateCariHareketler] @CariHareketID UNIQUEIDENTIFIER, @CariID UNIQUEIDENTIFIER, @Tarih DATETIME, @Alacak DECIMAL(18,2),
    @Aciklama NVARCHAR(200), @Borc DECIMAL(18,2), @KullaniciID UNIQUEIDENTIFIER, @OncelikSiraNo TINYINT, @ValorTarihi DATETIME,
    @PersonelID UNIQUEIDENTIFIER, @KarsiHesapID UNIQUEIDENTIFIER, @DovizTutar DECIMAL(18,2), @DovizTur NVARCHAR(10), @BelgeID UNIQUEIDENTIFIER,
    @HareketTipID TINYINT, @HareketTurID TINYINT, @DegistirilmeTarihi DATETIME
AS
BEGIN
    UPDATE CariHareketler SET CariID = @CariID, Tarih = @Tarih, Alacak = @Alacak, Aciklama = @Aciklama, Borc = @Borc, KullaniciID = @KullaniciID,
        OncelikSiraNo = @OncelikSiraNo, ValorTarihi = @ValorTarihi, CariHesapID = @PersonelID, KarsiHesapID = @KarsiHesapID, DovizTutar = @DovizTutar,
        DovizTur = @DovizTur, BelgeID = @BelgeID, HareketTipID = @HareketTipID, HareketTurID = @HareketTurID, DegistirilmeTarihi = @DegistirilmeTarihi
    WHERE CariHareketID = @CariHareketID;
    INSERT INTO CariHareketler (CariHareketID, CariID, Tarih, Alacak, Aciklama, Borc, KullaniciID, OncelikSiraNo, ValorTarihi, CariHesapID,
        KarsiHesapID, DovizTutar, DovizTur, BelgeID, HareketTipID, HareketTurID, DegistirilmeTarihi)
    SELECT @CariHareketID, @CariID, @Tarih, @Alacak, @Aciklama, @Borc, @KullaniciID, @OncelikSiraNo, @ValorTarihi, @PersonelID, @KarsiHesapID,
        @DovizTutar, @DovizTur, @BelgeID, @HareketTipID, @HareketTurID, @DegistirilmeTarihi
    WHERE NOT EXISTS (SELECT 1 FROM CariHareketler WHERE CariHareketID = @CariHareketID);
END
GO
CREATE PROCEDURE SelectCariHareketleri @CariID UNIQUEIDENTIFIER
AS
BEGIN
    SELECT CariHareketID, CariID, Tarih, Alacak, Aciklama, Borc, KullaniciID, OncelikSiraNo, ValorTarihi, CariHesapID, KarsiHesapID, DovizTutar,
        DovizTur, BelgeID, HareketTipID, HareketTurID, DegistirilmeTarihi
    FROM CariHareketler WHERE CariID = @CariID ORDER BY Tarih;
END
GO
CREATE PROCEDURE [Insert-UpdateAdres] @AdresID INT, @AdresTipi NVARCHAR(20), @Ilce NVARCHAR(50), @ID UNIQUEIDENTIFIER, @AdresSatir1 NVARCHAR(200),
    @AdresSatir2 NVARCHAR(200), @Telefon1 NVARCHAR(30), @Telefon2 NVARCHAR(30), @Faks NVARCHAR(30)
AS
BEGIN
    UPDATE Adresler SET AdresTipi = @AdresTipi, Ilce = @Ilce, ID = @ID, AdresSatir1 = @AdresSatir1, AdresSatir2 = @AdresSatir2,
        Telefon1 = @Telefon1, Telefon2 = @Telefon2, Faks = @Faks
    WHERE AdresID = @AdresID;
    INSERT INTO Adresler (AdresTipi, Ilce, ID, AdresSatir1, AdresSatir2, Telefon1, Telefon2, Faks)
    SELECT @AdresTipi, @Ilce, @ID, @AdresSatir1, @AdresSatir2, @Telefon1, @Telefon2, @Faks
    WHERE NOT EXISTS (SELECT 1 FROM Adresler WHERE AdresID = @AdresID);
END
GO
CREATE PROCEDURE AdresListbyID @ID UNIQUEIDENTIFIER
AS
BEGIN
    SELECT AdresID, AdresTipi, Ilce, ID, AdresSatir1, AdresSatir2, Telefon1, Telefon2, Faks FROM Adresler WHERE ID = @ID ORDER BY AdresID;
END
GO
CREATE PROCEDURE [Insert-UpdateBankalar] @BankaID UNIQUEIDENTIFIER, @BankaKodu NVARCHAR(50), @BankaAdi NVARCHAR(100), @BankaParentID UNIQUEIDENTIFIER,
    @AdresID UNIQUEIDENTIFIER, @Sehir NVARCHAR(50), @Telefon NVARCHAR(30), @Web NVARCHAR(100), @E_Mail NVARCHAR(100), @Yetkili NVARCHAR(100),
    @Not1 NVARCHAR(200), @Not2 NVARCHAR(200), @OlusturanKullaniciID UNIQUEIDENTIFIER, @OlusturmaTarihi SMALLDATETIME,
    @DegistirenKullaniciID UNIQUEIDENTIFIER, @DegistirmeTarihi SMALLDATETIME
AS
BEGIN
    UPDATE Bankalar SET BankaKodu = @BankaKodu, BankaAdi = @BankaAdi, BankaParentID = NULLIF(@BankaParentID, '00000000-0000-0000-0000-000000000000'),
        AdresID = @AdresID, Sehir = @Sehir, Telefon = @Telefon, Web = @Web, E_Mail = @E_Mail, Yetkili = @Yetkili, Not1 = @Not1, Not2 = @Not2,
        DegistirenKullaniciID = @DegistirenKullaniciID, DegistirmeTarihi = @DegistirmeTarihi
    WHERE BankaID = @BankaID;
    INSERT INTO Bankalar (BankaID, BankaKodu, BankaAdi, BankaParentID, AdresID, Sehir, Telefon, Web, E_Mail, Yetkili, Not1, Not2,
        OlusturanKullaniciID, OlusturmaTarihi, DegistirenKullaniciID, DegistirmeTarihi)
    SELECT @BankaID, @BankaKodu, @BankaAdi, NULLIF(@BankaParentID, '00000000-0000-0000-0000-000000000000'), @AdresID, @Sehir, @Telefon, @Web,
        @E_Mail, @Yetkili, @Not1, @Not2, @OlusturanKullaniciID, @OlusturmaTarihi, @DegistirenKullaniciID, @DegistirmeTarihi
    WHERE NOT EXISTS (SELECT 1 FROM Bankalar WHERE BankaID = @BankaID);
END
GO
CREATE PROCEDURE BankaBilgileriListele @BankaID UNIQUEIDENTIFIER
AS
BEGIN
    SELECT BankaID, BankaKodu, BankaAdi, BankaParentID, Sehir, Telefon, Web, E_Mail, Yetkili, Not1, Not2 FROM Bankalar WHERE BankaID = @BankaID;
END
GO
CREATE PROCEDURE BankaKodList @BankaID UNIQUEIDENTIFIER
AS
BEGIN
    SELECT BankaID, BankaKodu, BankaAdi, BankaParentID FROM Bankalar WHERE BankaParentID = @BankaID ORDER BY BankaKodu;
END
GO
CREATE PROCEDURE [Insert-UpdateBankaHesaplar] @HesapID UNIQUEIDENTIFIER, @BankaID UNIQUEIDENTIFIER, @HesapTuruID INT, @HesapNo NVARCHAR(50),
    @HesapAdi NVARCHAR(100), @MutabakatTarihi DATETIME, @FaizOrani FLOAT, @Komisyon FLOAT, @ParaBirimi NVARCHAR(10), @DevredenBorc FLOAT,
    @DevredenAlacak FLOAT, @Aciklama NVARCHAR(200), @OlusturanKullaniciID UNIQUEIDENTIFIER, @OlusturmaTarihi SMALLDATETIME,
    @DegistirenKullaniciID UNIQUEIDENTIFIER, @DegistirmeTarihi SMALLDATETIME
AS
BEGIN
    UPDATE BankaHesaplari SET BankaID = @BankaID, HesapTuruID = @HesapTuruID, HesapNo = @HesapNo, HesapAdi = @HesapAdi,
        MutabakatTarihi = @MutabakatTarihi, FaizOrani = @FaizOrani, Komisyon = @Komisyon, ParaBirimi = @ParaBirimi, DevredenBorc = @DevredenBorc,
        DevredenAlacak = @DevredenAlacak, Aciklama = @Aciklama, DegistirenKullaniciID = @DegistirenKullaniciID, DegistirmeTarihi = @DegistirmeTarihi
    WHERE HesapID = @HesapID;
    INSERT INTO BankaHesaplari (HesapID, BankaID, HesapTuruID, HesapNo, HesapAdi, MutabakatTarihi, FaizOrani, Komisyon, ParaBirimi, DevredenBorc,
        DevredenAlacak, Aciklama, OlusturanKullaniciID, OlusturmaTarihi, DegistirenKullaniciID, DegistirmeTarihi)
    SELECT @HesapID, @BankaID, @HesapTuruID, @HesapNo, @HesapAdi, @MutabakatTarihi, @FaizOrani, @Komisyon, @ParaBirimi, @DevredenBorc,
        @DevredenAlacak, @Aciklama, @OlusturanKullaniciID, @OlusturmaTarihi, @DegistirenKullaniciID, @DegistirmeTarihi
    WHERE NOT EXISTS (SELECT 1 FROM BankaHesaplari WHERE HesapID = @HesapID);
END
GO
CREATE PROCEDURE BankaHesapBilgileriListele @HesapID UNIQUEIDENTIFIER
AS
BEGIN
    SELECT BankaHesaplari.HesapID, BankaHesaplari.BankaID, Bankalar.BankaAdi, HesapTuruID, HesapNo, HesapAdi, MutabakatTarihi, FaizOrani,
        Komisyon, ParaBirimi, DevredenBorc, DevredenAlacak, Aciklama
    FROM BankaHesaplari LEFT JOIN Bankalar ON Bankalar.BankaID = BankaHesaplari.BankaID
    WHERE BankaHesaplari.HesapID = @HesapID;
END
GO
CREATE PROCEDURE [Insert-UpdateKasalar] @KasaID UNIQUEIDENTIFIER, @KasaKodu NVARCHAR(50), @KasaAdi NVARCHAR(100), @KasaSorumlusu NVARCHAR(100),
    @KasaSorumlusuID UNIQUEIDENTIFIER, @KasaParentID UNIQUEIDENTIFIER
AS
BEGIN
    UPDATE Kasalar SET KasaKodu = @KasaKodu, KasaAdi = @KasaAdi, KasaSorumlusu = @KasaSorumlusu, KasaSorumlusuID = @KasaSorumlusuID,
        KasaParentID = NULLIF(@KasaParentID, '00000000-0000-0000-0000-000000000000')
    WHERE KasaID = @KasaID;
    INSERT INTO Kasalar (KasaID, KasaKodu, KasaAdi, KasaSorumlusu, KasaSorumlusuID, KasaParentID)
    SELECT @KasaID, @KasaKodu, @KasaAdi, @KasaSorumlusu, @KasaSorumlusuID, NULLIF(@KasaParentID, '00000000-0000-0000-0000-000000000000')
    WHERE NOT EXISTS (SELECT 1 FROM Kasalar WHERE KasaID = @KasaID);
END
GO
CREATE PROCEDURE KasaBilgileriListele @KasaID UNIQUEIDENTIFIER
AS
BEGIN
    SELECT KasaID, KasaKodu, KasaAdi, KasaSorumlusu, KasaSorumlusuID, KasaParentID FROM Kasalar WHERE KasaID = @KasaID;
END
GO
CREATE PROCEDURE KasaKodList @KasaID UNIQUEIDENTIFIER
AS
BEGIN
    SELECT KasaID, KasaKodu, KasaAdi, KasaParentID FROM Kasalar WHERE KasaParentID = @KasaID ORDER BY KasaKodu;
END
GO
CREATE PROCEDURE [Insert-UpdateKartTuru] @KartTurID INT, @KartAdi NVARCHAR(50), @Indirim BIT, @IndirimOran FLOAT, @Puan BIT, @PuanOran FLOAT,
    @Arttirim BIT, @ArttirimOran FLOAT, @Veresiye BIT, @IndirimYuzdemi BIT, @ArttirimYuzdemi BIT, @PuanTur NVARCHAR(20), @PuanKatsayi1 FLOAT,
    @PuanGetiri1 FLOAT, @PuanKatsayi2 FLOAT, @PuanGetiri2 FLOAT, @PuanKatsayi3 FLOAT, @PuanGetiri3 FLOAT, @KrediLimit FLOAT,
    @KartTurParentID INT, @UrunKodu NVARCHAR(20), @DegistirmeYetkisi UNIQUEIDENTIFIER
AS
BEGIN
    UPDATE KartTurleri SET KartAdi = @KartAdi, Indirim = @Indirim, IndirimOran = @IndirimOran, Puan = @Puan, PuanOran = @PuanOran,
        Arttirim = @Arttirim, ArttirimOran = @ArttirimOran, Veresiye = @Veresiye, IndirimYuzdemi = @IndirimYuzdemi,
        ArttirimYuzdemi = @ArttirimYuzdemi, PuanTur = @PuanTur, PuanKatsayi1 = @PuanKatsayi1, PuanGetiri1 = @PuanGetiri1,
        PuanKatsayi2 = @PuanKatsayi2, PuanGetiri2 = @PuanGetiri2, PuanKatsayi3 = @PuanKatsayi3, PuanGetiri3 = @PuanGetiri3,
        KrediLimit = @KrediLimit, KartTurParentID = NULLIF(@KartTurParentID, 0), UrunKodu = @UrunKodu,
        DegistirmeYetkisi = NULLIF(@DegistirmeYetkisi, '00000000-0000-0000-0000-000000000000')
    WHERE KartTurID = @KartTurID;
    INSERT INTO KartTurleri (KartTurID, KartAdi, Indirim, IndirimOran, Puan, PuanOran, Arttirim, ArttirimOran, Veresiye, IndirimYuzdemi,
        ArttirimYuzdemi, PuanTur, PuanKatsayi1, PuanGetiri1, PuanKatsayi2, PuanGetiri2, PuanKatsayi3, PuanGetiri3, KrediLimit, KartTurParentID,
        UrunKodu, DegistirmeYetkisi)
    SELECT @KartTurID, @KartAdi, @Indirim, @IndirimOran, @Puan, @PuanOran, @Arttirim, @ArttirimOran, @Veresiye, @IndirimYuzdemi,
        @ArttirimYuzdemi, @PuanTur, @PuanKatsayi1, @PuanGetiri1, @PuanKatsayi2, @PuanGetiri2, @PuanKatsayi3, @PuanGetiri3, @KrediLimit,
        NULLIF(@KartTurParentID, 0), @UrunKodu, NULLIF(@DegistirmeYetkisi, '00000000-0000-0000-0000-000000000000')
    WHERE NOT EXISTS (SELECT 1 FROM KartTurleri WHERE KartTurID = @KartTurID);
END
GO
CREATE PROCEDURE [Insert-UpdateKart] @KartSeriNo NVARCHAR(50), @KartTurID INT, @KartNo NVARCHAR(50), @Aktif BIT, @KartTipi NVARCHAR(5),
    @Filo NVARCHAR(50), @KmHesaplama NVARCHAR(20)
AS
BEGIN
    UPDATE Kartlar SET KartTurID = @KartTurID, KartNo = @KartNo, Aktif = @Aktif, KartTipi = @KartTipi, Filo = @Filo, KmHesaplama = @KmHesaplama
    WHERE KartSeriNo = @KartSeriNo;
    INSERT INTO Kartlar (KartSeriNo, KartTurID, KartNo, Aktif, KartTipi, Filo, KmHesaplama)
    SELECT @KartSeriNo, @KartTurID, @KartNo, @Aktif, @KartTipi, @Filo, @KmHesaplama
    WHERE NOT EXISTS (SELECT 1 FROM Kartlar WHERE KartSeriNo = @KartSeriNo);
END
GO
CREATE PROCEDURE KullanicilarUpdate @KullaniciID UNIQUEIDENTIFIER, @KullaniciKodu NVARCHAR(50), @KullaniciGirisAdi NVARCHAR(50), @Sifre NVARCHAR(50),
    @KullaniciTamAdi NVARCHAR(100), @KullaniciSubeAdi NVARCHAR(100)
AS
BEGIN
    UPDATE Kullanicilar SET KullaniciKodu = @KullaniciKodu, KullaniciGirisAdi = @KullaniciGirisAdi, Sifre = @Sifre,
        KullaniciTamAdi = @KullaniciTamAdi, KullaniciSubeAdi = @KullaniciSubeAdi
    WHERE KullaniciID = @KullaniciID;
END
GO
CREATE PROCEDURE KullaniciGrupList @ID UNIQUEIDENTIFIER
AS
BEGIN
    SELECT Gruplar.GrupAdi, Gruplar.GrupID FROM GrupKullanicilari INNER JOIN Gruplar ON Gruplar.GrupID = GrupKullanicilari.GrupID
    WHERE GrupKullanicilari.KullaniciID = @ID ORDER BY Gruplar.GrupAdi;
END
GO
CREATE PROCEDURE GrupKullaniciList
AS
BEGIN
    SELECT Gruplar.GrupAdi, Kullanicilar.KullaniciTamAdi AS KullaniciAdi, Kullanicilar.KullaniciSubeAdi AS SubeAdi
    FROM GrupKullanicilari INNER JOIN Gruplar ON Gruplar.GrupID = GrupKullanicilari.GrupID
    INNER JOIN Kullanicilar ON Kullanicilar.KullaniciID = GrupKullanicilari.KullaniciID
    ORDER BY Gruplar.GrupAdi, Kullanicilar.KullaniciTamAdi;
END
GO
CREATE PROCEDURE GrupUpdate @GrupID INT, @GrupAdi NVARCHAR(50), @YetkiID INT
AS
BEGIN
    UPDATE Gruplar SET GrupAdi = @GrupAdi, YetkiID = @YetkiID WHERE GrupID = @GrupID;
END
GO
CREATE PROCEDURE GrupYetkiList @ID INT
AS
BEGIN
    SELECT Yetkiler.YetkiID, Yetkiler.IslemID, Yetkiler.Okuma, Yetkiler.Duzeltme, Yetkiler.Ekleme, Yetkiler.Silme
    FROM Yetkiler INNER JOIN Gruplar ON Gruplar.YetkiID = Yetkiler.YetkiID
    WHERE Gruplar.GrupID = @ID ORDER BY Yetkiler.IslemID;
END
GO
CREATE PROCEDURE [IstasyonInsert-UpdateFirma] @FirmaNoID INT, @FirmaKodu NVARCHAR(50), @FirmaAdi NVARCHAR(100), @Duzey1 NVARCHAR(50),
    @Duzey2 NVARCHAR(50), @Duzey3 NVARCHAR(50), @Duzey4 NVARCHAR(50), @KulNo INT, @KulAdi NVARCHAR(50), @VergiDairesi NVARCHAR(50),
    @VergiNo NVARCHAR(20), @Adres1 NVARCHAR(200), @Adres2 NVARCHAR(200), @Telefon1 NVARCHAR(30), @Telefon2 NVARCHAR(30),
    @Telefon3 NVARCHAR(30), @Faks NVARCHAR(30)
AS
BEGIN
    UPDATE IstasyonFirma SET FirmaKodu = @FirmaKodu, FirmaAdi = @FirmaAdi, Duzey1 = @Duzey1, Duzey2 = @Duzey2, Duzey3 = @Duzey3, Duzey4 = @Duzey4,
        KulNo = @KulNo, KulAdi = @KulAdi, VergiDairesi = @VergiDairesi, VergiNo = @VergiNo, Adres1 = @Adres1, Adres2 = @Adres2,
        Telefon1 = @Telefon1, Telefon2 = @Telefon2, Telefon3 = @Telefon3, Faks = @Faks
    WHERE FirmaNoID = @FirmaNoID;
    INSERT INTO IstasyonFirma (FirmaNoID, FirmaKodu, FirmaAdi, Duzey1, Duzey2, Duzey3, Duzey4, KulNo, KulAdi, VergiDairesi, VergiNo, Adres1, Adres2,
        Telefon1, Telefon2, Telefon3, Faks)
    SELECT @FirmaNoID, @FirmaKodu, @FirmaAdi, @Duzey1, @Duzey2, @Duzey3, @Duzey4, @KulNo, @KulAdi, @VergiDairesi, @VergiNo, @Adres1, @Adres2,
        @Telefon1, @Telefon2, @Telefon3, @Faks
    WHERE NOT EXISTS (SELECT 1 FROM IstasyonFirma WHERE FirmaNoID = @FirmaNoID);
END
GO
CREATE PROCEDURE IstasyonDeleteByFirmaNoID @FirmaNoID INT
AS
BEGIN
    DELETE FROM IstasyonFirma WHERE FirmaNoID = @FirmaNoID;
END
GO
CREATE PROCEDURE [IstasyonInsert-UpdatePersonel] @CariID UNIQUEIDENTIFIER, @CariKodu NVARCHAR(50), @CariAdi NVARCHAR(100), @CariYetkili NVARCHAR(100),
    @CariAdres1 NVARCHAR(200), @CariAdres2 NVARCHAR(200), @CariIl NVARCHAR(50), @CariIlce NVARCHAR(50), @CariTelefon1 NVARCHAR(30),
    @CariTelefon2 NVARCHAR(30), @CariTelefon3 NVARCHAR(30), @CariFax NVARCHAR(30), @CariCepTel NVARCHAR(30), @CariVergiDairesi NVARCHAR(50),
    @CariVergiNo NVARCHAR(20), @CariTipID UNIQUEIDENTIFIER, @CariTipAdi NVARCHAR(50), @SubeID INT,
    @BayiLisansNo NVARCHAR(50), @DagiticiLisansNo NVARCHAR(50), @DagiticiAdi NVARCHAR(100), @BayiTipi NVARCHAR(50),
    @BayiLisansBaslangicTarihi DATETIME, @BayiEnlem DECIMAL(18,6), @BayiBoylam DECIMAL(18,6), @BayiTankSayisi INT, @BayiPompaSayisi INT,
    @BayiTankkapasitesi DECIMAL(18,2), @OlusturulmaTarihi DATETIME, @OlusturanKullaniciKodu NVARCHAR(50), @OlusturanKullaniciAdi NVARCHAR(100),
    @DegistirilmeTarihi DATETIME, @DegistirenKullaniciKodu NVARCHAR(50), @DegistirenKullaniciAdi NVARCHAR(100), @Aktarim SMALLINT, @CariAktif BIT
AS
BEGIN
    UPDATE IstasyonCariler SET CariKodu = @CariKodu, CariAdi = @CariAdi, CariYetkili = @CariYetkili, CariAdres1 = @CariAdres1,
        CariAdres2 = @CariAdres2, CariIl = @CariIl, CariIlce = @CariIlce, CariTelefon1 = @CariTelefon1, CariTelefon2 = @CariTelefon2,
        CariTelefon3 = @CariTelefon3, CariFax = @CariFax, CariCepTel = @CariCepTel, CariVergiDairesi = @CariVergiDairesi, CariVergiNo = @CariVergiNo,
        CariTipID = @CariTipID, CariTipAdi = @CariTipAdi, SubeID = @SubeID, BayiLisansNo = @BayiLisansNo,
        DagiticiLisansNo = @DagiticiLisansNo, DagiticiAdi = @DagiticiAdi, BayiTipi = @BayiTipi, BayiLisansBaslangicTarihi = @BayiLisansBaslangicTarihi,
        BayiEnlem = @BayiEnlem, BayiBoylam = @BayiBoylam, BayiTankSayisi = @BayiTankSayisi, BayiPompaSayisi = @BayiPompaSayisi,
        BayiTankkapasitesi = @BayiTankkapasitesi, DegistirilmeTarihi = @DegistirilmeTarihi, DegistirenKullaniciKodu = @DegistirenKullaniciKodu,
        DegistirenKullaniciAdi = @DegistirenKullaniciAdi, Aktarim = @Aktarim, CariAktif = @CariAktif
    WHERE CariID = @CariID;
    INSERT INTO IstasyonCariler (CariID, CariKodu, CariAdi, CariYetkili, CariAdres1, CariAdres2, CariIl, CariIlce, CariTelefon1, CariTelefon2,
        CariTelefon3, CariFax, CariCepTel, CariVergiDairesi, CariVergiNo, CariTipID, CariTipAdi, SubeID, BayiLisansNo, DagiticiLisansNo, DagiticiAdi,
        BayiTipi, BayiLisansBaslangicTarihi, BayiEnlem, BayiBoylam, BayiTankSayisi, BayiPompaSayisi, BayiTankkapasitesi, OlusturulmaTarihi,
        OlusturanKullaniciKodu, OlusturanKullaniciAdi, DegistirilmeTarihi, DegistirenKullaniciKodu, DegistirenKullaniciAdi, Aktarim, CariAktif)
    SELECT @CariID, @CariKodu, @CariAdi, @CariYetkili, @CariAdres1, @CariAdres2, @CariIl, @CariIlce, @CariTelefon1, @CariTelefon2, @CariTelefon3,
        @CariFax, @CariCepTel, @CariVergiDairesi, @CariVergiNo, @CariTipID, @CariTipAdi, @SubeID, @BayiLisansNo,
        @DagiticiLisansNo, @DagiticiAdi, @BayiTipi, @BayiLisansBaslangicTarihi, @BayiEnlem, @BayiBoylam, @BayiTankSayisi, @BayiPompaSayisi,
        @BayiTankkapasitesi, @OlusturulmaTarihi, @OlusturanKullaniciKodu, @OlusturanKullaniciAdi, @DegistirilmeTarihi, @DegistirenKullaniciKodu,
        @DegistirenKullaniciAdi, @Aktarim, @CariAktif
    WHERE NOT EXISTS (SELECT 1 FROM IstasyonCariler WHERE CariID = @CariID);
END
GO
CREATE PROCEDURE IstasyonDeleteCariById @CariID UNIQUEIDENTIFIER
AS
BEGIN
    DELETE FROM IstasyonCariler WHERE CariID = @CariID;
END
GO
CREATE PROCEDURE StokBilgileriListele @StokID UNIQUEIDENTIFIER
AS
BEGIN
    SELECT StokID, StokParentID, StokKodu, StokKisaAdi, StokAdi1, StokAdi2, BirimAdi1, AlisKdvOrani, SatisKdvOrani, Aciklama1
    FROM StokKarti WHERE StokID = @StokID;
END
GO
CREATE PROCEDURE IrsaliyeFaturaKayit @BelgeID UNIQUEIDENTIFIER, @BelgeSeri NVARCHAR(10), @BelgeNo NVARCHAR(20), @BelgeTarihi DATETIME,
    @BelgeFiiliSevkTarihi DATETIME, @KDVDurumu NVARCHAR(20), @BelgeToplami DECIMAL(18,2), @KDVToplami DECIMAL(18,2), @GenelToplam DECIMAL(18,2),
    @IskontoToplami DECIMAL(18,2), @KesafetToplami DECIMAL(18,2), @BelgeTipID INT, @CariID UNIQUEIDENTIFIER
AS
BEGIN
    UPDATE IrsaliyeFatura SET BelgeSeri = @BelgeSeri, BelgeNo = @BelgeNo, BelgeTarihi = @BelgeTarihi, BelgeFiiliTarihi = @BelgeFiiliSevkTarihi,
        KDVDurumu = @KDVDurumu, BelgeToplami = @BelgeToplami, KDVToplami = @KDVToplami, GenelToplam = @GenelToplam, IskontoToplami = @IskontoToplami,
        KesafetToplami = @KesafetToplami, BelgeTipID = @BelgeTipID, CariID = @CariID, Kontrol = 0
    WHERE BelgeID = @BelgeID;
    INSERT INTO IrsaliyeFatura (BelgeID, BelgeSeri, BelgeNo, BelgeTarihi, CariID, BelgeFiiliTarihi, KDVDurumu, BelgeToplami, KDVToplami, GenelToplam,
        IskontoToplami, KesafetToplami, BelgeTurID, BelgeTipID, Kontrol)
    SELECT @BelgeID, @BelgeSeri, @BelgeNo, @BelgeTarihi, @CariID, @BelgeFiiliSevkTarihi, @KDVDurumu, @BelgeToplami, @KDVToplami, @GenelToplam,
        @IskontoToplami, @KesafetToplami, 8, @BelgeTipID, 0
    WHERE NOT EXISTS (SELECT 1 FROM IrsaliyeFatura WHERE BelgeID = @BelgeID);
END
GO
CREATE PROCEDURE EPDKTablo5Kayit @Tablo5ID UNIQUEIDENTIFIER, @BelgeID UNIQUEIDENTIFIER, @DagiticiIrsaliyeID UNIQUEIDENTIFIER,
    @SatisYapilanIl NVARCHAR(50), @YakitKodu INT
AS
BEGIN
    UPDATE EPDKTablo5 SET BelgeID = @BelgeID, DagiticiIrsaliyeID = @DagiticiIrsaliyeID, SatisYapilanIl = @SatisYapilanIl, YakitKodu = @YakitKodu,
        Kontrol = 0
    WHERE Tablo5ID = @Tablo5ID;
    INSERT INTO EPDKTablo5 (Tablo5ID, BelgeID, DagiticiIrsaliyeID, SatisYapilanIl, YakitKodu, Kontrol)
    SELECT @Tablo5ID, @BelgeID, @DagiticiIrsaliyeID, @SatisYapilanIl, @YakitKodu, 0
    WHERE NOT EXISTS (SELECT 1 FROM EPDKTablo5 WHERE Tablo5ID = @Tablo5ID);
END
GO
-- The fuel movement of an external sale (HareketTipi 3)
CREATE PROCEDURE DSYakithareketleriKayit @Tarih DATETIME, @YakitKodu INT, @YakitMiktari DECIMAL(18,2), @YakitBirimFiyati DECIMAL(18,3),
    @YakitTutar DECIMAL(18,2), @BelgeID UNIQUEIDENTIFIER, @HareketID UNIQUEIDENTIFIER
AS
BEGIN
    UPDATE YakitHareketleri SET Tarih = @Tarih, YakitKodu = @YakitKodu, YakitMiktari = @YakitMiktari, YakitBirimFiyati = @YakitBirimFiyati,
        YakitTutar = @YakitTutar, BelgeID = @BelgeID, Kontrol = 0
    WHERE HareketID = @HareketID;
    INSERT INTO YakitHareketleri (HareketID, BayiID, Tarih, YakitKodu, YakitMiktari, YakitBirimFiyati, YakitTutar, HareketTipi, BelgeID, Kontrol)
    SELECT @HareketID, (SELECT BayiID FROM BayiBilgisi), @Tarih, @YakitKodu, @YakitMiktari, @YakitBirimFiyati, @YakitTutar, 3, @BelgeID, 0
    WHERE NOT EXISTS (SELECT 1 FROM YakitHareketleri WHERE HareketID = @HareketID);
END
GO
CREATE PROCEDURE DSKapatanBelgelerKayit @BelgeID UNIQUEIDENTIFIER, @KapatanID UNIQUEIDENTIFIER
AS
BEGIN
    INSERT INTO KapatanBelgeler (BelgeID, BelgeTipID, BelgeTurID, KapatanID, Kontrol)
    SELECT @BelgeID, IrsaliyeFatura.BelgeTipID, IrsaliyeFatura.BelgeTurID, @KapatanID, 0
    FROM IrsaliyeFatura
    WHERE IrsaliyeFatura.BelgeID = @BelgeID
        AND NOT EXISTS (SELECT 1 FROM KapatanBelgeler WHERE BelgeID = @BelgeID AND KapatanID = @KapatanID);
END
GO
CREATE PROCEDURE [Insert-UpdateDoviz] @DovizAdi NVARCHAR(50), @DovizKod NVARCHAR(10), @DovizAlis DECIMAL(18,4), @DovizSatis DECIMAL(18,4)
AS
BEGIN
    UPDATE Doviz SET DovizAdi = @DovizAdi, DovizAlis = @DovizAlis, DovizSatis = @DovizSatis WHERE DovizKod = @DovizKod;
    INSERT INTO Doviz (DovizAdi, DovizKod, DovizAlis, DovizSatis)
    SELECT @DovizAdi, @DovizKod, @DovizAlis, @DovizSatis
    WHERE NOT EXISTS (SELECT 1 FROM Doviz WHERE DovizKod = @DovizKod);
END
GO
-- The chosen account (PID) of a module kind and type, kept in the one Parametreler row
CREATE PROCEDURE GenelParametrelerInsertUpdate @PersonelID UNIQUEIDENTIFIER, @ModulTur INT, @ModulTip INT
AS
BEGIN
    UPDATE Parametreler SET PID = @PersonelID, ModulTur = @ModulTur, ModulTip = @ModulTip;
    INSERT INTO Parametreler (PID, ModulTur, ModulTip)
    SELECT @PersonelID, @ModulTur, @ModulTip WHERE NOT EXISTS (SELECT 1 FROM Parametreler);
END
GO
CREATE PROCEDURE [Insert-UpdateServisHareket1] @HareketID UNIQUEIDENTIFIER, @ServisBildirimTarihi DATETIME, @ArizaBaslangicTarihi DATETIME,
    @CariID UNIQUEIDENTIFIER, @ServisiBildiren NVARCHAR(100), @ServisTurID INT, @TuketiciSikayeti NVARCHAR(500), @ServisDurumID TINYINT,
    @SubeID UNIQUEIDENTIFIER, @ServislerID UNIQUEIDENTIFIER, @UrunSeriNo NVARCHAR(50)
AS
BEGIN
    UPDATE ServisHareketleri SET ServisBildirimTarihi = @ServisBildirimTarihi, ArizaBaslangicTarihi = @ArizaBaslangicTarihi, CariID = @CariID,
        ServisiBildiren = @ServisiBildiren, ServisTurID = @ServisTurID, TuketiciSikayeti = @TuketiciSikayeti, ServisDurumID = @ServisDurumID,
        SubeID = @SubeID, ServislerID = @ServislerID, UrunSeriNo = @UrunSeriNo
    WHERE HareketID = @HareketID;
    INSERT INTO ServisHareketleri (HareketID, ServisBildirimTarihi, ArizaBaslangicTarihi, CariID, ServisiBildiren, ServisTurID, TuketiciSikayeti,
        ServisDurumID, SubeID, ServislerID, UrunSeriNo)
    SELECT @HareketID, @ServisBildirimTarihi, @ArizaBaslangicTarihi, @CariID, @ServisiBildiren, @ServisTurID, @TuketiciSikayeti, @ServisDurumID,
        @SubeID, @ServislerID, @UrunSeriNo
    WHERE NOT EXISTS (SELECT 1 FROM ServisHareketleri WHERE HareketID = @HareketID);
END
GO
-- The service calls of a dealer reported in a span, in one state and of one kind
CREATE PROCEDURE SelectServisHareketleri @BayiID UNIQUEIDENTIFIER, @BaslangicTarihi DATETIME, @BitisTarihi DATETIME, @ServisDurumID TINYINT,
    @ServisTurID INT
AS
BEGIN
    SELECT ServisHareketleri.HareketID, ServisHareketleri.ServisKodu, ServisHareketleri.ServisBildirimTarihi, ServisHareketleri.ArizaBaslangicTarihi,
        ServisTurleri.ServisTurAdi, ServisDurumu.ServisDurumAdi, ServisHareketleri.CariID, Cariler.CariAdi, ServisHareketleri.ServisiBildiren,
        ServisHareketleri.TuketiciSikayeti, ServisHareketleri.UrunSeriNo, ServisHareketleri.ServislerID
    FROM ServisHareketleri
    INNER JOIN ServisTurleri ON ServisTurleri.ServisTurID = ServisHareketleri.ServisTurID
    INNER JOIN ServisDurumu ON ServisDurumu.ServisDurumID = ServisHareketleri.ServisDurumID
    LEFT JOIN Cariler ON Cariler.CariID = ServisHareketleri.CariID
    WHERE ServisHareketleri.SubeID = @BayiID AND ServisHareketleri.ServisBildirimTarihi BETWEEN @BaslangicTarihi AND @BitisTarihi
        AND ServisHareketleri.ServisDurumID = @ServisDurumID AND ServisHareketleri.ServisTurID = @ServisTurID
    ORDER BY ServisHareketleri.ServisBildirimTarihi DESC;
END
GO
CREATE PROCEDURE InsertSQLScriptCalistirmaLog @SID INT, @Durum BIT, @HataMesaji NVARCHAR(MAX)
AS
BEGIN
    INSERT INTO SQLScriptCalistirmaLog (SID, Durum, HataMesaji, Tarih) VALUES (@SID, @Durum, @HataMesaji, GETDATE());
END
GO
