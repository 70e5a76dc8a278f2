/*
 * Looks up stock by location or part number for handheld terminals and lets them change a part's
 * manufacturer code, using a SqlHelper created per instance. Scanned codes are normalised by
 * removing hyphens and spaces. upCjm stores that normalised form in factoryclassscan, which
 * SerchbyFittingCoding then matches. GetCheckTaskDataByPalm returns a terminal's count tasks from
 * a stored procedure.
 */
using System.Data.SqlClient;
using System.Data;

namespace PDA_WsDAL.DAL
{
    public class SearchInfo
    {
        /// <summary>
        /// 声明SqlHelper类
        /// </summary>
        public sqlDal.SqlHelper sqldb;


        /// <summary>
        /// 构造函数-返回sqldb
        /// </summary>
        public SearchInfo()
        {
            if (sqldb == null)
            {
                sqldb = new sqlDal.SqlHelper();
            }
        }

        /// <summary>
        /// 按仓位搜此仓位下的所有货
        /// </summary>
        /// <param name="WarehouseCode"></param>
        /// <returns></returns>
        public DataTable SearchByWareCode(string WarehouseCode, string depid, bool Isinventory)
        {

            // The location matches as a prefix: "A1" finds "A1", "A1-02" and "A10". Countunite
            // adds wareamount, wareagentcounts and warecommission. warekey joins location and part
            // code with an underscore, for example "A1_123".
            string SqlStr =
                @"
                SELECT  fit_fitdepware.fittingscoding,
                fit_fitdepware.warehouse,(wareamount + wareagentcounts + warecommission) AS Countunite,
                fit_fitdepware.warehouse + '_' + fit_fitdepware.fittingscoding AS warekey
                FROM    fit_fitdepware
                WHERE   ( fit_fitdepware.warehouse LIKE N''+@warehouse+'%' )
                AND ( fit_fitdepware.depid = @depid )";
            if (Isinventory)
            {
                // With Isinventory set, only rows whose summed quantity is above zero are kept;
                // otherwise empty locations appear too.
                SqlStr += " AND wareamount + wareagentcounts + warecommission > 0 ";
            }
            SqlStr += " ORDER BY fit_fitdepware.warehouse";

            SqlParameter[] myParam ={
                                       new SqlParameter("@warehouse",WarehouseCode),
                                       new SqlParameter("@depid",depid)	
								   };
            return sqldb.ExecuteQuery(SqlStr, myParam);
        }


        /// <summary>
        /// 查询货品（OE号）
        /// </summary>
        /// <param name="fittingscoding"></param>
        /// <returns></returns>
        public DataTable SerchbyFittingCoding(string fittingscoding, string depid)
        {
            //处理扫描序列号之后的横杠和空格
            fittingscoding = fittingscoding.Replace("-", "").Replace(" ", "");
            // The cleaned input is compared with originalparts, factoryclassscan and factoryclass,
            // so "12-34 56" is searched as "123456" in all three. factoryclass therefore matches
            // only if it was stored without hyphens or spaces. The quantity is the same
            // three-column sum used by SearchByWareCode.
            string SqlStr =
                " SELECT b.oemcode,( wareamount + wareagentcounts + warecommission ) AS wareamount ,"
                + "                        b.carmodel ,"
                + "                        b.pictures ,"
                + "                        a.checktime ,"
                + "                        a.decrease ,"
                + "                        a.fittingscoding ,"
                + "                        b.fittingsname ,"
                + "                        a.increase ,"
                + "                        a.lastchangetime ,"
                + "                        a.newwarehouse AS newwarehouse ,"
                + "                        a.warehouse,"
                + "                        b.factoryclass,--厂家编码\r\n"
                + "                        a.warechanger,--仓位改变人员\r\n"
                + "                        a.warechangetime	--仓位改变时间\r\n"
                + "                 FROM   dbo.fit_fitdepware a"
                + "                        JOIN dbo.fit_fittingsinfo b ON a.fittingscoding = b.fittingscoding"
                + "                 WHERE  a.depid = @depid"
                + "                        AND ( b.originalparts = @fittingscoding OR b.factoryclassscan=@fittingscoding OR b.factoryclass=@fittingscoding )";
            SqlParameter[] myParam ={
                                       new SqlParameter("@depid",depid),
                                       new SqlParameter("@fittingscoding",fittingscoding)
                                   };

            return sqldb.ExecuteQuery(SqlStr, myParam);
        }

        #region 修改厂家编码
        /// <summary>
        /// 修改厂家编码
        /// </summary>
        /// <param name="fittingscoding">货号</param>
        /// <param name="factoryclass">厂家</param>
        /// <returns></returns>
        public string upCjm(string fittingscoding,string factoryclass)
        {
            //处理扫描厂家编码去掉横杠和空格的代码
            string factoryclassscan = factoryclass.Replace("-", "").Replace(" ", "");
            // factoryclass keeps the text as entered, while factoryclassscan gets the stripped
            // form: "AB-12 3" is stored both as is and as "AB123".
            SqlParameter[] mySqlParamUp ={  new SqlParameter("@fittingscoding",fittingscoding),
										   new SqlParameter("@factoryclass",factoryclass),
									   new SqlParameter("@factoryclassscan",factoryclassscan)
									   };
            sqldb.ExecuteNonQuery(@"UPDATE dbo.fit_fittingsinfo SET factoryclass = @factoryclass,factoryclassscan=@factoryclassscan
                                                                  WHERE fittingscoding =@fittingscoding", mySqlParamUp);
            // Returns "1" whenever the UPDATE did not throw, even if no part has that code;
            // exceptions are not caught here.
            return "1";
        }
        #endregion

        #region 得到盘点任务

        /// <summary>
        /// 盘点任务
        /// </summary>
        /// <param name="PalmNo">手持机编码</param>
        /// <returns></returns> 
        public System.Data.DataTable GetCheckTaskDataByPalm(string PalmNo)
        {
            SqlParameter[] myParam ={
                                       new SqlParameter("@palmno",PalmNo)
                                   };

            // The procedure receives @palmno positionally as its first argument.
            return sqldb.ExecuteQuery("EXEC upSub_refPalmPDTaskStatusByPalm  @palmno", myParam);
        }

        #endregion
    }
}
