using System.Configuration;

namespace PDAWcf
{
    /// <summary>
    /// 数据库连接字符串
    /// </summary>
    public static class DecodeSql
    {
        /// <summary>
        /// 运行时的连接字符串；为空时SqlHelper和LinqDal使用配置的SqlServer
        /// </summary>
        public static string sqlConnect = "";

        /// <summary>
        /// Application_Start时取得连接字符串。No decoder is written here: the plain SqlServer
        /// setting of Web.config is used as it stands.
        /// </summary>
        public static void GetSqlConnect()
        {
            sqlConnect = ConfigurationSettings.AppSettings["SqlServer"] ?? "";
        }
    }
}
