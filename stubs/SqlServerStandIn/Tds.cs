// Stand-in for the SQL Server database (a TDS server on SQLite) that this project's code reaches unchanged; not part of the product.
// Tds.cs: the MS-TDS side (PRELOGIN, LOGIN7, SQL batch, RPC, ATTENTION) and the tokens of the replies.
using System.Buffers.Binary;
using System.Globalization;
using System.Net.Sockets;
using System.Numerics;
using System.Text;

namespace SqlServerStandIn;

/// <summary>Builds a reply's token stream; also the sink that statements write their results to.</summary>
sealed class Reply : ISink
{
    public readonly MemoryStream Ms = new();
    public static readonly byte[] Collation = { 0x04, 0x08, 0xD0, 0x00, 0x00 };   // Chinese_PRC_CI_AS: LCID 0x0804, code page 936
    public bool Rpc;

    public void B(int b) => Ms.WriteByte((byte)b);
    public void U16(int v) { B(v); B(v >> 8); }
    public void I32(int v) { Span<byte> s = stackalloc byte[4]; BinaryPrimitives.WriteInt32LittleEndian(s, v); Ms.Write(s); }
    public void U64(ulong v) { Span<byte> s = stackalloc byte[8]; BinaryPrimitives.WriteUInt64LittleEndian(s, v); Ms.Write(s); }
    public void Bytes(byte[] b) => Ms.Write(b);
    public void BVar(string s) { B(s.Length); Bytes(Encoding.Unicode.GetBytes(s)); }
    public void USVar(string s) { U16(s.Length); Bytes(Encoding.Unicode.GetBytes(s)); }

    /// <summary>A token whose body is prefixed by its 2-byte length.</summary>
    public void Token(int type, Action body)
    {
        B(type); long at = Ms.Position; U16(0); body();
        long end = Ms.Position; Ms.Position = at; U16((int)(end - at - 2)); Ms.Position = end;
    }

    public void EnvChange(int type, string nv, string ov) => Token(0xE3, () => { B(type); BVar(nv); BVar(ov); });
    public void Done(int token, int status, int cmd, long count) { B(token); U16(status); U16(cmd); U64((ulong)count); }

    public void Message(int token, SqlErr e) => Token(token, () =>
    {
        I32(e.Number); B(e.State); B(e.Severity); USVar(e.Message.Length > 4000 ? e.Message.Substring(0, 4000) : e.Message);
        // The line number is always sent as 1 and the procedure name is left empty, unlike SQL
        // Server, which reports the procedure and the line that raised the message.
        BVar("SqlServerStandIn"); BVar(""); I32(1);
    });

    public void Info(string msg) => Message(0xAB, new SqlErr(msg, 0, 0, 1));

    public void Count(byte cmd, long n, bool inProc) => Done(inProc || Rpc ? 0xFF : 0xFD, 0x11, cmd, n);   // DONE_MORE | DONE_COUNT

    // wire form of a column / parameter type: text as nvarchar(4000) or nvarchar(max), decimals as decimal(38,s), blobs as varbinary(max)
    static SqlType Wire(SqlType t, IEnumerable<object> values) => t.K switch
    {
        SK.NVarChar => new SqlType(SK.NVarChar, t.Len < 0 || values.Any(v => v is string s && s.Length > 4000) ? -1 : 4000),
        SK.Dec => new SqlType(SK.Dec) { P = 38, S = t.S },
        _ => t
    };

    public void TypeInfo(SqlType t)
    {
        switch (t.K)
        {
            case SK.Int: B(0x26); B(4); break;
            case SK.BigInt: B(0x26); B(8); break;
            case SK.SmallInt: B(0x26); B(2); break;
            case SK.TinyInt: B(0x26); B(1); break;
            case SK.Bit: B(0x68); B(1); break;
            // Decimals reach this case with precision 38, set by Wire, unlike SQL Server, which
            // sends the declared precision of the column or parameter.
            case SK.Dec: B(0x6A); B(17); B(t.P); B(t.S); break;
            case SK.Float: B(0x6D); B(8); break;
            case SK.DateTime: B(0x6F); B(8); break;
            case SK.NVarChar: B(0xE7); U16(t.Len < 0 ? 0xFFFF : 8000); Bytes(Collation); break;
            default: B(0xA5); U16(0xFFFF); break;
        }
    }

