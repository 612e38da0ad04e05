/*
 * Keeps fuel tank records, probe calibration tables that map a height in millimetres to litres,
 * and tank movement rows that are later linked to delivery documents. Most methods share the
 * DBLocal connection; KalibrasyonKontrol and OtomatikKalibrasyon open their own
 * DataBaseConnection. Movements of type 100 recorded by TankHareketKaydet are later rewritten by
 * the TankDolumUpdate overloads. These change the type, can replace the amount with a difference,
 * attach a BelgeID and add a KapatanBelgeler row. For calibration, cmOtomatikKalibrasyon computes
 * litres every 10 mm through OtomatikKalibrasyon and stores them inactive via cmSayacKaydet, and
 * KalibrasyonGuncelle later sets Aktif for the whole probe address.
 */
using System;
using System.Data;
using Pump.Otomasyon.Data;
using System.Collections;
using System.Data.SqlClient;
using System.Windows.Forms;
using System.Collections.Generic;

namespace Pump.Otomasyon.Servis
{
    /// <summary>
    /// Each instance is both a tank record, through its properties, and the gateway for tank,
    /// calibration and movement queries. The data methods do not read this instance's properties;
    /// TankKaydet reads the instance passed to it.
    /// </summary>
    public class PetrolTank
    {
        /// <summary>
        /// Shared connection used by almost every method; EslesmeKaydet closes it after a
        /// successful match.
        /// </summary>
        DataBaseConnection DBLocal;
        /// <summary>
        /// Replaced on every KalibrasyonDosyaOkuKaydet call with a reader for the given file name.
        /// </summary>
        DosyaIslemleri file;
        /// <summary>
        /// Source of the open document list that IrsaliyeBul and ReturnStok search.
        /// </summary>
        IrsaliyeFatura IrsFat = new IrsaliyeFatura();
        public PetrolTank()
        {
            DBLocal = new DataBaseConnection();
        }
        public Guid TankID
        {
            get;
            set;
        }
        public string TankKodu
        {
            get;
            set;
        }
        public string TankAdi
        {
            get;
            set;
        }
        /// <summary>
        /// Held as a byte, but TankKaydet sends it as an Int parameter, and queries join it to
        /// Yakit.YakitKodu.
        /// </summary>
        public byte YakitKodu
        {
            get;
            set;
        }
        public decimal TankKapasitesi
        {
            get;
            set;
        }
        public string Aciklama
        {
            get;
            set;
        }
        public string Adres
        {
            get;
            set;
        }
        /// <summary>
        /// TankListesi() left-joins Port on this value, so a tank row is still listed when no
        /// matching port exists.
        /// </summary>
        public Guid PortID
        {
            get;
            set;
        }
        public decimal Ofset
        {
            get;
            set;
        }
        public decimal Yukseklik
        {
            get;
            set;
        }
        public string PropProtokol
        {
            get;
            set;
        }
        /// <summary>
        /// A float, unlike the other numeric settings, and sent to the database as SqlDbType.Float.
        /// </summary>
        public float SpeedOfWire
        {
            get;
            set;
        }
        public decimal YakitOfset
        {
            get;
            set;
        }
        public decimal SuOfset
        {
            get;
            set;
        }
        public decimal ProbeBoyu
        {
            get;
            set;
        }
        public decimal SuAlarmSeviye
        {
            get;
            set;
        }
        public decimal SuAlarmMiktar
        {
            get;
            set;
        }
        public decimal YakitAlarmSeviye
        {
            get;
            set;
        }
        public decimal YakitAlarmMiktar
        {
            get;
            set;
        }
        public decimal MaxYakitMiktar
        {
            get;
            set;
        }
        public decimal MinYakitMiktar
        {
            get;
            set;
        }
        public decimal MaxSuMiktar
        {
            get;
            set;
        }
        public decimal YakitIhtiyacMiktar
        {
            get;
            set;
        }

