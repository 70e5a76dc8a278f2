/*
 * Provides two lookups through the inherited data context db. One returns the app menu entries
 * granted to a login. The other returns the fitting code for a numeric fitting number and falls
 * back to the input when no code is found.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using telbenix.Linq;
using ModBase.Mod;
using System.Text.RegularExpressions;

namespace GalreVio.DAL
{
    /// <summary>  
    /// AuthorityAppDal 的摘要说明
    /// </summary>
    public class AuthorityAppDal : LinqDal
    {
        #region 获取app菜单类型

        /// <summary>
        /// 获取app菜单类型
        /// </summary>
        /// <param name="loginid"></param>
        /// <returns></returns>
        public List<T_AuthorityApp> GetAppMenuType(string loginid)
        {
            var sql = @" 
            SELECT  a.AuthorityId ,
            a.AppMenuName ,
            a.AppMenuURL ,
            a.AppMenuIco ,
            a.AppMenuType,
            a.AppTag
            FROM dbo.hr_AuthorityPDA a JOIN dbo.hr_AuthorityGrant b
            ON a.AuthorityId = b.AuthorityId
            WHERE loginid ={0}
            ";

            // Menu definitions are joined to grants, so a login with no grants gets an empty list.
            // loginid is bound to the query through {0}.
            return db.ExecuteQuery<T_AuthorityApp>(sql, loginid).ToList();
        }

        #endregion

        #region 根据编码获取配件ID
        /// <summary>
        /// 根据编码获取Fit ID
        /// </summary>
        /// <param name="numfit"></param>
        /// <returns></returns>
        public string GetFitIdByNumfit(string numfit) {
            try {
                // Only optionally signed digit strings are looked up. For example "0123" queries
                // fit_fittingsinfo while "A12" comes back unchanged; an empty string also matches.
                bool isnum = Regex.IsMatch(numfit,  @"^[+-]?\d*$");
                if (isnum) {
                    var sql = " SELECT top 1 fittingscoding FROM dbo.fit_fittingsinfo WHERE numfit ={0}  ";
                    var fittingscoding = db.ExecuteQuery<string>(sql, numfit).FirstOrDefault();
                    // A missing or empty code yields the original input.
                    if (string.IsNullOrEmpty(fittingscoding))
                    {
                        return numfit;
                    }
                    return fittingscoding;
                }  
                return numfit;
            } catch (Exception) {
                // Any exception returns numfit as given, including one that Regex.IsMatch raises
                // for a null input.
                return numfit; 
            }
          
        }
        #endregion
    }
}
