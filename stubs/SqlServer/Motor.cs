// Part of the SQL Server stand-in (see Program.cs): turns T-SQL into SQLite and runs it.
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;
using SQLitePCL;

namespace SqlServerStandIn;

public class SqlHata : Exception
{
    public int Numara { get; }
    public SqlHata(string mesaj, int numara = 50000) : base(mesaj) { Numara = numara; }
}

public enum Tur { Guid, Byte, Short, Int, Long, Bool, Decimal, Double, Float, DateTime, Time, String }

public record Kolon(string Ad, Tur Tur, int Olcek);

public class Adim
{
    public Kolon[] Kolonlar;          // null: the statement gave no result set
    public List<object[]> Satirlar;
    public long Sayi;                 // rows read or changed
    public bool SayiVar;
}

public class Sonuclar
{
    public List<Adim> Adimlar { get; } = new();
}

class Prosedur
{
    public List<(string Ad, string Varsayilan)> Parametreler = new();
    public List<string> Komutlar = new();
}

public class Motor
{
    static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
    const string TarihBicimi = "yyyy-MM-dd HH:mm:ss.fff";
    readonly SqliteConnection baglanti;
    readonly sqlite3 db;
    readonly Dictionary<string, Prosedur> prosedurler = new(StringComparer.OrdinalIgnoreCase);
    public readonly object Kilit = new();

    public Motor()
    {
        // Data lives in an in-memory SQLite database only as long as this object does, unlike SQL
        // Server, which keeps tables on disk.
        baglanti = new SqliteConnection("Data Source=:memory:");
        baglanti.Open();
        db = baglanti.Handle;
        // newid gives lowercase text and getdate gives local time as text with millisecond digits,
        // not SQL Server's uniqueidentifier and datetime values.
        baglanti.CreateFunction("newid", () => Guid.NewGuid().ToString(), false);
        baglanti.CreateFunction("getdate", () => DateTime.Now.ToString(TarihBicimi, Inv), false);
        baglanti.CreateFunction("tsql_convert", (string tur, object deger) => Donustur(tur, deger, null), false);
        baglanti.CreateFunction("tsql_convert", (string tur, object deger, long? stil) => Donustur(tur, deger, stil), false);
    }

    // Splits a script into batches on lines that hold only GO
    public static IEnumerable<string> GoBol(string betik)
    {
        var sb = new StringBuilder();
        foreach (string satir in betik.Replace("\r\n", "\n").Split('\n'))
        {
            if (satir.Trim().Equals("GO", StringComparison.OrdinalIgnoreCase))
            {
                if (sb.ToString().Trim().Length > 0) yield return sb.ToString();
                sb.Clear();
            }
            else sb.Append(satir).Append('\n');
        }
        if (sb.ToString().Trim().Length > 0) yield return sb.ToString();
    }

    static readonly Regex ProcBaslik = new(@"^\s*(CREATE|ALTER)\s+PROC(EDURE)?\s+((\[?dbo\]?\.)?(\[[^\]]+\]|[\w\-]+))", RegexOptions.IgnoreCase);
    static readonly Regex ProcSil = new(@"^\s*DROP\s+PROC(EDURE)?\s+((\[?dbo\]?\.)?(\[[^\]]+\]|[\w\-]+))", RegexOptions.IgnoreCase);

    static string AdTemizle(string ad)
    {
        ad = ad.Trim();
        if (ad.StartsWith("[dbo].", StringComparison.OrdinalIgnoreCase)) ad = ad.Substring(6);
        else if (ad.StartsWith("dbo.", StringComparison.OrdinalIgnoreCase)) ad = ad.Substring(4);
        return ad.Trim('[', ']');
    }

