// Stand-in for the SQL Server database (a TDS server on SQLite) that this project's code reaches unchanged; not part of the product.
// Sql.cs: T-SQL tokens, the keyword-aware statement splitter, the rewrite of the T-SQL constructs the project uses into SQLite, and SQL Server types.
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;

namespace SqlServerStandIn;

enum TK { Ident, QIdent, Str, Num, Var, Op, LP, RP, Comma, Dot, Semi }

sealed class Tok
{
    public TK K; public string T; public string V;   // T: text sent to SQLite; V: value (string literal / identifier name / lower-case variable)
    public Tok(TK k, string t, string v = null) { K = k; T = t; V = v ?? t; }
    public bool Is(string kw) => K == TK.Ident && string.Equals(T, kw, StringComparison.OrdinalIgnoreCase);
    public bool IsOp(string op) => K == TK.Op && T == op;
    public bool IsName => K == TK.Ident || K == TK.QIdent;
    public override string ToString() => T;
}

/// <summary>An error that reaches the client as an ERROR token (SqlException).</summary>
sealed class SqlErr : Exception
{
    public int Number, Severity, State;
    public SqlErr(string msg, int number = 50000, int severity = 16, int state = 1) : base(msg) { Number = number; Severity = severity; State = state; }
}

enum SK { Int, BigInt, SmallInt, TinyInt, Bit, Dec, Float, DateTime, NVarChar, VarBinary }

/// <summary>A SQL Server type: what columns, variables and parameters are declared as, and what goes on the wire.</summary>
sealed class SqlType
{
    public SK K; public int Len = -1; public byte P = 18, S;   // Len: characters / bytes, -1 = MAX
    public bool Money;                                         // MONEY / SMALLMONEY: '' converts to 0
    public SqlType(SK k, int len = -1) { K = k; Len = len; }
    public static readonly SqlType Int = new(SK.Int), BigInt = new(SK.BigInt), Bit = new(SK.Bit), Float = new(SK.Float),
        DateTime = new(SK.DateTime), NVarChar = new(SK.NVarChar, 4000), Binary = new(SK.VarBinary);

    public static SqlType Parse(string decl)
    {
        if (string.IsNullOrWhiteSpace(decl)) return null;
        var m = Regex.Match(decl.Trim().ToUpperInvariant(), @"^([A-Z_0-9]+)\s*(?:\(\s*(MAX|-?\d+)\s*(?:,\s*(\d+)\s*)?\)|\s+(MAX))?");
        if (!m.Success) return null;
        string a = m.Groups[2].Value, sArg = m.Groups[3].Value;
        int len = a == "" ? (m.Groups[4].Success ? -1 : 0) : a == "MAX" ? -1 : int.Parse(a);
        switch (m.Groups[1].Value)
        {
            case "INT": case "INTEGER": return Int;
            case "BIGINT": return BigInt;
            case "SMALLINT": return new SqlType(SK.SmallInt);
            case "TINYINT": return new SqlType(SK.TinyInt);
            case "BIT": case "BOOLEAN": return Bit;
            case "DECIMAL": case "NUMERIC": case "DEC":
                return new SqlType(SK.Dec) { P = (byte)(len > 0 ? Math.Min(len, 38) : 18), S = (byte)(sArg == "" ? 0 : int.Parse(sArg)) };
            case "MONEY": return new SqlType(SK.Dec) { P = 19, S = 4, Money = true };
            case "SMALLMONEY": return new SqlType(SK.Dec) { P = 10, S = 4, Money = true };
            case "FLOAT": case "REAL": case "DOUBLE": return Float;
            // SMALLDATETIME, DATE and DATETIME2 all become DateTime, so a DATE value keeps its
            // time of day here. SQL Server's DATE drops the time.
            case "DATETIME": case "SMALLDATETIME": case "DATE": case "DATETIME2": return DateTime;
            // UNIQUEIDENTIFIER is handled as plain text here, with no format check. SQL Server has
            // its own 16-byte type that rejects strings which are not GUIDs.
            case "NVARCHAR": case "VARCHAR": case "NCHAR": case "CHAR": case "SYSNAME": case "UNIQUEIDENTIFIER":
                // When no length is given, VARCHAR and NVARCHAR get 30 and CHAR and NCHAR get 1,
                // whatever the context. SQL Server uses 1 for any of them in a declaration and 30
                // in CAST or CONVERT, so DECLARE @x varchar holds 30 characters here but only 1
                // there.
                return new SqlType(SK.NVarChar, len == 0 ? (m.Groups[1].Value.EndsWith("VARCHAR") ? 30 : 1) : len);
            case "TEXT": case "NTEXT": case "XML": return new SqlType(SK.NVarChar, -1);
            // Any length given for BINARY or VARBINARY is ignored and the value is kept whole. SQL
            // Server pads BINARY(n) to n bytes and truncates to n bytes.
            case "VARBINARY": case "BINARY": case "IMAGE": case "BLOB": return Binary;
            default: return null;
        }
    }

