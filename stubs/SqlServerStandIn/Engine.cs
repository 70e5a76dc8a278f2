// Stand-in for the SQL Server database (a TDS server on SQLite) that this project's code reaches unchanged; not part of the product.
// Engine.cs: runs T-SQL batches, procedure stand-ins (stubs/procs/*.sql) and the schema (db/schema.sql) on one SQLite database.
using System.Globalization;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;
using SQLitePCL;
using static SqlServerStandIn.Sql;

namespace SqlServerStandIn;

sealed class Var { public SqlType T; public object V; }

sealed class Scope
{
    public readonly Dictionary<string, Var> Vars = new(StringComparer.OrdinalIgnoreCase);
    public long RowCount;
    public int Depth;
}

sealed class Col { public string Name; public SqlType T; }

/// <summary>Where results go: the TDS reply.</summary>
interface ISink
{
    void Result(List<Col> cols, List<object[]> rows, bool inProc);
    void Count(byte cmd, long n, bool inProc);
    void Info(string msg);
}

sealed class Param { public string Name; public SqlType T; public List<Tok> Default; public bool Output; }
sealed class Proc { public string Name; public List<Param> Params = new(); public List<List<Tok>> Body; }
sealed class Arg { public string Name; public object Value; public bool Default, Output; public string VarRef; }

sealed class Engine
{
    public readonly object Lock = new();
    readonly SqliteConnection conn;
    readonly sqlite3 db;
    readonly Dictionary<string, Proc> procs = new(StringComparer.OrdinalIgnoreCase);
    readonly Dictionary<string, SqlType> byName = new(StringComparer.OrdinalIgnoreCase);   // column name -> type where all tables agree