    public void Value(SqlType t, object v)
    {
        if (t.K is SK.NVarChar or SK.VarBinary)
        {
            byte[] data = v == null ? null : v as byte[] ?? Encoding.Unicode.GetBytes((string)v);
            if (t.K == SK.NVarChar && t.Len >= 0) { if (data == null) U16(0xFFFF); else { U16(data.Length); Bytes(data); } return; }
            if (data == null) { U64(ulong.MaxValue); return; }
            U64((ulong)data.Length);
            if (data.Length > 0) { I32(data.Length); Bytes(data); }
            I32(0);
            return;
        }
        if (v == null) { B(0); return; }
        switch (t.K)
        {
            case SK.Int: B(4); I32((int)(long)v); break;
            case SK.BigInt: B(8); U64((ulong)(long)v); break;
            case SK.SmallInt: B(2); U16((int)(long)v); break;
            case SK.TinyInt: B(1); B((int)(long)v); break;
            case SK.Bit: B(1); B((bool)v ? 1 : 0); break;
            case SK.Float: B(8); U64((ulong)BitConverter.DoubleToInt64Bits((double)v)); break;
            case SK.Dec:
                var d = (decimal)v;
                var mag = BigInteger.Parse(Math.Abs(d).ToString("F" + t.S, CultureInfo.InvariantCulture).Replace(".", ""));
                var bytes = mag.ToByteArray(isUnsigned: true);
                if (bytes.Length > 16) throw new SqlErr("Arithmetic overflow error converting numeric to data type numeric.", 8115);
                B(17); B(d < 0 ? 0 : 1); Bytes(bytes); for (int i = bytes.Length; i < 16; i++) B(0);
                break;
            case SK.DateTime:
                var dt = (DateTime)v; var base0 = new DateTime(1900, 1, 1);
                int days = (int)Math.Floor((dt.Date - base0).TotalDays);
                long ticks = (long)Math.Round(dt.TimeOfDay.TotalMilliseconds * 0.3);
                if (ticks >= 25920000) { days++; ticks = 0; }
                B(8); I32(days); I32((int)ticks);
                break;
        }
    }

    public void Result(List<Col> cols, List<object[]> rows, bool inProc)
    {
        // Every nvarchar column is sent as nvarchar(max), so Wire never chooses the 4000 form for
        // result sets, unlike SQL Server, which sends each column's declared length.
        var types = cols.Select((c, i) => c.T.K == SK.NVarChar ? new SqlType(SK.NVarChar, -1) : c.T).ToList();
        var conv = rows.Select(r => types.Select((t, i) => t.Coerce(r[i])).ToArray()).ToList();   // conversion errors before any token
        var wire = types.Select((t, i) => Wire(cols[i].T, conv.Select(r => r[i]))).ToList();
        B(0x81); U16(cols.Count);
        // Every column is sent with user type 0 and the nullable flag, unlike SQL Server, which
        // reports each column's real nullability and flags.
        for (int i = 0; i < cols.Count; i++) { I32(0); U16(0x0001); TypeInfo(wire[i]); BVar(cols[i].Name); }
        foreach (var r in conv) { B(0xD1); for (int i = 0; i < r.Length; i++) Value(wire[i], r[i]); }
        Count(0xC1, rows.Count, inProc);
    }

    public void ReturnValue(int ordinal, string name, SqlType t, object v)
    {
        v = t.Coerce(v);
        var w = Wire(t, new[] { v });
        B(0xAC); U16(ordinal); BVar(name); B(0x01); I32(0); U16(0x0001); TypeInfo(w); Value(w, v);
    }
}

/// <summary>One client connection.</summary>
sealed class Session
{
    readonly Stream s; readonly Engine eng;
    int packetSize = 4096; byte packetId;
    uint tdsVersion = 0x74000004;

    public Session(Stream stream, Engine engine) { s = stream; eng = engine; }

    bool ReadMessage(out byte type, out byte status, out byte[] data)
    {
        var ms = new MemoryStream(); var hdr = new byte[8];
        type = 0; status = 0; data = null; bool first = true;
        while (true)
        {
            if (!Fill(hdr)) return false;
            int len = hdr[2] << 8 | hdr[3];
            var body = new byte[Math.Max(0, len - 8)];
            if (!Fill(body)) return false;
            if (first) { type = hdr[0]; status = hdr[1]; first = false; }
            ms.Write(body);
            if ((hdr[1] & 0x01) != 0) break;
        }
        data = ms.ToArray();
        return true;
    }

    bool Fill(byte[] b)
    {
        for (int n = 0; n < b.Length;) { int r = s.Read(b, n, b.Length - n); if (r <= 0) return false; n += r; }
        return true;
    }

