// Stand-in for the SQL Server database (a TDS server on SQLite) that this project's code reaches unchanged; not part of the product.
// Program.cs: command line (--port, --schema, --procs), loads the schema and the procedure stand-ins, serves TDS on 127.0.0.1.
using System.Net;
using System.Net.Sockets;
using System.Text;
using SqlServerStandIn;

Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
var opt = new Dictionary<string, string>();
for (int i = 0; i + 1 < args.Length; i += 2) opt[args[i].TrimStart('-').ToLowerInvariant()] = args[i + 1];
if (!opt.TryGetValue("port", out var port))
{
    Console.Error.WriteLine("usage: SqlServerStandIn --port N [--schema schema.sql] [--procs dir]");
    return 2;
}
var eng = new Engine();
try
{
    if (opt.TryGetValue("schema", out var schema)) eng.LoadSchema(File.ReadAllText(schema));
}
catch (SqlErr e) { Console.Error.WriteLine("schema: " + e.Message); return 1; }
if (opt.TryGetValue("procs", out var dir) && Directory.Exists(dir))
    foreach (var f in Directory.GetFiles(dir, "*.sql").OrderBy(f => f, StringComparer.Ordinal))
        try { eng.LoadProc(File.ReadAllText(f)); }
        catch (SqlErr e) { Console.Error.WriteLine($"{Path.GetFileName(f)}: {e.Message}"); }
var listener = new TcpListener(IPAddress.Loopback, int.Parse(port));
listener.Start();
Console.WriteLine($"listening on 127.0.0.1:{((IPEndPoint)listener.LocalEndpoint).Port}");
Console.Out.Flush();
while (true)
{
    var c = listener.AcceptTcpClient();
    new Thread(() => Session.Accept(c, eng)) { IsBackground = true }.Start();
}
