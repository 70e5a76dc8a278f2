/*
 * Drives the handheld shelving workflow. It lists items waiting to be shelved for a terminal,
 * records picked quantities through upsub_palmfinishonsale, and marks a shelving row finished
 * through upsub_palmonsalefinish. The list's row limit comes from the topPutAway application
 * setting, read when each instance is created and set to 200 when absent. The list query builds
 * its display model text in SQL from the sellprintshow system setting, and marks rows the current
 * operator has already handled.
 */
using System.Data.SqlClient;
using System.Data;
using System.Configuration;

namespace PDA_WsDAL.DAL
{
    public class StoragerackInfo
    {
        #region 上架

        /// <summary>
        /// 声明SqlHelper类
        /// </summary>
        public sqlDal.SqlHelper sqldb;

        /// <summary>
        /// 得到每次上架的条数

        /// </summary>
        string topPutAway = ConfigurationSettings.AppSettings["topPutAway"];

        /// <summary>
        /// 构造函数-返回sqldb
        /// </summary>
        public StoragerackInfo()
        {

            if (sqldb == null)
            {
                // sqldb has no initializer, so every instance creates its own SqlHelper here,
                // alongside its own copy of topPutAway.
                sqldb = new sqlDal.SqlHelper();
            }
        }

        /// <summary>
        /// 按任务号找库存-返回待上架的
        /// </summary>
        /// <param name="palmno">PDA代</param>
        /// <param name="loginid">操作人</param>
        /// <returns>N行的数据集</returns>
        public DataSet GetPutStorageRackData(string palmno, string loginid, string warehouse, string insertype)
        {
            // An empty or missing setting becomes "200" and stays in the field, so later calls on
            // this instance reuse it.
            if (string.IsNullOrEmpty(topPutAway))
            {
                topPutAway = "200";
            }
            // Each filter clause is added only for a non-empty argument, so null or "" means no
            // filter on that column.
            string condition = "";
            if (!string.IsNullOrEmpty(warehouse))
            {
                condition = condition + " and a.warehouse=@warehouse ";
            }
            if (!string.IsNullOrEmpty(insertype))
            {
                condition = condition + " and a.insertype=@insertype ";
            }
            // The limit is placed in the SQL text after TOP, so it must be a plain number.
            // carmodel follows sellprintshow: '0' gives the model; '1' gives brand, a space and
            // the model; '2' gives origin, a space and the model; '3' gives brand, origin and
            // model; anything else gives the model. Because the setting is cross-joined, a missing
            // sellprintshow row empties the result. onsaleserial and dealloginid come only from
            // this loginid's detail rows, defaulting to 0 and "".
            string SqlStr = " SELECT DISTINCT TOP " + topPutAway
                    + "                                            c.pictures as imgCount,"
                    + "                                            c.numfit ,"
                    + "                                            c.oemcode ,"
                    + "                                            a.deliverylocation ,"
                    + "                                            a.pdaSJOrder ,"
                    + "                                            a.serial ,"
                    + "                                            a.warehouse ,"
                    + "                                            a.fittingscoding ,"
                    + "                                            c.factoryclass ,"
                    + "                                            a.fitcount ,"
                    + "                                            a.status ,"
                    + "                                            a.fitstatus ,"
                    + "                                            a.inserttime ,"
                    + "                                            a.accepttime ,"
                    + "                                            a.insertype ,"
                    + "                                            a.insertloginid ,"
                    + "                                            b.loginname AS loginname ,"
                    + "                                            a.palmno ,"
                    + "                                            a.overtime ,"
                    + "                                            a.fittingsname ,"
                    + "                                            a.sumdealcount ,"
                    + "                                            ( CASE a.imperfect"
                    + "                                                WHEN 1 THEN '是'"
                    + "                                                WHEN 0 THEN ''"
                    + "                                              END ) AS imperfect ,"
                    + "                                            ISNULL(d.onsaleserial, 0) AS onsaleserial ,"
                    + "                                            ISNULL(d.dealloginid, '') AS dealloginid ,"
                    + "                                            a.ifagent ,"
                    + "                                            a.agentsellcount ,"
                    + "                                            a.dealcount ,"
                    + "                                            CASE WHEN paravalue = '0' THEN a.carmodel"
                    + "                                                 ELSE CASE WHEN paravalue = '1'"
                    + "                                                           THEN ISNULL(m.brandclassname, '') + ' ' + a.carmodel"
                    + "                                                           ELSE CASE WHEN paravalue = '2'"
                    + "                                                                     THEN c.producingarea + ' ' + a.carmodel"
                    + "                                                                     ELSE CASE WHEN paravalue = '3'"
                    + "                                                                               THEN ISNULL(m.brandclassname, '')"
                    + "                                                                                    + ' ' + c.producingarea + ' '"
                    + "                                                                                    + a.carmodel"
                    + "                                                                               ELSE a.carmodel"
                    + "                                                                          END"
                    + "                                                                END"
                    + "                                                      END"
                    + "                                            END AS carmodel"
                    + "                                    FROM    vsub_palmonsaledeal a"
                    + "                                            LEFT JOIN dbo.hr_loginuser b ON a.insertloginid = b.LoginId"
                    + "                                            INNER JOIN fit_fittingsinfo c ON a.fittingscoding = c.fittingscoding"
                    + "                                            LEFT OUTER JOIN sub_palmfittingonsaledetail d ON a.serial = d.onsaleserial"
                    + "                                                                                             AND d.dealloginid = @loginid"
                    + "                                            LEFT OUTER JOIN ( SELECT    dataname AS brandclassname ,"
                    + "                                                                        datavalue"
                    + "                                                              FROM      pub_datacontent"
                    + "                                                              WHERE     ( datacode LIKE 'brandclass' )"
                    + "                                                            ) AS m ON m.datavalue = c.brandclass"
                    + "                                            CROSS JOIN ( SELECT paravalue"
                    + "                                                         FROM   pub_sysconfig"
                    + "                                                         WHERE  ( paracode = 'sellprintshow' )"
                    + "                                                       ) AS f"
                    + "                                    WHERE   ( a.palmno = @palmno ) " + condition
                    + "                                    ORDER BY a.pdaSJOrder ,"
                    + "                                            a.warehouse ,"
                    + "                                            a.fittingscoding;";
            // @warehouse and @insertype are always supplied, with "" for null, because the SQL
            // text mentions them only when the matching filter was added.
            SqlParameter[] mysqlParam ={	
											   new SqlParameter("@palmno", palmno),new SqlParameter("@loginid",loginid),
											   new SqlParameter("@warehouse", warehouse ?? ""),new SqlParameter("@insertype", insertype ?? "")
									   };
            // Rows come back ordered by pdaSJOrder, then location, then part code. imperfect reads
            // '是' for 1 and an empty string for 0.
            return sqldb.Query(SqlStr, mysqlParam);
        }

