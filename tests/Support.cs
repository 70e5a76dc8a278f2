// Helpers of the job tests: calls on the program that run.sh started (PDA_BASE_URL) and rows in
// the database stand-in that it started (PDA_DB, reached through Mono's SqlClient).
using System;
using System.Data.SqlClient;
using System.Linq;
using System.Net;
using System.Text;
using Newtonsoft.Json.Linq;

namespace PDAWcf.Tests
{
    public static class Api
    {
        public static readonly string BaseUrl = Environment.GetEnvironmentVariable("PDA_BASE_URL") ?? "http://127.0.0.1:8080";

        /// <summary>GET service.svc/op?name=value&amp;... and the parsed JSON reply.</summary>
        public static JToken Svc(string service, string op, params object[] nameValues)
        {
            var query = string.Join("&", Enumerable.Range(0, nameValues.Length / 2).Select(i =>
                nameValues[2 * i] + "=" + Uri.EscapeDataString(Convert.ToString(nameValues[2 * i + 1]))));
            using (var web = new WebClient { Encoding = Encoding.UTF8 })
                return JToken.Parse(web.DownloadString(BaseUrl + "/" + service + ".svc/" + op + (query == "" ? "" : "?" + query)));
        }

        /// <summary>GET on the main Android service.</summary>
        public static JToken Get(string op, params object[] nameValues)
        {
            return Svc("Pelvalio_Android_PDAService", op, nameValues);
        }

        /// <summary>POST a body and the parsed JSON reply.</summary>
        public static JToken Post(string path, byte[] body, string contentType)
        {
            using (var web = new WebClient { Encoding = Encoding.UTF8 })
            {
                web.Headers[HttpRequestHeader.ContentType] = contentType;
                return JToken.Parse(Encoding.UTF8.GetString(web.UploadData(BaseUrl + "/" + path, body)));
            }
        }

        /// <summary>The HTTP status of a call that fails.</summary>
        public static HttpStatusCode Fails(Action call)
        {
            var e = Xunit.Assert.Throws<WebException>(call);
            return ((HttpWebResponse)e.Response).StatusCode;
        }

        public static byte[] Download(string url)
        {
            using (var web = new WebClient())
                return web.DownloadData(url);
        }
    }

    public static class Db
    {
        static readonly string Conn = Environment.GetEnvironmentVariable("PDA_DB")
            ?? "Data Source=127.0.0.1,14330;Initial Catalog=PDA;User ID=sa;Password=sa;Encrypt=false;";

        static SqlCommand Command(SqlConnection con, string sql, object[] args)
        {
            var cmd = new SqlCommand(sql, con);
            for (int i = 0; i < args.Length; i++)
                cmd.Parameters.AddWithValue("@p" + i, args[i] ?? DBNull.Value);
            return cmd;
        }

        /// <summary>Runs a statement whose values are @p0, @p1, ...; returns the row count.</summary>
        public static int Exec(string sql, params object[] args)
        {
            using (var con = new SqlConnection(Conn))
            {
                con.Open();
                return Command(con, sql, args).ExecuteNonQuery();
            }
        }

        /// <summary>First column of the first row (null for none or NULL).</summary>
        public static object Scalar(string sql, params object[] args)
        {
            using (var con = new SqlConnection(Conn))
            {
                con.Open();
                var value = Command(con, sql, args).ExecuteScalar();
                return value == DBNull.Value ? null : value;
            }
        }
    }
}