    void Send(byte type, byte[] payload)
    {
        int max = packetSize - 8, off = 0;
        do
        {
            int n = Math.Min(max, payload.Length - off);
            var p = new byte[n + 8];
            p[0] = type; p[1] = (byte)(off + n >= payload.Length ? 1 : 0);
            p[2] = (byte)((n + 8) >> 8); p[3] = (byte)(n + 8); p[6] = ++packetId;
            Buffer.BlockCopy(payload, off, p, 8, n);
            s.Write(p); off += n;
        } while (off < payload.Length);
        s.Flush();
    }

    public void Serve()
    {
        while (ReadMessage(out byte type, out byte status, out byte[] data))
        {
            switch (type)
            {
                case 0x12: Send(4, PreLogin()); break;
                case 0x10: Send(4, Login(data)); break;
                case 0x01: Send(4, Request(data, false)); break;
                case 0x03: Send(4, Request(data, true)); break;
                // Each request runs to completion before the next message is read, so an attention
                // only gets its DONE_ATTN acknowledgement and cancels nothing, unlike SQL Server,
                // which stops the running request.
                case 0x06: { var r = new Reply(); r.Done(0xFD, 0x20, 0, 0); Send(4, r.Ms.ToArray()); break; }   // ATTENTION: acknowledge
                default: { var r = new Reply(); r.Message(0xAA, new SqlErr($"TDS message type {type} is not supported by the stand-in.")); r.Done(0xFD, 0x02, 0, 0); Send(4, r.Ms.ToArray()); break; }
            }
        }
    }

    static byte[] PreLogin()
    {
        // options: VERSION, ENCRYPTION = NOT_SUP (2), INSTOPT, THREADID, MARS
        byte[][] vals = { new byte[] { 10, 50, 0x06, 0x40, 0, 0 }, new byte[] { 2 }, new byte[] { 0 }, Array.Empty<byte>(), new byte[] { 0 } };
        var ms = new MemoryStream(); int off = vals.Length * 5 + 1;
        for (int i = 0; i < vals.Length; i++) { ms.WriteByte((byte)i); ms.WriteByte((byte)(off >> 8)); ms.WriteByte((byte)off); ms.WriteByte(0); ms.WriteByte((byte)vals[i].Length); off += vals[i].Length; }
        ms.WriteByte(0xFF);
        foreach (var v in vals) ms.Write(v);
        return ms.ToArray();
    }

    byte[] Login(byte[] d)
    {
        // The user name and password in the login record are never read, so every login succeeds,
        // unlike SQL Server, which authenticates them.
        tdsVersion = BinaryPrimitives.ReadUInt32LittleEndian(d.AsSpan(4));
        int size = BinaryPrimitives.ReadInt32LittleEndian(d.AsSpan(8));
        int dbOff = BinaryPrimitives.ReadUInt16LittleEndian(d.AsSpan(68)), dbLen = BinaryPrimitives.ReadUInt16LittleEndian(d.AsSpan(70));
        string dbName = dbLen > 0 ? Encoding.Unicode.GetString(d, dbOff, dbLen * 2) : "PDA";
        var r = new Reply();
        r.EnvChange(1, dbName, "master");
        r.Token(0xE3, () => { r.B(7); r.B(5); r.Bytes(Reply.Collation); r.B(0); });
        r.EnvChange(2, "us_english", "");
        r.Token(0xAD, () =>
        {
            r.B(1); r.B(0x74); r.B(0); r.B(0); r.B(4);      // TDS 7.4
            r.BVar("Microsoft SQL Server"); r.B(10); r.B(50); r.B(0x06); r.B(0x40);   // 10.50.1600
        });
        int newSize = size <= 0 ? 4096 : Math.Clamp(size, 512, 32767);
        r.EnvChange(4, newSize.ToString(CultureInfo.InvariantCulture), packetSize.ToString(CultureInfo.InvariantCulture));
        r.Done(0xFD, 0, 0, 0);
        var reply = r.Ms.ToArray();
        packetSize = newSize;
        return reply;
    }

    sealed class RpcParam { public string Name; public byte Status; public SqlType T; public object V; }