    public override string ToString() => K switch
    {
        SK.Dec => $"decimal({P},{S})", SK.NVarChar => Len < 0 ? "nvarchar(max)" : $"nvarchar({Len})",
        SK.VarBinary => "varbinary(max)", _ => K.ToString().ToLowerInvariant()
    };

    static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
    static SqlErr ConvErr(object v, string to) => new($"Conversion failed when converting the varchar value '{v}' to data type {to}.", 245);

    /// <summary>Converts a value (from SQLite, a parameter or a literal) the way SQL Server converts it to this type.</summary>
    public object Coerce(object v)
    {
        if (v == null || v is DBNull) return null;
        switch (K)
        {
            case SK.Int: case SK.BigInt: case SK.SmallInt: case SK.TinyInt:
                long l;
                if (v is string s) { s = s.Trim(); if (s == "") l = 0; else if (!long.TryParse(s, NumberStyles.Integer, Inv, out l)) throw ConvErr(v, "int"); }
                else if (v is bool b) l = b ? 1 : 0;
                else if (v is byte[]) throw ConvErr("0x..", "int");
                else if (v is System.DateTime) throw new SqlErr("Implicit conversion from data type datetime to int is not allowed.", 257);
                else l = (long)Math.Truncate(Convert.ToDecimal(v, Inv));
                long max = K == SK.BigInt ? long.MaxValue : K == SK.Int ? int.MaxValue : K == SK.SmallInt ? short.MaxValue : 255;
                if (l > max || l < (K == SK.TinyInt ? 0 : -max - 1)) throw new SqlErr($"Arithmetic overflow error converting expression to data type {this}.", 8115);
                return l;
            case SK.Bit:
                if (v is bool bb) return bb;
                if (v is string s2)
                {
                    s2 = s2.Trim();
                    if (s2.Equals("true", StringComparison.OrdinalIgnoreCase)) return true;
                    if (s2.Equals("false", StringComparison.OrdinalIgnoreCase)) return false;
                    if (!decimal.TryParse(s2, NumberStyles.Float, Inv, out var d2)) throw ConvErr(v, "bit");
                    return d2 != 0;
                }
                return Convert.ToDecimal(v, Inv) != 0;
            case SK.Dec:
                decimal d;
                if (v is string s3) { if (Money && s3.Trim() == "") d = 0; else if (!decimal.TryParse(s3.Trim(), NumberStyles.Float, Inv, out d)) throw new SqlErr("Error converting data type varchar to numeric.", 8114); }
                else if (v is bool b3) d = b3 ? 1 : 0;
                else d = Convert.ToDecimal(v, Inv);
                // The value is rounded to scale S, but precision P is never checked. Converting
                // 12345.6 to decimal(5,2) gives 12345.60 here, while SQL Server raises arithmetic
                // overflow error 8115.
                return Math.Round(d, S, MidpointRounding.AwayFromZero);
            case SK.Float:
                if (v is string s4) { if (!double.TryParse(s4.Trim(), NumberStyles.Float, Inv, out var f)) throw new SqlErr("Error converting data type varchar to float.", 8114); return f; }
                return Convert.ToDouble(v is bool b4 ? (b4 ? 1 : 0) : v, Inv);
            case SK.DateTime:
                if (v is System.DateTime dt) return dt;
                if (v is string s5) return ParseDate(s5) ?? throw new SqlErr("Conversion failed when converting date and/or time from character string.", 241);
                if (v is long || v is double || v is decimal) return new System.DateTime(1900, 1, 1).AddDays(Convert.ToDouble(v, Inv));
                throw new SqlErr($"Conversion to datetime is not allowed.", 257);
            case SK.NVarChar:
                string r = v switch
                {
                    string x => x, bool x => x ? "1" : "0", System.DateTime x => FmtDate(x), double x => x.ToString("R", Inv),
                    byte[] x => "0x" + Convert.ToHexString(x), IFormattable x => x.ToString(null, Inv), _ => v.ToString()
                };
                return Len > 0 && r.Length > Len ? r.Substring(0, Len) : r;
            default:
                return v is byte[] ? v : v is string s6 ? Encoding.UTF8.GetBytes(s6) : throw new SqlErr("Implicit conversion to varbinary is not allowed.", 257);
        }
    }

