/*
 * Manages fuel-station shifts. The class is the data object for a shift definition (Vardiya table)
 * and for a shift movement (a VardiyaHareketi row), and it is also the service that reads and
 * writes both through DBLocal. A movement's code is the six-digit ddMMyy date followed by the
 * definition's code, and the open movement is the row with VardiyaDurumu=1. Closing sets that
 * value to 0, and SiradakiVardiyaOlustur then opens the next definition in VardiyaSiraNo order,
 * wrapping round to the first. Nozzle meter readings are copied into VardiyaTabancaEndeks around
 * closing and opening, and the report methods total cash, card, credit-slip and meter sales for
 * one movement ID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SqlClient;
using System.Data;
using Pump.Otomasyon.Data;



namespace Pump.Otomasyon.Servis
{
    public class Vardiya
    {
        /// <summary>
        /// Every query in the class goes through this connection object, which each instance
        /// creates in its constructor.
        /// </summary>
        DataBaseConnection DBLocal;
        /// <summary>
        /// Supplies the nozzle list with current meter readings (SonEndeks) that the index snapshot
        /// methods write into VardiyaTabancaEndeks.
        /// </summary>
        PetrolTabanca pt = new PetrolTabanca();
        /// <summary>
        /// Supplies the tank list and the fuel-code list that drive the two stock reports, one
        /// stored-procedure call per entry.
        /// </summary>
        PetrolTank ptank = new PetrolTank();
        

        /// <summary>
        /// Filled at construction and replaced by KapananVardiyaTotal and AcilanVardiyaTotal each
        /// time they take a snapshot.
        /// </summary>
        List<PetrolTabanca> tabancaListesi;
        List<Cari> personelListesi;
        Cari c = new Cari();
        /// <summary>
        /// Yields exactly six digits, so a movement code is six date digits plus the definition
        /// code; Substring(6, 2) elsewhere relies on this to recover a two-character definition
        /// code.
        /// </summary>
        string format = "ddMMyy";
        /// <summary>
        /// Each new instance loads the nozzle and personnel lists. That includes the one created
        /// per row in VardiyaHList and the temporary ones in VardiyaOlustur and VardiyaFiltrele, so
        /// creating instances costs database round trips.
        /// </summary>
        public Vardiya()
        {
            DBLocal = new DataBaseConnection();
            tabancaListesi = pt.TabancaList(Guid.Empty);
            personelListesi = c.PersonelListesi();
        }


        /// <summary>
        /// Resolves movement type IDs from a pair of names; the report and total methods look these
        /// up on every call instead of caching them.
        /// </summary>
        Servisler servisler = new Servisler();

        // SQL metni icindeki tek tirnaklari kacirir
        private static string SqlMetni(string deger)
        {
            // Doubles each single quote so the value can sit inside a quoted SQL literal, for
            // example a'b becomes a''b; null is returned as null.
            return deger == null ? null : deger.Replace("'", "''");
        }


        #region VARDIYA
        // Getters Setters
        public Guid VardiyaID { get; set; }
        /// <summary>
        /// The code "99" is treated specially: VardiyaOlustur() opens it, and the rotation methods
        /// exclude it from the ordered list.
        /// </summary>
        public string VardiyaKodu { get; set; }
        public string VardiyaAdi { get; set; }
        public byte VardiyaSiraNo { get; set; }


        /// <summary>
        /// The getter hands out the same list object that the snapshot methods Clear() before
        /// reloading, so a caller holding an earlier reference sees it emptied.
        /// </summary>
        public List<PetrolTabanca> TabancaListesi
        {
            get { return tabancaListesi; }
            set { tabancaListesi = value; }
        }
        public List<Cari> PersonelListesi
        {
            get { return personelListesi; }
            set { personelListesi = value; }
        }


        // Vardiya LİST
        public DataTable VardiyaListesi()
        {
            // Returns every column; VardiyaOlustur reads column 0 as the ID and column 1 as the
            // code, so it depends on the table's column order.
            return DBLocal.GetDataTable("Select * from Vardiya");

        }

        // Yeni Vardiya ekler
        public bool VardiyaTanimla(Vardiya v)
        {

            // The start and end times come from BaslangicSaati and BitisSaati, which are declared
            // in the shift movement region below.
            SqlParameter[] paramaters = 
            {
                DBLocal.CreateParameter("@VardiyaID",SqlDbType.UniqueIdentifier,v.VardiyaID),
                DBLocal.CreateParameter("@VardiyaKodu",SqlDbType.NVarChar,v.VardiyaKodu),
                DBLocal.CreateParameter("@VardiyaAdi",SqlDbType.NVarChar,v.VardiyaAdi),
                DBLocal.CreateParameter("@BaslangicSaati",SqlDbType.Time,v.BaslangicSaati),
                DBLocal.CreateParameter("@BitisSaati",SqlDbType.Time,v.BitisSaati)

            };
            int result = DBLocal.ExecuteStoredPrecodure("Insert-UpdateVardiya", paramaters);

            // True only when the stored procedure reports more than zero rows affected; zero or a
            // negative count gives false.
            if (result > 0)
            {
                return true;
            }
            else
            {
                return false;
            }

        }
        // Vardiya Siler
        public void VardiyaSil(Guid vID)
        {
            // The Guid is written in its default hyphenated form between quotes, which SQL Server
            // converts to uniqueidentifier.
            DBLocal.MyScalar("Delete from Vardiya where VardiyaID='" + vID + "'");
        }

        #endregion

        #region Vardiya Hareket

        public DateTime VardiyaHTarih { get; set; }
        public TimeSpan BaslangicSaati { get; set; }
        public TimeSpan BitisSaati { get; set; }
        /// <summary>
        /// Static, so every instance shares it; VardiyaHKod overwrites it with the code of an open
        /// movement.
        /// </summary>
        public static string vHKod = "";
        public Guid VardiyaSorumlusu { get; set; }
        public string SorumluAdi { get; set; }
        public Guid VardiyaHID { get; set; }
        public byte OnayDurumu { get; set; }
        public decimal VardiyaAcigi { get; set; }
        public decimal VardiyaFazlasi { get; set; }
        public Guid VCariID { get; set; }
        public string VardiyaDurum { get; set; }
        /// <summary>
        /// 1 means open and 0 means closed; VardiyaDurum holds the matching display text that
        /// VardiyaHList fills in.
        /// </summary>
        public byte VardiyaDurumu { get; set; }

        public string VardiyaHKodu { get; set; }


        //VardiyaHListe olusturma

        public List<Vardiya> VardiyaHList()
        {

            List<Vardiya> vardiyaH = new List<Vardiya>();
            // Takes the 20 newest movements, open before closed on the same date. The loop reads
            // columns by position, so indexes 0 to 7 follow VardiyaHareketi's column order, and
            // index 12 is expected to land on a VardiyaAdi column from the joined Vardiya row.
            DataTable dt = DBLocal.GetDataTable("Select top 20  *,Vardiya.VardiyaAdi from VardiyaHareketi inner join Vardiya on Vardiya.VardiyaID=VardiyaHareketi.VardiyaID order by VardiyaHTarih desc,VardiyaDurumu desc");
            foreach (DataRow dr in dt.Rows)
            {
                // A new instance per row, each of which also runs the constructor's list loads.
                Vardiya v = new Vardiya();
                v.VardiyaHID = (Guid)dr.ItemArray[0];
                v.VardiyaID = (Guid)dr.ItemArray[1];
                v.VardiyaHKodu = dr.ItemArray[2].ToString();
                v.VardiyaHTarih = Convert.ToDateTime(dr.ItemArray[3].ToString());
                // The direct byte cast requires a tinyint column; 0 gives the text "Kapalı" and
                // any other value gives "Açık".
                v.VardiyaDurumu = (byte)dr.ItemArray[4];
                if ((byte)dr.ItemArray[4] == 0)
                {
                    v.VardiyaDurum = "Kapalı";
                }
                else
                {
                    v.VardiyaDurum = "Açık";
                }
                // A NULL responsible person comes back as DBNull, whose ToString() is empty, so
                // VardiyaSorumlusu stays Guid.Empty and SorumluAdi stays null.
                if (dr.ItemArray[5].ToString() != "")
                {
                    v.VardiyaSorumlusu = (Guid)dr.ItemArray[5];
                    // Fetches the personnel list again for every row instead of using the cached
                    // personelListesi; the loop does not stop at a match, so the last matching
                    // name wins.
                    foreach (var item in c.PersonelListesi())
                    {
                        if (item.CariID == v.VardiyaSorumlusu)
                        {
                            v.SorumluAdi = item.CariAdi;
                        }
                    }
                }

                // Converts through ToString, so the text of the stored decimal is parsed back with
                // the current culture.
                v.VardiyaAcigi = Convert.ToDecimal(dr.ItemArray[6].ToString());
                v.VardiyaFazlasi = Convert.ToDecimal(dr.ItemArray[7].ToString());
                v.VardiyaAdi = dr.ItemArray[12].ToString();

                vardiyaH.Add(v);

            }
            return vardiyaH;

        }

        // Vardiya atını yapar

        public bool VardiyaInsertUpdate(Vardiya v)
        {
            SqlParameter[] paramaters = 
            {         
                DBLocal.CreateParameter("@VardiyaHID",SqlDbType.UniqueIdentifier,v.VardiyaHID),
                DBLocal.CreateParameter("@VardiyaID",SqlDbType.UniqueIdentifier,v.VardiyaID),
                DBLocal.CreateParameter("@VardiyaHKodu",SqlDbType.NVarChar,v.VardiyaHKodu),
                DBLocal.CreateParameter("@VardiyaHTarih",SqlDbType.Date,v.VardiyaHTarih),
                DBLocal.CreateParameter("@VardiyaDurumu",SqlDbType.TinyInt,v.VardiyaDurumu),
                DBLocal.CreateParameter("@VardiyaSorumlusu",SqlDbType.UniqueIdentifier,v.VardiyaSorumlusu),
                DBLocal.CreateParameter("@VardiyaAcigi",SqlDbType.Decimal,v.VardiyaAcigi),  
                DBLocal.CreateParameter("@VardiyaFazlasi",SqlDbType.Decimal,v.VardiyaFazlasi),
                DBLocal.CreateParameter("@OnayDurumu",SqlDbType.TinyInt,v.OnayDurumu),
            };
            // The movement ID is sent as given; VardiyaOlustur passes Guid.Empty for a new
            // movement, and the procedure decides what to do with it.
            int result = DBLocal.ExecuteStoredPrecodure("Insert-UpdateVardiyaH", paramaters);
            // Same rule as VardiyaTanimla: true only when more than zero rows are affected.
            if (result > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        //Vardiya Oluştur
        public void VardiyaOlustur()
        {
            // Opens a new movement for the definition whose code is "99"; if no definition has
            // that code, nothing is written.
            DataTable dt = VardiyaListesi();
            // One instance is reused for every matching row, and each pass overwrites all of its
            // fields before saving.
            Vardiya vardiya = new Vardiya();
            foreach (DataRow dr in dt.Rows)
            {
                if (dr.ItemArray[1].ToString() == "99")
                {
                    vardiya.VardiyaHID = Guid.Empty;
                    vardiya.VardiyaID = new Guid(dr.ItemArray[0].ToString());
                    // With code "99" the result is the six ddMMyy digits followed by "99", an
                    // eight-character code.
                    vardiya.VardiyaHKodu = DateTime.Now.ToString(format) + dr.ItemArray[1].ToString();
                    // Formatting to a short date string and parsing it back removes the time part,
                    // leaving today at midnight; both steps use the current culture.
                    vardiya.VardiyaHTarih = Convert.ToDateTime(DateTime.Now.ToShortDateString());
                    vardiya.VardiyaSorumlusu = Guid.Empty;
                    vardiya.VardiyaAcigi = 0;
                    vardiya.VardiyaFazlasi = 0;
                    // Marks the new movement as open. This method does not close any earlier open
                    // row; VardiyaKapatAc does that before calling SiradakiVardiyaOlustur.
                    vardiya.VardiyaDurumu = 1;
                    vardiya.OnayDurumu = 0;
                    vardiya.VardiyaInsertUpdate(vardiya);

                }

            }
        }
        /// <summary>
        /// Same as the parameterless overload, but for the definition whose code equals VKodu; an
        /// unknown code writes nothing.
        /// </summary>
        public void VardiyaOlustur(string VKodu)
        {
            DataTable dt = VardiyaListesi();
            Vardiya vardiya = new Vardiya();
            foreach (DataRow dr in dt.Rows)
            {
                if (dr.ItemArray[1].ToString() == VKodu)
                {
                    vardiya.VardiyaHID = Guid.Empty;
                    vardiya.VardiyaID = new Guid(dr.ItemArray[0].ToString());
                    vardiya.VardiyaHKodu = DateTime.Now.ToString(format) + dr.ItemArray[1].ToString();
                    vardiya.VardiyaHTarih = Convert.ToDateTime(DateTime.Now.ToShortDateString());
                    vardiya.VardiyaSorumlusu = Guid.Empty;
                    vardiya.VardiyaAcigi = 0;
                    vardiya.VardiyaFazlasi = 0;
                    vardiya.VardiyaDurumu = 1;
                    vardiya.OnayDurumu = 0;
                    vardiya.VardiyaInsertUpdate(vardiya);

                }

            }
        }

        // Vardiya filtrele
        public static List<Vardiya> VardiyaFiltrele(string keyword)
        {

            // Static, so it builds a temporary instance only to reach VardiyaHList.
            Vardiya v = new Vardiya();
            List<Vardiya> vardiyalar = v.VardiyaHList();
            List<Vardiya> bulunanlar = new List<Vardiya>();
            foreach (var vardiya in vardiyalar)
            {
                // string.Contains is ordinal and case-sensitive, and it searches only the 20 rows
                // VardiyaHList returns; an empty keyword keeps every row.
                if (vardiya.VardiyaHKodu.Contains(keyword))
                {
                    bulunanlar.Add(vardiya);
                }

            }

            return bulunanlar;

        }

        //// VARDİYAYA ATANAN PERSONELLERİ LİSTELER
        public DataTable VPersonelListesi(Guid vHID)
        {

            // Groups per card holder the fuel amounts of pump attendant cards (card serial matched
            // to PompaciKartNo) for movement types 1 and 14 recorded under this shift movement.
            return DBLocal.MyReader("Select Distinct(Kartlar.CariID),Cariler.CariAdi,sum(YakitHareketleri.YakitTutar) as 'ToplamPompaSatislari' from Kartlar left outer join " +
                                    " YakitHareketleri on YakitHareketleri.PompaciKartNo=Kartlar.KartSeriNo and (YakitHareketleri.HareketTipi=1 or YakitHareketleri.HareketTipi=14) left outer " +
                                    " join Cariler on Cariler.CariID=Kartlar.CariID where YakitHareketleri.VardiyaHID='" + vHID + "'" +
                                    "  group by kartlar.CariID,cariler.CariAdi");
        }


        //Vardiyanın Nakit Teslim raporu
        public DataTable NakitTeslimatListesi(Guid vHID)
        {

            // Resolves the cash collection movement type by its names on each call.
            int hareketTipID = servisler.HareketTipIDFromHareket("Tahsilat", "Nakit");
            // The inner joins keep only rows whose counter account is a cash box and whose BelgeID
            // is this shift movement's ID; person and user names come from outer joins and may be
            // NULL.
            return DBLocal.MyReader("Select CariHareketID,CariHareketler.CariID,Cariler.CariAdi as Vardiya," +
                                     "CariHareketler.Tarih,Alacak, CariHareketler.Aciklama," +
                                     "Borc,CariHareketler.KullaniciID,Kullanicilar.KullaniciTamAdi,CariHesapID,B.CariAdi as PersonelAdi,KarsiHesapID, Kasalar.KasaAdi,"+
                                     "CariHareketler.BelgeID,VardiyaHareketi.VardiyaHKodu " +
                                    "from CariHareketler left outer join Cariler on Cariler.CariID=CariHareketler.CariID "+
                                    " left outer join Cariler B on  B.CariID=CariHareketler.CariHesapID " +
                                    "inner join Kasalar on Kasalar.KasaID=CariHareketler.KarsiHesapID " +
                                    " inner join VardiyaHareketi  on VardiyaHareketi.VardiyaHID=CariHareketler.BelgeID " +
                                    "left outer join Kullanicilar on Kullanicilar.KullaniciID=CariHareketler.KullaniciID "+
                                    "where BelgeID='" + vHID + "' and HareketTipID=" + hareketTipID + "");


        }
        public Guid VardiyaCariID()
        {
            // Looks the account up by exact name and parses the scalar's text as a Guid.
            return new Guid(DBLocal.MyScalar("Select CariID from Cariler where CariAdi='Pompa Satışları'").ToString());

        }

        // Vardiyanın Kredi Kartı teslimat raporu
        public DataTable KrediKartıTeslimat(Guid vHID)
        {

            // Same shape as the cash report, but the inner join on POS keeps only rows whose
            // counter account is a POS device, filtered by the Visa collection type.
            return DBLocal.MyReader("Select CariHareketID,CariHareketler.CariID,Cariler.CariAdi as Vardiya," +
                                    "CariHareketler.Tarih,Alacak, CariHareketler.Aciklama," +
                                    "Borc,CariHareketler.KullaniciID,Kullanicilar.KullaniciTamAdi,CariHesapID,B.CariAdi as PersonelAdi,KarsiHesapID, POS.PosAdi," +
                                    "CariHareketler.BelgeID,VardiyaHareketi.VardiyaHKodu " +
                                    "from CariHareketler left outer join Cariler on Cariler.CariID=CariHareketler.CariID " +
                                    " left outer join Cariler B on  B.CariID=CariHareketler.CariHesapID " +
                                    "inner join POS on POS.PosID=CariHareketler.KarsiHesapID " +
                                    "inner join VardiyaHareketi  on VardiyaHareketi.VardiyaHID=CariHareketler.BelgeID " +
                                    "left outer join Kullanicilar on Kullanicilar.KullaniciID=CariHareketler.KullaniciID " +
                                    "where BelgeID='" + vHID + "' and HareketTipID=" + servisler.HareketTipIDFromHareket("Tahsilat", "Visa") + "");
        }

        // Vardiyanın veresiye listesi raporu
        public DataTable VeresiyeFisTeslimat(Guid vHID)
        {

            // Credit slips are tied to the shift through VeresiyeFis.VardiyaHID, not through
            // BelgeID directly. BelgeID points at the slip, and alias C gives the name of the
            // counter account.
            return DBLocal.MyReader("Select CariHareketID,CariHareketler.CariID,Cariler.CariAdi as Musteri," +
                                    "CariHareketler.Tarih,Alacak,CariHareketler.Aciklama," +
                                    "Borc,CariHareketler.KullaniciID,Kullanicilar.KullaniciTamAdi,CariHesapID,B.CariAdi as PersonelAdi,KarsiHesapID,C.CariAdi as Vardiya," +
                                    "CariHareketler.BelgeID,VardiyaHareketi.VardiyaHID,VardiyaHareketi.VardiyaHKodu " +
                                    "from CariHareketler left outer join Cariler on Cariler.CariID=CariHareketler.CariID " +
                                    "left outer join Cariler B on  B.CariID=CariHareketler.CariHesapID " +
                                    "Left outer join Cariler C on C.CariID=CariHareketler.KarsiHesapID " +
                                    "inner join VeresiyeFis  on VeresiyeFis.VeresiyeID=CariHareketler.BelgeID " +
                                    "inner join VardiyaHareketi on VardiyaHareketi.VardiyaHID=VeresiyeFis.VardiyaHID " +
                                    "left outer join Kullanicilar on Kullanicilar.KullaniciID=CariHareketler.KullaniciID " +
                                    "where VeresiyeFis.VardiyaHID='" + vHID + "' and HareketTipID=" + servisler.HareketTipIDFromHareket("Veresiye", "Borç") + "");
        }

        /// <summary>
        /// Copies the code of an open movement into both the static vHKod and this instance.
        /// </summary>
        public void VardiyaHKod()
        {
            DataTable dt = DBLocal.MyReader("Select * from VardiyaHareketi where VardiyaDurumu=1");
            foreach (DataRow dr in dt.Rows)
            {

                // If several rows are open, the last one read wins; with no open row both values
                // keep their previous contents.
                vHKod = dr.ItemArray[2].ToString();
                VardiyaHKodu = vHKod;
            }
        }

        // Vardiyada satılan yakıtlardan ortaya çıkan tutarı veren metod

        public decimal ToplamTeslimat(Guid belgeID, byte harekettipid)
        {
            DataTable dt;
            decimal toplamTeslimat = 0;
            // Each branch resolves its own type ID, so one call can make up to three lookups
            // before a match; any other type returns 0.
            if (harekettipid == servisler.HareketTipIDFromHareket("Tahsilat", "Nakit"))
            {
                // Cash and card collections are the Alacak (credit) column of movements whose
                // BelgeID is the shift movement.
                dt = DBLocal.MyReader("select Alacak  from CariHareketler where HareketTipID=" + harekettipid + " and BelgeID='" + belgeID + "'");
                foreach (DataRow dr in dt.Rows)
                {
                    toplamTeslimat += Convert.ToDecimal(dr.ItemArray[0]);

                }
            }
            else if (harekettipid == servisler.HareketTipIDFromHareket("Tahsilat", "Visa"))
            {
                dt = DBLocal.MyReader("select Alacak  from CariHareketler where HareketTipID=" + harekettipid + " and BelgeID='" + belgeID + "'");
                foreach (DataRow dr in dt.Rows)
                {
                    toplamTeslimat += Convert.ToDecimal(dr.ItemArray[0]);

                }
            }
            else if (harekettipid == servisler.HareketTipIDFromHareket("Veresiye", "Borç"))
            {
                // Credit sales use the Borc (debit) column and reach the shift through
                // VeresiyeFis, the same path as VeresiyeFisTeslimat.
                dt = DBLocal.MyReader("select Borc  from CariHareketler " +
                                     "inner join VeresiyeFis On VeresiyeFis.VeresiyeID=CariHareketler.BelgeID " +
                                     "inner join VardiyaHareketi On VardiyaHareketi.VardiyaHID=VeresiyeFis.VardiyaHID" +
                                     " where HareketTipID=" + harekettipid + " and VeresiyeFis.VardiyaHID='" + belgeID + "'");
                foreach (DataRow dr in dt.Rows)
                {
                    toplamTeslimat += Convert.ToDecimal(dr.ItemArray[0]);

                }
            }


            return toplamTeslimat;
        }

        // Vardiyanın endeks bazında toplam litre satış miktarını gösterir
        public decimal ToplamEndeksLitre(Guid vHID)
        {
            decimal toplamLitre = 0;
            // isnull turns an empty set into 0, and an aggregate without GROUP BY always returns
            // one row, so Rows[0] exists.
            DataTable dt = DBLocal.MyReader("Select isnull(Sum(SonEndeks-IlkEndeks),0) as 'Satış Miktarı' from VardiyaTabancaEndeks where VardiyaHID='" + vHID + "'");
            toplamLitre += decimal.Parse(dt.Rows[0][0].ToString());
            return toplamLitre;
        }

        //VardiyaKapatAç yapar
        public void VardiyaKapatAc()
        {
            // The code must be read before the update below, because afterwards no row has
            // VardiyaDurumu=1. Substring(6, 2) skips the six date digits, so code "02" on any day
            // gives "02".
            string aktifVardiyaKodB = DBLocal.MyScalar("Select VardiyaHKodu from VardiyaHareketi where VardiyaDurumu=1").ToString().Substring(6, 2);
            // Closes every open movement, not just the one whose code was read.
            DBLocal.MyScalar("update VardiyaHareketi set VardiyaDurumu=0 where VardiyaDurumu=1");
            // Opens the definition that follows the closed one in VardiyaSiraNo order.
            SiradakiVardiyaOlustur(aktifVardiyaKodB);

        }

        // Vardiya kapatir
        public void VardiyaKapat()
        {
            // Reads the open movement's code and ID into this instance before closing it, so the
            // caller can still use them afterwards.
            VardiyaHKodu = DBLocal.MyScalar("Select VardiyaHKodu from VardiyaHareketi where VardiyaDurumu=1").ToString(); //sonskaptanan vardiyanin kodu
            VardiyaHID = new Guid(DBLocal.MyScalar("Select VardiyaHID from VardiyaHareketi where VardiyaDurumu=1").ToString()); //sonskaptanan vardiyanin vardiyahareketidi
            DBLocal.MyScalar("update VardiyaHareketi set VardiyaDurumu=0 where VardiyaDurumu=1");


        }


        public void SiradakiVardiyaOlustur(string acikkod)
        {
            // Ordered list of the rotating definitions; "99" is excluded and only opened when this
            // list is empty.
            DataTable dt = DBLocal.MyReader("Select VardiyaKodu,VardiyaSiraNo from Vardiya where VardiyaKodu!='99' order by VardiyaSiraNo asc");
            // With no rotating definitions at all, the "99" definition is opened instead.
            if (dt.Rows.Count < 1)
            {
                VardiyaOlustur();
            }
            else
            {
                // Trace with codes 01, 02, 03: acikkod "02" matches at i=1 and opens "03"; "03"
                // matches the last row and wraps to "01"; "99" never matches, so reaching the last
                // row opens "01".
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    if (dt.Rows[i]["VardiyaKodu"].ToString() == acikkod)
                    {
                        if (i + 1 == dt.Rows.Count)
                        {
                            string vardiyaKod = dt.Rows[0]["VardiyaKodu"].ToString(); // siradaki
                            VardiyaOlustur(vardiyaKod);
                        }
                        else
                        {
                            string vardiyaKod = dt.Rows[i + 1]["VardiyaKodu"].ToString(); // siradaki
                            VardiyaOlustur(vardiyaKod);
                            break;
                        }
                    }
                    else if (i + 1 == dt.Rows.Count)
                    {
                        // Reached only when the last row did not match either, meaning acikkod is
                        // not in the list, such as "99", so rotation starts again from the first
                        // definition.
                        VardiyaOlustur(dt.Rows[0]["VardiyaKodu"].ToString()); // o an 99 açık olarak kalmıs

                        break;
                    }
                }


            }

        }


        /// <summary>
        /// Same walk as SiradakiVardiyaOlustur, but it returns the next code without opening
        /// anything; "99" when no rotating definition exists.
        /// </summary>
        public string SiradakiVKod(string acikkod)
        {
            DataTable dt = DBLocal.MyReader("Select VardiyaKodu,VardiyaSiraNo from Vardiya where VardiyaKodu!='99' order by VardiyaSiraNo asc");
            string vardiyaKod = ""; // siradaki
            if (dt.Rows.Count < 1)
            {
                vardiyaKod = "99";
            }
            else
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    if (dt.Rows[i]["VardiyaKodu"].ToString() == acikkod)
                    {
                        if (i + 1 == dt.Rows.Count)
                        {
                            vardiyaKod = dt.Rows[0]["VardiyaKodu"].ToString(); // siradaki

                        }
                        else
                        {
                            vardiyaKod = dt.Rows[i + 1]["VardiyaKodu"].ToString(); // siradaki
                            break;
                        }
                    }
                    else if (i + 1 == dt.Rows.Count)
                        return dt.Rows[0]["VardiyaKodu"].ToString(); // o an 99 açık olarak kalmıs
                }


            }

            return vardiyaKod;
        }


        //Vardiya kapanış tarihini verir
        public string VardiyaKapanisSaati(string vHID)
        {
            // Newest row first; with no matching row Rows[0] throws IndexOutOfRangeException. The
            // date is returned as text in the current culture.
            return DBLocal.GetDataTable("Select * from VardiyaHareketi where VardiyaHID='" + SqlMetni(vHID) + "' order by VardiyaHTarih desc").Rows[0]["VardiyaHTarih"].ToString();
        }

        //Vardiya İndirimli satışlar raporu
        public DataTable IndirimliSatislar(string vHID)
        {
            // Totals litres per card type and fuel for one movement; the inner joins keep only
            // sales whose customer card maps to a card type.
            return DBLocal.GetDataTable("Select KartTurleri.KartAdi,YakitHareketleri.YakitKodu,Yakit.YakitAdi,SUM(YakitMiktari) as 'ToplamSatış' from YakitHareketleri " +
                                        "inner join Kartlar on Kartlar.KartSeriNo=YakitHareketleri.MusteriKartNo " +
                                        "inner join KartTurleri on KartTurleri.KartTurID=Kartlar.KartTurID " +
                                        "inner join Yakit on Yakit.YakitKodu=YakitHareketleri.YakitKodu " +
                                        "where  YakitHareketleri.VardiyaHID='" + SqlMetni(vHID) + "' group by KartTurleri.KartAdi,YakitHareketleri.YakitKodu,Yakit.YakitAdi");

        }

        public DataTable PompaEndeksler(string vHID, bool over)
        {
            // Per nozzle: opening and closing readings, the litres between them, and litres times
            // the price currently stored in Yakit, each rounded to decimal(10,2).
            return DBLocal.MyReader("Select Tabanca.TabancaNo,Tabanca.TabancaYakitKodu,Beyin.PompaNo,Yakit.YakitAdi, Yakit.YakitBirimFiyati, CAST(VardiyaTabancaEndeks.IlkEndeks as decimal(10,2)) as 'AcilisEndeksi',CAST(VardiyaTabancaEndeks.SonEndeks as decimal(10,2)) as 'KapanisEndeksi',  " +
                               " CAST((VardiyaTabancaEndeks.SonEndeks-VardiyaTabancaEndeks.IlkEndeks)as decimal(10,2)) as 'ToplamSatisMiktari', " +
                               " CAST(((VardiyaTabancaEndeks.SonEndeks-VardiyaTabancaEndeks.IlkEndeks)*Yakit.YakitBirimFiyati) as decimal(10,2)) as 'ToplamSatisTutari' from VardiyaTabancaEndeks  " +
                               " inner join Tabanca  on Tabanca.TabancaID=VardiyaTabancaEndeks.TabancaID " +
                               "inner join Beyin  on Beyin.BeyinID=Tabanca.BeyinID " +
                               "inner join Yakit  on Yakit.YakitKodu=Tabanca.TabancaYakitKodu " +
                               "where  VardiyaTabancaEndeks.VardiyaHID='" + SqlMetni(vHID) + "' order by Yakit.YakitAdi,Beyin.PompaNo");
        }

        public DataTable PompaEndeksler(string Vkod)
        {
            // The argument is matched against VardiyaHID. Subqueries sum litres and amount per
            // nozzle for that movement; joining on fuel code repeats nozzles, and the GROUP BY
            // collapses those repeats to one row per nozzle.
            return DBLocal.MyReader("select PompaTanim.PompaKodu,Beyin.PompaNo,Tabanca.TabancaNo,Yakit.YakitAdi,(select SUM(yhar.YakitMiktari) From YakitHareketleri as yhar where yhar.VardiyaHID=x.VardiyaHID and yhar.TabancaID=Tabanca.TabancaID) as Litre,(select SUM(yhar.YakitTutar) from YakitHareketleri as yhar where yhar.VardiyaHID=x.VardiyaHID and yhar.TabancaID=Tabanca.TabancaID)  as Tutar" +
                                   " From Tabanca inner join YakitHareketleri as x on Tabanca.TabancaYakitKodu=x.YakitKodu inner join Beyin " +
                                   "on Beyin.BeyinID=Tabanca.BeyinID inner Join Yakit on Yakit.YakitKodu=Tabanca.TabancaYakitKodu inner join Arabirim on Beyin.BeyinArabirimID = Arabirim.ArabirimID " +
                                   "inner join PompaTanim On Arabirim.PompaID = PompaTanim.PompaID " +
                                   "where x.VardiyaHID ='" + SqlMetni(Vkod) + "' and (x.HareketTipi=1 or x.HareketTipi=14) group by PompaTanim.PompaKodu, x.VardiyaHID,Beyin.PompaNo,Tabanca.TabancaNo,Yakit.YakitAdi,Tabanca.TabancaID order by PompaNo");

        }

        public string ReturnAcikVardiyaKod()
        {
            var scalar = DBLocal.MyScalar(" Select VardiyaHKodu from VardiyaHareketi where VardiyaDurumu=1");
            // Returns the two characters after the ddMMyy prefix of the open movement's code, the
            // same extraction as VardiyaKapatAc.
            string strScalar = scalar.ToString().Substring(6, 2);

            return strScalar;
        }



        public DataTable VardiyaStokDurum(Guid vHID1, Guid vHID2)
        {
            SqlParameter[] paramaters;
            DataTable dataTable;
            DataTable bulk = new DataTable();
            List<DataRow> listTempRows = new List<DataRow>();

            foreach (DataRow dr in ptank.TankListesi().Rows)
            {
                paramaters = new SqlParameter[]
                    {
                        DBLocal.CreateParameter("@VardiyaHID1",SqlDbType.UniqueIdentifier,vHID1),
                        DBLocal.CreateParameter("@TankID",SqlDbType.UniqueIdentifier,new Guid(dr["TankID"].ToString())), 
                        DBLocal.CreateParameter("@VardiyaHID2",SqlDbType.UniqueIdentifier,vHID2),    

                    };
                // One procedure call per tank, keeping only the first row of each result; tanks
                // whose call returns no rows are left out.
                dataTable = DBLocal.GetDataTableByStoredProcedure("VardiyaStokDurumu", paramaters);
                if (dataTable.Rows.Count > 0)
                {
                    listTempRows.Add(dataTable.Rows[0]);
                }
            }
            // The columns have no explicit type, so they are strings. Rows.Add fills them by
            // position from each ItemArray, so the procedure's column order must match, and more
            // than seven values makes Rows.Add throw.
            bulk.Columns.Add("TankAdı");
            bulk.Columns.Add("YakıtAdı");
            bulk.Columns.Add("TankAçılış");
            bulk.Columns.Add("PompaSatış");
            bulk.Columns.Add("TankDolum");
            bulk.Columns.Add("TankKapanış");
            bulk.Columns.Add("KöyPompaDolum");
            for (int i = 0; i < listTempRows.Count; i++)
            {
                bulk.Rows.Add(listTempRows[i].ItemArray);
            }
            return bulk;

        }
        public DataTable VardiyaMevcutStokDurum(Guid vHID1, Guid vHID2)
        {
            SqlParameter[] paramaters;
            DataTable dataTable;
            DataTable bulk = new DataTable();
            List<DataRow> listTempRows = new List<DataRow>();

            foreach (DataRow dr in ptank.YakitKoduListe().Rows)
            {
                paramaters = new SqlParameter[]
                    {
                        DBLocal.CreateParameter("@VardiyaHID1",SqlDbType.UniqueIdentifier,vHID1),
                        DBLocal.CreateParameter("@YakitKodu",SqlDbType.TinyInt,Convert.ToByte(dr["YakitKodu"].ToString())), 
                        DBLocal.CreateParameter("@VardiyaHID2",SqlDbType.UniqueIdentifier,vHID2),    

                    };
                // Same pattern per fuel code, with the code sent as a tinyint; the result has six
                // positional columns.
                dataTable = DBLocal.GetDataTableByStoredProcedure("MevcutStokDurumuRapor", paramaters);
                if (dataTable.Rows.Count > 0)
                {
                    listTempRows.Add(dataTable.Rows[0]);
                }
            }
            bulk.Columns.Add("StokAdı");
            bulk.Columns.Add("TankAçılış");
            bulk.Columns.Add("PompaSatış");
            bulk.Columns.Add("TankDolum");
            bulk.Columns.Add("TankKapanış");
            bulk.Columns.Add("KöyPompaDolum");
            for (int i = 0; i < listTempRows.Count; i++)
            {
                bulk.Rows.Add(listTempRows[i].ItemArray);
            }
            return bulk;

        }
       
        #endregion

       
        #region Vardiya Hesaplama

        ////   VARDİYA CİHAZLAR DE KULLANMAK ÜZERE KULLANILAN METODLAR VE PROPERJİLER:
        public DataTable VardiyaSira()
        {
            // Every shift movement, newest date first.
            return DBLocal.MyReader("select VardiyaHTarih,VardiyaHID from VardiyaHareketi order by VardiyaHTarih desc ");
        }
        public void KapananVardiyaTotal()
        {
            // Throws IndexOutOfRangeException when no movement is open, because Rows[0] is read
            // unconditionally.
            string vardiyaHID = DBLocal.GetDataTable("Select VardiyaHID from VardiyaHareketi where VardiyaDurumu=1").Rows[0][0].ToString();//vardiyaDurumu aktif olan vardiyaid
            // Reloads the nozzles so SonEndeks holds the latest readings before they are written.
            TabancaListesi.Clear();//TABANCA LİSTESİ Temizliyoruz
            tabancaListesi = pt.TabancaList(Guid.Empty);//TABanca Listesini getiriyoruz
            // If the open movement already has index rows, only the closing readings are updated;
            // otherwise a row per nozzle is inserted.
            DataTable dt = DBLocal.GetDataTable("Select VardiyaHID from VardiyaTabancaEndeks where VardiyaHID='" + vardiyaHID + "'");
            if (dt.Rows.Count > 0)
            {
                foreach (var tabanca in TabancaListesi)
                {
                    // Replace turns a comma decimal separator into the dot SQL expects, so
                    // 12345,67 is written as 12345.67.
                    DBLocal.MyScalar("Update VardiyaTabancaEndeks set SonEndeks=" + tabanca.SonEndeks.ToString().Replace(',', '.') + " where VardiyaHID='" + vardiyaHID + "' and TabancaID='" + tabanca.TabancaID + "'");
                }
            }
            else
            {
                foreach (var tabanca in TabancaListesi)
                {

                    // With no earlier rows the current reading is stored as both opening and
                    // closing value, so this shift shows zero litres for every nozzle.
                    DBLocal.MyScalar("Insert into VardiyaTabancaEndeks (VardiyaHID,TabancaID,IlkEndeks,SonEndeks) values ('" + vardiyaHID + "','" + tabanca.TabancaID + "'," + tabanca.SonEndeks.ToString().Replace(',', '.') + "," + tabanca.SonEndeks.ToString().Replace(',', '.') + ")");

                }
            }

        }

        //BAŞLATMA
        public void AcilanVardiyaTotal(string kapanid)
        {
            // Same open-movement lookup as KapananVardiyaTotal, with the same exception when none
            // is open.
            string vardiyaHID = DBLocal.GetDataTable("Select VardiyaHID from VardiyaHareketi where VardiyaDurumu=1").Rows[0][0].ToString();//vardiyaDurumu aktif olan vardiyaid
            TabancaListesi.Clear();//TABANCA LİSTESİ Temizliyoruz
            tabancaListesi = pt.TabancaList(Guid.Empty);//TABanca Listesini getiriyoruz
            // Acts only when the open movement differs from kapanid. Called with the previous
            // movement's ID after VardiyaKapatAc, it seeds the new movement; called with the same
            // ID, it writes nothing.
            if (vardiyaHID != kapanid)
            {
                    foreach (var tabanca in TabancaListesi)
                    {
                        // Opening reading is the nozzle's current reading and the closing reading
                        // starts at 0 until KapananVardiyaTotal updates it.
                        DBLocal.MyScalar("Insert into VardiyaTabancaEndeks (VardiyaHID,TabancaID,IlkEndeks,SonEndeks) values ('" + vardiyaHID + "','" + tabanca.TabancaID + "'," + tabanca.SonEndeks.ToString().Replace(',', '.') + "," + 0 + ")");
                    }
            }     
        }

        // VardiyaHareketlerinden tabanca endeks metodunu çağırmak için

        public int TotalSayısı()
        {
            // Counts the devices to read: with a single interface type, 1 counts Beyin rows, 2
            // counts Tabanca rows and any other type gives 0; no interfaces gives 0.
            int result = 0;
            DataTable dt2 = DBLocal.GetDataTable("Select Distinct(ArabirimTipi) from Arabirim");
            if (dt2.Rows.Count > 0)
            {
                if (dt2.Rows.Count == 1)
                {
                    // Runs the DISTINCT query again as a scalar; with exactly one row this is the
                    // same single type.
                    int arabirimTipi = Convert.ToInt32(DBLocal.MyScalar("Select Distinct(ArabirimTipi) from Arabirim"));
                    if (arabirimTipi == 1)
                    {

                        result = DBLocal.GetDataTable("Select * from Beyin").Rows.Count;
                    }

                    else if (arabirimTipi == 2)
                    {
                        result = DBLocal.GetDataTable("Select * from Tabanca").Rows.Count;
                    }
                }
                else
                {
                    // With mixed types the counts are added: for example 4 nozzles under type-2
                    // interfaces and 3 Beyin rows under type-1 interfaces give 7.
                    result += DBLocal.GetDataTable(" Select TabancaID from Tabanca inner join Beyin on Beyin.BeyinID=Tabanca.BeyinID inner Join Arabirim on Arabirim.ArabirimID=Beyin.BeyinArabirimID where Arabirim.ArabirimTipi=2").Rows.Count;
                    result += DBLocal.GetDataTable(" Select BeyinID from Beyin  inner Join Arabirim on Arabirim.ArabirimID=Beyin.BeyinArabirimID where Arabirim.ArabirimTipi=1 ").Rows.Count;
                }
            }
            return result;
        }

        public int TotalTabancaSayısı()
        {
            // Counts every nozzle regardless of interface type.
            return DBLocal.GetDataTable("Select * from Tabanca").Rows.Count;
        }
       
        // Vardiya endeks raporlarını gösteren metodlar

        public DataTable TabancaEndeksRaporu(string vHID)
        {
            // Per nozzle: opening and closing readings, litres and amount at the current Yakit
            // price, ordered by fuel, pump and nozzle.
            return DBLocal.MyReader("Select Tabanca.TabancaNo,Beyin.PompaNo,Yakit.YakitAdi, Yakit.YakitBirimFiyati, VardiyaTabancaEndeks.IlkEndeks as 'AcılışEndeksi',VardiyaTabancaEndeks.SonEndeks as 'KapanışEndeksi',  " +
                                     "(VardiyaTabancaEndeks.SonEndeks-VardiyaTabancaEndeks.IlkEndeks) as 'ToplamSatış(lt)', " +
                                     "((VardiyaTabancaEndeks.SonEndeks-VardiyaTabancaEndeks.IlkEndeks)*Yakit.YakitBirimFiyati) as 'ToplamSatıs(tl)' from VardiyaTabancaEndeks  " +
                                     "inner join Tabanca  on Tabanca.TabancaID=VardiyaTabancaEndeks.TabancaID " +
                                     "inner join Beyin  on Beyin.BeyinID=Tabanca.BeyinID " +
                                     "inner join Yakit  on Yakit.YakitKodu=Tabanca.TabancaYakitKodu " +
                                     "where  VardiyaTabancaEndeks.VardiyaHID='" + SqlMetni(vHID) + "' order by Yakit.YakitAdi,Beyin.PompaNo,Tabanca.TabancaNo");

        }

        public DataTable TabancaEndeksRaporuKumule(string vHID)
        {
            // Sums litres per fuel over all nozzles of the movement; the amount is that sum times
            // the current unit price.
            return DBLocal.MyReader("Select Y.YakitKodu,Y.YakitAdi,Y.YakitBirimFiyati,Sum(V.SonEndeks-V.IlkEndeks) as 'ToplamSatis(lt)', " +
                                    "(Sum(V.SonEndeks-V.IlkEndeks)*Y.YakitBirimFiyati) as 'ToplamSatis(tl)' from VardiyaTabancaEndeks V " +
                                     "inner join Tabanca T  on T.TabancaID=V.TabancaID " +
                                     "inner join Beyin B on B.BeyinID=T.BeyinID " +
                                     "inner join Yakit Y on Y.YakitKodu=T.TabancaYakitKodu " +
                                     "where  V.VardiyaHID='" + SqlMetni(vHID) + "' group by Y.YakitKodu,Y.YakitAdi,Y.YakitBirimFiyati");

        }



        // Anlık endeksleri çekmek için - Cihaz ve stok için  
        public DataTable AnlikTabancaEndeksleri()
        {
            // Live readings straight from Tabanca.SonEndeks, including TabancaID, ordered by pump
            // and nozzle.
            return DBLocal.GetDataTable(" Select Beyin.PompaNo,TabancaID,Tabanca.TabancaNo,Yakit.YakitAdi,Tabanca.SonEndeks as 'Okunan Endeks' from Tabanca " +
                                        "inner join Beyin on Beyin.BeyinID=Tabanca.BeyinID inner join Yakit on Yakit.YakitKodu=Tabanca.TabancaYakitKodu " +
                                        "order by Beyin.PompaNo,Tabanca.TabancaNo");
        }

        public DataTable AnlikTabancaEndeksleri(bool deger)
        {
            // true orders by fuel code and false by pump and nozzle; unlike the parameterless
            // overload, neither result includes TabancaID.
            if (deger)
                return DBLocal.GetDataTable(" Select Beyin.PompaNo,Tabanca.TabancaNo,Yakit.YakitAdi,Tabanca.SonEndeks as 'Okunan Endeks' from Tabanca " +
                                            "inner join Beyin on Beyin.BeyinID=Tabanca.BeyinID inner join Yakit on Yakit.YakitKodu=Tabanca.TabancaYakitKodu " +
                                            "order by Yakit.YakitKodu");
            else
                return DBLocal.GetDataTable(" Select Beyin.PompaNo,Tabanca.TabancaNo,Yakit.YakitAdi,Tabanca.SonEndeks as 'Okunan Endeks' from Tabanca " +
                                            "inner join Beyin on Beyin.BeyinID=Tabanca.BeyinID inner join Yakit on Yakit.YakitKodu=Tabanca.TabancaYakitKodu " +
                                            "order by Beyin.PompaNo,Tabanca.TabancaNo");

        }

        // Vardiya Kapat İptal, program kapatıldığı için okunan endeks 0 kalıyor, bu endeksleri eski haline getiriyor
        public void VardiyaKapatIptal()
        {
            // Works on the open movement and throws when none exists, because Rows[0] is read
            // without a check.
            string vHID = DBLocal.GetDataTable("Select VardiyaHID from VardiyaHareketi where VardiyaDurumu=1").Rows[0]["VardiyaHID"].ToString();
            // Deleting rows whose closing reading is still 0 must come first; resetting first
            // would set every row to 0 and the delete would then remove them all.
            DBLocal.SelectSQLCalistir("Delete from VardiyaTabancaEndeks where VardiyaHID='" + vHID + "' and SonEndeks=0");
            // The remaining rows get their closing reading reset to 0, leaving the opening
            // readings as they were.
            DBLocal.SelectSQLCalistir("Update VardiyaTabancaEndeks set SonEndeks=0 where VardiyaHID='" + vHID + "'");
        }
        #endregion
    }
}
