/*
 * Serves the handheld purchase-receiving flow against SQL Server through one SqlHelper created in
 * the constructor and used by every method. The queries let a caller narrow from a depot to its
 * suppliers (GetGYS), to open purchase bills for chosen suppliers (GetCGDH), and to the detail
 * lines still to be checked (GetDianHuoInfo). Checking, arrival, finishing and shelving are
 * written by stored procedures. InventoryProving bounds a check count, and GetKuCunNum tells
 * whether a part has stock. A second group reads and checks the shortage list in buy_stockOut.
 * Values travel as SqlParameter objects, except a few integers placed into the text.
 */
using System;
using System.Data;
using System.Linq;
using sqlDal;
using System.Data.SqlClient;


namespace PDA_WsDAL.DAL
{
    public class CheckStockInfo 
    {
        /// <summary>
        /// Shared by every method; it is public, so a caller can replace it after construction.
        /// </summary>
        public SqlHelper sqldb;
        public CheckStockInfo()
        {
            // The field has no initializer, so at this point it is always null and a new helper is
            // always created.
            if (sqldb == null)
            {
                sqldb = new SqlHelper();
            }
        }

        /// <summary>
        /// 根据仓库 获取采购供货商
        /// </summary>
        /// <param name="depid"></param>
        /// <returns></returns>
        public DataSet GetGYS(string depid)
        {
            // A supplier counts only when it has a bill at this depot whose status is not '0' and
            // whose buytype is not '7'; CheckStockBill and CheckStockBillPro use the same filter.
            // A null depid is sent as an empty string.
            string sql = @" SELECT  DISTINCT accid, accname
                            FROM      buy_stockbill
                            WHERE   (depid = @depid) AND (status <> '0') AND (buytype <> '7') ";

            SqlParameter[] paras = new SqlParameter[]
            {
                new SqlParameter("@depid", depid ?? "")
            };

            return sqldb.Query(sql, paras);
        }

        /// <summary>
        /// 根据供货商 获取要点验 的采购单
        /// </summary>
        /// <param name="depid">仓库</param>
        /// <param name="accidStr">供货商</param>
        /// <param name="PDACheckDirectUpRack">"0"使用原有点验，其他使用新的点验上架</param>
        /// <returns></returns>
        public DataSet GetCGDH(string depid, string accidStr, string PDACheckDirectUpRack,string checker)
        {
            // The "-1" becomes its own list element only when accidStr ends with a comma. "5,7,"
            // turns into "5,7,-1", giving @accid0='5', @accid1='7' and @accid2='-1'; an empty
            // string yields just "-1".
            accidStr += "-1";
            // each supplier of the list is a parameter: @accid0, @accid1, ...
            string[] accids = accidStr.Split(',');
            string accidIn = string.Join(",", accids.Select((a, i) => "@accid" + i));

            string sql = "";
            // With flag "0", checkedcount counts lines this checker entered in
            // buy_stockdetailcheck, and each bill is split by whether its lines have an
            // intelligent-warehouse allocation. Any other value counts lines with a direct-arrival
            // record from any user and returns no SplitAIWH column.
            if (PDACheckDirectUpRack == "0")
            {
                // notarraivedcount counts lines with buycount above arrivedcount. checkedcount
                // counts lines with at least one check record, because the subquery holds each
                // buyserial only once. SplitAIWH is in the GROUP BY, so a bill that has both
                // allocated and unallocated lines comes back as two rows.
                sql = @"SELECT  a.buyno ,  --到货单号
                                SUM(CASE WHEN b.buycount > b.arrivedcount THEN 1
                                            ELSE 0
                                    END) AS notarraivedcount , --未到货项数
                                COUNT(c.buyserial) AS checkedcount , --已点验项数
                                a.accname , --供货商名称
                                a.indenture, --客户单号 
                                CAST(CASE WHEN b.AllocatedIntelligentQty>0 THEN 1 ELSE 0 END AS BIT) AS SplitAIWH --0人工仓 1智能仓
                        FROM    dbo.buy_stockbill a
                                JOIN dbo.buy_stockdetail b ON b.buyno = a.buyno
                                LEFT JOIN ( SELECT DISTINCT
                                                    buyserial
                                            FROM    dbo.buy_stockdetailcheck
                                            WHERE   checker = @checker
                                            ) c ON c.buyserial = b.buyserial
                        WHERE   ( depid = @depid )
                                AND ( status <> '0' )
                                AND ( buytype <> '7' )
                                AND accid IN ( " + accidIn + @" )
                        GROUP BY a.buyno ,
                                a.accname , --供货商名称
                                a.indenture, --客户单号
                                CAST(CASE WHEN b.AllocatedIntelligentQty>0 THEN 1 ELSE 0 END AS BIT)";
            }
            else
            {
                sql = @" SELECT a.buyno,  --到货单号
                                   SUM(   CASE
                                              WHEN b.buycount > b.arrivedcount THEN
                                                  1
                                              ELSE
                                                  0
                                          END
                                      ) AS notarraivedcount, --未到货项数
                                   COUNT(c.buyserial) AS checkedcount, --已点验项数
                                     a.accname, --供货商名称
                                     a.indenture --客户单号
                            FROM dbo.buy_stockbill a
                                JOIN dbo.buy_stockdetail b
                                    ON b.buyno = a.buyno
                                LEFT JOIN
                                (SELECT DISTINCT buyserial FROM dbo.buy_StockDetailArriveDirect) c
                                    ON c.buyserial = b.buyserial
                            WHERE (depid = @depid)
                                  AND (status <> '0')
                                  AND (buytype <> '7')
                                  AND accid IN ( " + accidIn + @" )
                            GROUP BY a.buyno,
                                     a.accname, --供货商名称
                                     a.indenture --客户单号 ";
            }

            // @depid and @checker come first, and each supplier parameter follows with the same
            // index as its placeholder. @checker is supplied for both query variants, though only
            // the first one uses it. Each supplier id is trimmed, so "5, 7," also works.
            SqlParameter[] paras = new SqlParameter[]
            {
                new SqlParameter("@depid", depid ?? ""),
                new SqlParameter("@checker", checker ?? "")
            }.Concat(accids.Select((a, i) => new SqlParameter("@accid" + i, a.Trim()))).ToArray();
            
            return sqldb.Query(sql, paras);      
        }