    public static string FmtDate(System.DateTime d) => d.ToString(d.Millisecond == 0 ? "yyyy-MM-dd HH:mm:ss" : "yyyy-MM-dd HH:mm:ss.fff", Inv);

    static readonly string[] DateFormats = { "yyyy-MM-dd HH:mm:ss.FFFFFFF", "yyyy-MM-dd HH:mm", "yyyy-MM-dd", "yyyy-MM-ddTHH:mm:ss.FFFFFFF", "yyyyMMdd", "yyyy/MM/dd HH:mm:ss.FFFFFFF", "yyyy/MM/dd" };
    public static System.DateTime? ParseDate(string s)
    {
        s = s.Trim();
        if (s == "") return new System.DateTime(1900, 1, 1);
        if (System.DateTime.TryParseExact(s, DateFormats, Inv, DateTimeStyles.None, out var d) || System.DateTime.TryParse(s, Inv, DateTimeStyles.None, out d)) return d;
        return null;
    }

    /// <summary>The value handed to SQLite: integers, reals, text (dates as 'yyyy-MM-dd HH:mm:ss[.fff]'), blobs.</summary>
    public static object ToSqlite(object v) => v switch
    {
        null or DBNull => null, bool b => b ? 1L : 0L, decimal d => (double)d, System.DateTime t => FmtDate(t),
        int i => (long)i, short sh => (long)sh, byte by => (long)by, float f => (double)f, Guid g => g.ToString(), _ => v
    };
}

static class Sql
{
    public static string U(string s) => s.ToUpperInvariant();
    static Tok Id(string s) => new(TK.Ident, s);
    static Tok Op(string s) => new(TK.Op, s);
    public static Tok Q(string name) => new(TK.QIdent, "\"" + name.Replace("\"", "\"\"") + "\"", name);
    public static Tok StrTok(string v) => new(TK.Str, "'" + v.Replace("'", "''") + "'", v);

    static bool IdStart(char c) => char.IsLetter(c) || c == '_' || c == '#' || c > 127;
    static bool IdChar(char c) => char.IsLetterOrDigit(c) || c == '_' || c == '#' || c == '$' || c > 127;

