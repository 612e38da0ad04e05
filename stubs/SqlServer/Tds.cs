// Part of the SQL Server stand-in (see Program.cs): the TDS 7.4 side, one session a connection.
using System.Net.Sockets;
using System.Numerics;
using System.Text;

namespace SqlServerStandIn;

public class TdsOturum
{
    const int PaketBoyu = 4096;
    static readonly byte[] Harmanlama = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
    readonly TcpClient istemci;
    readonly NetworkStream akis;
    readonly Motor motor;

    public TdsOturum(TcpClient istemci, Motor motor)
    {
        this.istemci = istemci;
        this.motor = motor;
        akis = istemci.GetStream();
    }

    public void Calis()
    {
        try
        {
            while (true)
            {
                var (tip, veri) = MesajOku();
                if (veri == null) break;
                var y = new Yazici();
                switch (tip)
                {
                    case 0x12: OnGiris(y); break;
                    case 0x10: Giris(y); break;
                    case 0x01: Batch(veri, y); break;
                    case 0x03: Rpc(veri, y); break;
                    case 0x06: y.Done(0xFD, 0x20, 0, 0); break;
                    default: y.Done(0xFD, 0, 0, 0); break;
                }
                Gonder(y.Bitir());
            }
        }
        catch (IOException) { }
        catch (SocketException) { }
        catch (ObjectDisposedException) { }
        finally
        {
            istemci.Close();
        }
    }

    (byte, byte[]) MesajOku()
    {
        var govde = new MemoryStream();
        byte tip = 0;
        while (true)
        {
            byte[] baslik = Oku(8);
            if (baslik == null) return (0, null);
            tip = baslik[0];
            int uzunluk = (baslik[2] << 8) | baslik[3];
            byte[] parca = Oku(uzunluk - 8);
            if (parca == null) return (0, null);
            govde.Write(parca);
            if ((baslik[1] & 0x01) != 0) break;
        }
        return (tip, govde.ToArray());
    }

    byte[] Oku(int n)
    {
        var b = new byte[n];
        int okunan = 0;
        while (okunan < n)
        {
            int r = akis.Read(b, okunan, n - okunan);
            if (r <= 0) return null;
            okunan += r;
        }
        return b;
    }

    void Gonder(byte[] veri)
    {
        int yer = 0;
        byte no = 1;
        do
        {
            int boy = Math.Min(PaketBoyu - 8, veri.Length - yer);
            bool son = yer + boy >= veri.Length;
            var paket = new byte[boy + 8];
            paket[0] = 0x04;
            paket[1] = (byte)(son ? 0x01 : 0x00);
            paket[2] = (byte)((boy + 8) >> 8);
            paket[3] = (byte)(boy + 8);
            // Bytes 4 and 5, the session ID in the header, stay zero here; SQL Server fills in the
            // SPID of the connection.
            paket[6] = no++;
            Array.Copy(veri, yer, paket, 8, boy);
            akis.Write(paket);
            yer += boy;
        } while (yer < veri.Length);
    }

    static void OnGiris(Yazici y)
    {
        // VERSION, ENCRYPTION (not supported), INSTOPT, THREADID, MARS
        byte[][] degerler = { new byte[] { 15, 0, 0x07, 0xD0, 0, 0 }, new byte[] { 0x02 }, new byte[] { 0 }, new byte[0], new byte[] { 0 } };
        int yer = degerler.Length * 5 + 1;
        for (int i = 0; i < degerler.Length; i++)
        {
            y.Byte((byte)i);
            y.UShortBE((ushort)yer);
            y.UShortBE((ushort)degerler[i].Length);
            yer += degerler[i].Length;
        }
        y.Byte(0xFF);
        foreach (byte[] d in degerler) y.Bytes(d);
    }

    /// <summary>
    /// Login is answered without reading the LOGIN7 body, so any user name and password are
    /// accepted. The reply always names database PumpOtomasyon, one fixed collation and a 4096-byte
    /// packet size, where SQL Server checks the credentials, opens the database the client asked
    /// for and takes the packet size from the login request.
    /// </summary>
    static void Giris(Yazici y)
    {
        y.EnvChange(1, "PumpOtomasyon", "master");
        y.Byte(0xE3); y.UShort(8); y.Byte(7); y.Byte(5); y.Bytes(Harmanlama); y.Byte(0);
        y.EnvChange(4, PaketBoyu.ToString(), PaketBoyu.ToString());
        var ack = new Yazici();
        ack.Byte(1);
        ack.Bytes(new byte[] { 0x74, 0x00, 0x00, 0x04 });
        ack.BVarChar("Microsoft SQL Server");
        ack.Bytes(new byte[] { 15, 0, 0x07, 0xD0 });
        byte[] a = ack.Bitir();
        y.Byte(0xAD); y.UShort((ushort)a.Length); y.Bytes(a);
        y.Done(0xFD, 0, 0, 0);
    }