        /// <summary>
        /// 获取点货信息 根据仓库 到货单号 采购单号 按仓位和配件排序
        /// </summary>
        /// <param name="depid"></param>
        /// <param name="buynoStr"></param>
        /// <param name="UseIntelligentWH">是否启用智能仓</param>
        /// <param name="OrderByFlag">排序方式</param>
        /// <returns></returns>
        public DataSet GetDianHuoInfo(string depid ,string buynoStr, int UseIntelligentWH,int OrderByFlag)
        {
            // Expects a comma-separated list of quoted bill numbers ending with a comma.
            // "'B1','B2'," becomes "'B1','B2','-1'", and the quotes are removed again when the
            // parameters are built, leaving B1, B2 and -1.
            buynoStr += "'-1'";
            // each quoted bill number of the list is a parameter: @buyno0, @buyno1, ...
            string[] buynos = buynoStr.Split(',');
            string buynoIn = string.Join(",", buynos.Select((b, i) => "@buyno" + i));
            // Only lines whose notarraivedcount still exceeds checkedcount are returned.
            // OrderByFlag 2 sorts by warehouse location; 1 or any other value sorts by
            // fittingscoding.
            string sql = @" SELECT  a.factoryclass,a.checkedcount ,       --已点验数
                                    a.fittingscoding ,     --配件编码
                                    a.fittingsname ,       --配件名称
                                    a.notarraivedcount ,   --未点验数
                                    a.warehouse ,          --仓位
                                    a.carmodel AS carmodel , --车型
                                    a.buyno ,              --采购单号
                                    a.oemcode ,            --oem
                                    a.buyserial ,          --采购流水
                                    a.originalparts ,      -- 匹配用的配件编码
                                    a.numfit ,             --配件数字编码
                                    a.factoryclassscan ,    --厂家配件编码
                                    SplitAIWH --bit 0=人工仓
                            FROM    vbuy_StockCheckbyBuyno a
                            WHERE   ( a.notarraivedcount > a.checkedcount )
                                    AND ( a.buyno IN ( "+buynoIn+@" ) )
                                    AND ( a.depid = @depid )
                            ORDER BY "+
                            ((OrderByFlag == 1) ? " a.fittingscoding " : 
                            (OrderByFlag == 2) ? " a.warehouse " : " a.fittingscoding ");

            // With the intelligent warehouse on, rows from vbuy_StockCheckbyBuynoIntelligent are
            // added for the same bills and depot, reusing the same @buyno and @depid parameters.
            // LastIndexOf finds the first query's only ORDER BY, which is cut off before the
            // second query is appended.
            if (UseIntelligentWH == 1)
            {
                // one ORDER BY, after the UNION ALL; both halves give the same 14 columns
                sql = sql.Substring(0, sql.LastIndexOf("ORDER BY")) + @"   UNION ALL

                            SELECT  a.factoryclass,a.checkedcount ,       --已点验数
                                    a.fittingscoding ,     --配件编码
                                    a.fittingsname ,       --配件名称
                                    a.notarraivedcount ,   --未点验数
                                    a.warehouse ,          --仓位
                                    a.carmodel AS carmodel , --车型
                                    a.buyno ,              --采购单号
                                    a.oemcode ,            --oem
                                    a.buyserial ,          --采购流水
                                    a.originalparts ,      -- 匹配用的配件编码
                                    a.numfit ,             --配件数字编码
                                    a.factoryclassscan ,    --厂家配件编码
                                    SplitAIWH --bit 0=人工仓
                            FROM    vbuy_StockCheckbyBuynoIntelligent a
                            WHERE   ( a.notarraivedcount > a.checkedcount )
                                    AND ( a.buyno IN ( "+buynoIn+@" ) )
                                    AND ( a.depid = @depid )
                            ORDER BY " +
                            ((OrderByFlag == 1) ? " a.fittingscoding " :
                            (OrderByFlag == 2) ? " a.warehouse " : " a.fittingscoding ");
            }

            // Each bill number is trimmed of spaces first and then of single quotes, which matches
            // the quoted form the caller sends.
            SqlParameter[] paras = new SqlParameter[]
            {
                new SqlParameter("@depid", depid ?? "")
            }.Concat(buynos.Select((b, i) => new SqlParameter("@buyno" + i, b.Trim().Trim('\'')))).ToArray();

            return sqldb.Query(sql, paras);
        }