    public Engine()
    {
        conn = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = ":memory:" }.ToString());
        conn.Open();
        db = conn.Handle;
    }

    // ---------- running statements ----------

    public void Batch(string text, Scope sc, ISink sink, bool inProc) => Run(Split(Lex(text)), sc, sink, inProc);

    int? Run(List<List<Tok>> stmts, Scope sc, ISink sink, bool inProc)
    {
        foreach (var st in stmts)
        {
            var r = Exec(st, sc, sink, inProc);
            if (r.HasValue) return r;
        }
        return null;
    }

    int? Exec(List<Tok> st, Scope sc, ISink sink, bool inProc)
    {
        switch (U(st[0].T))
        {
            case "DECLARE": Declare(st, sc); return null;
            case "SET":
                if (st.Count < 4 || st[1].K != TK.Var) return null;             // SET NOCOUNT ON and other options: nothing to do
                if (!st[2].IsOp("=")) throw new SqlErr($"Incorrect syntax near '{st[2].T}'.", 102);
                var v = Lookup(sc, st[1].V);
                v.V = v.T.Coerce(Eval(st.GetRange(3, st.Count - 3), sc));
                sc.RowCount = 1; return null;
            case "SELECT": Select(st, sc, sink, inProc); return null;
            case "INSERT": case "UPDATE": case "DELETE":
                if (U(st[0].T) != "UPDATE" && st.Count > 1 && st[1].IsName && !st[1].Is("INTO") && !st[1].Is("FROM"))   // INSERT t / DELETE t
                    st = st.Take(1).Append(new Tok(TK.Ident, U(st[0].T) == "INSERT" ? "INTO" : "FROM")).Concat(st.Skip(1)).ToList();
                var r = Query(Join(Rw(U(st[0].T) == "UPDATE" ? UpdateFrom(st) : st)), sc);
                sc.RowCount = r.Changes;
                sink.Count(U(st[0].T) switch { "INSERT" => (byte)0xC3, "DELETE" => (byte)0xC4, _ => (byte)0xC5 }, r.Changes, inProc);
                return null;
            case "EXEC": case "EXECUTE": ExecProc(st, sc, sink); return null;
            case "IF":
                int a = 2;
                for (int d = 0; a < st.Count; a++)
                {
                    if (st[a].K == TK.LP) d++; else if (st[a].K == TK.RP) d--;
                    if (d == 0 && st[a].K == TK.Ident && StartKw.Contains(st[a].T)) break;
                }
                if (a >= st.Count) throw new SqlErr("IF without a statement (the stand-in takes IF <condition> <statement>).", 102);
                var cond = Lex("CASE WHEN"); cond.AddRange(st.GetRange(1, a - 1)); cond.AddRange(Lex("THEN 1 ELSE 0 END"));
                return Eval(cond, sc) is long l && l == 1 ? Exec(st.GetRange(a, st.Count - a), sc, sink, inProc) : null;
            case "RETURN":
                return st.Count == 1 ? 0 : (int)((long?)SqlType.Int.Coerce(Eval(st.GetRange(1, st.Count - 1), sc)) ?? 0);
            case "RAISERROR": Raise(st, sc, sink); return null;
            default: throw new SqlErr($"Incorrect syntax near '{st[0].T}' (statement not supported by the stand-in).", 102);
        }
    }

    static string Str(object v) => (string)new SqlType(SK.NVarChar, -1).Coerce(v) ?? "";

    static Var Lookup(Scope sc, string name) =>
        sc.Vars.TryGetValue(name, out var v) ? v : throw new SqlErr($"Must declare the scalar variable \"{name}\".", 137, 15, 2);

    void Declare(List<Tok> st, Scope sc)
    {
        foreach (var part in SplitCommas(st, 1, st.Count))
        {
            if (part.Count < 2 || part[0].K != TK.Var) throw new SqlErr("Incorrect syntax near 'DECLARE'.", 102);
            int i = part[1].Is("AS") ? 2 : 1, eq = part.FindIndex(t => t.IsOp("="));
            var typeToks = part.GetRange(i, (eq < 0 ? part.Count : eq) - i);
            var type = SqlType.Parse(Join(typeToks)) ?? throw new SqlErr($"Column, parameter, or variable #1: Cannot find data type {Join(typeToks)} (or it is not supported by the stand-in).", 2715);
            var v = sc.Vars[part[0].V] = new Var { T = type };
            if (eq >= 0) v.V = type.Coerce(Eval(part.GetRange(eq + 1, part.Count - eq - 1), sc));
        }
    }

    object Eval(List<Tok> expr, Scope sc)
    {
        var t = Lex("SELECT"); t.AddRange(expr);
        var r = Query(Join(Rw(t)), sc);
        return r.Rows.Count > 0 ? r.Rows[0][0] : null;
    }

    void Raise(List<Tok> st, Scope sc, ISink sink)
    {
        if (st.Count < 3 || st[1].K != TK.LP) throw new SqlErr("Incorrect syntax near 'RAISERROR'.", 102);
        var vals = SplitCommas(st, 2, Match(st, 1)).Select(a => Eval(a, sc)).ToList();
        int k = 3;
        string msg = vals[0] is string s ? s : $"Error {vals[0]}";
        // Flags, width and precision in a format are matched but dropped here, so '%5d' prints the
        // bare value, unlike SQL Server's RAISERROR, which applies them.
        msg = Regex.Replace(msg, @"%%|%[-+ 0#]*(\d+|\*)?(\.\d+)?(h|l|I64)?[sdiuoxX]", m => m.Value == "%%" ? "%" : k < vals.Count ? Str(vals[k++]) : "(null)");
        // A RAISERROR with only a message is accepted here with severity 16 and state 1, whereas
        // SQL Server's syntax requires both values.
        int sev = vals.Count > 1 ? (int)(long)SqlType.Int.Coerce(vals[1]) : 16, state = vals.Count > 2 ? (int)(long)SqlType.Int.Coerce(vals[2]) : 1;
        if (sev <= 10) sink.Info(msg);
        else throw new SqlErr(msg, 50000, sev, state);
    }

    // ---------- SELECT ----------

    void Select(List<Tok> st, Scope sc, ISink sink, bool inProc)
    {
        var (s, e) = SelectList(st);
        var items = SplitCommas(st, s, e);
        List<Tok> Build(IEnumerable<List<Tok>> its)
        {
            var o = st.GetRange(0, s);
            foreach (var it in its) { if (o.Count > s) o.Add(new Tok(TK.Comma, ",")); o.AddRange(it); }
            o.AddRange(st.GetRange(e, st.Count - e));
            return o;
        }
        if (items.Count > 0 && items[0].Count > 2 && items[0][0].K == TK.Var && items[0][1].IsOp("="))
        {   // SELECT @v = expr, ... [FROM ...]: assignment from the last row; no row leaves the variables as they were
            if (items.Any(it => it.Count < 3 || it[0].K != TK.Var || !it[1].IsOp("=")))
                throw new SqlErr("A SELECT statement that assigns a value to a variable must not be combined with data-retrieval operations.", 141);
            var vars = items.Select(it => Lookup(sc, it[0].V)).ToList();
            var ra = Query(Join(Rw(Build(items.Select(it => it.GetRange(2, it.Count - 2))))), sc);
            if (ra.Rows.Count > 0) for (int i = 0; i < vars.Count; i++) vars[i].V = vars[i].T.Coerce(ra.Rows[^1][i]);
            sc.RowCount = ra.Rows.Count;
            return;
        }
        for (int i = 0; i < items.Count; i++)   // SELECT 'alias' = expr / alias = expr
        {
            var it = items[i];
            if (it.Count > 2 && (it[0].K == TK.Str || it[0].IsName) && it[1].IsOp("="))
            {
                var n = it.GetRange(2, it.Count - 2); n.Add(new Tok(TK.Ident, "AS")); n.Add(Q(it[0].V)); items[i] = n;
            }
        }
        var info = items.Select(it => Analyze(it, sc)).ToList();
        var r = Query(Join(Rw(Build(items))), sc);
        bool mapped = info.Count == r.Names.Length && !info.Any(x => x.star);
        var cols = new List<Col>();
        for (int c = 0; c < r.Names.Length; c++)
        {
            string name = mapped ? info[c].name : r.Names[c];
            var type = (mapped ? info[c].hint : null) ?? SqlType.Parse(r.Decl[c]);
            if (type == null && name != "" && byName.TryGetValue(name, out var bt) && bt != null && r.Rows.All(row => Converts(bt, row[c]))) type = bt;
            cols.Add(new Col { Name = name, T = type ?? Infer(r.Rows, c) });
        }
        sc.RowCount = r.Rows.Count;
        sink.Result(cols, r.Rows, inProc);
    }

    static bool Converts(SqlType t, object v)
    {
        try { t.Coerce(v); return true; } catch (SqlErr) { return false; } catch (FormatException) { return false; } catch (OverflowException) { return false; }
    }

    static SqlType Infer(List<object[]> rows, int c)
    {
        bool i = false, f = false, s = false, b = false; bool big = false;
        foreach (var row in rows)
            switch (row[c])
            {
                case long l: i = true; big |= l > int.MaxValue || l < int.MinValue; break;
                case double: f = true; break;
                case string: s = true; break;
                case byte[]: b = true; break;
            }
        return b ? SqlType.Binary : s ? SqlType.NVarChar : f ? SqlType.Float : i ? (big ? SqlType.BigInt : SqlType.Int) : SqlType.NVarChar;
    }

    /// <summary>Column name and type hint of one select-list item, as SQL Server would name and type it.</summary>
    static (string name, SqlType hint, bool star) Analyze(List<Tok> it, Scope sc)
    {
        if (it.Count == 0) return ("", null, false);
        if (it[^1].IsOp("*")) return ("", null, true);
        string name = null; var ex = it;
        if (it.Count >= 3 && it[^2].Is("AS")) { name = it[^1].V; ex = it.GetRange(0, it.Count - 2); }
        else if (it.Count >= 2 && (it[^1].K == TK.QIdent || (it[^1].K == TK.Ident && !it[^1].Is("END") && !it[^1].Is("NULL")))
                 && it[^2].K is TK.Ident or TK.QIdent or TK.Str or TK.Num or TK.Var or TK.RP && !it[^2].Is("CASE") && !it[^2].Is("ELSE") && !it[^2].Is("THEN"))
        { name = it[^1].V; ex = it.GetRange(0, it.Count - 1); }
        bool colRef = ex.Count % 2 == 1 && Enumerable.Range(0, ex.Count).All(i => i % 2 == 0 ? ex[i].IsName : ex[i].K == TK.Dot);
        name ??= colRef ? ex[^1].V : "";
        SqlType hint = null;
        bool Whole(string f) => ex.Count >= 3 && ex[0].Is(f) && ex[1].K == TK.LP && Match(ex, 1) == ex.Count - 1;
        if (ex.Count == 1 && ex[0].K == TK.Var)
            hint = ex[0].V == "@@rowcount" ? SqlType.Int : ex[0].V.StartsWith("@@") ? null : Lookup(sc, ex[0].V).T;
        else if (ex.Count == 1 && ex[0].K == TK.Str) hint = SqlType.NVarChar;
        else if (ex.Count == 1 && ex[0].K == TK.Num && ex[0].T.Contains('.')) hint = new SqlType(SK.Dec) { P = 38, S = (byte)(ex[0].T.Length - ex[0].T.IndexOf('.') - 1) };
        else if (Whole("CAST"))
        {
            int asAt = -1;
            for (int i = 2, d = 1; i < ex.Count - 1; i++) { if (ex[i].K == TK.LP) d++; else if (ex[i].K == TK.RP) d--; if (d == 1 && ex[i].Is("AS")) asAt = i; }
            if (asAt > 0) hint = SqlType.Parse(Join(ex.GetRange(asAt + 1, ex.Count - asAt - 2)));
        }
        else if (Whole("CONVERT")) hint = SqlType.Parse(Join(SplitCommas(ex, 2, ex.Count - 1)[0]));
        else if (Whole("GETDATE")) hint = SqlType.DateTime;
        else if (Whole("COUNT")) hint = SqlType.Int;
        if (hint != null && hint.K == SK.NVarChar) hint = SqlType.NVarChar;
        return (name, hint, false);
    }

    // ---------- SQLite ----------

    sealed class RawResult { public string[] Names, Decl; public List<object[]> Rows = new(); public int Changes; }

    RawResult Query(string sql, Scope sc)
    {
        if (raw.sqlite3_prepare_v2(db, sql, out sqlite3_stmt stmt) != raw.SQLITE_OK)
        {
            string err = raw.sqlite3_errmsg(db).utf8_to_string();
            stmt?.Dispose();
            // Statements SQLite rejects fail with SQLite's own message plus the rewritten text,
            // not with SQL Server's message and error number.
            throw new SqlErr(err + " [stand-in SQL: " + sql + "]");
        }
        using (stmt)
        {
            int np = raw.sqlite3_bind_parameter_count(stmt);
            for (int i = 1; i <= np; i++)
            {
                string name = raw.sqlite3_bind_parameter_name(stmt, i).utf8_to_string();
                object v = SqlType.ToSqlite(name == "@__rowcount" ? sc.RowCount : Lookup(sc, name).V);
                switch (v)
                {
                    case null: raw.sqlite3_bind_null(stmt, i); break;
                    case long l: raw.sqlite3_bind_int64(stmt, i, l); break;
                    case double d: raw.sqlite3_bind_double(stmt, i, d); break;
                    case byte[] b: raw.sqlite3_bind_blob(stmt, i, b); break;
                    default: raw.sqlite3_bind_text(stmt, i, v.ToString()); break;
                }
            }
            int nc = raw.sqlite3_column_count(stmt);
            var r = new RawResult { Names = new string[nc], Decl = new string[nc] };
            for (int c = 0; c < nc; c++) { r.Names[c] = raw.sqlite3_column_name(stmt, c).utf8_to_string(); r.Decl[c] = raw.sqlite3_column_decltype(stmt, c).utf8_to_string(); }
            int rc;
            while ((rc = raw.sqlite3_step(stmt)) == raw.SQLITE_ROW)
            {
                var row = new object[nc];
                for (int c = 0; c < nc; c++)
                    row[c] = raw.sqlite3_column_type(stmt, c) switch
                    {
                        raw.SQLITE_INTEGER => raw.sqlite3_column_int64(stmt, c),
                        raw.SQLITE_FLOAT => raw.sqlite3_column_double(stmt, c),
                        raw.SQLITE_TEXT => raw.sqlite3_column_text(stmt, c).utf8_to_string(),
                        raw.SQLITE_BLOB => raw.sqlite3_column_blob(stmt, c).ToArray(),
                        _ => null
                    };
                r.Rows.Add(row);
            }
            if (rc != raw.SQLITE_DONE) throw new SqlErr(raw.sqlite3_errmsg(db).utf8_to_string());
            r.Changes = nc == 0 ? raw.sqlite3_changes(db) : 0;
            return r;
        }
    }

    // ---------- procedures ----------

    void ExecProc(List<Tok> st, Scope sc, ISink sink)
    {
        int i = 1; string rv = null;
        if (i + 1 < st.Count && st[i].K == TK.Var && st[i + 1].IsOp("=")) { rv = st[i].V; Lookup(sc, rv); i += 2; }
        if (i >= st.Count || !st[i].IsName) throw new SqlErr("Incorrect syntax near 'EXEC'.", 102);
        string name = st[i++].V;
        // Every prefix before the last dotted part is dropped, so dbo.p and p reach the same
        // procedure here, whereas SQL Server resolves the schema and database parts.
        while (i + 1 < st.Count && st[i].K == TK.Dot && st[i + 1].IsName) { name = st[i + 1].V; i += 2; }
        var args = new List<Arg>();
        foreach (var part in i < st.Count ? SplitCommas(st, i, st.Count) : new List<List<Tok>>())
        {
            var a = new Arg(); var v = part;
            if (v.Count > 0 && (v[^1].Is("OUTPUT") || v[^1].Is("OUT"))) { a.Output = true; v = v.GetRange(0, v.Count - 1); }
            if (v.Count > 2 && v[0].K == TK.Var && v[1].IsOp("=")) { a.Name = v[0].V; v = v.GetRange(2, v.Count - 2); }
            if (v.Count == 1 && v[0].K == TK.Var) { a.VarRef = v[0].V; a.Value = Lookup(sc, v[0].V).V; }
            else if (v.Count == 1 && v[0].K == TK.Str) a.Value = v[0].V;
            else if (v.Count == 1 && v[0].K == TK.Num || v.Count == 2 && (v[0].IsOp("-") || v[0].IsOp("+")) && v[1].K == TK.Num)
                a.Value = Num((v[0].IsOp("-") ? "-" : "") + v[^1].T);
            else if (v.Count == 1 && v[0].Is("DEFAULT")) a.Default = true;
            else if (v.Count == 1 && v[0].Is("NULL")) a.Value = null;
            else if (v.Count == 1 && v[0].IsName) a.Value = v[0].V;
            else throw new SqlErr($"Incorrect syntax near '{Join(v)}' (a procedure argument must be a variable or a constant).", 102);
            args.Add(a);
        }
        int ret = Call(name, args, sc, sink, out var ps);
        if (rv != null) Lookup(sc, rv).V = Lookup(sc, rv).T.Coerce((long)ret);
    }

    static object Num(string s) => long.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out var l) ? l : decimal.Parse(s, NumberStyles.Float, CultureInfo.InvariantCulture);

    public bool HasProc(string name) => procs.ContainsKey(name);

    /// <summary>Runs a procedure stand-in: binds the arguments (by name or position), runs the body, copies OUTPUT values back to the caller's variables.</summary>
    public int Call(string name, List<Arg> args, Scope caller, ISink sink, out Scope ps)
    {
        if (!procs.TryGetValue(name, out var p)) throw new SqlErr($"Could not find stored procedure '{name}'.", 2812, 16, 62);
        if (caller.Depth >= 32) throw new SqlErr("Maximum stored procedure nesting level exceeded (limit 32).", 217);
        var sc = ps = new Scope { Depth = caller.Depth + 1 };
        var bound = new Dictionary<Arg, Param>(); int pos = 0; bool named = false;
        foreach (var a in args)
        {
            Param prm;
            if (a.Name != null)
            {
                named = true;
                prm = p.Params.Find(x => x.Name.Equals(a.Name, StringComparison.OrdinalIgnoreCase))
                      ?? throw new SqlErr($"{a.Name} is not a parameter for procedure {p.Name}.", 8145, 16, 2);
            }
            else
            {
                if (named) throw new SqlErr($"Must pass parameter number {pos + 1} and subsequent parameters as '@name = value'. After the form '@name = value' has been used, all subsequent parameters must be passed in the form '@name = value'.", 119, 15);
                if (pos >= p.Params.Count) throw new SqlErr($"Procedure or function {p.Name} has too many arguments specified.", 8144, 16, 2);
                prm = p.Params[pos++];
            }
            if (a.Output && !prm.Output) throw new SqlErr($"The formal parameter \"{prm.Name}\" was not declared as an OUTPUT parameter, but the actual parameter passed in requested output.", 8162, 16, 2);
            if (!a.Default) ps.Vars[prm.Name] = new Var { T = prm.T, V = prm.T.Coerce(a.Value) };
            bound[a] = prm;
        }
        foreach (var prm in p.Params.Where(x => !sc.Vars.ContainsKey(x.Name)))
        {
            if (prm.Default == null) throw new SqlErr($"Procedure or function '{p.Name}' expects parameter '{prm.Name}', which was not supplied.", 201, 16, 4);
            ps.Vars[prm.Name] = new Var { T = prm.T, V = prm.T.Coerce(Eval(prm.Default, ps)) };
        }
        int ret = Run(p.Body, ps, sink, true) ?? 0;
        caller.RowCount = ps.RowCount;
        foreach (var (a, prm) in bound)
            if (a.Output && a.VarRef != null) { var v = Lookup(caller, a.VarRef); v.V = v.T.Coerce(ps.Vars[prm.Name].V); }
        return ret;
    }

    public void LoadProc(string text)
    {
        var t = Lex(text);
        if (t.Count > 0 && t[^1].Is("GO")) t.RemoveAt(t.Count - 1);
        if (t.Count < 4 || !t[0].Is("CREATE") || !t[1].Is("PROCEDURE") && !t[1].Is("PROC"))
            throw new SqlErr("a procedure file must start with CREATE PROCEDURE");
        var p = new Proc { Name = t[2].V };
        int i = 3, asAt = i;
        for (int d = 0; asAt < t.Count; asAt++) { if (t[asAt].K == TK.LP) d++; else if (t[asAt].K == TK.RP) d--; if (d == 0 && t[asAt].Is("AS")) break; }
        if (asAt >= t.Count) throw new SqlErr("CREATE PROCEDURE without AS");
        int pe = asAt;
        if (i < pe && t[i].K == TK.LP && Match(t, i) == pe - 1) { i++; pe--; }
        if (i < pe)
            foreach (var part in SplitCommas(t, i, pe))
            {
                var prm = new Param { Name = part[0].V }; var rest = part.GetRange(1, part.Count - 1);
                if (rest.Count > 0 && rest[0].Is("AS")) rest.RemoveAt(0);
                while (rest.Count > 0 && (rest[^1].Is("OUTPUT") || rest[^1].Is("OUT"))) { prm.Output = true; rest.RemoveAt(rest.Count - 1); }
                int eq = rest.FindIndex(x => x.IsOp("="));
                if (eq >= 0) { prm.Default = rest.GetRange(eq + 1, rest.Count - eq - 1); rest = rest.GetRange(0, eq); }
                prm.T = SqlType.Parse(Join(rest)) ?? throw new SqlErr($"unknown type {Join(rest)} of {prm.Name}");
                p.Params.Add(prm);
            }
        var body = t.GetRange(asAt + 1, t.Count - asAt - 1);
        if (body.Count > 1 && body[0].Is("BEGIN") && body[^1].Is("END")) body = body.GetRange(1, body.Count - 2);
        p.Body = Split(body);
        procs[p.Name] = p;
    }

    // ---------- schema ----------

    sealed class NullSink : ISink
    {
        public void Result(List<Col> cols, List<object[]> rows, bool inProc) { }
        public void Count(byte cmd, long n, bool inProc) { }
        public void Info(string msg) { }
    }

    public void LoadSchema(string text)
    {
        foreach (var batch in Regex.Split(text, @"^\s*GO\s*;?\s*$", RegexOptions.Multiline | RegexOptions.IgnoreCase))
        {
            var t = Lex(batch);
            if (t.Count == 0) continue;
            // Unlike SQL Server, no function is created here; the only thing kept is the first
            // column name of a table-valued f_splitstr, which is stored in SplitCol.
            if (t[0].Is("CREATE") && t.Count > 1 && t[1].Is("FUNCTION"))
            {
                int tb = t.FindIndex(x => x.Is("TABLE"));
                if (t[2].V.Equals("f_splitstr", StringComparison.OrdinalIgnoreCase) && tb > 0 && tb + 2 < t.Count && t[tb + 1].K == TK.LP) SplitCol = t[tb + 2].V;
                continue;
            }
            bool view = t[0].Is("CREATE") && t.Count > 1 && t[1].Is("VIEW");
            int a = view ? t.FindIndex(x => x.Is("AS")) : -1;
            if (view && t[a + 1].Is("SELECT"))   // types of the view's expression columns (SQLite declares none), for the column-name lookup below
            {
                var body = t.GetRange(a + 1, t.Count - a - 1);
                var (s0, e0) = SelectList(body);
                foreach (var it in SplitCommas(body, s0, e0))
                    if (Analyze(it, new Scope()) is var (nm, hint, _) && nm != "" && hint != null) viewCols.Add((nm, hint));
            }
            if (t[0].Is("CREATE") && t[1].Is("TABLE")) CreateTable(t);
            else if (view)
            {
                var o = Lex("CREATE VIEW"); o.AddRange(t.GetRange(2, a - 2)); o.Add(new Tok(TK.Ident, "AS")); o.AddRange(Rw(t.GetRange(a + 1, t.Count - a - 1)));
                Query(Join(o), new Scope());
            }
            else Batch(batch, new Scope(), new NullSink(), false);
        }
        // column name -> declared type, where every table and view that has the column agrees
        var seen = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        foreach (var (col, ty) in viewCols) Agree(col, ty);
        foreach (var row in Query("SELECT name FROM sqlite_master WHERE type IN ('table','view') AND name NOT LIKE 'sqlite%'", new Scope()).Rows)
            foreach (var c in Query($"PRAGMA table_info(\"{row[0]}\")", new Scope()).Rows)
            {
                string col = (string)c[1]; var ty = SqlType.Parse(c[2] as string);
                if (ty != null) Agree(col, ty);
            }
        void Agree(string col, SqlType ty)
        {
            if (!seen.Add(col)) { if (byName.TryGetValue(col, out var old) && (old == null || old.ToString() != ty.ToString())) byName[col] = null; }
            else byName[col] = ty;
        }
    }

    readonly List<(string, SqlType)> viewCols = new();

    static readonly HashSet<string> TableConstraint = new(StringComparer.OrdinalIgnoreCase) { "CONSTRAINT", "PRIMARY", "UNIQUE", "FOREIGN", "CHECK", "INDEX" };

    /// <summary>CREATE TABLE: T-SQL types kept as declared (so decltype reports them), IDENTITY -> autoincrement, text columns COLLATE NOCASE.</summary>
    void CreateTable(List<Tok> t)
    {
        string table = t[2].V;
        int close = Match(t, 3);
        var defs = SplitCommas(t, 4, close);
        bool tablePk = defs.Any(d => d.Count > 1 && TableConstraint.Contains(d[0].T) && d.Any(x => x.Is("PRIMARY")));
        var outDefs = new List<string>(); var after = new List<string>();
        foreach (var d in defs)
        {
            var def = d.Where(x => !x.Is("CLUSTERED") && !x.Is("NONCLUSTERED") && !x.Is("ROWGUIDCOL")).ToList();
            if (TableConstraint.Contains(def[0].T) && def[0].K == TK.Ident) { outDefs.Add(Join(Rw(def))); continue; }
            string col = def[0].V; int i = 2;
            string type = def[1].V;
            if (i < def.Count && def[i].K == TK.LP)
            {
                int m = Match(def, i);
                type += def[i + 1].Is("MAX") ? " MAX" : Join(def.GetRange(i, m - i + 1));
                i = m + 1;
            }
            var st = SqlType.Parse(type);
            bool identity = false, pk = false; long seed = 1;
            var rest = new List<Tok>();
            for (; i < def.Count; i++)
            {
                if (def[i].Is("IDENTITY"))
                {
                    identity = true;
                    // Only the seed is read, so the increment of IDENTITY(seed, increment) is
                    // ignored and ids always step by 1 here, unlike SQL Server, which uses the
                    // declared increment.
                    if (i + 1 < def.Count && def[i + 1].K == TK.LP) { int m = Match(def, i + 1); if (m > i + 2) seed = long.Parse(def[i + 2].T); i = m; }
                }
                else if (def[i].Is("COLLATE")) i++;
                else if (def[i].Is("PRIMARY") && i + 1 < def.Count && def[i + 1].Is("KEY")) { pk = true; i++; }
                else if (def[i].Is("DEFAULT") && i + 2 < def.Count && def[i + 1].K == TK.Ident && def[i + 2].K == TK.LP)
                {   // DEFAULT GETDATE() -> DEFAULT (datetime(...))
                    int m = Match(def, i + 2);
                    rest.Add(def[i]); rest.Add(new Tok(TK.LP, "(")); rest.AddRange(Rw(def.GetRange(i + 1, m - i))); rest.Add(new Tok(TK.RP, ")"));
                    i = m;
                }
                else rest.Add(def[i]);
            }
            var restRw = Rw(rest);
            string q = Q(col).T;
            // Both identity forms here accept an explicit value in the identity column, whereas
            // SQL Server rejects one unless IDENTITY_INSERT is on.
            if (identity && !tablePk && (pk || !defs.Any(x => x.Any(y => y.Is("PRIMARY")))))
            {
                restRw.RemoveAll(x => x.Is("NOT") || x.Is("NULL"));
                outDefs.Add($"{q} INTEGER PRIMARY KEY AUTOINCREMENT {Join(restRw)}");
                if (seed != 1) after.Add($"INSERT INTO sqlite_sequence(name, seq) VALUES ('{table}', {seed - 1})");
                continue;
            }
            if (identity)
            {   // identity beside another primary key: numbered by rowid after the insert
                for (int j = 0; j + 1 < restRw.Count; j++) if (restRw[j].Is("NOT") && restRw[j + 1].Is("NULL")) restRw.RemoveRange(j, 2);
                after.Add($"CREATE TRIGGER \"__identity_{table}_{col}\" AFTER INSERT ON {Q(table).T} FOR EACH ROW WHEN NEW.{q} IS NULL " +
                          $"BEGIN UPDATE {Q(table).T} SET {q} = NEW.rowid + {seed - 1} WHERE rowid = NEW.rowid; END");
            }
            outDefs.Add($"{q} {type}{(pk ? " PRIMARY KEY" : "")}{(st != null && st.K == SK.NVarChar ? " COLLATE NOCASE" : "")} {Join(restRw)}".TrimEnd());
        }
        Query($"CREATE TABLE {Q(table).T} ({string.Join(", ", outDefs)})", new Scope());
        foreach (var s in after) Query(s, new Scope());
    }
}