    /// <summary>Splits T-SQL text into tokens (comments dropped, N'' read as '', [x] as "x", the dbo. prefix dropped).</summary>
    public static List<Tok> Lex(string s)
    {
        var r = new List<Tok>(); int i = 0, n = s.Length;
        while (i < n)
        {
            char c = s[i];
            if (char.IsWhiteSpace(c)) { i++; continue; }
            if (c == '-' && i + 1 < n && s[i + 1] == '-') { while (i < n && s[i] != '\n') i++; continue; }
            if (c == '/' && i + 1 < n && s[i + 1] == '*') { int e = s.IndexOf("*/", i + 2, StringComparison.Ordinal); i = e < 0 ? n : e + 2; continue; }
            if ((c == 'N' || c == 'n') && i + 1 < n && s[i + 1] == '\'') { i++; c = '\''; }
            if (c == '\'')
            {
                var sb = new StringBuilder(); i++;
                while (true)
                {
                    if (i >= n) throw new SqlErr("Unclosed quotation mark after the character string '" + sb + "'.", 105);
                    if (s[i] == '\'') { if (i + 1 < n && s[i + 1] == '\'') { sb.Append('\''); i += 2; continue; } i++; break; }
                    sb.Append(s[i++]);
                }
                r.Add(StrTok(sb.ToString())); continue;
            }
            if (c == '[' || c == '"')
            {
                int e = s.IndexOf(c == '[' ? ']' : '"', i + 1);
                if (e < 0) throw new SqlErr("Unclosed quoted identifier.", 105);
                r.Add(Q(s.Substring(i + 1, e - i - 1))); i = e + 1; continue;
            }
            if (c == '@')
            {
                int j = i + 1; if (j < n && s[j] == '@') j++;
                while (j < n && IdChar(s[j])) j++;
                string v = s.Substring(i, j - i).ToLowerInvariant(); r.Add(new Tok(TK.Var, v, v)); i = j; continue;
            }
            if (char.IsDigit(c) || (c == '.' && i + 1 < n && char.IsDigit(s[i + 1])))
            {
                int j = i;
                if (c == '0' && j + 1 < n && (s[j + 1] == 'x' || s[j + 1] == 'X'))
                {
                    j += 2; while (j < n && Uri.IsHexDigit(s[j])) j++;
                    string hex = s.Substring(i + 2, j - i - 2); r.Add(new Tok(TK.Num, "X'" + (hex.Length % 2 == 1 ? "0" : "") + hex + "'")); i = j; continue;
                }
                while (j < n && (char.IsDigit(s[j]) || s[j] == '.')) j++;
                if (j < n && (s[j] == 'e' || s[j] == 'E') && j + 1 < n && (char.IsDigit(s[j + 1]) || s[j + 1] == '-' || s[j + 1] == '+')) { j += 2; while (j < n && char.IsDigit(s[j])) j++; }
                r.Add(new Tok(TK.Num, s.Substring(i, j - i))); i = j; continue;
            }
            if (IdStart(c)) { int j = i; while (j < n && IdChar(s[j])) j++; r.Add(new Tok(TK.Ident, s.Substring(i, j - i))); i = j; continue; }
            i++;
            switch (c)
            {
                case '(': r.Add(new Tok(TK.LP, "(")); continue;
                case ')': r.Add(new Tok(TK.RP, ")")); continue;
                case ',': r.Add(new Tok(TK.Comma, ",")); continue;
                case '.': r.Add(new Tok(TK.Dot, ".")); continue;
                case ';': r.Add(new Tok(TK.Semi, ";")); continue;
            }
            string two = i < n ? "" + c + s[i] : "";
            if (two is "<=" or ">=" or "<>" or "!=" or "||" or "!<" or "!>" or "+=" or "-=") { r.Add(Op(two)); i++; continue; }
            r.Add(Op(c.ToString()));
        }
        // dbo. / [dbo]. / dbo . name: the schema prefix goes (3-part dbo.table.column becomes table.column)
        for (int k = r.Count - 2; k >= 0; k--)
            if (r[k].IsName && r[k].V.Equals("dbo", StringComparison.OrdinalIgnoreCase) && r[k + 1].K == TK.Dot && (k == 0 || r[k - 1].K != TK.Dot))
                r.RemoveRange(k, 2);
        return r;
    }

    public static string Join(List<Tok> t)
    {
        var sb = new StringBuilder();
        for (int i = 0; i < t.Count; i++)
        {
            if (i > 0 && t[i].K != TK.Dot && t[i - 1].K != TK.Dot && t[i].K != TK.Comma && t[i].K != TK.RP && t[i - 1].K != TK.LP) sb.Append(' ');
            sb.Append(t[i].T);
        }
        return sb.ToString();
    }

    public static int Match(List<Tok> t, int lp)
    {
        for (int d = 0, i = lp; i < t.Count; i++)
        {
            if (t[i].K == TK.LP) d++;
            else if (t[i].K == TK.RP && --d == 0) return i;
        }
        throw new SqlErr("Incorrect syntax: missing ')'.", 102);
    }