    byte[] Request(byte[] d, bool rpc)
    {
        var r = new Reply { Rpc = rpc };
        int pos = 0;
        // Only the ALL_HEADERS total length is read, to skip past the headers; the transaction
        // descriptor and other headers in them are ignored, unlike SQL Server.
        if (tdsVersion >= 0x72000000 && d.Length >= 4) pos = (int)BinaryPrimitives.ReadUInt32LittleEndian(d);   // ALL_HEADERS
        int final = 0;
        try
        {
            if (!rpc)
            {
                string text = Encoding.Unicode.GetString(d, pos, d.Length - pos);
                // All sessions share one engine lock, so batches from different connections never
                // run at the same time, unlike SQL Server, which runs them concurrently.
                lock (eng.Lock) eng.Batch(text, new Scope(), r, false);
            }
            else
                while (pos < d.Length) { pos = Rpc(d, pos, r); if (pos < d.Length && (d[pos] == 0x80 || d[pos] == 0xFF)) pos++; }
        }
        catch (SqlErr e) { r.Message(0xAA, e); final = 0x02; }
        catch (Exception e) when (e is not IOException) { r.Message(0xAA, new SqlErr(e.Message)); final = 0x02; }
        if (!rpc) r.Done(0xFD, final, 0, 0);
        else if (final != 0) r.Done(0xFE, final, 0, 0);
        return r.Ms.ToArray();
    }

