/*
 * Base for LINQ to SQL data-access classes; each instance opens its own data context and disposes
 * it in Dispose.
 */
using System;
using System.Configuration;
using System.Data.Linq;

namespace telbenix.Linq
{
    public class LinqDal : IDisposable
    {

        //总路由
        private static string connection = ConfigurationSettings.AppSettings["SqlServer"];
       
        public Pelvalio.PDA.Model.PelvalioDataClassesDataContext db;
        public LinqDal()
        {
              #region 总路由
            // A non-empty decoded connection overwrites the static field, so later instances use
            // it too.
            if (PDAWcf.DecodeSql.sqlConnect != "")
            {
                connection = PDAWcf.DecodeSql.sqlConnect;
            }

            #endregion
            db = new Pelvalio.PDA.Model.PelvalioDataClassesDataContext(connection);
        }
        public void Dispose()
        {
            db.Dispose();
        }
    }
}