    /// <summary>Splits t[from..to) at commas outside parentheses.</summary>
    public static List<List<Tok>> SplitCommas(List<Tok> t, int from, int to)
    {
        var r = new List<List<Tok>>(); var cur = new List<Tok>(); int d = 0;
        for (int i = from; i < to; i++)
        {
            if (t[i].K == TK.LP) d++; else if (t[i].K == TK.RP) d--;
            if (t[i].K == TK.Comma && d == 0) { r.Add(cur); cur = new List<Tok>(); continue; }
            cur.Add(t[i]);
        }
        if (cur.Count > 0 || r.Count > 0) r.Add(cur);
        return r;
    }

    public static readonly HashSet<string> StartKw = new(StringComparer.OrdinalIgnoreCase)
        { "SELECT", "UPDATE", "INSERT", "DELETE", "DECLARE", "SET", "EXEC", "EXECUTE", "IF", "RETURN", "RAISERROR" };

    /// <summary>Splits a batch into statements: at ';' and where a statement keyword starts at top level (T-SQL needs no separator).</summary>
    public static List<List<Tok>> Split(List<Tok> toks)
    {
        var res = new List<List<Tok>>(); var cur = new List<Tok>();
        int depth = 0; string head = null; bool sawSet = false, sawSel = false, ifCond = false;
        void Flush() { if (cur.Count > 0) res.Add(cur); cur = new List<Tok>(); }
        foreach (var t in toks)
        {
            if (t.K == TK.Semi && depth == 0) { Flush(); continue; }
            if (depth == 0 && t.K == TK.Ident && cur.Count > 0 && StartKw.Contains(t.T))
            {
                string kw = U(t.T); var prev = cur[^1]; bool cont = false;
                if (ifCond) { cont = true; ifCond = false; head = kw; sawSet = sawSel = false; }       // IF <cond> <action>
                else if (kw == "SELECT" && (prev.Is("UNION") || prev.Is("ALL") || prev.Is("EXCEPT") || prev.Is("INTERSECT"))) cont = true;
                else if (kw == "SELECT" && head == "INSERT" && !sawSel) cont = sawSel = true;   // INSERT ... SELECT
                else if (kw == "SET" && head == "UPDATE" && !sawSet) cont = sawSet = true;      // UPDATE t SET
                if (!cont) Flush();
            }
            if (cur.Count == 0) { head = t.K == TK.Ident ? U(t.T) : null; sawSet = sawSel = false; ifCond = head == "IF"; }
            else if (head == "INSERT" && t.Is("VALUES")) sawSel = true;
            cur.Add(t);
            if (t.K == TK.LP) depth++; else if (t.K == TK.RP) depth--;
        }
        Flush();
        return res;
    }

    static readonly HashSet<string> NotOperand = new(StringComparer.OrdinalIgnoreCase)
        { "CASE", "WHEN", "THEN", "ELSE", "END", "AND", "OR", "NOT", "AS", "FROM", "WHERE", "SELECT", "IS", "NULL", "LIKE", "IN", "BETWEEN", "ON", "BY", "DISTINCT" };

    /// <summary>The name of the column that f_splitstr declares (from the schema).</summary>
    public static string SplitCol = "col";
    static int splitSeq;