    int Rpc(byte[] d, int pos, Reply r)
    {
        string proc; int nameLen = BinaryPrimitives.ReadUInt16LittleEndian(d.AsSpan(pos)); pos += 2;
        if (nameLen == 0xFFFF)
        {
            int id = BinaryPrimitives.ReadUInt16LittleEndian(d.AsSpan(pos)); pos += 2;
            // Only procedure id 10 is accepted, unlike SQL Server, which also accepts its other
            // well-known ids such as those for sp_prepare and sp_execute.
            proc = id == 10 ? "sp_executesql" : throw new SqlErr($"RPC procedure id {id} is not supported by the stand-in.");
        }
        else { proc = Encoding.Unicode.GetString(d, pos, nameLen * 2); pos += nameLen * 2; }
        // Option flags such as with-recompile and no-metadata are skipped and have no effect here.
        pos += 2;   // option flags
        var ps = new List<RpcParam>();
        while (pos < d.Length && d[pos] != 0x80 && d[pos] != 0xFF)
        {
            var p = new RpcParam(); int n = d[pos++];
            p.Name = Encoding.Unicode.GetString(d, pos, n * 2); pos += n * 2;
            p.Status = d[pos++];
            (p.T, p.V) = ReadTyped(d, ref pos);
            ps.Add(p);
        }
        var sc = new Scope(); int ret = 0;
        var outs = new List<(int ordinal, RpcParam p, string var)>();
        lock (eng.Lock)
        {
            string bare = proc.Split('.').Last().Trim('[', ']');
            if (bare.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase))
            {
                string stmt = ps.Count > 0 ? ps[0].V as string : null;
                if (stmt == null) throw new SqlErr("Procedure expects parameter '@statement' of type 'ntext/nchar/nvarchar'.", 214);
                string decl = ps.Count > 1 ? ps[1].V as string ?? "" : "";
                var declared = decl == "" ? new List<string>() : Sql.SplitCommas(Sql.Lex(decl), 0, Sql.Lex(decl).Count).Where(x => x.Count > 0).Select(x => x[0].V).ToList();
                for (int i = 2; i < ps.Count; i++)
                {
                    var p = ps[i]; string name = p.Name != "" ? p.Name : i - 2 < declared.Count ? declared[i - 2] : "@p" + (i - 2);
                    if ((p.Status & 0x02) != 0) throw NotSupplied(decl, stmt, name);
                    sc.Vars[name] = new Var { T = p.T, V = p.V };
                    if ((p.Status & 0x01) != 0) outs.Add((i, p, name));
                }
                foreach (var name in declared) if (!sc.Vars.ContainsKey(name)) throw NotSupplied(decl, stmt, name);
                eng.Batch(stmt, sc, r, true);
            }
            else
            {
                if (!eng.HasProc(bare)) throw new SqlErr($"Could not find stored procedure '{proc}'.", 2812, 16, 62);
                var args = new List<Arg>();
                for (int i = 0; i < ps.Count; i++)
                {
                    var p = ps[i]; string name = p.Name == "" ? null : p.Name;
                    args.Add(new Arg { Name = name, Value = p.V, Default = (p.Status & 0x02) != 0, Output = (p.Status & 0x01) != 0 });
                }
                ret = eng.Call(bare, args, sc, r, out var inner);
                for (int i = 0; i < ps.Count; i++)
                    if ((ps[i].Status & 0x01) != 0 && inner.Vars.TryGetValue(ps[i].Name, out var v)) { sc.Vars[ps[i].Name] = v; outs.Add((i, ps[i], ps[i].Name)); }
            }
        }
        r.B(0x79); r.I32(ret);   // RETURNSTATUS
        foreach (var (ordinal, p, name) in outs) r.ReturnValue(ordinal, p.Name, p.T, sc.Vars[name].V);
        r.Done(0xFE, 0, 0, 0);
        return pos;
    }

    static SqlErr NotSupplied(string decl, string stmt, string name) =>
        new($"The parameterized query '({decl}){stmt}' expects the parameter '{name}', which was not supplied.", 8178, 16, 1);

    static Encoding CodePage(byte[] d, int at)
    {
        int lcid = d[at] | d[at + 1] << 8 | (d[at + 2] & 0x0F) << 16;
        int cp = d[at + 4] != 0 ? 1252 : lcid switch { 0x0409 or 0x0809 or 0 => 1252, 0x0404 or 0x0c04 => 950, 0x0411 => 932, 0x0412 => 949, _ => 936 };
        return Encoding.GetEncoding(cp);
    }

    /// <summary>Reads a parameter's TYPE_INFO and value (RPC).</summary>
    static (SqlType, object) ReadTyped(byte[] d, ref int at)
    {
        int pos = at;
        var res = Read();
        at = pos;
        return res;
        (SqlType, object) Read() {
        byte type = d[pos++];
        ushort U16() { var v = BinaryPrimitives.ReadUInt16LittleEndian(d.AsSpan(pos)); pos += 2; return v; }
        uint U32() { var v = BinaryPrimitives.ReadUInt32LittleEndian(d.AsSpan(pos)); pos += 4; return v; }
        byte[] Take(int n) { var b = d.AsSpan(pos, n).ToArray(); pos += n; return b; }
        byte[] Plp()
        {
            ulong total = BinaryPrimitives.ReadUInt64LittleEndian(d.AsSpan(pos)); pos += 8;
            if (total == ulong.MaxValue) return null;
            var ms = new MemoryStream();
            for (uint n; (n = U32()) != 0;) ms.Write(Take((int)n));
            return ms.ToArray();
        }
        object Fixed(int len, SqlType t)
        {
            var b = Take(len);
            return t.K switch
            {
                SK.Bit => b[0] != 0,
                SK.Float => len == 4 ? (double)BitConverter.ToSingle(b) : BitConverter.ToDouble(b),
                SK.Dec => len == 4 ? BitConverter.ToInt32(b) / 10000m : ((long)BitConverter.ToInt32(b) << 32 | BitConverter.ToUInt32(b, 4)) / 10000m,
                SK.DateTime => len == 4 ? new DateTime(1900, 1, 1).AddDays(BitConverter.ToUInt16(b)).AddMinutes(BitConverter.ToUInt16(b, 2))
                                        : new DateTime(1900, 1, 1).AddDays(BitConverter.ToInt32(b)).AddMilliseconds(Math.Round(BitConverter.ToUInt32(b, 4) / 0.3)),
                _ => len switch { 1 => (long)b[0], 2 => (long)BitConverter.ToInt16(b), 4 => (long)BitConverter.ToInt32(b), _ => BitConverter.ToInt64(b) }
            };
        }
        switch (type)
        {
            case 0x30: return (new SqlType(SK.TinyInt), Fixed(1, SqlType.Int));
            case 0x34: return (new SqlType(SK.SmallInt), Fixed(2, SqlType.Int));
            case 0x38: return (SqlType.Int, Fixed(4, SqlType.Int));
            case 0x7F: return (SqlType.BigInt, Fixed(8, SqlType.Int));
            case 0x32: return (SqlType.Bit, Fixed(1, SqlType.Bit));
            case 0x3E: return (SqlType.Float, Fixed(8, SqlType.Float));
            case 0x3B: return (SqlType.Float, Fixed(4, SqlType.Float));
            case 0x3D: return (SqlType.DateTime, Fixed(8, SqlType.DateTime));
            case 0x3A: return (SqlType.DateTime, Fixed(4, SqlType.DateTime));
            case 0x3C: return (new SqlType(SK.Dec) { P = 19, S = 4 }, Fixed(8, new SqlType(SK.Dec)));
            case 0x7A: return (new SqlType(SK.Dec) { P = 10, S = 4 }, Fixed(4, new SqlType(SK.Dec)));
            case 0x26: case 0x68: case 0x6D: case 0x6E: case 0x6F:
            {
                int max = d[pos++]; int len = d[pos++];
                SqlType t = type switch
                {
                    0x26 => max switch { 1 => new SqlType(SK.TinyInt), 2 => new SqlType(SK.SmallInt), 8 => SqlType.BigInt, _ => SqlType.Int },
                    0x68 => SqlType.Bit, 0x6D => SqlType.Float, 0x6E => new SqlType(SK.Dec) { P = 19, S = 4 }, _ => SqlType.DateTime
                };
                return (t, len == 0 ? null : Fixed(len, t.K is SK.TinyInt or SK.SmallInt or SK.BigInt ? SqlType.Int : t));
            }
            case 0x6A: case 0x6C:
            {
                pos++; byte prec = d[pos++], scale = d[pos++]; int len = d[pos++];
                var t = new SqlType(SK.Dec) { P = prec, S = scale };
                if (len == 0) return (t, null);
                bool pos1 = d[pos++] == 1;
                var mag = new BigInteger(Take(len - 1), isUnsigned: true);
                var v = (decimal)mag / (decimal)BigInteger.Pow(10, scale);
                return (t, pos1 ? v : -v);
            }
            // A uniqueidentifier parameter becomes an uppercase nvarchar string, unlike SQL
            // Server, which keeps it typed as uniqueidentifier.
            case 0x24: { pos++; int len = d[pos++]; return (SqlType.NVarChar, len == 0 ? null : new Guid(Take(16)).ToString().ToUpperInvariant()); }
            case 0x28: { int len = d[pos++]; if (len == 0) return (SqlType.DateTime, null); var b = Take(3); return (SqlType.DateTime, new DateTime(1, 1, 1).AddDays(b[0] | b[1] << 8 | b[2] << 16)); }
            case 0x29: case 0x2A: case 0x2B:
            {
                int scale = d[pos++]; int len = d[pos++];
                if (len == 0) return (SqlType.DateTime, null);
                int tl = scale <= 2 ? 3 : scale <= 4 ? 4 : 5;
                var tb = Take(tl); long units = 0; for (int i = tl - 1; i >= 0; i--) units = units << 8 | tb[i];
                var time = TimeSpan.FromTicks(units * (long)Math.Pow(10, 7 - scale));
                if (type == 0x29) return (SqlType.DateTime, new DateTime(1900, 1, 1) + time);
                var b = Take(3); var dt = new DateTime(1, 1, 1).AddDays(b[0] | b[1] << 8 | b[2] << 16) + time;
                if (type == 0x2B) { short off = BinaryPrimitives.ReadInt16LittleEndian(d.AsSpan(pos)); pos += 2; dt = dt.AddMinutes(off); }
                return (SqlType.DateTime, dt);
            }
            case 0xE7: case 0xEF: case 0xA7: case 0xAF:
            {
                int max = U16(); int coll = pos; pos += 5;
                bool uni = type is 0xE7 or 0xEF;
                var enc = uni ? Encoding.Unicode : CodePage(d, coll);
                var t = new SqlType(SK.NVarChar, max == 0xFFFF ? -1 : uni ? max / 2 : max);
                byte[] b;
                if (max == 0xFFFF) b = Plp();
                else { int len = U16(); b = len == 0xFFFF ? null : Take(len); }
                return (t, b == null ? null : enc.GetString(b));
            }
            case 0xA5: case 0xAD:
            {
                int max = U16(); byte[] b;
                if (max == 0xFFFF) b = Plp();
                else { int len = U16(); b = len == 0xFFFF ? null : Take(len); }
                return (SqlType.Binary, b);
            }
            case 0x63: case 0x23: case 0x22:
            {
                U32(); int coll = pos; if (type != 0x22) pos += 5;
                uint len = U32(); var b = len == 0xFFFFFFFF ? null : Take((int)len);
                if (type == 0x22) return (SqlType.Binary, b);
                return (new SqlType(SK.NVarChar, -1), b == null ? null : (type == 0x63 ? Encoding.Unicode : CodePage(d, coll)).GetString(b));
            }
            default: throw new SqlErr($"Parameter type 0x{type:X2} is not supported by the stand-in.");
        }
        }
    }

    public static void Accept(TcpClient c, Engine eng)
    {
        using (c)
        {
            c.NoDelay = true;
            try { new Session(c.GetStream(), eng).Serve(); }
            catch (IOException) { }
            catch (Exception e) { Console.Error.WriteLine("connection error: " + e); }
        }
    }
}