    // Runs one batch; what each statement gave is added to sonuc. Throws SqlHata at the first failure.
    public void Calistir(string batch, Dictionary<string, object> prm, Sonuclar sonuc, bool procIcinde)
    {
        lock (Kilit)
        {
            string temiz = YorumSil(batch);
            Match m = ProcBaslik.Match(temiz);
            // CREATE over an existing procedure replaces it and ALTER of a missing one creates it,
            // where SQL Server raises an error in both cases. The body is stored unchecked until
            // it runs.
            if (m.Success) { ProsedurTanimla(AdTemizle(m.Groups[3].Value), temiz.Substring(m.Length)); return; }
            m = ProcSil.Match(temiz);
            // Dropping a procedure that does not exist does nothing, while SQL Server reports
            // error 3701.
            if (m.Success) { prosedurler.Remove(AdTemizle(m.Groups[2].Value)); return; }
            bool dmy = false;
            foreach (string komut in Bol(temiz))
                KomutCalistir(komut, prm, sonuc, ref dmy);
        }
    }

    public void ProsedurCalistir(string ad, Dictionary<string, object> prm, Sonuclar sonuc)
    {
        lock (Kilit)
        {
            if (!prosedurler.TryGetValue(AdTemizle(ad), out Prosedur p))
                throw new SqlHata($"Could not find stored procedure '{AdTemizle(ad)}'.", 2812);
            var degerler = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            foreach (var (pad, varsayilan) in p.Parametreler)
                degerler[pad] = varsayilan == null || varsayilan.Equals("NULL", StringComparison.OrdinalIgnoreCase) ? null : varsayilan.Trim('\'');
            foreach (var kv in prm)
            {
                string pad = kv.Key.StartsWith('@') ? kv.Key : "@" + kv.Key;
                if (!degerler.ContainsKey(pad))
                    throw new SqlHata($"{pad} is not a parameter for procedure {AdTemizle(ad)}.", 8145);
                degerler[pad] = kv.Value;
            }
            bool dmy = false;
            foreach (string komut in p.Komutlar)
                KomutCalistir(komut, degerler, sonuc, ref dmy);
        }
    }