    /// <summary>Rewrites one statement or expression into SQLite: functions, TOP -> LIMIT, string + -> ||, @@ROWCOUNT.</summary>
    public static List<Tok> Rw(List<Tok> s)
    {
        var o = new List<Tok>(); var limits = new Dictionary<int, List<Tok>>(); int depth = 0;
        for (int i = 0; i < s.Count; i++)
        {
            var t = s[i];
            if (t.K == TK.Ident && i + 1 < s.Count && s[i + 1].K == TK.LP)
            {
                string f = U(t.T);
                if (f == "ISNULL") { o.Add(Id("IFNULL")); continue; }
                if (f is "GETDATE" or "SCOPE_IDENTITY" && i + 2 < s.Count && s[i + 2].K == TK.RP)
                {
                    // last_insert_rowid() is SQLite's last rowid for the whole connection and
                    // returns 0 when nothing was inserted. SQL Server's SCOPE_IDENTITY() is
                    // limited to the current scope and returns NULL when nothing was inserted
                    // there.
                    o.AddRange(Lex(f == "GETDATE" ? "datetime('now','localtime')" : "last_insert_rowid()")); i += 2; continue;
                }
                if (f is "CONVERT" or "DATEDIFF" or "F_SPLITSTR")
                {
                    int close = Match(s, i + 1);
                    var args = SplitCommas(s, i + 2, close).Select(Rw).ToList();
                    o.AddRange(Func(f, args)); i = close; continue;
                }
            }
            if (t.Is("TOP") && o.Count > 0 && (o[^1].Is("SELECT") || o[^1].Is("DISTINCT") || o[^1].Is("ALL")))
            {
                List<Tok> n;
                if (s[i + 1].K == TK.LP) { int close = Match(s, i + 1); n = Rw(s.GetRange(i + 2, close - i - 2)); i = close; }
                else { n = new List<Tok> { s[i + 1] }; i++; }
                limits[depth] = n; continue;
            }
            if (t.K == TK.LP) depth++;
            if (t.K == TK.RP) { if (limits.Remove(depth, out var n)) { o.Add(Id("LIMIT")); o.AddRange(n); } depth--; }
            if (t.K == TK.Var && t.V.StartsWith("@@"))
            {
                if (t.V == "@@rowcount") t = new Tok(TK.Var, "@__rowcount");
                else throw new SqlErr($"{t.V} is not supported by the stand-in.", 137);
            }
            if (t.K == TK.Op && t.T is "=" or "<>" or "!=" or "<" or ">" or "<=" or ">=" && i + 1 < s.Count && s[i + 1].K == TK.Num && !s[i + 1].T.StartsWith('X')) NumberColumn(o);
            o.Add(t);
        }
        if (limits.Remove(depth, out var last)) { o.Add(Id("LIMIT")); o.AddRange(last); }
        Concat(o);
        return o;
    }

    static readonly HashSet<string> CondStart = new(StringComparer.OrdinalIgnoreCase) { "WHERE", "AND", "OR", "ON", "WHEN", "NOT", "HAVING" };

    /// <summary>column compared with a number literal: SQL Server converts a text column to a number there, so the column is cast to NUMERIC.</summary>
    static void NumberColumn(List<Tok> o)
    {
        int n = o.Count > 3 && o[^2].K == TK.Dot && o[^3].IsName ? 3 : 1;
        if (o.Count <= n || !o[^1].IsName || NotOperand.Contains(o[^1].T) || !(o[^(n + 1)].K == TK.LP || (o[^(n + 1)].K == TK.Ident && CondStart.Contains(o[^(n + 1)].T)))) return;
        var col = o.GetRange(o.Count - n, n); o.RemoveRange(o.Count - n, n);
        // SQLite's CAST to NUMERIC turns non-numeric text such as 'abc' into 0, so the comparison
        // quietly goes on. SQL Server stops with a conversion error when a text column holding
        // 'abc' is compared with a number.
        o.AddRange(Lex("CAST(")); o.AddRange(col); o.AddRange(Lex("AS NUMERIC)"));
    }

    static List<Tok> Func(string f, List<List<Tok>> a)
    {
        string A(int i) => Join(a[i]);
        if (f == "CONVERT")
        {
            var type = a[0]; string tn = U(type[0].T);
            int? len = type.Count >= 4 && type[2].K == TK.Num ? int.Parse(type[2].T) : null;
            string style = a.Count > 2 ? A(2) : null;
            // Only styles 20 and 120 into a character type are formatted, as yyyy-mm-dd hh:mi:ss.
            // Any other style number falls through to a plain CAST, so the style is ignored. SQL
            // Server formats each style differently, for example 101 as mm/dd/yyyy.
            string fmt = style is "20" or "120" ? "%Y-%m-%d %H:%M:%S" : null;
            if (fmt != null && tn.Contains("CHAR"))
                return Lex(len != null ? $"substr(strftime('{fmt}', {A(1)}), 1, {len})" : $"strftime('{fmt}', {A(1)})");
            return Lex($"CAST({A(1)} AS {Join(type)})");
        }
        if (f == "DATEDIFF")
        {
            string D(int i) => A(i) == "0" ? "'1900-01-01'" : A(i);
            // Only the DD datepart is accepted, and it counts calendar days between the two dates.
            // SQL Server's DATEDIFF also takes year, month, hour, minute and the other dateparts.
            if (U(A(0)) != "DD") throw new SqlErr($"DATEDIFF({A(0)}, ...) is not supported by the stand-in.");
            return Lex($"CAST(julianday(date({D(2)})) - julianday(date({D(1)})) AS INTEGER)");
        }
        // f_splitstr(@s, sep): one row per item, as a derived table
        string cte = "__split" + Interlocked.Increment(ref splitSeq);
        string sep = A(1);
        var r = Lex($"(WITH RECURSIVE {cte}(v, rest) AS (SELECT NULL, CAST({A(0)} AS TEXT) || {sep} UNION ALL " +
                    $"SELECT substr(rest, 1, instr(rest, {sep}) - 1), substr(rest, instr(rest, {sep}) + length({sep})) FROM {cte} WHERE rest <> '' AND length({sep}) > 0) " +
                    $"SELECT v COLLATE NOCASE AS ");
        r.Add(Q(SplitCol)); r.AddRange(Lex($"FROM {cte} WHERE v IS NOT NULL)"));
        return r;
    }

