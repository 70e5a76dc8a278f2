/*
 * Backs stocktaking on the handheld. It lists the parts stored at a location, reads a device's
 * open count tasks, records each result and finishes a task. It also moves a part to a new
 * location and checks that a location code exists. Every call goes through one SqlHelper made in
 * the constructor and released by Dispose, so an instance belongs in a using block. Writes backed
 * by procedures return either "1" or an error message, or else the procedure's own return value as
 * text.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using sqlDal;

namespace PDA_WsDAL.DAL
{
    public class CheckWareHouseInfo : IDisposable
    {
        /// <summary>
        /// Shared by every method and released in Dispose.
        /// </summary>
        public SqlHelper sqldb;
        public CheckWareHouseInfo()
        {
            if (sqldb == null)
            {
                sqldb = new SqlHelper();
            }

        }

        /// <summary>
        /// 供掌机盘点时调用的接口
        /// 根据仓位获取货品信息
        /// </summary>
        /// <param name="warehouse"></param>
        /// <param name="depid"></param>
        /// <returns></returns>
        public DataTable GetFitByWarehouse(string warehouse, string depid)
        {
            // The quantity shown is the sum of three stock columns, two fewer than GetKuCunNum
            // adds. The sellprintshow setting picks the carmodel text: '0' gives carmodel; '1'
            // gives brand class name plus carmodel; '2' gives producing area plus carmodel; '3'
            // gives all three; anything else gives carmodel alone. Rows are selected by warehouse,
            // but newwarehouse is what is returned, and the cross join yields nothing when the
            // setting row is absent.
            string sql = @"SELECT	b.oemcode,
                                    b.factoryclass, a.fittingscoding ,
		                            b.fittingsname ,
		                            a.newwarehouse ,
		                            wareamount + wareagentcounts + warecommission AS wareamount ,

	          CASE WHEN paravalue = '0' THEN b.carmodel ELSE CASE WHEN paravalue = '1' THEN ISNULL(m.brandclassname,
                 '') 
                + ' ' + b.carmodel ELSE CASE WHEN paravalue = '2' THEN b.producingarea + ' ' + b.carmodel
                 ELSE CASE WHEN paravalue = '3' THEN ISNULL(m.brandclassname, '') 
                + ' ' + b.producingarea + ' ' + b.carmodel ELSE b.carmodel END END END END AS carmodel

                            FROM	dbo.fit_fitdepware a
		                            JOIN dbo.fit_fittingsinfo b ON a.fittingscoding = b.fittingscoding
		LEFT OUTER JOIN
                    (SELECT   dataname AS brandclassname, datavalue
                     FROM      pub_datacontent
                     WHERE   (datacode LIKE 'brandclass')) AS m ON m.datavalue = b.brandclass CROSS JOIN
                    (SELECT   paravalue
                     FROM      pub_sysconfig
                     WHERE   (paracode = 'sellprintshow')) AS f

                            WHERE	a.warehouse = @warehouse
		                            AND a.depid = @depid ";

            SqlParameter[] paras = new SqlParameter[] {
                new SqlParameter("@warehouse", warehouse ?? ""),
                new SqlParameter("@depid", depid ?? "")
            };

            return sqldb.ExecuteQuery(sql, paras);
        }

        /// <summary>
        /// 掌机盘点的时候 之前的数据配件未被盘 点时用来提交无数据的货品
        /// </summary>
        /// <param name="depid"></param>
        /// <param name="palmno"></param>
        /// <param name="fittingscoding"></param>
        /// <param name="checker"></param>
        /// <param name="pdcount"></param>
        /// <returns></returns>
        public string upSub_PalmAddPDdataResult(string depid ,string palmno , string fittingscoding, string checker,int pdcount)
        {
            // Returns "1" or the exception message; none of the values has a null fallback.
            try
            {
                string sql = @" EXEC dbo.upSub_PalmAddPDdataResult @depid=@depid, -- varchar(2)
                                                                 @palmno=@palmno, -- varchar(4)
                                                                 @fittingscoding=@fittingscoding, -- varchar(20)
                                                                 @checker=@checker, -- varchar(4)
                                                                 @pdcount=@pdcount -- int ";
                SqlParameter[] paras = new SqlParameter[] {
                new SqlParameter("@depid",depid),
                new SqlParameter("@palmno",palmno),
                new SqlParameter("@fittingscoding",fittingscoding),
                new SqlParameter("@checker",checker),
                new SqlParameter("@pdcount",pdcount),
                
            };
                sqldb.ExecuteNonQuery(sql, paras);
                return "1";
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        /// <summary>
        /// 获取要完成的盘点任务列表
        /// </summary>
        /// <param name="palmno">掌机序列号</param>
        /// <param name="sifttype">任务类型</param>
        /// <returns></returns>
        public DataSet GetCheckWareHouse(string palmno,string sifttype)
        {
            // "0" or any unlisted value adds no filter; "1" keeps checktype 0 and "2" keeps
            // checktype 1.
            string checktypeWhere = "";
            switch (sifttype)
            {
                case "0":
                    break;
                case "1":
                    checktypeWhere = "  AND checktype=0";
                    break;
                case "2":
                    checktypeWhere = "  AND checktype=1";
                    break;
            }

            // Only tasks with status '1' for this device come back. cfitstatus labels fitstatus 0,
            // 1 and 2 and is NULL for any other value.
            string sql = @"SELECT   serial, warehouse,newwarehouse, fittingscoding, fittingsname, amount, ontheway, checktype, status, palmno, fitstatus, 
                CASE WHEN fitstatus = 0 THEN '未' WHEN fitstatus = 1 THEN '有' WHEN fitstatus = 2 THEN '无' END AS cfitstatus, 
                wareremark, waremaxcount
                FROM      sub_palmcheckwarehouse
                WHERE   (palmno = @palmno) AND (status = '1')" + checktypeWhere;


            SqlParameter[] paras = new SqlParameter[] { 
                new SqlParameter("@palmno",palmno)
            };

            return sqldb.Query(sql, paras);
        }

        /// <summary>
        /// 提交盘点结果
        /// </summary>
        /// <param name="serial"></param>
        /// <param name="fitstatus"></param>
        /// <param name="palmno"></param>
        /// <param name="loginid"></param>
        public string UpdateCheckStatus(string serial,string fitstatus
            ,string palmno,string loginid,string remark,string maxcount)
        {
            // The procedure's return value is selected as a one-row, one-column result, which the
            // last line reads and returns as text.
            string sql = @"
            DECLARE	@return_value int
            EXEC	@return_value = upSub_palmsetcheckwarehouse
            @serial = @serial,
            @result = @result,
            @palmno = @palmno,
            @loginid = @loginid,
            @remark = @remark,
            @maxcount = @maxcount
            SELECT	'Return Value' = @return_value";
            // serial, fitstatus and maxcount are passed without a null fallback.
            SqlParameter[] paras = new SqlParameter[] {
                new SqlParameter("@serial", serial),
                new SqlParameter("@result", fitstatus),
                new SqlParameter("@palmno", palmno ?? ""),
                new SqlParameter("@loginid", loginid ?? ""),
                new SqlParameter("@remark", remark ?? ""),
                new SqlParameter("@maxcount", maxcount)
            };
            return sqldb.Query(sql, paras).Tables[0].Rows[0][0].ToString();
        }

        /// <summary>
        /// 盘点移库
        /// </summary>
        /// <param name="fittingscoding">配件代码</param>
        /// <param name="loginid">操作工号</param>
        /// <param name="newwarehouse">新仓位</param>
        /// <returns></returns>
        public string MoveWare(string fittingscoding,string newwarehouse,string loginid,string palmno,string depid)
        {
            try
            {
                // Runs the same procedure as upware_ModifyFitWareHouse in CheckStockInfo with the
                // same fixed flags, but reads its return value back. On failure the message is
                // logged and returned, so the caller receives either the return value or the
                // message as the same kind of string.
                string sql = @"
                                    DECLARE	@return_value int
                                    EXEC	@return_value = upware_ModifyFitWareHouse
                                    @fittingscoding = @fittingscoding,
                                    @newwarehouse = @newwarehouse,           
                                    @warechanger = @warechanger,
                                    @sendpalm  =0,
                                    @palmno = @palmno,
                                    @depid = @depid,
                                    @isbakupware  = 0
                                    SELECT	'Return Value' = @return_value";
                SqlParameter[] paras = new SqlParameter[] {
                    new SqlParameter("@fittingscoding", fittingscoding ?? ""),
                    new SqlParameter("@newwarehouse", newwarehouse ?? ""),
                    new SqlParameter("@warechanger", loginid ?? ""),
                    new SqlParameter("@palmno", palmno ?? ""),
                    new SqlParameter("@depid", depid ?? "")
                };
                return sqldb.Query(sql, paras).Tables[0].Rows[0][0].ToString();
            }
            catch (Exception ex)
            {
                PELVALIO.WCF.Service.LogMsg.Log("[MoveWare]error" + ex.Message);
                return ex.Message;
            }
        }

        /// <summary>
        /// 盘点结果可独立出来成为正常工作
        /// 独立出来一些货位调整信息（由于各种原因造成库存信息与货位信息不符合的情况）。此结论是以后的盘点任务的一个参照
        /// </summary>
        /// <param name="fittingscoding"></param>
        /// <param name="newwarehouse"></param>
        /// <returns></returns>
        public string upBYCW(string fittingscoding, string newwarehouse)
        {
            try
            {
                // The WHERE has no depid, so every fit_fitdepware row for the part, in any depot,
                // gets the new location; only newwarehouse changes.
                string sql = "UPDATE fit_fitdepware SET newwarehouse=@newwarehouse WHERE fittingscoding=@fittingscoding";
                SqlParameter[] paras = new SqlParameter[] {
                    new SqlParameter("@newwarehouse", newwarehouse ?? ""),
                    new SqlParameter("@fittingscoding", fittingscoding ?? "")
                };
                sqldb.ExecuteNonQuery(sql, paras);
                return "1";
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        /// <summary>
        /// 检查所盘库位是否存在
        /// </summary>
        /// <param name="newwarehouse"></param>
        /// <param name="depid"></param>
        /// <returns></returns>
        public bool CheckNewhouseCode(string newwarehouse, string depid)
        {
            string sql = @"
                SELECT 1 AS TureHouse
                FROM    ware_depwarehouse
                WHERE   warehouse = @warehouse
                AND depid =@depid";

            SqlParameter[] pars ={
                 new SqlParameter("@warehouse",newwarehouse),
                 new SqlParameter("@depid",depid)
            };
            DataTable _dt = sqldb.Query(sql, pars).Tables[0];
            // Exactly one matching row gives true; no row or several rows give false.
            if (_dt.Rows.Count == 1)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 掌机未停止
        /// 此时仓库无切换行为
        /// </summary>
        public string SaveTaskCheckWareHouse(string serial,string palmno,string loginid)
        {
            // Row is @@ROWCOUNT read right after the procedure returns; the first cell is returned
            // as text.
            string sql = @"
                EXEC  upSub_palmfinishcheckware
                @serial = @serial, -- int
                @palmno = @palmno, -- varchar(2)
                @loginid = @loginid -- varchar(10)
                SELECT @@ROWCOUNT  as Row ";

            SqlParameter[] paras = new SqlParameter[] {
                new SqlParameter("@serial", serial),
                new SqlParameter("@palmno", palmno ?? ""),
                new SqlParameter("@loginid", loginid ?? "")
            };

            return sqldb.Query(sql, paras).Tables[0].Rows[0][0].ToString();
        }

        /// <summary>
        /// Releases the shared helper; call it once, after the last use of the instance.
        /// </summary>
        public void Dispose()
        {
            sqldb.Dispose();
        }
    }
}