    void ProsedurTanimla(string ad, string kalan)
    {
        var p = new Prosedur();
        // parameters run up to the AS that stands outside any parentheses
        int derinlik = 0, asYeri = -1;
        for (int i = 0; i < kalan.Length; i++)
        {
            char c = kalan[i];
            if (c == '(') derinlik++;
            else if (c == ')') derinlik--;
            else if (derinlik == 0 && (c == 'A' || c == 'a') && i + 1 < kalan.Length && (kalan[i + 1] == 'S' || kalan[i + 1] == 's')
                     && (i == 0 || !char.IsLetterOrDigit(kalan[i - 1]) && kalan[i - 1] != '_' && kalan[i - 1] != '@')
                     && (i + 2 == kalan.Length || !char.IsLetterOrDigit(kalan[i + 2]) && kalan[i + 2] != '_'))
            { asYeri = i; break; }
        }
        if (asYeri < 0) throw new SqlHata($"Incorrect syntax in procedure '{ad}': AS expected.", 102);
        string parametreler = kalan.Substring(0, asYeri).Trim();
        if (parametreler.StartsWith('(') && parametreler.EndsWith(')')) parametreler = parametreler[1..^1];
        foreach (string tanim in VirgulBol(parametreler))
        {
            Match m = Regex.Match(tanim.Trim(), @"^(@\w+)\s+[\w]+(\s*\([^)]*\))?(\s*=\s*(.+?))?(\s+(OUTPUT|OUT))?$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            if (!m.Success) throw new SqlHata($"Incorrect parameter in procedure '{ad}': {tanim.Trim()}", 102);
            // The declared type and OUTPUT are matched but dropped, so arguments are never
            // converted and no output value reaches the caller, unlike SQL Server.
            p.Parametreler.Add((m.Groups[1].Value, m.Groups[4].Success ? m.Groups[4].Value.Trim() : null));
        }
        string govde = kalan.Substring(asYeri + 2).Trim();
        Match bas = Regex.Match(govde, @"^BEGIN\b", RegexOptions.IgnoreCase);
        Match son = Regex.Match(govde, @"\bEND\s*;?\s*$", RegexOptions.IgnoreCase);
        if (bas.Success && son.Success) govde = govde.Substring(bas.Length, son.Index - bas.Length);
        p.Komutlar.AddRange(Bol(govde));
        prosedurler[ad] = p;
    }

    static List<string> VirgulBol(string metin)
    {
        var liste = new List<string>();
        int derinlik = 0, bas = 0;
        for (int i = 0; i < metin.Length; i++)
        {
            if (metin[i] == '(') derinlik++;
            else if (metin[i] == ')') derinlik--;
            else if (metin[i] == ',' && derinlik == 0) { liste.Add(metin.Substring(bas, i - bas)); bas = i + 1; }
        }
        if (metin.Substring(bas).Trim().Length > 0) liste.Add(metin.Substring(bas));
        return liste;
    }

    // Removes -- and /* */ comments outside string literals
    static string YorumSil(string sql)
    {
        var sb = new StringBuilder();
        for (int i = 0; i < sql.Length; i++)
        {
            char c = sql[i];
            if (c == '\'')
            {
                int j = LiteralSonu(sql, i);
                sb.Append(sql, i, j - i);
                i = j - 1;
            }
            else if (c == '-' && i + 1 < sql.Length && sql[i + 1] == '-')
            {
                while (i < sql.Length && sql[i] != '\n') i++;
                sb.Append('\n');
            }
            else if (c == '/' && i + 1 < sql.Length && sql[i + 1] == '*')
            {
                int j = sql.IndexOf("*/", i + 2, StringComparison.Ordinal);
                i = j < 0 ? sql.Length : j + 1;
                sb.Append(' ');
            }
            else sb.Append(c);
        }
        return sb.ToString();
    }

    static int LiteralSonu(string sql, int bas)
    {
        int i = bas + 1;
        while (i < sql.Length)
        {
            if (sql[i] == '\'')
            {
                if (i + 1 < sql.Length && sql[i + 1] == '\'') { i += 2; continue; }
                return i + 1;
            }
            i++;
        }
        return sql.Length;
    }

    // Splits on ';' outside literals; "INSERT ... VALUES (...) SELECT @@IDENTITY" becomes two statements
    static List<string> Bol(string sql)
    {
        var liste = new List<string>();
        var sb = new StringBuilder();
        for (int i = 0; i < sql.Length; i++)
        {
            char c = sql[i];
            if (c == '\'')
            {
                int j = LiteralSonu(sql, i);
                sb.Append(sql, i, j - i);
                i = j - 1;
            }
            else if (c == ';') { liste.Add(sb.ToString()); sb.Clear(); }
            else sb.Append(c);
        }
        liste.Add(sb.ToString());
        var sonuc = new List<string>();
        foreach (string k in liste)
        {
            if (k.Trim().Length == 0) continue;
            Match m = Regex.Match(k, @"\)\s*(SELECT\s+@@IDENTITY\s*)$", RegexOptions.IgnoreCase);
            if (Regex.IsMatch(k, @"^\s*INSERT\b", RegexOptions.IgnoreCase) && m.Success)
            {
                sonuc.Add(k.Substring(0, m.Index + 1));
                sonuc.Add(m.Groups[1].Value);
            }
            else sonuc.Add(k);
        }
        return sonuc;
    }

    static readonly Regex DmyTarih = new(@"^(\d{1,2})[./](\d{1,2})[./](\d{4})(\s+(\d{1,2}):(\d{2})(:(\d{2})(\.(\d{1,3}))?)?)?$");

    void KomutCalistir(string komut, Dictionary<string, object> prm, Sonuclar sonuc, ref bool dmy)
    {
        string k = komut.Trim();
        // DATEFORMAT dmy lasts only for the rest of this batch or procedure call, and other SET …
        // ON/OFF options are ignored; in SQL Server these settings last for the session and take
        // effect.
        if (Regex.IsMatch(k, @"^SET\s+DATEFORMAT\s+dmy$", RegexOptions.IgnoreCase)) { dmy = true; return; }
        if (Regex.IsMatch(k, @"^SET\s+\w+(\s+\w+)?\s+(ON|OFF)$", RegexOptions.IgnoreCase)) return;
        Tek(Cevir(k, dmy), prm, sonuc);
    }

    // T-SQL → SQLite, for the constructs that the code and the schema use
    public static string Cevir(string sql, bool dmy)
    {
        var parcalar = new List<(bool Literal, string Metin)>();
        var sb = new StringBuilder();
        for (int i = 0; i < sql.Length; i++)
        {
            char c = sql[i];
            if (c == '\'')
            {
                // N'…' is a plain literal here
                if (sb.Length > 0 && (sb[^1] == 'N' || sb[^1] == 'n') && (sb.Length == 1 || !char.IsLetterOrDigit(sb[^2]) && sb[^2] != '_'))
                    sb.Length--;
                parcalar.Add((false, sb.ToString()));
                sb.Clear();
                int j = LiteralSonu(sql, i);
                parcalar.Add((true, sql.Substring(i, j - i)));
                i = j - 1;
            }
            else sb.Append(c);
        }
        parcalar.Add((false, sb.ToString()));

        bool tablo = Regex.IsMatch(sql, @"^\s*CREATE\s+TABLE\b", RegexOptions.IgnoreCase);
        string limit = null;
        var cikti = new StringBuilder();
        for (int p = 0; p < parcalar.Count; p++)
        {
            var (literal, metin) = parcalar[p];
            if (literal)
            {
                if (dmy)
                {
                    Match m = DmyTarih.Match(metin.Trim('\''));
                    if (m.Success) metin = "'" + Tarih(metin.Trim('\''), 103).ToString(TarihBicimi, Inv) + "'";
                }
                cikti.Append(metin);
                continue;
            }
            if (p == 0)
            {
                Match top = Regex.Match(metin, @"^(\s*SELECT\s+(DISTINCT\s+)?)TOP\s*\(?\s*(\d+)\s*\)?", RegexOptions.IgnoreCase);
                if (top.Success) { limit = top.Groups[3].Value; metin = top.Groups[1].Value + metin.Substring(top.Length); }
            }
            metin = Regex.Replace(metin, @"\bISNULL\s*\(", "IFNULL(", RegexOptions.IgnoreCase);
            metin = Regex.Replace(metin, @"@@IDENTITY", "last_insert_rowid()", RegexOptions.IgnoreCase);
            metin = Regex.Replace(metin, @"\bCONVERT\s*\(\s*([A-Za-z]+(\s*\(\s*\w+\s*(,\s*\d+\s*)?\))?)\s*,",
                m => "tsql_convert('" + m.Groups[1].Value + "',", RegexOptions.IgnoreCase);
            // '+' next to a string literal joins strings
            if (p + 1 < parcalar.Count && parcalar[p + 1].Literal)
                metin = Regex.Replace(metin, @"\+\s*$", "|| ");
            if (p > 0 && parcalar[p - 1].Literal)
                metin = Regex.Replace(metin, @"^\s*\+", " ||");
            if (tablo)
            {
                metin = Regex.Replace(metin, @"\bINT\s+IDENTITY\s*\(\s*\d+\s*,\s*\d+\s*\)(\s+NOT\s+NULL)?(\s+PRIMARY\s+KEY)?", "INTEGER PRIMARY KEY AUTOINCREMENT", RegexOptions.IgnoreCase);
                // Decimals are stored as REAL floating point, so arithmetic can show binary
                // rounding that SQL Server's exact decimal type avoids.
                metin = Regex.Replace(metin, @"\b(DECIMAL|NUMERIC)\s*(\(\s*\d+\s*(,\s*\d+\s*)?\))", "$1 REAL$2", RegexOptions.IgnoreCase);
                metin = Regex.Replace(metin, @"\b(SMALLMONEY|MONEY)\b", "$1 REAL", RegexOptions.IgnoreCase);
                // SQLite enforces no declared length, so a value longer than the column is stored
                // whole instead of being rejected as in SQL Server.
                metin = Regex.Replace(metin, @"\(\s*MAX\s*\)", "(8000)", RegexOptions.IgnoreCase);
                metin = Regex.Replace(metin, @"\bDEFAULT\s+(NEWID|GETDATE)\s*\(\s*\)", "DEFAULT ($1())", RegexOptions.IgnoreCase);
                // NOCASE folds only ASCII letters, so letters such as Turkish İ and ı still
                // compare by case, unlike a case-insensitive SQL Server collation.
                metin = Regex.Replace(metin, @"\b(N?VARCHAR|N?CHAR)\s*(\(\s*\d+\s*\))|\bUNIQUEIDENTIFIER\b", m => m.Value + " COLLATE NOCASE", RegexOptions.IgnoreCase);
                metin = Regex.Replace(metin, @"\b(NON)?CLUSTERED\b", "", RegexOptions.IgnoreCase);
            }
            cikti.Append(metin);
        }
        if (limit != null) cikti.Append(" LIMIT ").Append(limit);
        return OrderByNitele(CastCevir(cikti.ToString()));
    }

    // SQL Server binds an unqualified ORDER BY name to the select list's column of that name
    static string OrderByNitele(string s)
    {
        Match sec = Regex.Match(s, @"^\s*SELECT\s+(DISTINCT\s+)?", RegexOptions.IgnoreCase);
        MatchCollection siralar = Regex.Matches(s, @"\bORDER\s+BY\b", RegexOptions.IgnoreCase);
        if (!sec.Success || siralar.Count == 0) return s;
        int derinlik = 0, from = -1;
        for (int i = sec.Length; i < s.Length && from < 0; i++)
        {
            if (s[i] == '(') derinlik++;
            else if (s[i] == ')') derinlik--;
            else if (derinlik == 0 && Regex.IsMatch(s.Substring(i, Math.Min(6, s.Length - i)), @"^\sFROM\s", RegexOptions.IgnoreCase)) from = i;
        }
        Match sira = siralar[siralar.Count - 1];
        if (from < 0 || sira.Index < from || s.Substring(0, sira.Index).Count(c => c == '(') != s.Substring(0, sira.Index).Count(c => c == ')')) return s;
        var adlar = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        foreach (string oge in VirgulBol(s.Substring(sec.Length, from - sec.Length)))
        {
            Match m = Regex.Match(oge.Trim(), @"^\w+\.(\w+)$");
            if (m.Success) adlar[m.Groups[1].Value] = adlar.ContainsKey(m.Groups[1].Value) ? null : m.Value;
        }
        string sonrasi = Regex.Replace(s.Substring(sira.Index + sira.Length), @"(?<![\w.\]'])(\w+)(?![\w.'])",
            m => adlar.TryGetValue(m.Value, out string nitelikli) && nitelikli != null ? nitelikli : m.Value);
        return s.Substring(0, sira.Index + sira.Length) + sonrasi;
    }

    // CAST(x AS DECIMAL(p,s)) rounds to s places, as SQL Server does
    static string CastCevir(string s)
    {
        int ara = 0;
        while (true)
        {
            Match m = Regex.Match(s.Substring(ara), @"\bCAST\s*\(", RegexOptions.IgnoreCase);
            if (!m.Success) return s;
            int bas = ara + m.Index + m.Length, son = bas, derinlik = 1, asYeri = -1;
            for (; son < s.Length && derinlik > 0; son++)
            {
                char c = s[son];
                if (c == '\'') son = LiteralSonu(s, son) - 1;
                else if (c == '(') derinlik++;
                else if (c == ')') derinlik--;
                else if (derinlik == 1 && char.IsWhiteSpace(c) && son + 3 < s.Length && string.Compare(s, son + 1, "AS", 0, 2, true) == 0
                         && char.IsWhiteSpace(s[son + 3])) asYeri = son;
            }
            if (derinlik > 0 || asYeri < 0) { ara = bas; continue; }
            string ifade = CastCevir(s.Substring(bas, asYeri - bas));
            string tip = s.Substring(asYeri + 3, son - 1 - (asYeri + 3)).Trim();
            Match d = Regex.Match(tip, @"^(DECIMAL|NUMERIC)\s*\(\s*\d+\s*,\s*(\d+)\s*\)$", RegexOptions.IgnoreCase);
            string yeni = d.Success ? $"ROUND(CAST({ifade} AS REAL), {d.Groups[2].Value})" : $"CAST({ifade} AS {tip})";
            s = s.Substring(0, ara + m.Index) + yeni + s.Substring(son);
            ara += m.Index + yeni.Length;
        }
    }

    static readonly string[] TarihBicimleri =
    {
        "yyyy-MM-dd HH:mm:ss.fff", "yyyy-MM-dd HH:mm:ss", "yyyy-MM-dd HH:mm", "yyyy-MM-dd", "yyyy-MM-ddTHH:mm:ss", "yyyy-MM-ddTHH:mm:ss.fff",
    };

    static DateTime Tarih(string metin, long? stil)
    {
        metin = metin.Trim();
        Match m = DmyTarih.Match(metin);
        if (m.Success && stil != 101)
        {
            int saat = m.Groups[5].Success ? int.Parse(m.Groups[5].Value) : 0;
            int dk = m.Groups[6].Success ? int.Parse(m.Groups[6].Value) : 0;
            int sn = m.Groups[8].Success ? int.Parse(m.Groups[8].Value) : 0;
            int ms = m.Groups[10].Success ? int.Parse(m.Groups[10].Value.PadRight(3, '0')) : 0;
            return new DateTime(int.Parse(m.Groups[3].Value), int.Parse(m.Groups[2].Value), int.Parse(m.Groups[1].Value), saat, dk, sn, ms);
        }
        if (DateTime.TryParseExact(metin, TarihBicimleri, Inv, DateTimeStyles.None, out DateTime t)) return t;
        throw new SqlHata($"Conversion failed when converting date and/or time from character string '{metin}'.", 241);
    }

    static object Donustur(string tur, object deger, long? stil)
    {
        if (deger == null || deger is DBNull) return null;
        string t = Regex.Replace(tur.ToLowerInvariant(), @"\s*\(.*$", "");
        switch (t)
        {
            case "datetime":
            case "smalldatetime":
            case "datetime2":
                return Tarih(Convert.ToString(deger, Inv), stil).ToString(TarihBicimi, Inv);
            case "date":
                return Tarih(Convert.ToString(deger, Inv), stil).Date.ToString(TarihBicimi, Inv);
            case "int":
            case "bigint":
            case "smallint":
            case "tinyint":
            case "bit":
                // The value is rounded to nearest with ties to even instead of truncated, and bit
                // keeps values other than 0 and 1. Here CONVERT(int, 2.7) gives 3 and CONVERT(bit,
                // 5) gives 5, where SQL Server gives 2 and 1.
                return Convert.ToInt64(Convert.ToDecimal(deger, Inv));
            case "decimal":
            case "numeric":
            case "float":
            case "money":
                // Precision and scale are ignored, so the result is not rounded to the scale as
                // SQL Server rounds it.
                return Convert.ToDouble(deger, Inv);
            case "uniqueidentifier":
                return Guid.Parse(Convert.ToString(deger, Inv)).ToString();
        }
        // to a character type: a date gets the style's form
        string s = deger is double d ? d.ToString("R", Inv) : Convert.ToString(deger, Inv);
        if (stil != null && DateTime.TryParseExact(s, TarihBicimleri, Inv, DateTimeStyles.None, out DateTime tarih))
        {
            switch (stil)
            {
                case 4: return tarih.ToString("dd.MM.yy", Inv);
                case 8:
                case 108: return tarih.ToString("HH:mm:ss", Inv);
                case 103: return tarih.ToString("dd/MM/yyyy", Inv);
                case 104: return tarih.ToString("dd.MM.yyyy", Inv);
                case 121: return tarih.ToString(TarihBicimi, Inv);
            }
        }
        // The target length is not applied: CONVERT(varchar(3), 'abcdef') gives 'abcdef' here and
        // 'abc' in SQL Server. Styles other than those listed return the text unchanged.
        return s;
    }

    // Runs one SQLite statement with the parameters it names (a missing one is NULL)
    void Tek(string sql, Dictionary<string, object> prm, Sonuclar sonuc)
    {
        if (sql.Trim().Length == 0) return;
        int rc = raw.sqlite3_prepare_v2(db, sql, out sqlite3_stmt stmt, out string kalan);
        // Every SQLite failure carries number 50000 rather than SQL Server's own error numbers.
        if (rc != raw.SQLITE_OK) throw new SqlHata(raw.sqlite3_errmsg(db).utf8_to_string() + " [" + sql.Trim() + "]");
        if (stmt == null || stmt.IsInvalid) return;
        try
        {
            int adet = raw.sqlite3_bind_parameter_count(stmt);
            for (int i = 1; i <= adet; i++)
            {
                string ad = raw.sqlite3_bind_parameter_name(stmt, i).utf8_to_string();
                object deger = null;
                // A parameter the caller did not supply is bound as NULL, where SQL Server raises
                // error 137 for an undeclared variable.
                if (ad != null && prm != null && !prm.TryGetValue(ad, out deger)) prm.TryGetValue(ad.TrimStart('@', ':', '$'), out deger);
                Bagla(stmt, i, deger);
            }
            int once = raw.sqlite3_total_changes(db);
            int kolonSayisi = raw.sqlite3_column_count(stmt);
            var satirlar = new List<object[]>();
            while ((rc = raw.sqlite3_step(stmt)) == raw.SQLITE_ROW)
            {
                var satir = new object[kolonSayisi];
                for (int i = 0; i < kolonSayisi; i++)
                {
                    satir[i] = raw.sqlite3_column_type(stmt, i) switch
                    {
                        raw.SQLITE_INTEGER => raw.sqlite3_column_int64(stmt, i),
                        raw.SQLITE_FLOAT => raw.sqlite3_column_double(stmt, i),
                        raw.SQLITE_TEXT => raw.sqlite3_column_text(stmt, i).utf8_to_string(),
                        _ => null,
                    };
                }
                satirlar.Add(satir);
            }
            if (rc != raw.SQLITE_DONE) throw new SqlHata(raw.sqlite3_errmsg(db).utf8_to_string());
            if (kolonSayisi > 0)
            {
                var kolonlar = new Kolon[kolonSayisi];
                for (int i = 0; i < kolonSayisi; i++)
                {
                    string ad = raw.sqlite3_column_name(stmt, i).utf8_to_string() ?? "";
                    string tip = raw.sqlite3_column_decltype(stmt, i).utf8_to_string();
                    kolonlar[i] = KolonBelirle(ad, tip, satirlar, i);
                    foreach (object[] satir in satirlar) satir[i] = Deger(kolonlar[i], satir[i]);
                }
                sonuc.Adimlar.Add(new Adim { Kolonlar = kolonlar, Satirlar = satirlar, Sayi = satirlar.Count, SayiVar = true });
            }
            else
            {
                bool dml = Regex.IsMatch(sql, @"^\s*(INSERT|UPDATE|DELETE)\b", RegexOptions.IgnoreCase);
                sonuc.Adimlar.Add(new Adim { Sayi = raw.sqlite3_total_changes(db) - once, SayiVar = dml });
            }
        }
        finally
        {
            raw.sqlite3_finalize(stmt);
        }
        if (!string.IsNullOrWhiteSpace(kalan)) Tek(kalan, prm, sonuc);
    }

    static void Bagla(sqlite3_stmt stmt, int i, object deger)
    {
        switch (deger)
        {
            case null:
            case DBNull:
                raw.sqlite3_bind_null(stmt, i); break;
            case Guid g: raw.sqlite3_bind_text(stmt, i, g.ToString()); break;
            case DateTime t: raw.sqlite3_bind_text(stmt, i, t.ToString(TarihBicimi, Inv)); break;
            case TimeSpan z: raw.sqlite3_bind_text(stmt, i, z.ToString(z.Ticks % TimeSpan.TicksPerSecond == 0 ? @"hh\:mm\:ss" : @"hh\:mm\:ss\.fffffff", Inv)); break;
            case bool b: raw.sqlite3_bind_int64(stmt, i, b ? 1 : 0); break;
            case decimal m: raw.sqlite3_bind_double(stmt, i, (double)m); break;
            case double d: raw.sqlite3_bind_double(stmt, i, d); break;
            case float f: raw.sqlite3_bind_double(stmt, i, f); break;
            case string s: raw.sqlite3_bind_text(stmt, i, s); break;
            case byte[] blob: raw.sqlite3_bind_blob(stmt, i, blob); break;
            default: raw.sqlite3_bind_int64(stmt, i, Convert.ToInt64(deger, Inv)); break;
        }
    }

    // A table column's declared type decides its .NET type; a computed one takes it from its values
    static Kolon KolonBelirle(string ad, string tip, List<object[]> satirlar, int i)
    {
        if (!string.IsNullOrEmpty(tip))
        {
            string t = tip.ToUpperInvariant();
            Match olcek = Regex.Match(t, @"\(\s*\d+\s*,\s*(\d+)\s*\)");
            if (t.StartsWith("UNIQUEIDENTIFIER")) return new Kolon(ad, Tur.Guid, 0);
            if (t.StartsWith("TINYINT")) return new Kolon(ad, Tur.Byte, 0);
            if (t.StartsWith("SMALLINT")) return new Kolon(ad, Tur.Short, 0);
            if (t.StartsWith("BIGINT")) return new Kolon(ad, Tur.Long, 0);
            if (t.StartsWith("INT")) return new Kolon(ad, Tur.Int, 0);
            if (t.StartsWith("BIT")) return new Kolon(ad, Tur.Bool, 0);
            if (t.StartsWith("DECIMAL") || t.StartsWith("NUMERIC")) return new Kolon(ad, Tur.Decimal, olcek.Success ? int.Parse(olcek.Groups[1].Value) : 0);
            if (t.StartsWith("MONEY") || t.StartsWith("SMALLMONEY")) return new Kolon(ad, Tur.Decimal, 4);
            if (t.StartsWith("FLOAT")) return new Kolon(ad, Tur.Double, 0);
            if (t.StartsWith("REAL")) return new Kolon(ad, Tur.Float, 0);
            if (t.StartsWith("DATE") || t.StartsWith("SMALLDATETIME")) return new Kolon(ad, Tur.DateTime, 0);
            if (t.StartsWith("TIME")) return new Kolon(ad, Tur.Time, 0);
            return new Kolon(ad, Tur.String, 0);
        }
        bool metin = false, kesir = false, tam = false, buyuk = false;
        int enBuyukOlcek = 0;
        foreach (object[] satir in satirlar)
        {
            switch (satir[i])
            {
                case string: metin = true; break;
                case double d:
                    kesir = true;
                    enBuyukOlcek = Math.Max(enBuyukOlcek, Math.Min(10, (int)((decimal.GetBits(OndalikYap(d))[3] >> 16) & 0xFF)));
                    break;
                case long l: tam = true; if (l > int.MaxValue || l < int.MinValue) buyuk = true; break;
            }
        }
        // A computed column that holds only NULLs, or has no rows, is typed as string, while SQL
        // Server types it from the expression.
        if (metin || !kesir && !tam) return new Kolon(ad, Tur.String, 0);
        if (kesir) return new Kolon(ad, Tur.Decimal, enBuyukOlcek);
        return new Kolon(ad, buyuk ? Tur.Long : Tur.Int, 0);
    }

    static decimal OndalikYap(double d)
    {
        if (double.IsNaN(d) || double.IsInfinity(d)) return 0;
        if (Math.Abs(d) > 7.9e27) return d > 0 ? decimal.MaxValue : decimal.MinValue;
        return (decimal)d;
    }

    static object Deger(Kolon k, object v)
    {
        if (v == null) return null;
        switch (k.Tur)
        {
            case Tur.Guid: return Guid.Parse(Convert.ToString(v, Inv));
            case Tur.Byte: return Convert.ToByte(Sayi(v));
            case Tur.Short: return Convert.ToInt16(Sayi(v));
            case Tur.Int: return Convert.ToInt32(Sayi(v));
            case Tur.Long: return Convert.ToInt64(Sayi(v));
            case Tur.Bool: return v is string s ? s == "1" || s.Equals("true", StringComparison.OrdinalIgnoreCase) : Convert.ToDouble(v, Inv) != 0;
            case Tur.Decimal: return Math.Round(v is double d ? OndalikYap(d) : Convert.ToDecimal(v, Inv), k.Olcek);
            case Tur.Double: return Convert.ToDouble(v, Inv);
            case Tur.Float: return Convert.ToSingle(v, Inv);
            case Tur.DateTime: return Tarih(Convert.ToString(v, Inv), null);
            case Tur.Time: return TimeSpan.Parse(Convert.ToString(v, Inv), Inv);
            default: return v is double x ? x.ToString("R", Inv) : Convert.ToString(v, Inv);
        }
    }

    static decimal Sayi(object v) => v is string s ? decimal.Parse(s, NumberStyles.Float, Inv) : Convert.ToDecimal(v, Inv);
}