        /// <summary>
        /// 配件入库
        /// </summary>
        /// <param name="fittingscoding">配件编码</param>
        /// <param name="newwarehouse">仓位</param>
        /// <param name="loginid">操作人</param>
        /// <param name="palmno">发送掌机</param>
        /// <param name="depid">仓库编码</param>
        /// <returns></returns>
        public string upware_ModifyFitWareHouse(string fittingscoding,
                                                string newwarehouse,string loginid,
                                                string palmno , string depid)
        {
            // Returns "1" on success and the exception message on failure; @sendpalm and
            // @isbakupware are fixed at 0. MoveWare in CheckWareHouseInfo runs the same procedure
            // but returns its return value instead.
            try
            {
                string sql = @" EXEC dbo.upware_ModifyFitWareHouse  @fittingscoding = @fittingscoding, -- varchar(20) 货品编码
                                                                @newwarehouse = @newwarehouse, -- varchar(15) 仓位
                                                                @warechanger = @warechanger, -- varchar(4) 操作人
                                                                @sendpalm = 0, -- bit
                                                                @palmno = @palmno, -- varchar(4)
                                                                @depid = @depid, -- varchar(2)
                                                                @isbakupware = 0 -- bit ";
                SqlParameter[] paras = new SqlParameter[]
                {
                    new SqlParameter("@fittingscoding", fittingscoding ?? ""),
                    new SqlParameter("@newwarehouse", newwarehouse ?? ""),
                    new SqlParameter("@warechanger", loginid ?? ""),
                    new SqlParameter("@palmno", palmno ?? ""),
                    new SqlParameter("@depid", depid ?? "")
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
        /// 采购到货
        /// </summary>
        /// <param name="buyno">采购单号</param>
        /// <param name="checker">到货人</param>
        /// <returns></returns>
        public string upbuy_OTWArrivedForPDA(string buyno,string checker, int SplitAIWH)
        {
            // The catch rethrows unchanged, so a failure reaches the caller as an exception, and
            // "1" only ever means success.
            try
            {
                // SplitAIWH is an int written directly into the text as @CheckedIntelligent; buyno
                // and checker go as parameters, with null becoming an empty string.
                string sql = @" EXEC dbo.upbuy_OTWArrivedForPDA @buyno = @buyno, -- varchar(12)
                                                                @checker = @checker, -- varchar(4)
                                                                @CheckedIntelligent = "+ SplitAIWH + @"        ";
                SqlParameter[] paras = new SqlParameter[]
                {
                    new SqlParameter("@buyno", buyno ?? ""),
                    new SqlParameter("@checker", checker ?? "")
                };
                sqldb.ExecuteNonQuery(sql, paras);
                return "1";
            }
            catch (Exception)
            {
                throw ;
            }
        }

        /// <summary>
        /// 采购点验
        /// </summary>
        /// <param name="buyno">采购单号</param>
        /// <param name="buyserial">采购流水号</param>
        /// <param name="checkcount">点验数量</param>
        /// <param name="checker">点验人</param>
        /// <param name="palmno">掌机编号</param>
        /// <returns></returns>
        public string upbuy_OTWArrivedDirect(string buyno, string buyserial, string checkcount, string checker, string palmno)
        {
            try
            {
                // buyserial and checkcount arrive as strings and are sent as string parameters to
                // the procedure's int parameters. A non-numeric value therefore fails in the
                // database, and the exception is rethrown below.
                string sql = @" EXEC dbo.upbuy_OTWArrivedDirect @buyno = @buyno, -- varchar(12) 采购单
                                                            @buyserial = @buyserial, -- int 采购流水号
                                                            @checker = @checker, -- varchar(4) 点验人员
                                                            @palmno = @palmno, -- varchar(4)  PDA号
                                                            @checkcount = @checkcount -- int 点验数量 ";
                SqlParameter[] paras = new SqlParameter[]
                {
                    new SqlParameter("@buyno", buyno ?? ""),
                    new SqlParameter("@buyserial", buyserial ?? ""),
                    new SqlParameter("@checker", checker ?? ""),
                    new SqlParameter("@palmno", palmno ?? ""),
                    new SqlParameter("@checkcount", checkcount ?? "")
                };
                sqldb.ExecuteNonQuery(sql, paras);
                return "1";
            }
            catch (Exception)
            {
                throw;
            }
        }


        /// <summary>
        /// 采购点验完成
        /// </summary>
        /// <param name="buyno">采购单</param>
        /// <param name="checker">验点员</param>
        public string upbuy_OTWArrivedDirectFinish(string buyno, string checker)
        {
            // There is no try/catch: an error propagates, and "1" is returned only after the
            // procedure completes.
            string sql = @" EXEC dbo.upbuy_OTWArrivedDirectFinish @buyno = @buyno, -- varchar(12)
                                                                  @checker = @checker -- varchar(4) ";
            SqlParameter[] paras = new SqlParameter[]
            {
                new SqlParameter("@buyno", buyno ?? ""),
                new SqlParameter("@checker", checker ?? "")
            };
            sqldb.ExecuteNonQuery(sql, paras);
            return "1";
        }

        /// <summary>
        /// 获取库存
        /// </summary>
        /// <param name="depid"></param>
        /// <param name="fittingscoding"></param>
        /// <returns></returns>
        public int GetKuCunNum(string depid, string fittingscoding)
        {
            // The stock figure is the sum of five quantity columns of the part's row at this
            // depot.
            string sql = @" SELECT wareamount + warecommission + wareagentcounts + dispatchcount + imperfectcount
                            FROM dbo.fit_fitdepware
                            WHERE depid = @depid AND fittingscoding = @fittingscoding ";
            SqlParameter[] paras = new SqlParameter[]
            {
                new SqlParameter("@depid", depid ?? ""),
                new SqlParameter("@fittingscoding", fittingscoding ?? "")
            };
            DataTable dt = sqldb.Query(sql, paras).Tables[0];
            if (dt.Rows.Count > 0)
            {
                // Only the first row is read. The result is 1 when the sum is positive (3+0+0+1+0
                // = 4 gives 1) and 0 for a zero or negative sum, or when there is no row at all.
                if (Convert.ToInt32(dt.Rows[0][0].ToString()) > 0)
                    return 1;
                return 0;
            }
            else
            {
                return 0;
            }
        }

        public void inventory(string buyserial, string buyno, string checkedcount, string LoginID , string CheckedIntelligent)
        {
            // @scancheck is fixed at 1 and @imperfect at 0; only @CheckedIntelligent chooses
            // between the intelligent and the manual warehouse.
            string sql = @"
            EXEC  upware_ChangeStockCheckcount  
            @buyserial = @buyserial, -- int
            @buyno = @buyno, -- varchar(12)
            @checkedcount = @checkedcount, -- int
            @operator = @operator, -- varchar(10)
            @scancheck = 1, -- bit
            @imperfect = 0, -- bit 
            @CheckedIntelligent = @CheckedIntelligent -- bit 区分智能仓还是人工仓";

            // buyserial and checkedcount are passed without a null fallback, while a null
            // CheckedIntelligent becomes "0", the manual warehouse.
            SqlParameter[] paras = new SqlParameter[]
            {
                new SqlParameter("@buyserial", buyserial),
                new SqlParameter("@buyno", buyno ?? ""),
                new SqlParameter("@checkedcount", checkedcount),
                new SqlParameter("@operator", LoginID ?? ""),
                new SqlParameter("@CheckedIntelligent", CheckedIntelligent ?? "0")
            };

            // Query runs the command, but its result is discarded, so the method reports nothing
            // back.
            sqldb.Query(sql, paras);
        }

        /// <summary>
        /// 获取采购单
        /// </summary>
        /// <returns></returns>
        public DataSet CheckStockBill(string depid)
        {
            // Same depot, status and buytype filter as GetGYS, but it returns the whole bill
            // headers.
            string sql = @" SELECT   buyno, accid, accname, inserttime, sendway, buytype, status, inceptserial, longcarriage, shortcarriage, forklifting, 
                                        manpowercost, shsm, includecarriage
                                FROM      buy_stockbill
                                WHERE   (depid = @depid) AND (status <> '0') AND (buytype <> '7')";

            SqlParameter[] paras = new SqlParameter[]
            {
                new SqlParameter("@depid",depid)
            };

            return sqldb.Query(sql, paras);
        }

        /// <summary>
        /// 获取采购单供货商
        /// </summary>
        /// <returns></returns>
        public DataSet CheckStockBillPro(string depid)
        {
            // Grouping on both columns returns each accid/accname pair once, like the DISTINCT in
            // GetGYS; depid has no null fallback here.
            string sql = @" SELECT    accid, accname
            FROM      buy_stockbill
            WHERE   (depid = @depid) AND (status <> '0') AND (buytype <> '7')
            GROUP BY  accid,accname
            ";
            SqlParameter[] paras = new SqlParameter[]
            {
                new SqlParameter("@depid",depid)
            };

            return sqldb.Query(sql, paras);
        }

        /// <summary>
        /// 获取采购单信息
        /// </summary>
        /// <returns></returns>
        public DataSet BillDetial(string buyno, string depid)
        {
            // Neither joined set adds a column to the output. The CROSS JOIN repeats every line
            // once per sellprintshow row in pub_sysconfig, so with no such row the result is
            // empty. A brandclass value listed more than once in pub_datacontent also repeats the
            // line.
            string sql = @"SELECT    a.checkedcount, 
                                        a.fittingscoding, 
                                        a.fittingsname, 
                                        a.notarraivedcount, 
                                        a.warehouse, 
                                        a.carmodel AS carmodel, 
                                        a.buyno, 
                                        a.oemcode,
                                        a.buyserial
                                        FROM  vbuy_StockCheckbyBuyno a LEFT OUTER JOIN
                                                                  (SELECT     dataname AS brandclassname, datavalue
                                                                    FROM          pub_datacontent
                                                                    WHERE      (datacode LIKE 'brandclass')) AS m ON m.datavalue = a.brandclass CROSS JOIN
                                                                  (SELECT     paravalue
                                                                    FROM          pub_sysconfig
                                                                    WHERE      (paracode = 'sellprintshow')) AS f
                                        WHERE     (a.buyno = @buyno) AND (a.depid = @depid)  order by fittingscoding ";
            SqlParameter[] paras = new SqlParameter[] 
            {
                new SqlParameter("@buyno",buyno),
                new SqlParameter("@depid",depid)
            };

            return sqldb.Query(sql, paras);
        }

        /// <summary>
        /// 获取采购单配件明细byAccid
        /// </summary>
        /// <returns></returns>
        public DataSet BillDetialPro(string Accid, string depid)
        {
            // Uses the same joins as BillDetial, so the same repetition applies; it filters by
            // supplier instead of bill and has no ORDER BY.
            string sql = @"SELECT    
                       vbuy_StockCheckbyBuyno.checkedcount, vbuy_StockCheckbyBuyno.fittingscoding, vbuy_StockCheckbyBuyno.fittingsname, 
                      vbuy_StockCheckbyBuyno.notarraivedcount, vbuy_StockCheckbyBuyno.warehouse, vbuy_StockCheckbyBuyno.carmodel AS carmodel, vbuy_StockCheckbyBuyno.buyno, 
                      vbuy_StockCheckbyBuyno.buyserial
                        FROM         vbuy_StockCheckbyBuyno LEFT OUTER JOIN
                                                  (SELECT     dataname AS brandclassname, datavalue
                                                    FROM          pub_datacontent
                                                    WHERE      (datacode LIKE 'brandclass')) AS m ON m.datavalue = vbuy_StockCheckbyBuyno.brandclass CROSS JOIN
                                                  (SELECT     paravalue
                                                    FROM          pub_sysconfig
                                                    WHERE      (paracode = 'sellprintshow')) AS f
                        WHERE     (vbuy_StockCheckbyBuyno.Accid = @Accid) AND (vbuy_StockCheckbyBuyno.depid = @depid)";
            SqlParameter[] paras = new SqlParameter[] 
            {
                new SqlParameter("@Accid",Accid),
                new SqlParameter("@depid",depid)
            };

            return sqldb.Query(sql, paras);
        }

        /// <summary>
        /// 验证点验数量是否超出可点验数量
        /// </summary>
        /// <returns></returns>
        public bool InventoryProving(string BuySerial, int checkdcount)
        {
            // nowarrived is what is still open for checking: notarraivedcount 10 and checkedcount
            // 4 give 6.
            string sql = @"
            SELECT   buy_stockdetail.checkedcount,
            buy_stockdetail.notarraivedcount
            - buy_stockdetail.checkedcount AS nowarrived,
            buy_stockdetail.waitaffaircount
            FROM    buy_stockdetail
            WHERE   ( buyserial = @buyserial)";

            SqlParameter[] paras = new SqlParameter[] 
            { 
                new SqlParameter("@buyserial", BuySerial) 
            };
            // An unknown serial returns no row, and Rows[0] then throws IndexOutOfRangeException.
            // A count equal to nowarrived passes: with 6 open, 6 returns true and 7 returns false.
            DataTable _dt = sqldb.Query(sql, paras).Tables[0];

            //库管不能大于当前可以点验的数量
            if (checkdcount > int.Parse(_dt.Rows[0]["nowarrived"].ToString()))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 获取缺件表列表
        /// </summary>
        /// <returns></returns>
        public DataTable GetBuy_stockOut()
        {
            // Keeps shortage records whose stockoutstatus lies strictly between 0 and 4.
            string sql = @" SELECT * FROM dbo.buy_stockOut WHERE stockoutstatus>0 AND stockoutstatus<4  ";
            return sqldb.ExecuteQuery(sql);
        }

        /// <summary>
        /// 缺件表 点验
        /// </summary>
        /// <param name="stockoutserial">缺件表序号</param>
        /// <returns></returns>
        public DataTable upbuy_stockoutchecked(int stockoutserial, string fittingscoding , int checkedcount,string loginid)
        {
            // stockoutserial and checkedcount are ints written into quoted literals, which the
            // procedure's int parameters convert. The part code and login go as parameters, and
            // the DataTable returned is whatever the procedure selects.
            string sql = @" EXEC dbo.upbuy_stockoutchecked  @stockoutserial = '"+stockoutserial+@"', -- int
                                                                @orifittingscoding = @orifittingscoding, -- varchar(20)
                                                                @checkedcount = '"+checkedcount+@"', -- int
                                                                @loginid = @loginid -- varchar(4) ";
            SqlParameter[] paras = new SqlParameter[]
            {
                new SqlParameter("@orifittingscoding", fittingscoding ?? ""),
                new SqlParameter("@loginid", loginid ?? "")
            };
            return sqldb.ExecuteQuery(sql, paras);
        }

        /// <summary>
        /// 获取缺件表点验
        /// </summary>
        /// <param name="stockoutserial"></param>
        /// <returns></returns>
        public DataTable GetStockoutcheckdetail(int stockoutserial)
        {
            // Sums stockchecked per part for one shortage record. Parts missing from
            // fit_fittingsinfo still appear, with an empty name and car model. The GROUP BY
            // repeats the same ISNULL expressions, so those columns group exactly as they are
            // selected.
            string sql = @" SELECT  a.fittingscoding,
                                    SUM(a.stockchecked) AS stockchecked, 
                                    ISNULL(b.fittingsname,'') AS fittingsname,
                                    ISNULL(b.carmodel,'') AS carmodel 
                                    FROM dbo.buy_stockoutcheckdetail a 
                                    LEFT JOIN dbo.fit_fittingsinfo b ON a.fittingscoding = b.fittingscoding
                                    WHERE stockoutserial='" + stockoutserial + @"'
                                    GROUP BY a.fittingscoding, ISNULL(b.fittingsname,'')  ,ISNULL(b.carmodel,'')  ";
            return sqldb.ExecuteQuery(sql);
        }



    }
}