        /// <summary>
        /// An empty Guid (new Guid()) returns every tank; any other value filters on TankID, and
        /// both branches sort by TankKodu.
        /// </summary>
        public DataTable TankListesi(Guid tankID)
        {
            if (tankID == new Guid())
                return DBLocal.MyReader("select * from Tank order by TankKodu");
            return DBLocal.MyReader("select * from Tank where TankID='" + tankID + "' order by TankKodu");
        }
        /// <summary>
        /// Inner-joins Yakit, so a tank whose YakitKodu has no Yakit row is left out, while the
        /// port columns come back null when no port matches. cmOtomatikKalibrasyon uses this list
        /// to find a tank by Adres.
        /// </summary>
        public DataTable TankListesi()
        {
            return DBLocal.MyReader("Select TankID,TankAdi,TankKodu,TankKapasitesi,Tank.YakitKodu,Yakit.YakitAdi,Aciklama,Adres,Tank.PortID,Port.PortAdi,Port.PortTipi,Ofset,Yukseklik,Protokol,SpeedOfWire,YakitOfset,SuOfset,ProbeBoyu,SuAlarmSeviye,SuAlarmMiktar,YakitAlarmMiktar,YakitAlarmSeviye,MaxYakitMiktar,MinYakitMiktar,MaxSuMiktar,YakitIhtiyacMiktar from Tank inner join Yakit On Yakit.YakitKodu=Tank.YakitKodu left join Port  on Port.PortID=Tank.PortID order by TankKodu");

        }
        /// <summary>
        /// Sends every property of ptank to the Insert-UpdateTank stored procedure. It returns true
        /// only when ExecuteStoredPrecodure returns exactly 1, so any other count yields false.
        /// TankKapasitesi goes as Float and Protokol is filled from PropProtokol.
        /// </summary>
        public bool TankKaydet(PetrolTank ptank)
        {
            SqlParameter[] par = { 
                                   DBLocal.CreateParameter("@TankID", SqlDbType.UniqueIdentifier,ptank.TankID),
                                   DBLocal.CreateParameter("@TankKodu",SqlDbType.NVarChar,ptank.TankKodu),
                                   DBLocal.CreateParameter("@TankAdi",SqlDbType.NVarChar,ptank.TankAdi),
                                   DBLocal.CreateParameter("@YakitKodu",SqlDbType.Int,ptank.YakitKodu),
                                   DBLocal.CreateParameter("@TankKapasitesi",SqlDbType.Float,ptank.TankKapasitesi),
                                   DBLocal.CreateParameter("@Aciklama",SqlDbType.NVarChar,ptank.Aciklama),
                                   DBLocal.CreateParameter("@Adres",SqlDbType.NVarChar,ptank.Adres),
                                   DBLocal.CreateParameter("@PortID",SqlDbType.UniqueIdentifier,ptank.PortID),
                                   DBLocal.CreateParameter("@Ofset",SqlDbType.Decimal,ptank.Ofset),
                                   DBLocal.CreateParameter("@Yukseklik",SqlDbType.Decimal,ptank.Yukseklik),
                                   DBLocal.CreateParameter("@Protokol",SqlDbType.NVarChar,ptank.PropProtokol),
                                   DBLocal.CreateParameter("@SpeedOfWire",SqlDbType.Float,ptank.SpeedOfWire),
                                   DBLocal.CreateParameter("@YakitOfset",SqlDbType.Decimal,ptank.YakitOfset),
                                   DBLocal.CreateParameter("@SuOfset",SqlDbType.Decimal,ptank.SuOfset),
                                   DBLocal.CreateParameter("@ProbeBoyu",SqlDbType.Decimal,ptank.ProbeBoyu),
                                   DBLocal.CreateParameter("@SuAlarmSeviye",SqlDbType.Decimal,ptank.SuAlarmSeviye),
                                   DBLocal.CreateParameter("@SuAlarmMiktar",SqlDbType.Decimal,ptank.SuAlarmMiktar),
                                   DBLocal.CreateParameter("@YakitAlarmSeviye",SqlDbType.Decimal,ptank.YakitAlarmSeviye),
                                   DBLocal.CreateParameter("@YakitAlarmMiktar",SqlDbType.Decimal,ptank.YakitAlarmMiktar),
                                   DBLocal.CreateParameter("@MaxYakitMiktar",SqlDbType.Decimal,ptank.MaxYakitMiktar),
                                   DBLocal.CreateParameter("@MinYakitMiktar",SqlDbType.Decimal,ptank.MinYakitMiktar),
                                   DBLocal.CreateParameter("@MaxSuMiktar",SqlDbType.Decimal,ptank.MaxSuMiktar),
                                   DBLocal.CreateParameter("@YakitIhtiyacMiktar",SqlDbType.Decimal,ptank.YakitIhtiyacMiktar)                                   
                                   };
            if (DBLocal.ExecuteStoredPrecodure("Insert-UpdateTank", par) == 1)
                return true;
            return false;
        }
        /// <summary>
        /// Removes the tank row by TankID through MyScalar; rows in other tables that refer to the
        /// tank are not touched here.
        /// </summary>
        public void TankSil(Guid tankID)
        {
            DBLocal.MyScalar("Delete from Tank where TankID='" + tankID + "'");
        }
        /// <summary>
        /// Deletes every calibration row for the probe address, whether its Aktif is 0 or 1.
        /// </summary>
        public void KalibrasyonSil(string ProbeAdres)
        {
            SqlParameter[] par = { DBLocal.CreateParameter("@PropAdres", SqlDbType.NVarChar, ProbeAdres) };
            DBLocal.SQLCalistir("Delete from KalibrasyonTablosu where PropAdres=@PropAdres", par);
        }
        /// <summary>
        /// Reads the file line by line and inserts one active (Aktif=1) calibration row per line
        /// for probeid. Each line is split on single spaces: token 0 becomes Yukseklik, token 2
        /// becomes Litre, and token 1 is skipped. Convert.ToDecimal uses the current culture. A
        /// line with fewer than three tokens or a non-numeric token throws, and rows inserted
        /// before that line stay in the table. The raw lines are returned.
        /// </summary>
        public ArrayList KalibrasyonDosyaOkuKaydet(string filename, string probeid)
        {
            file = new DosyaIslemleri(filename);
            ArrayList kalibrasyonSatirlari = file.DosyaOku();
            for (int i = 0; i < kalibrasyonSatirlari.Count; i++)
            {
                SqlParameter[] par = {DBLocal.CreateParameter("@PropID",SqlDbType.NVarChar,probeid),
                                      DBLocal.CreateParameter("@Yukseklik",SqlDbType.Decimal,Convert.ToDecimal(kalibrasyonSatirlari[i].ToString().Split(' ')[0])),
                                      DBLocal.CreateParameter("@Litre",SqlDbType.Decimal,Convert.ToDecimal(kalibrasyonSatirlari[i].ToString().Split(' ')[2]))
                                      };
                DBLocal.SQLCalistir("insert into KalibrasyonTablosu (PropAdres,Yukseklik,Litre,Aktif) values(@PropID,@Yukseklik,@Litre,1)", par);
            }
            return kalibrasyonSatirlari;
        }
        /// <summary>
        /// Lists every tank movement with dealer, tank, fuel and shift details. The joins to
        /// BayiBilgisi, Tank, Yakit and VardiyaHareketi are inner, so a movement that lacks any of
        /// them is dropped; the movement type name comes from an outer join and may be null.
        /// </summary>
        public DataTable TankHareketAktarilan()
        {
            return DBLocal.MyReader("Select HareketID,TankHareketleri.BayiID,BayiBilgisi.BayiAdi,TankHareketleri.TankID,Tank.TankKodu,Tank.TankAdi,TankHareketleri.Tarih,TankHareketleri.YakitKodu,Yakit.YakitAdi,YakitMiktari,TankHareketleri.YakitBirimFiyati,TankHareketleri.HareketTipi,AkaryakitHareketTipleri.HareketAdi, TankHareketleri.VardiyaHID,VardiyaHareketi.VardiyaHKodu from TankHareketleri inner join BayiBilgisi on BayiBilgisi.BayiID=TankHareketleri.BayiID  inner join Tank on Tank.TankID=TankHareketleri.TankID inner join Yakit on Yakit.YakitKodu=TankHareketleri.YakitKodu left outer join AkaryakitHareketTipleri on AkaryakitHareketTipleri.HareketTipID=TankHareketleri.HareketTipi inner join VardiyaHareketi on  VardiyaHareketi.VardiyaHID=TankHareketleri.VardiyaHID ");
        }
        /// <summary>
        /// Records a movement through the TankHareketiKaydet procedure only when ymiktar is above
        /// zero; zero or negative amounts are ignored without error. A fresh HareketID is
        /// generated, BelgeID is the empty Guid, the level, water and temperature values are 0, and
        /// Tarih is the current local time.
        /// </summary>
        public void TankHareketKaydet(string tankid, int ykodu, decimal ymiktar, byte harekettipi)
        {
            if (ymiktar > 0)
            {
                SqlParameter[] par = {DBLocal.CreateParameter("@HareketID",SqlDbType.UniqueIdentifier,Guid.NewGuid()),
                                      DBLocal.CreateParameter("@TankID",SqlDbType.UniqueIdentifier,new Guid(tankid)),
                                      DBLocal.CreateParameter("@YakitKodu",SqlDbType.Int,ykodu),
                                      DBLocal.CreateParameter("@YakitMiktari",SqlDbType.Decimal,ymiktar),
                                      DBLocal.CreateParameter("@HareketTipID",SqlDbType.TinyInt,harekettipi),
                                      DBLocal.CreateParameter("@BelgeID",SqlDbType.UniqueIdentifier,new Guid()),
                                      DBLocal.CreateParameter("@YakitSeviyesi",SqlDbType.Decimal,0),
                                      DBLocal.CreateParameter("@SuMiktar",SqlDbType.Decimal,0),
                                      DBLocal.CreateParameter("@SuSeviyesi",SqlDbType.Decimal,0),
                                      DBLocal.CreateParameter("@Sicaklik",SqlDbType.Decimal,0),
                                      DBLocal.CreateParameter("@Tarih",SqlDbType.DateTime,DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"))
                                      };
                DBLocal.ExecuteStoredPrecodure("TankHareketiKaydet", par);
            }
        }

        /// <summary>
        /// Same as the overload above except that BelgeID is parsed from the string; new Guid
        /// throws on null or a badly formed value, and that only happens when ymiktar is above
        /// zero.
        /// </summary>
        public void TankHareketKaydet(string tankid, int ykodu, decimal ymiktar, byte hareketID, string BelgeID)
        {
            if (ymiktar > 0)
            {
                SqlParameter[] par = {DBLocal.CreateParameter("@HareketID",SqlDbType.UniqueIdentifier,Guid.NewGuid()),
                                      DBLocal.CreateParameter("@TankID",SqlDbType.UniqueIdentifier,new Guid(tankid)),
                                      DBLocal.CreateParameter("@YakitKodu",SqlDbType.Int,ykodu),
                                      DBLocal.CreateParameter("@YakitMiktari",SqlDbType.Decimal,ymiktar),
                                      DBLocal.CreateParameter("@HareketTipID",SqlDbType.TinyInt,hareketID),
                                      DBLocal.CreateParameter("@BelgeID",SqlDbType.UniqueIdentifier,new Guid(BelgeID)),
                                      DBLocal.CreateParameter("@YakitSeviyesi",SqlDbType.Decimal,0),
                                      DBLocal.CreateParameter("@SuMiktar",SqlDbType.Decimal,0),
                                      DBLocal.CreateParameter("@SuSeviyesi",SqlDbType.Decimal,0),
                                      DBLocal.CreateParameter("@Sicaklik",SqlDbType.Decimal,0),
                                      DBLocal.CreateParameter("@Tarih",SqlDbType.DateTime,DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")) 
                                      };
                DBLocal.ExecuteStoredPrecodure("TankHareketiKaydet", par);
            }
        }
        /// <summary>
        /// Rewrites today's newest type-100 movement for this tank and fuel. Its amount becomes
        /// ymiktar minus the amount already stored, its type becomes hareketID and Kontrol is reset
        /// to 0. Example: 1200 stored and 5000 passed leaves 3800. If no such movement exists
        /// today, nothing is changed.
        /// </summary>
        public void TankDolumUpdate(string tankid, int ykodu, decimal ymiktar, byte hareketID)
        {
            // The day window is built from ToShortDateString and parsed by SQL Server with style
            // 103 (dd/mm/yyyy), so it matches only when the current culture writes short dates
            // that way. ISNULL turns a null BelgeID into the zero Guid string.
            DataTable HareketBilgi = DBLocal.GetDataTable("Select HareketID,YakitMiktari,Tarih,ISNULL(BelgeID,'00000000-0000-0000-0000-000000000000') As BelgeID from TankHareketleri where TankID='" + SqlMetni(tankid) + "' and YakitKodu=" + ykodu + " and HareketTipi=100  and Tarih between convert(datetime,'" + DateTime.Now.ToShortDateString() + " 00:00:00.000',103) and convert(datetime,'" + DateTime.Now.ToShortDateString() + " 23:59:59.000',103) order by Tarih desc");
            if (HareketBilgi.Rows.Count == 0)
                return;
            decimal YakitMiktar = Convert.ToDecimal(HareketBilgi.Rows[0]["YakitMiktari"].ToString());
            // ymiktar is reused from here on as the difference, not the caller's original amount.
            ymiktar -= YakitMiktar;
            string BelgeID = HareketBilgi.Rows[0]["BelgeID"].ToString();
            SqlParameter[] parAra = {      
                                       DBLocal.CreateParameter("@HareketID",SqlDbType.UniqueIdentifier,new Guid(HareketBilgi.Rows[0]["HareketID"].ToString())),
                                       DBLocal.CreateParameter("@TankID",SqlDbType.UniqueIdentifier,new Guid(tankid)),
                                       DBLocal.CreateParameter("@YakitKodu",SqlDbType.Int,ykodu),
                                       DBLocal.CreateParameter("@YakitMiktari",SqlDbType.Decimal,ymiktar),
                                       DBLocal.CreateParameter("@HareketTipID",SqlDbType.TinyInt,hareketID),
                                       DBLocal.CreateParameter("@BelgeID",SqlDbType.UniqueIdentifier,(BelgeID != "") ? (new Guid(BelgeID)):new Guid())
                                   };
            DBLocal.SQLCalistir("Update TankHareketleri Set YakitMiktari=@YakitMiktari,BelgeID=@BelgeID,HareketTipi=@HareketTipID,Kontrol=0 where TankID=@TankID and YakitKodu=@YakitKodu and HareketID=@HareketID", parAra);
            // A closing record is added only when the movement already carried a real document,
            // meaning neither empty nor the zero Guid that ISNULL substitutes. BelgeTipID 5,
            // BelgeTurID 8 and the movement's own HareketID serve as KapatanID.
            if ((BelgeID != "") && (BelgeID != "00000000-0000-0000-0000-000000000000"))
            {
                SqlParameter[] par = { 
                                       DBLocal.CreateParameter("@BelgeID",SqlDbType.UniqueIdentifier,new Guid(BelgeID)),
                                       DBLocal.CreateParameter("@BelgeTipID",SqlDbType.Int,5),
                                       DBLocal.CreateParameter("@BelgeTurID",SqlDbType.Int,8),
                                       DBLocal.CreateParameter("@KapatanID",SqlDbType.UniqueIdentifier,new Guid(HareketBilgi.Rows[0]["HareketID"].ToString())),
                                       DBLocal.CreateParameter("@Kontrol",SqlDbType.TinyInt,0)
                                   };
                DBLocal.SQLCalistir("Insert into KapatanBelgeler (BelgeID,BelgeTipID,BelgeTurID,KapatanID,Kontrol) values(@BelgeID,@BelgeTipID,@BelgeTurID,@KapatanID,@Kontrol)", par);
            }
        }

        /// <summary>
        /// Like the overload above but keeps the stored amount and finds the document itself. It
        /// takes the first of today's type-100 movements for this tank and fuel; the query has no
        /// ORDER BY, so which row comes first is up to the server. It then asks IrsaliyeBul for an
        /// open document from that movement's date or the two days before it.
        /// </summary>
        public void TankDolumUpdate(string tankid, int ykodu, byte hareketID)
        {
            DataTable HareketBilgi = DBLocal.GetDataTable("Select HareketID,YakitMiktari,Tarih from TankHareketleri where TankID='" + SqlMetni(tankid) + "' and YakitKodu=" + ykodu + " and HareketTipi=100 and Tarih between convert(datetime,'" + DateTime.Now.ToShortDateString() + " 00:00:00.000',103) and convert(datetime,'" + DateTime.Now.ToShortDateString() + " 23:59:59.000',103)");
            string BelgeID = "";
            // Any exception while searching for a document is swallowed, and BelgeID stays empty,
            // so the movement is still updated with the empty Guid.
            try
            {
                if (HareketBilgi.Rows.Count > 0)
                    BelgeID = IrsaliyeBul(HareketBilgi.Rows[0]["Tarih"].ToString(), ykodu);
            }
            catch (Exception)
            {
            }
            if (HareketBilgi.Rows.Count == 0)
                return;
            SqlParameter[] parAra = { 
                                       DBLocal.CreateParameter("@HareketID",SqlDbType.UniqueIdentifier,new Guid(HareketBilgi.Rows[0]["HareketID"].ToString())),
                                       DBLocal.CreateParameter("@TankID",SqlDbType.UniqueIdentifier,new Guid(tankid)),
                                       DBLocal.CreateParameter("@YakitKodu",SqlDbType.Int,ykodu),
                                       DBLocal.CreateParameter("@HareketTipID",SqlDbType.TinyInt,hareketID),
                                       DBLocal.CreateParameter("@BelgeID",SqlDbType.UniqueIdentifier,(BelgeID != "") ? (new Guid(BelgeID)):new Guid())
                                   };
            DBLocal.SQLCalistir("Update TankHareketleri Set BelgeID=@BelgeID,HareketTipi=@HareketTipID where TankID=@TankID and YakitKodu=@YakitKodu and HareketID=@HareketID", parAra);
            // Only a document actually found by IrsaliyeBul produces a KapatanBelgeler row;
            // otherwise just the type and empty BelgeID are written.
            if (!string.IsNullOrEmpty(BelgeID))
            {
                SqlParameter[] par = { 
                                       DBLocal.CreateParameter("@BelgeID",SqlDbType.UniqueIdentifier,new Guid(BelgeID)),
                                       DBLocal.CreateParameter("@BelgeTipID",SqlDbType.Int,5),
                                       DBLocal.CreateParameter("@BelgeTurID",SqlDbType.Int,8),
                                       DBLocal.CreateParameter("@KapatanID",SqlDbType.UniqueIdentifier,new Guid(HareketBilgi.Rows[0]["HareketID"].ToString())),
                                       DBLocal.CreateParameter("@Kontrol",SqlDbType.TinyInt,0)
                                   };
                DBLocal.SQLCalistir("Insert into KapatanBelgeler (BelgeID,BelgeTipID,BelgeTurID,KapatanID,Kontrol) values(@BelgeID,@BelgeTipID,@BelgeTurID,@KapatanID,@Kontrol)", par);
            }
        }

        /// <summary>
        /// Returns the BelgeID of the first open document, in list order, dated on the movement's
        /// day, one day earlier or two days earlier, that also has a stock line for fuel code ykod.
        /// Dates are compared as short date strings, so the time of day is ignored. Example: a
        /// movement on the 12th accepts documents from the 12th, 11th or 10th. If nothing
        /// qualifies, an empty string is returned.
        /// </summary>
        private string IrsaliyeBul(string Tarih, int ykod)
        {
            List<IrsaliyeFatura> IrsaliyeList = IrsFat.IrsaliyeFaturaAcikListe();
            foreach (var item in IrsaliyeList)
            {
                if (item.BelgeTarihi.ToShortDateString() == Convert.ToDateTime(Tarih).ToShortDateString())
                {
                    if (ReturnStok(item.BelgeID.ToString(), ykod))
                        return item.BelgeID.ToString();
                }
                else if (Convert.ToDateTime(Tarih).AddDays(-1).ToShortDateString() == item.BelgeTarihi.ToShortDateString())
                {
                    if (ReturnStok(item.BelgeID.ToString(), ykod))
                        return item.BelgeID.ToString();
                }
                else if (Convert.ToDateTime(Tarih).AddDays(-2).ToShortDateString() == item.BelgeTarihi.ToShortDateString())
                {
                    if (ReturnStok(item.BelgeID.ToString(), ykod))
                        return item.BelgeID.ToString();
                }
            }
            return "";

        }

        /// <summary>
        /// Looks up BelgeID in a freshly fetched open-document list, so each candidate checked by
        /// IrsaliyeBul causes another IrsaliyeFaturaAcikListe call. It returns true when any stock
        /// line of that document has YakitKodu equal to ykod.
        /// </summary>
        private bool ReturnStok(string BelgeID, int ykod)
        {
            List<IrsaliyeFatura> IrsaliyeList = IrsFat.IrsaliyeFaturaAcikListe();
            foreach (var item in IrsaliyeList)
            {
                if (item.BelgeID.ToString() == BelgeID)
                {
                    foreach (var sthareket in item.STHareketList)
                    {
                        if (sthareket.YakitKodu == ykod)
                            return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Works on the type-100 movement already tied to this BelgeID, with no date limit. The
        /// amount becomes ymiktar minus the stored amount, where a null amount counts as 0. The
        /// type changes to hareketID, and a KapatanBelgeler row is always inserted. The extra
        /// HareketTipi=100 condition in the UPDATE keeps the statement from touching a row whose
        /// type has already changed.
        /// </summary>
        public void TankDolumUpdate(string tankid, int ykodu, decimal ymiktar, byte hareketID, string BelgeID)
        {
            DataTable HareketBilgi = DBLocal.GetDataTable("Select HareketID,IsNULL(YakitMiktari,0) as YakitMiktari from TankHareketleri where TankID='" + SqlMetni(tankid) + "' and YakitKodu=" + ykodu + " and HareketTipi=100 and BelgeID='" + SqlMetni(BelgeID) + "'");
            if (HareketBilgi.Rows.Count == 0)
                return;
            decimal YakitMiktari = Convert.ToDecimal(HareketBilgi.Rows[0]["YakitMiktari"].ToString());
            ymiktar -= YakitMiktari;
            SqlParameter[] parAra = { 
                                       DBLocal.CreateParameter("@HareketID",SqlDbType.UniqueIdentifier,new Guid(HareketBilgi.Rows[0]["HareketID"].ToString())),
                                       DBLocal.CreateParameter("@TankID",SqlDbType.UniqueIdentifier,new Guid(tankid)),
                                       DBLocal.CreateParameter("@YakitKodu",SqlDbType.Int,ykodu),
                                       DBLocal.CreateParameter("@YakitMiktari",SqlDbType.Decimal,ymiktar),
                                       DBLocal.CreateParameter("@HareketTipID",SqlDbType.TinyInt,hareketID),
                                       DBLocal.CreateParameter("@BelgeID",SqlDbType.UniqueIdentifier,new Guid(BelgeID)),
                                       DBLocal.CreateParameter("@Kontrol",SqlDbType.Bit,0)
                                   };
            // Kontrol is sent as Bit here, while the other TankDolumUpdate overloads write
            // Kontrol=0 directly or pass it as TinyInt for KapatanBelgeler.
            DBLocal.SQLCalistir("Update TankHareketleri Set YakitMiktari=@YakitMiktari,HareketTipi=@HareketTipID,Kontrol=@Kontrol where TankID=@TankID and YakitKodu=@YakitKodu and BelgeID=@BelgeID and HareketTipi=100 and HareketID=@HareketID", parAra);
            SqlParameter[] par = { 
                                       DBLocal.CreateParameter("@BelgeID",SqlDbType.UniqueIdentifier,new Guid(BelgeID)),
                                       DBLocal.CreateParameter("@BelgeTipID",SqlDbType.Int,5),
                                       DBLocal.CreateParameter("@BelgeTurID",SqlDbType.Int,8),
                                       DBLocal.CreateParameter("@KapatanID",SqlDbType.UniqueIdentifier,new Guid(HareketBilgi.Rows[0]["HareketID"].ToString())),
                                       DBLocal.CreateParameter("@Kontrol",SqlDbType.TinyInt,0)
                                   };
            DBLocal.SQLCalistir("Insert into KapatanBelgeler (BelgeID,BelgeTipID,BelgeTurID,KapatanID,Kontrol) values(@BelgeID,@BelgeTipID,@BelgeTurID,@KapatanID,@Kontrol)", par);
        }

        public DataTable YakitKoduListe()
        {
            // One row per fuel code that at least one tank uses.
            return DBLocal.GetDataTable("Select Distinct YakitKodu From Tank");
        }

        public DataTable IrsaliyeFaturaListe()
        {
            // Every document with BelgeTurID 8 and BelgeTipID 2, with no date or open-amount
            // filter.
            DataTable Listele = DBLocal.GetDataTable("Select BelgeID,BelgeNo from IrsaliyeFatura WHERE BelgeTurID=8 and BelgeTipID=2");

            return Listele;
        }
        /// <summary>
        /// Documents of the same kind that no tank movement references yet (the outer join finds no
        /// HareketID) and that have a stock line whose Yakit has YakitKodu equal to ykod. Yakit is
        /// joined on YakitID = StokKartID, and a document with several matching stock lines appears
        /// more than once.
        /// </summary>
        public DataTable IrsaliyeFaturaListe(int ykod)
        {
            DataTable Listele = DBLocal.GetDataTable(" Select IrsaliyeFatura.BelgeID,IrsaliyeFatura.BelgeNo,Yakit.YakitKodu from IrsaliyeFatura left outer join TankHareketleri on TankHareketleri.BelgeID=IrsaliyeFatura.BelgeID inner join StokHareketleri on StokHareketleri.BelgeID=IrsaliyeFatura.BelgeID inner join Yakit on Yakit.YakitID=StokHareketleri.StokKartID where TankHareketleri.HareketID is null and BelgeTurID=8 and BelgeTipID=2 and Yakit.YakitKodu=" + ykod);

            return Listele;
        }
        /// <summary>
        /// Returns document numbers (BelgeNo), not IDs, for documents from the last two months
        /// whose remaining amount is above zero. The date range is written with ToShortDateString
        /// under "set dateformat dmy", so it relies on the culture writing day before month. For
        /// each candidate, the IrsaliyeKapatilanMiktar procedure is called once, and only its first
        /// row is checked.
        /// </summary>
        public List<string> IrsaliyeFaturaAcik()
        {
            List<string> items = new List<string>();
            DataTable IrsKapatilan;
            DataTable Listele = DBLocal.MyReader("set dateformat dmy; Select BelgeID from IrsaliyeFatura WHERE BelgeTurID=8 and BelgeTipID=2 and BelgeTarihi between '" + DateTime.Now.AddMonths(-2).ToShortDateString() + "' and '" + DateTime.Now.ToShortDateString() + "'");
            foreach (DataRow dr in Listele.Rows)
            {
                SqlParameter[] par = { 
                                            DBLocal.CreateParameter("@IrsaliyeID",SqlDbType.UniqueIdentifier,new Guid(dr.ItemArray[0].ToString()))
                                     };
                IrsKapatilan = DBLocal.GetDataTableByStoredProcedure("IrsaliyeKapatilanMiktar", par);
                if (IrsKapatilan.Rows.Count > 0)
                {
                    if (Convert.ToDecimal(IrsKapatilan.Rows[0]["KalanMiktar"]) > 0)
                    {
                        items.Add(IrsKapatilan.Rows[0]["BelgeNo"].ToString());
                    }
                }
            }
            return items;
        }

        /// <summary>
        /// Returns the literal "var" when the probe address has any calibration row, active or not,
        /// and "yok" when it has none; callers have to compare against these strings. It uses its
        /// own DataBaseConnection instead of DBLocal.
        /// </summary>
        public string KalibrasyonKontrol(string propadres)
        {
            DataBaseConnection db = new DataBaseConnection();
            DataTable tbl = db.MyReader("Select * From KalibrasyonTablosu where PropAdres='" + SqlMetni(propadres) + "'");
            int Dogrulama = tbl.Rows.Count;
            if (Dogrulama == 0)
                return "yok";
            else
                return "var";
        }

        /// <summary>
        /// Returns the computed litres at level yseviye (mm) for the tank whose Adres equals
        /// propadres, formatted with two decimals. It returns an empty string when no tank matches,
        /// and the last matching row wins when several do. Capacity and height are rounded to whole
        /// numbers through Convert.ToInt64, and the Ofset column is read but not used.
        /// </summary>
        public string OtomatikKalibrasyon(string propadres, decimal yseviye)
        {
            DataBaseConnection db = new DataBaseConnection();
            DataTable tbl = db.MyReader("Select Adres,TankKapasitesi,Ofset,Yukseklik from Tank");
            string litre = "";
            foreach (DataRow dr in tbl.Rows)
            {
                if (dr.ItemArray[0].ToString() == propadres)
                {
                    // The initial epsilon of 100.0 is always overwritten by one of the four height
                    // bands below.
                    double epsilon = 100.0, Alfa, Pi = 3.14, Vf, Vu, R, F, E, S, I, Vb, U, K;
                    double Kapasite = Convert.ToInt64(dr.ItemArray[1]); //Kapasitesi
                    double Yukseklik = Convert.ToInt64(dr.ItemArray[3]); //Yukseklik;
                    // Height bands in mm choose epsilon. Example: Yukseklik 2000 falls in the
                    // second band, so epsilon = 0.26; with I = 2.0 that gives Alfa = 2*0.26/2.0 =
                    // 0.26 and R = 1.0.
                    if (Yukseklik <= 1700.0)
                        epsilon = 0.2;
                    if (Yukseklik > 1700.0 && Yukseklik <= 2200.0)
                        epsilon = 0.26;
                    if (Yukseklik > 2200.0 && Yukseklik <= 2700.0)
                        epsilon = 0.32;
                    if (Yukseklik > 2700.0)
                        epsilon = 0.45;
                    I = Yukseklik / 1000.0;
                    Alfa = 2 * epsilon / I;
                    // Vf and Vu use the local Pi of 3.14, while F further down uses Math.PI.
                    Vf = Pi * Alfa * I * I * I / 6.0;
                    Vu = Pi * I * I / 4.0;
                    // Capacity is converted from litres to the same metre-based unit (divide by
                    // 1000), and Vf is subtracted before dividing by Vu; the result is multiplied
                    // by 1000 again at the end.
                    U = (Kapasite / 1000.0 - Vf) / Vu;
                    R = I / 2.0;
                    S = Convert.ToDouble(yseviye.ToString()) / 1000.0;
                    // At level 0, S is 0, so 2R/S becomes infinity, Atan2 returns 0, and K, F and
                    // Vb are all 0, giving "0.00". At S = 2R the square root is 0, Atan2 gives
                    // π/2, and K reaches π·U·R².
                    K = 2 * U * Math.Atan2(1, Math.Sqrt(2 * R / S - 1)) * R * R;
                    E = epsilon / R;
                    F = E * Math.PI * (3 * R - S) * S * S / 3.0;
                    Vb = U * Math.Sqrt((2 * R - S) * S) * (S - R);
                    litre = ((K + F + Vb) * 1000).ToString("f2");
                }
            }
            return litre;
        }

        /// <summary>
        /// Builds an automatic calibration table for the tank at address propadres: it computes
        /// litres every 10 mm from 0 up to the tank's Yukseklik and stores them through
        /// cmSayacKaydet. Any exception, such as a parse failure or an empty result from
        /// OtomatikKalibrasyon, is swallowed, and rows already inserted stay in the table.
        /// </summary>
        public void cmOtomatikKalibrasyon(string propadres)
        {
            try
            {
                DataTable tableAdres = TankListesi();
                foreach (DataRow dr1 in tableAdres.Rows)
                {
                    if (dr1["Adres"].ToString() == propadres)
                    {
                        // Array length is the integer part of Yukseklik (the text before a comma)
                        // divided by 10, plus one. Example: "2000,00" gives 201 slots for y = 0,
                        // 10, …, 2000, which is exactly the number of loop steps.
                        decimal[] otoSeviye = new decimal[Convert.ToInt32(dr1["Yukseklik"].ToString().Split(',')[0]) / 10 + 1];
                        int i = 0;
                        for (int y = 0; y <= Convert.ToDecimal(dr1["Yukseklik"].ToString()); y += 10)
                        {
                            otoSeviye[i] = Convert.ToDecimal(OtomatikKalibrasyon(propadres, y));
                            i++;
                        }
                        // Called once per tank row whose Adres matches, so two tanks with the same
                        // address would each insert a full table.
                        cmSayacKaydet(propadres, otoSeviye);
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Inserts one inactive (Aktif=0) row per array entry, with heights 0, 10, 20 and so on, so
        /// seviye[i] must be the litres at i*10 mm. Existing rows for the address are not removed
        /// first.
        /// </summary>
        public void cmSayacKaydet(string adres, decimal[] seviye)
        {
            decimal yukseklik = 0;
            for (int i = 0; i < seviye.Length; i++)
            {
                SqlParameter[] par = {DBLocal.CreateParameter("@PropAdres",SqlDbType.NVarChar,adres),
                                      DBLocal.CreateParameter("@Yukseklik",SqlDbType.Decimal,yukseklik),
                                      DBLocal.CreateParameter("@Litre",SqlDbType.Decimal,seviye[i]),
                                      DBLocal.CreateParameter("@Aktif",SqlDbType.TinyInt,0)                                  
                                        };
                DBLocal.SQLCalistir("Insert into KalibrasyonTablosu (PropAdres,Yukseklik,Litre,Aktif) values(@PropAdres,@Yukseklik,@Litre,@Aktif)", par);
                yukseklik += 10;
            }
        }

        /// <summary>
        /// Returns the probe's rows sorted by height, with the height column renamed to
        /// 'Yükseklik(mm)' for display.
        /// </summary>
        public DataTable KalibrasyonGetir(string propadres)
        {
            return DBLocal.MyReader("Select PropAdres,Yukseklik as 'Yükseklik(mm)',Litre,Aktif From KalibrasyonTablosu where PropAdres='" + SqlMetni(propadres) + "' order by Yukseklik asc");
        }

        /// <summary>
        /// Turns null into an empty string and doubles each single quote so the value can sit
        /// inside a quoted SQL literal; "a'b" becomes "a''b". Numbers spliced into queries
        /// elsewhere do not pass through here.
        /// </summary>
        private static string SqlMetni(string deger)
        {
            return (deger ?? string.Empty).Replace("'", "''");
        }

        /// <summary>
        /// Changes the litres at one height for a probe, or inserts an active row if that height is
        /// missing. The lookup compares against Convert.ToInt32(yukseklik), which rounds to the
        /// nearest even integer (10.5 becomes 10), but the write uses the exact decimal. An UPDATE
        /// leaves Aktif unchanged.
        /// </summary>
        public void cmSayacGuncelle(string adres, decimal yukseklik, decimal litre)
        {
            DataTable tbl = DBLocal.MyReader("Select * From KalibrasyonTablosu where PropAdres='" + SqlMetni(adres) + "' and Yukseklik=" + Convert.ToInt32(yukseklik) + "");

            SqlParameter[] par = {DBLocal.CreateParameter("@PropAdres",SqlDbType.NVarChar,adres),
                                  DBLocal.CreateParameter("@Yukseklik",SqlDbType.Decimal,yukseklik),
                                  DBLocal.CreateParameter("@Litre",SqlDbType.Decimal,litre),
                                    DBLocal.CreateParameter("@Aktif",SqlDbType.TinyInt,1)                                        
                                    };
            if (tbl.Rows.Count > 0)
            {
                DBLocal.SQLCalistir("Update KalibrasyonTablosu Set Litre=@Litre where PropAdres=@PropAdres and Yukseklik=@Yukseklik", par);
            }
            else
            {
                DBLocal.SQLCalistir("Insert into KalibrasyonTablosu (Litre,PropAdres,Yukseklik,Aktif)  Values (@Litre,@PropAdres,@Yukseklik,1)", par);
            }
        }

        public void KalibrasyonGuncelle(string adres, int aktif)
        {
            DataTable tbl = DBLocal.MyReader("Select * From KalibrasyonTablosu where PropAdres='" + SqlMetni(adres) + "'");
            SqlParameter[] par = { 
                                        DBLocal.CreateParameter("@PropAdres",SqlDbType.NVarChar,tbl.Rows[0]["PropAdres"].ToString()),
                                        DBLocal.CreateParameter("@Yukseklik",SqlDbType.Decimal,tbl.Rows[0]["Yukseklik"].ToString()),
                                        DBLocal.CreateParameter("@Litre",SqlDbType.Decimal,tbl.Rows[0]["Litre"].ToString()),                                        
                                        DBLocal.CreateParameter("@Aktif",SqlDbType.TinyInt,aktif)  
                                    };
            DBLocal.SQLCalistir("Update KalibrasyonTablosu Set Aktif=@Aktif where PropAdres=@PropAdres ", par);
        }
        /// <summary>
        /// Lists type-5 movements of one fuel with no document, meaning a null or zero-Guid
        /// BelgeID, dated on or after tarih, newest first. tarih is parsed by SQL Server with style
        /// 103, so it must be written as dd/mm/yyyy.
        /// </summary>
        public DataTable EslesmeyenTankDolumlari(int YakitKodu, string tarih)
        {
            DataTable tbl = DBLocal.MyReader("Select TH.HareketID,Tank.TankKodu,Tank.TankAdi,Yakit.YakitAdi,TH.Tarih,TH.YakitMiktari from TankHareketleri as TH inner join Tank on Tank.TankID=TH.TankID  inner join Yakit on Yakit.YakitKodu=TH.YakitKodu  where (TH.BelgeID IS NULL or TH.BelgeID='00000000-0000-0000-0000-000000000000') and TH.HareketTipi=5 and TH.YakitKodu=" + YakitKodu + " and Tarih>=convert(datetime,'" + SqlMetni(tarih) + "',103) order by TH.Tarih desc");
            return tbl;
        }
        /// <summary>
        /// Links a movement to a document and sets its type to 5. If the UPDATE reports 0 affected
        /// rows, an error box is shown and nothing else happens. Otherwise a KapatanBelgeler row
        /// with BelgeTipID 2 and BelgeTurID 8 is inserted, reusing the same two parameters, a
        /// success box is shown and DBLocal is closed.
        /// </summary>
        public void EslesmeKaydet(Guid HareketID, Guid BelgeID)
        {
            SqlParameter[] par = {
                                        DBLocal.CreateParameter("@BelgeID",SqlDbType.UniqueIdentifier,BelgeID),
                                        DBLocal.CreateParameter("@HareketID",SqlDbType.UniqueIdentifier,HareketID)
                                   };
            if (DBLocal.SQLCalistir("Update TankHareketleri set BelgeID=@BelgeID,HareketTipi=5 where HareketID=@HareketID", par) == 0)
                MessageBox.Show("Eşleştirme İşleminde Hata Oluştu", "Eşleştirme İşlemleri", MessageBoxButtons.OK, MessageBoxIcon.Error);
            else
            {
                DBLocal.SQLCalistir("Insert into KapatanBelgeler (BelgeID,BelgeTipID,BelgeTurID,KapatanID,Kontrol) values(@BelgeID,2,8,@HareketID,0)", par);
                MessageBox.Show("Eşleştirme İşlemi Başarıyla Tamamlandı", "Hata İşlemleri", MessageBoxButtons.OK, MessageBoxIcon.Information);
                DBLocal.ConnectionClose();
            }
        }
        /// <summary>
        /// Attaches the document to the movement without changing its type or amount, then adds a
        /// KapatanBelgeler row with BelgeTipID 5. Both IDs must be valid Guid strings, or new Guid
        /// throws before anything is written.
        /// </summary>
        public void TankDolumUpdate(string hareketid, string BelgeID)
        {
            SqlParameter[] par = {
                                       DBLocal.CreateParameter("@HareketID",SqlDbType.UniqueIdentifier,new Guid(hareketid)),
                                       DBLocal.CreateParameter("@BelgeID",SqlDbType.UniqueIdentifier,new Guid(BelgeID))
                                   };
            DBLocal.SQLCalistir("Update TankHareketleri Set BelgeID=@BelgeID where HareketID=@HareketID", par);
            SqlParameter[] gen = { 
                                       DBLocal.CreateParameter("@BelgeID",SqlDbType.UniqueIdentifier,new Guid(BelgeID)),
                                       DBLocal.CreateParameter("@BelgeTipID",SqlDbType.Int,5),
                                       DBLocal.CreateParameter("@BelgeTurID",SqlDbType.Int,8),
                                       DBLocal.CreateParameter("@KapatanID",SqlDbType.UniqueIdentifier,new Guid(hareketid)),
                                       DBLocal.CreateParameter("@Kontrol",SqlDbType.TinyInt,0)
                                   };
            DBLocal.SQLCalistir("Insert into KapatanBelgeler (BelgeID,BelgeTipID,BelgeTurID,KapatanID,Kontrol) values(@BelgeID,@BelgeTipID,@BelgeTurID,@KapatanID,@Kontrol)", gen);

        }

        /// <summary>
        /// Returns true when the tank has at least one type-100 movement between today's midnight
        /// and the current moment. COUNT with no GROUP BY always yields one row, so the decision
        /// comes from the count; the upper bound is DateTime.Now.ToString() parsed with style 103,
        /// so it depends on the culture's date format.
        /// </summary>
        public bool DolumKontrol(string tankid)
        {
            DataTable tbl = DBLocal.GetDataTable("Select count(HareketID) From TankHareketleri where HareketTipi=100 and TankID='" + SqlMetni(tankid) + "' and Tarih between convert(datetime,'" + DateTime.Now.ToShortDateString() + " 00:00:00.000',103) and convert(datetime,'" + DateTime.Now.ToString() + "',103)");
            
            if (tbl.Rows.Count > 0)
            {
                if ((int)tbl.Rows[0][0] == 0)
                    return false;
                else
                    return true;
            }
            return false;
        }
    }
}