    static int BasliklariAtla(byte[] veri)
    {
        // ALL_HEADERS: a total length that counts itself
        return veri.Length >= 4 ? BitConverter.ToInt32(veri, 0) : 0;
    }

    void Batch(byte[] veri, Yazici y)
    {
        int bas = BasliklariAtla(veri);
        string sql = Encoding.Unicode.GetString(veri, bas, veri.Length - bas);
        var sonuc = new Sonuclar();
        SqlHata hata = null;
        try { motor.Calistir(sql, null, sonuc, false); }
        catch (SqlHata e) { hata = e; }
        catch (Exception e) { hata = new SqlHata(e.Message); }
        Yaz(y, sonuc, hata, false);
    }

    void Rpc(byte[] veri, Yazici y)
    {
        var o = new Okuyucu(veri, BasliklariAtla(veri));
        ushort adUzunluk = o.UShort();
        string ad;
        if (adUzunluk == 0xFFFF)
        {
            ushort no = o.UShort();
            // Only procedure ID 10 is mapped, to sp_executesql. For any other ID, where SQL Server
            // runs the matching built-in procedure, the name just becomes sp_ plus the number.
            ad = no == 10 ? "sp_executesql" : "sp_" + no;
        }
        else ad = o.Unicode(adUzunluk);
        o.UShort(); // option flags
        var prm = new List<(string Ad, object Deger)>();
        while (!o.Bitti && o.Bak() != 0x80 && o.Bak() != 0xFF)
        {
            string pad = o.Unicode(o.Byte());
            o.Byte(); // status flags
            prm.Add((pad, o.Deger()));
        }
        var sonuc = new Sonuclar();
        SqlHata hata = null;
        try
        {
            if (ad.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase))
            {
                var degerler = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                // Parameter 0 is the statement and parameter 1 the declaration list, which is
                // skipped: values keep the types they arrived in, where SQL Server would convert
                // each to its declared type.
                foreach (var (pad, deger) in prm.Skip(2)) degerler[pad.StartsWith('@') ? pad : "@" + pad] = deger;
                motor.Calistir((string)prm[0].Deger, degerler, sonuc, true);
            }
            else
            {
                var degerler = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                foreach (var (pad, deger) in prm) degerler[pad] = deger;
                motor.ProsedurCalistir(ad, degerler, sonuc);
            }
        }
        catch (SqlHata e) { hata = e; }
        catch (Exception e) { hata = new SqlHata(e.Message); }
        Yaz(y, sonuc, hata, true);
    }

    static void Yaz(Yazici y, Sonuclar sonuc, SqlHata hata, bool proc)
    {
        byte doneTip = proc ? (byte)0xFF : (byte)0xFD;
        for (int i = 0; i < sonuc.Adimlar.Count; i++)
        {
            Adim a = sonuc.Adimlar[i];
            if (a.Kolonlar != null) y.Kume(a.Kolonlar, a.Satirlar);
            bool son = !proc && hata == null && i == sonuc.Adimlar.Count - 1;
            ushort durum = (ushort)((son ? 0 : 0x01) | (a.SayiVar ? 0x10 : 0));
            y.Done(doneTip, durum, (ushort)(a.Kolonlar != null ? 0xC1 : 0xC3), a.Sayi);
        }
        if (hata != null) y.Hata(hata);
        if (proc)
        {
            y.Byte(0x79); y.Int(hata == null ? 0 : -6);
            y.Done(0xFE, (ushort)(hata == null ? 0 : 0x02), 0, 0);
        }
        else if (hata != null || sonuc.Adimlar.Count == 0)
            y.Done(0xFD, (ushort)(hata == null ? 0 : 0x02), 0, 0);
    }

    class Okuyucu
    {
        readonly byte[] b;
        int yer;
        public Okuyucu(byte[] b, int yer) { this.b = b; this.yer = yer; }
        public bool Bitti => yer >= b.Length;
        public byte Bak() => b[yer];
        public byte Byte() => b[yer++];
        public ushort UShort() { ushort v = BitConverter.ToUInt16(b, yer); yer += 2; return v; }
        public int Int() { int v = BitConverter.ToInt32(b, yer); yer += 4; return v; }
        public ulong ULong() { ulong v = BitConverter.ToUInt64(b, yer); yer += 8; return v; }
        public byte[] Bytes(int n) { var v = new byte[n]; Array.Copy(b, yer, v, 0, n); yer += n; return v; }
        public string Unicode(int karakter) => Encoding.Unicode.GetString(Bytes(karakter * 2));

        static long KucukSonlu(byte[] v)
        {
            long s = 0;
            for (int i = v.Length - 1; i >= 0; i--) s = (s << 8) | v[i];
            return s;
        }

        static DateTime Gun(byte[] v, int yer) => new DateTime(1, 1, 1).AddDays(v[yer] | (v[yer + 1] << 8) | (v[yer + 2] << 16));

        // TYPE_INFO and the value after it
        public object Deger()
        {
            byte tip = Byte();
            switch (tip)
            {
                case 0x1F: return null;
                case 0x30: return (long)Byte();
                case 0x32: return Byte() != 0;
                case 0x34: return (long)BitConverter.ToInt16(Bytes(2), 0);
                case 0x38: return (long)Int();
                case 0x7F: return (long)ULong();
                case 0x3B: return (double)BitConverter.ToSingle(Bytes(4), 0);
                case 0x3E: return BitConverter.ToDouble(Bytes(8), 0);
                case 0x3D: return SqlTarih(Bytes(8));
                case 0x3A: return SqlTarih(Bytes(4));
                case 0x3C: return Para(Bytes(8));
                case 0x7A: return Para(Bytes(4));
                case 0x24:
                case 0x26:
                case 0x68:
                case 0x6D:
                case 0x6E:
                case 0x6F:
                {
                    Byte();
                    byte n = Byte();
                    if (n == 0) return null;
                    byte[] v = Bytes(n);
                    return tip switch
                    {
                        0x24 => new Guid(v),
                        0x26 => n == 1 ? v[0] : n == 2 ? BitConverter.ToInt16(v, 0) : n == 4 ? BitConverter.ToInt32(v, 0) : (object)BitConverter.ToInt64(v, 0),
                        0x68 => v[0] != 0,
                        0x6D => n == 4 ? BitConverter.ToSingle(v, 0) : BitConverter.ToDouble(v, 0),
                        0x6E => Para(v),
                        _ => SqlTarih(v),
                    };
                }
                case 0x6A:
                case 0x6C:
                {
                    Byte(); Byte();
                    byte olcek = Byte();
                    byte n = Byte();
                    if (n == 0) return null;
                    byte isaret = Byte();
                    var buyukluk = new BigInteger(Bytes(n - 1), isUnsigned: true);
                    decimal d = (decimal)buyukluk / (decimal)BigInteger.Pow(10, olcek);
                    return isaret == 1 ? d : -d;
                }
                case 0x28:
                {
                    byte n = Byte();
                    return n == 0 ? null : Gun(Bytes(3), 0);
                }
                case 0x29:
                case 0x2A:
                case 0x2B:
                {
                    byte olcek = Byte();
                    byte n = Byte();
                    if (n == 0) return null;
                    byte[] v = Bytes(n);
                    int zamanBoyu = tip == 0x29 ? n : tip == 0x2A ? n - 3 : n - 5;
                    long zaman = KucukSonlu(v.Take(zamanBoyu).ToArray());
                    var sure = TimeSpan.FromTicks(zaman * (long)Math.Pow(10, 7 - olcek));
                    if (tip == 0x29) return sure;
                    return Gun(v, zamanBoyu).Add(sure);
                }
                case 0xE7:
                case 0xA7:
                case 0xEF:
                case 0xAF:
                case 0xA5:
                case 0xAD:
                {
                    ushort enBuyuk = UShort();
                    bool karakter = tip != 0xA5 && tip != 0xAD;
                    if (karakter) Bytes(5);
                    byte[] v;
                    if (enBuyuk == 0xFFFF)
                    {
                        ulong toplam = ULong();
                        if (toplam == ulong.MaxValue) return null;
                        var ms = new MemoryStream();
                        int parca;
                        while ((parca = Int()) != 0) ms.Write(Bytes(parca));
                        v = ms.ToArray();
                    }
                    else
                    {
                        ushort n = UShort();
                        if (n == 0xFFFF) return null;
                        v = Bytes(n);
                    }
                    if (!karakter) return v;
                    return tip == 0xE7 || tip == 0xEF ? Encoding.Unicode.GetString(v) : Encoding.Latin1.GetString(v);
                }
                case 0x63:
                case 0x23:
                {
                    Int();
                    Bytes(5);
                    int n = Int();
                    if (n == -1) return null;
                    byte[] v = Bytes(n);
                    return tip == 0x63 ? Encoding.Unicode.GetString(v) : Encoding.Latin1.GetString(v);
                }
                default:
                    // Types this reader lacks, such as xml, sql_variant or table-valued
                    // parameters, end the call with an error, while SQL Server accepts them.
                    throw new SqlHata($"The stand-in does not read parameters of TDS type 0x{tip:X2}.");
            }
        }

        static DateTime SqlTarih(byte[] v)
        {
            if (v.Length == 4)
                return new DateTime(1900, 1, 1).AddDays(BitConverter.ToUInt16(v, 0)).AddMinutes(BitConverter.ToUInt16(v, 2));
            return new DateTime(1900, 1, 1).AddDays(BitConverter.ToInt32(v, 0)).AddMilliseconds(Math.Round(BitConverter.ToUInt32(v, 4) * 10 / 3.0));
        }

        static decimal Para(byte[] v)
        {
            long l = v.Length == 4 ? BitConverter.ToInt32(v, 0) : ((long)BitConverter.ToInt32(v, 0) << 32) | BitConverter.ToUInt32(v, 4);
            return l / 10000m;
        }
    }

    class Yazici
    {
        readonly MemoryStream ms = new();
        public byte[] Bitir() => ms.ToArray();
        public void Byte(byte b) => ms.WriteByte(b);
        public void Bytes(byte[] b) => ms.Write(b);
        public void UShort(ushort v) => Bytes(BitConverter.GetBytes(v));
        public void UShortBE(ushort v) { Byte((byte)(v >> 8)); Byte((byte)v); }
        public void Int(int v) => Bytes(BitConverter.GetBytes(v));
        public void Long(long v) => Bytes(BitConverter.GetBytes(v));
        public void BVarChar(string s) { Byte((byte)s.Length); Bytes(Encoding.Unicode.GetBytes(s)); }
        public void UsVarChar(string s) { UShort((ushort)s.Length); Bytes(Encoding.Unicode.GetBytes(s)); }

        public void EnvChange(byte tip, string yeni, string eski)
        {
            var e = new Yazici();
            e.Byte(tip); e.BVarChar(yeni); e.BVarChar(eski);
            byte[] b = e.Bitir();
            Byte(0xE3); UShort((ushort)b.Length); Bytes(b);
        }

        public void Done(byte tip, ushort durum, ushort komut, long sayi)
        {
            Byte(tip); UShort(durum); UShort(komut); Long(sayi);
        }

        public void Hata(SqlHata h)
        {
            string mesaj = h.Message.Length > 2000 ? h.Message.Substring(0, 2000) : h.Message;
            var e = new Yazici();
            e.Int(h.Numara); e.Byte(1); e.Byte(16); e.UsVarChar(mesaj); e.BVarChar("StandIn"); e.BVarChar(""); e.Int(1);
            byte[] b = e.Bitir();
            Byte(0xAA); UShort((ushort)b.Length); Bytes(b);
        }

        public void Kume(Kolon[] kolonlar, List<object[]> satirlar)
        {
            Byte(0x81);
            UShort((ushort)kolonlar.Length);
            uzun = new bool[kolonlar.Length];
            for (int i = 0; i < kolonlar.Length; i++)
                uzun[i] = kolonlar[i].Tur == Tur.String && satirlar.Any(s => s[i] is string m && m.Length > 4000);
            for (int n = 0; n < kolonlar.Length; n++)
            {
                Kolon k = kolonlar[n];
                Int(0);
                UShort(0x0001);
                switch (k.Tur)
                {
                    case Tur.Guid: Byte(0x24); Byte(16); break;
                    case Tur.Byte: Byte(0x26); Byte(1); break;
                    case Tur.Short: Byte(0x26); Byte(2); break;
                    case Tur.Int: Byte(0x26); Byte(4); break;
                    case Tur.Long: Byte(0x26); Byte(8); break;
                    case Tur.Bool: Byte(0x68); Byte(1); break;
                    // Decimal columns always report precision 38 with the column's scale. The
                    // default branch sends strings as nvarchar(4000), or as nvarchar(max) when a
                    // value is longer, under one fixed collation; SQL Server reports each column's
                    // declared type instead.
                    case Tur.Decimal: Byte(0x6A); Byte(17); Byte(38); Byte((byte)k.Olcek); break;
                    case Tur.Double: Byte(0x6D); Byte(8); break;
                    case Tur.Float: Byte(0x6D); Byte(4); break;
                    case Tur.DateTime: Byte(0x6F); Byte(8); break;
                    case Tur.Time: Byte(0x29); Byte(7); break;
                    default: Byte(0xE7); UShort(uzun[n] ? (ushort)0xFFFF : (ushort)8000); Bytes(Harmanlama); break;
                }
                BVarChar(k.Ad);
            }
            foreach (object[] satir in satirlar)
            {
                Byte(0xD1);
                for (int i = 0; i < kolonlar.Length; i++)
                {
                    if (uzun[i]) Plp((string)satir[i]);
                    else Deger(kolonlar[i], satir[i]);
                }
            }
        }

        bool[] uzun;

        // NVARCHAR(MAX) value: total length, one chunk, terminator
        void Plp(string s)
        {
            if (s == null) { Long(-1); return; }
            byte[] b = Encoding.Unicode.GetBytes(s);
            Long(b.Length);
            if (b.Length > 0) { Int(b.Length); Bytes(b); }
            Int(0);
        }

        void Deger(Kolon k, object v)
        {
            if (k.Tur == Tur.String)
            {
                if (v == null) { UShort(0xFFFF); return; }
                string s = (string)v;
                UShort((ushort)(s.Length * 2));
                Bytes(Encoding.Unicode.GetBytes(s));
                return;
            }
            if (v == null) { Byte(0); return; }
            switch (k.Tur)
            {
                case Tur.Guid: Byte(16); Bytes(((Guid)v).ToByteArray()); break;
                case Tur.Byte: Byte(1); Byte((byte)v); break;
                case Tur.Short: Byte(2); Bytes(BitConverter.GetBytes((short)v)); break;
                case Tur.Int: Byte(4); Int((int)v); break;
                case Tur.Long: Byte(8); Long((long)v); break;
                case Tur.Bool: Byte(1); Byte((bool)v ? (byte)1 : (byte)0); break;
                case Tur.Double: Byte(8); Bytes(BitConverter.GetBytes((double)v)); break;
                case Tur.Float: Byte(4); Bytes(BitConverter.GetBytes((float)v)); break;
                case Tur.Decimal:
                {
                    decimal d = (decimal)v;
                    decimal olcekli = Math.Abs(decimal.Round(d, k.Olcek));
                    BigInteger deger = OlcekliTam(olcekli, k.Olcek);
                    byte[] b = deger.ToByteArray(isUnsigned: true);
                    Byte(17);
                    Byte(d < 0 ? (byte)0 : (byte)1);
                    var buyukluk = new byte[16];
                    Array.Copy(b, buyukluk, Math.Min(16, b.Length));
                    Bytes(buyukluk);
                    break;
                }
                case Tur.DateTime:
                {
                    DateTime t = (DateTime)v;
                    int gun = (t.Date - new DateTime(1900, 1, 1)).Days;
                    uint tik = (uint)Math.Round(t.TimeOfDay.TotalMilliseconds * 0.3);
                    Byte(8); Int(gun); Bytes(BitConverter.GetBytes(tik));
                    break;
                }
                case Tur.Time:
                {
                    long tik = ((TimeSpan)v).Ticks;
                    Byte(5);
                    for (int i = 0; i < 5; i++) Byte((byte)(tik >> (8 * i)));
                    break;
                }
            }
        }

        static BigInteger OlcekliTam(decimal d, int olcek)
        {
            int[] bits = decimal.GetBits(d);
            var mantis = new BigInteger((uint)bits[0]) | (new BigInteger((uint)bits[1]) << 32) | (new BigInteger((uint)bits[2]) << 64);
            int mevcut = (bits[3] >> 16) & 0xFF;
            return mevcut <= olcek ? mantis * BigInteger.Pow(10, olcek - mevcut) : mantis / BigInteger.Pow(10, mevcut - olcek);
        }
    }
}