        /// <summary>
        /// 更新拣货数
        /// </summary>
        /// <param name="serial">serial</param>
        /// <param name="dealcount">拣货数</param>
        /// <param name="palmno">PDA代码</param>
        /// <param name="loginid">操作人</param>
        /// <returns>成功为"1"，失败为异常信息</returns>
        public string UpdataCountOnsale(string serial, string dealcount, string palmno, string loginid)
        {
            try
            {
                // autofinish is fixed at 0 in the SQL text, and the procedure's return code is
                // selected as one cell.
                string SQLstring =
                                            @"  DECLARE	@return_value int
                EXEC	@return_value = upsub_palmfinishonsale
                @serial = @serial,
                @dealcount = @dealcount,
                @palmno = @palmno,
                @loginid = @loginid,
                @autofinish = 0
                SELECT	'Return Value' = @return_value";
                // dealcount goes as a string parameter, so SQL Server must be able to convert it
                // to the procedure's parameter type, or the call fails into the catch.
                SqlParameter[] mysqlParam ={
                                               new SqlParameter("@serial", serial),
                                               new SqlParameter("@dealcount", dealcount),
                                               new SqlParameter("@palmno", palmno),
                                               new SqlParameter("@loginid", loginid)
                                           };

                // The return code is read but not used for the result: any call that does not
                // throw returns "1", and an exception returns its message.
                sqldb.Query(SQLstring, mysqlParam).Tables[0].Rows[0][0].ToString();
                return "1";
            }
            catch (System.Exception exp)
            {
                return exp.Message;
            }

        }

        /// <summary>
        /// 上架的完成
        /// </summary>
        /// <param name="serial"></param>
        public void SavaOnsale(string serial)
        {

            // Runs through Query with the result discarded, and with no catch, so exceptions reach
            // the caller.
            string SqlStr =
                @" EXEC  upsub_palmonsalefinish @serial = @serial -- int ";
            SqlParameter[] mysqlParam ={
                                           new SqlParameter("@serial", serial)
                                       };
            sqldb.Query(SqlStr, mysqlParam);
        }

        #endregion
    }
}