    /// <summary>'+' is string concatenation when an operand next to it is a string literal, or when it chains with such a '+'.</summary>
    static void Concat(List<Tok> o)
    {
        var plus = new List<int>(); var depth = new int[o.Count]; int d = 0;
        for (int i = 0; i < o.Count; i++)
        {
            if (o[i].K == TK.RP) d--;
            depth[i] = d;
            if (o[i].K == TK.LP) d++;
            if (o[i].IsOp("+")) plus.Add(i);
        }
        if (plus.Count == 0) return;
        var cat = new HashSet<int>(plus.Where(p => (p > 0 && o[p - 1].K == TK.Str) || (p + 1 < o.Count && o[p + 1].K == TK.Str)));
        if (cat.Count == 0) return;
        bool changed = true;
        while (changed)
        {
            changed = false;
            for (int k = 0; k + 1 < plus.Count; k++)
            {
                int p = plus[k], q = plus[k + 1];
                if (depth[p] != depth[q] || cat.Contains(p) == cat.Contains(q) || !SingleOperand(o, depth, p + 1, q)) continue;
                cat.Add(p); cat.Add(q); changed = true;
            }
        }
        // A '+' with no string literal in its chain stays '+', and SQLite always treats '+' as
        // numeric addition. So @a + @b on two text values adds them as numbers here. SQL Server
        // chooses concatenation or addition from the operand types.
        foreach (int p in cat) o[p] = Op("||");
    }

    static bool SingleOperand(List<Tok> o, int[] depth, int from, int to)
    {
        if (from >= to) return false;
        for (int i = from; i < to; i++)
        {
            if (depth[i] != depth[from]) continue;
            var t = o[i];
            if (t.K is TK.Op or TK.Comma or TK.Semi || (t.K == TK.Ident && NotOperand.Contains(t.T))) return false;
        }
        return true;
    }

    /// <summary>The select list of a SELECT statement: [start, end) token range after SELECT [DISTINCT] [TOP n].</summary>
    public static (int start, int end) SelectList(List<Tok> st)
    {
        int i = 1;
        if (i < st.Count && (st[i].Is("DISTINCT") || st[i].Is("ALL"))) i++;
        if (i < st.Count && st[i].Is("TOP")) { i++; i = st[i].K == TK.LP ? Match(st, i) + 1 : i + 1; if (i < st.Count && st[i].Is("PERCENT")) i++; }
        int start = i;
        for (int d = 0; i < st.Count; i++)
        {
            if (st[i].K == TK.LP) d++; else if (st[i].K == TK.RP) d--;
            if (d == 0 && st[i].K == TK.Ident && (st[i].Is("FROM") || st[i].Is("WHERE") || st[i].Is("GROUP") || st[i].Is("ORDER") || st[i].Is("HAVING")
                || st[i].Is("UNION") || st[i].Is("INTO") || st[i].Is("EXCEPT") || st[i].Is("INTERSECT") || st[i].Is("OPTION"))) break;
        }
        return (start, i);
    }

