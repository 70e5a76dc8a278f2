/*
 * Maps a scanned or original part code to the internal fittingscoding by stripping hyphens and
 * spaces and looking it up among valid parts; null comes back when nothing matches.
 */
using System;
using System.Linq;
using telbenix.Linq ;

namespace GalreVio.DAL
{
    /// <summary>
    /// 配件模块数据访问逻辑接口
    /// </summary>
    public class fitDal : LinqDal
    {
        /// <summary>
        /// 获取系统内使用的编码
        /// </summary>
        /// <param name="fitid"></param>
        /// <returns></returns>
        public string GetErpFitId(string fitid)
        {
            fitid = fitid.Replace("-", "").Replace(" ", "");
            string sql = " SELECT fittingscoding FROM dbo.fit_fittingsinfo WHERE (fittingscoding = {0} OR originalparts = {0}) AND valid=1 ";
            return db.ExecuteQuery<string>(sql, fitid).FirstOrDefault();
        }
    }
}