    /// <summary>UPDATE t SET ... FROM t a JOIN x b ON c [...] [WHERE w]  ->  UPDATE t AS a SET ... FROM x b [...] WHERE (c) [AND (w)].</summary>
    public static List<Tok> UpdateFrom(List<Tok> st)
    {
        int f = -1, set = -1;
        for (int i = 0, d = 0; i < st.Count; i++)
        {
            if (st[i].K == TK.LP) d++; else if (st[i].K == TK.RP) d--;
            if (d == 0 && set < 0 && st[i].Is("SET")) set = i;
            if (d == 0 && set >= 0 && st[i].Is("FROM")) { f = i; break; }
        }
        if (f < 0 || set != 2 || f + 1 >= st.Count || !st[f + 1].IsName) return st;
        string target = st[1].V, table = st[f + 1].V; int k = f + 2;
        if (k < st.Count && st[k].Is("AS")) k++;
        string alias = k < st.Count && st[k].IsName && !IsJoinWord(st[k]) && !st[k].Is("WHERE") ? st[k++].V : table;
        if (!table.Equals(target, StringComparison.OrdinalIgnoreCase) && !alias.Equals(target, StringComparison.OrdinalIgnoreCase)) return st;
        var setPart = st.GetRange(set, f - set);
        for (int i = setPart.Count - 3; i >= 1; i--)          // SET a.col = ... -> SET col = ...
            if (setPart[i].IsName && setPart[i].V.Equals(alias, StringComparison.OrdinalIgnoreCase) && setPart[i + 1].K == TK.Dot
                && (setPart[i - 1].Is("SET") || setPart[i - 1].K == TK.Comma)) setPart.RemoveRange(i, 2);
        var o = new List<Tok> { st[0], Q(table), Id("AS"), Q(alias) }; o.AddRange(setPart);
        var rest = st.GetRange(k, st.Count - k);
        int w = -1;
        for (int i = 0, d = 0; i < rest.Count; i++) { if (rest[i].K == TK.LP) d++; else if (rest[i].K == TK.RP) d--; if (d == 0 && rest[i].Is("WHERE")) { w = i; break; } }
        var where = w >= 0 ? rest.GetRange(w + 1, rest.Count - w - 1) : null;
        var from = w >= 0 ? rest.GetRange(0, w) : rest;
        List<Tok> cond = null;
        if (from.Count > 0 && from[0].K == TK.Comma) from.RemoveAt(0);
        else if (from.Count > 0)
        {
            int j = 0; while (j < from.Count && (from[j].Is("INNER") || from[j].Is("JOIN"))) j++;
            // Only INNER JOIN, plain JOIN or a comma may follow the target table. SQL Server's
            // UPDATE ... FROM also accepts LEFT, RIGHT, FULL and CROSS joins, which raise an error
            // here.
            if (j == 0) throw new SqlErr("UPDATE ... FROM with this join is not supported by the stand-in.");
            from.RemoveRange(0, j);
            int on = -1, end = from.Count;
            for (int i = 0, d = 0; i < from.Count; i++)
            {
                if (from[i].K == TK.LP) d++; else if (from[i].K == TK.RP) d--;
                if (d == 0 && on < 0 && from[i].Is("ON")) on = i;
                else if (d == 0 && on >= 0 && IsJoinWord(from[i])) { end = i; break; }
            }
            if (on < 0) throw new SqlErr("UPDATE ... FROM: JOIN without ON.");
            cond = from.GetRange(on + 1, end - on - 1);
            from.RemoveRange(on, end - on);
        }
        if (from.Count > 0) { o.Add(Id("FROM")); o.AddRange(from); }
        if (cond != null || where != null)
        {
            o.Add(Id("WHERE"));
            if (cond != null) { o.Add(new Tok(TK.LP, "(")); o.AddRange(cond); o.Add(new Tok(TK.RP, ")")); }
            if (cond != null && where != null) o.Add(Id("AND"));
            if (where != null) { o.Add(new Tok(TK.LP, "(")); o.AddRange(where); o.Add(new Tok(TK.RP, ")")); }
        }
        return o;
    }

    static bool IsJoinWord(Tok t) => t.Is("JOIN") || t.Is("INNER") || t.Is("LEFT") || t.Is("RIGHT") || t.Is("CROSS") || t.Is("FULL");
}
