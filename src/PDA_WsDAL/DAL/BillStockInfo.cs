/*
 * Data access for PDA stock picking, where each instance owns one SqlHelper that Dispose releases.
 * A bill is first allocated to a PDA number in a department, using the intelligent-warehouse
 * procedure when UseIntelligentWH is "1". Its tasks are then accepted and the picking rows
 * prepared with the department's delivery-location flag. GetTakeBillandStockData returns those
 * rows with part, bill and stock details and marks them received, and only marked rows appear in
 * GetTakeBillandStockBillno. Picked counts go back through UpdataStockCount and SaveStockUp; the
 * first two methods report failures as "error:" strings, while the rest let exceptions propagate.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;
using System.Linq;
using sqlDal;

namespace PDA_WsDAL.DAL
{
    /// <summary>
    /// 单据备货信息
    /// </summary>
    public class BillStockInfo : IDisposable
    {
        /// <summary>
        /// The field is public and settable, so a caller can replace the helper after construction;
        /// every query here and Dispose use whichever instance it holds.
        /// </summary>
        public SqlHelper sqldb;
        public BillStockInfo()
        {
            // The field is always null at this point, so a helper is created for every instance.
            if (sqldb == null)
            {
                sqldb = new SqlHelper();
            }
        }
        //是否显示车型
        string isShowAccname = ConfigurationSettings.AppSettings["isShowAccname"];

        /// <summary>
        /// Every parameter carries a string value, so where a procedure expects a number (serial,
        /// dealcount) SQL Server does the conversion, and a non-numeric string fails on the server
        /// rather than here.
        /// </summary>
        private static SqlParameter Param(string name, string value)
        {
            // Null becomes an empty string, so SQL receives '' and never DBNull.
            return new SqlParameter(name, value ?? "");
        }

        #region 取单备货
        /// <summary>
        /// Returns the bill number allocated to the PDA, "-1" when the batch yields no row, or
        /// "error:" followed by the message on any failure, including a result with no table.
        /// </summary>
        public string upsend_AllocatePDAByWareGroup(string depid, string palmno, string UseIntelligentWH)
        {
            try
            {
                string sql = "";
                // Only the exact string "1" selects the intelligent-warehouse procedure; null or
                // any other value uses the standard one.
                if (UseIntelligentWH == "1")
                {
                    // @billno is declared inside the batch, filled through the procedure's OUTPUT
                    // parameter and then selected, so the value arrives as the first result table
                    // instead of through an output SqlParameter.
                    sql = @"DECLARE @billno VARCHAR(12);
                            EXEC dbo.upsend_AllocatePDAByWareGroupIntelligence 
                                                    @depid = @depid,
                                                    @palmno = @palmno,
                                                    @billno = @billno OUTPUT;  SELECT  @billno;";
                }
                else
                {
                    sql = @"DECLARE @billno VARCHAR(12);
                            EXEC dbo.upsend_AllocatePDAByWareGroup 
                                                    @depid = @depid, 
                                                    @palmno = @palmno,
                                                    @billno = @billno OUTPUT;  SELECT  @billno;";
                }
                // Both procedures take the same two inputs, so the branches differ only in the
                // procedure name.
                SqlParameter[] parameters = new SqlParameter[] { 
                    Param("@depid", depid),
                    Param("@palmno", palmno)};

                DataSet ds = sqldb.Query(sql, parameters);

                // The trailing SELECT always yields one row, so this normally returns the bill
                // number, which may be empty when nothing was allocated.
                if (ds.Tables[0].Rows.Count > 0)
                {
                    // A NULL bill number becomes "" here because DBNull's ToString gives an empty
                    // string.
                    return ds.Tables[0].Rows[0][0].ToString();
                }
                else
                {
                    //返回值是-1
                    return "-1";
                }
            }
            catch (Exception ex)
            {
                // Errors come back prefixed with "error:" instead of being thrown; callers must
                // check the prefix.
                return "error:" + ex.Message;
            }
        }
        /// <summary>
        /// 接受数据
        /// </summary>
        /// <param name="depid"></param>
        /// <param name="palmno"></param>
        /// <param name="billno"></param>
        public string upsend_PDAAcceptStockTaskByBill(string depid, string palmno, string billno, string UseIntelligentWH)
        {
            // Returns "1" whenever the procedure finishes without an exception, however many rows
            // it touched; any failure comes back as "error:" text.
            try
            {
                string sql = "";
                // As in allocation, only the exact string "1" picks the Intelligence procedure;
                // arguments are bound by name, so the order of the parameter array below does not
                // matter.
                if (UseIntelligentWH == "1")
                {
                    sql = @"EXEC dbo.upsend_PDAAcceptStockTaskByBillIntelligence @depid = @depid,
                            @billno = @billno, @palmno = @palmno ";

                }
                else
                {
                    sql = @"EXEC dbo.upsend_PDAAcceptStockTaskByBill @depid = @depid, @billno = @billno,
                                        @palmno = @palmno ";
                }
                SqlParameter[] parameters = new SqlParameter[] { 
                     Param("@depid", depid),
                     Param("@palmno", palmno),
                     Param("@billno", billno)};
                sqldb.ExecuteNonQuery(sql, parameters);
                return "1";
            }
            catch (Exception ex)
            {
                return "error:" + ex.Message;
            }
        }

        /// <summary>
        /// 需要配货
        /// </summary>
        /// <param name="palmno"></param>
        /// <param name="depid"></param>
        /// <returns></returns>
        public void upSub_PDApalmstockdetailtemp3(string palmno, string depid)
        {
            // The delivery-location flag is read from the department config first; with no config
            // row it stays NULL when passed to the procedure.
            string sql = @" DECLARE	@needdeliverylocation VARCHAR(1)
            SELECT	@needdeliverylocation = paravalue
            FROM	dbo.pub_selldepconfig
            WHERE	depid = @depid
            AND paracode = 'NeedDeliveryLocation'
            EXEC upSub_PDApalmstockdetailtemp3 @palmno, @depid, @needdeliverylocation";
            // @needdeliverylocation belongs to the batch itself, so only palmno and depid are
            // sent; the procedure receives the three values by position, with the PDA number
            // first.
            SqlParameter[] parameters = new SqlParameter[] { 
                 Param("@palmno", palmno),
                 Param("@depid", depid)};
            // The returned DataSet is discarded and there is no try/catch, so failures reach the
            // caller as exceptions.
            sqldb.Query(sql, parameters);
        }

        /// <summary>
        /// 车型显示标记
        /// </summary>
        /// <returns></returns>
        private string CreateTypeCol()
        {
            // The setting is system-wide rather than per department; if several rows match, only
            // the first row returned is used.
            string sql = @" 
            SELECT paravalue
            FROM pub_sysconfig
            WHERE (paracode = 'sellprintshow') ";

            // Throws if the config row is missing or not an integer; the value picks which labels
            // precede the car model.
            int printShow = int.Parse(sqldb.Query(sql).Tables[0].Rows[0][0].ToString());

            // The fragment refers to the aliases b and e, so it is valid only inside the
            // GetTakeBillandStockData query, which defines them.
            string col = "";


            // Example: 3 gives brand, origin and model joined by spaces; 0 gives the model alone.
            switch (printShow)
            {
                case 0:
                    col = " b.carmodel ";
                    break;
                case 1:
                    // ISNULL guards only the brand; a NULL producingarea or carmodel makes the
                    // whole concatenated label NULL under SQL Server's default concatenation
                    // rules.
                    col = " ISNULL(e.brandclassname,'') + ' ' + b.carmodel ";
                    break;
                case 2:
                    col = " b.producingarea + ' ' + b.carmodel ";
                    break;
                case 3:
                    col = " ISNULL(e.brandclassname, '') + ' ' + b.producingarea + ' ' + b.carmodel  ";
                    break;
            }

            // Any value outside 0-3 falls back to the plain car model.
            if (!(printShow == 0 || printShow == 1 || printShow == 2 || printShow == 3))

            {
                col = "  b.carmodel ";

            }

            // The trailing comma is required because the fragment is spliced before further select
            // columns.
            return col + " AS carmodel, ";

        }

        /// <summary>
        /// 返回备货单上零配件清单
        /// </summary>
        /// <param name="palmno">工号</param>
        /// <returns></returns>
        public DataSet GetTakeBillandStockData(string palmno, int OrderType, string depid, string payplacename)
        {
            string ordersql = " ";
            // 0 sorts by PDA order first, 1 by warehouse first; any other value sorts by
            // allocation first.
            if (OrderType == 0)
            {
                ordersql = " ORDER BY i.curpdaorder,i.allocation,a.warehouse,a.fittingscoding ";
            }
            else if (OrderType == 1)
            {
                ordersql = " ORDER BY a.warehouse,i.curpdaorder,i.allocation,a.fittingscoding ";
            }
            else
            {
                ordersql = " ORDER BY i.allocation,i.curpdaorder,a.warehouse,a.fittingscoding ";
            }
            string where = "";
            // The location filter is added only when a name is given; the parameter is always
            // supplied, so an unused one does no harm.
            if (!string.IsNullOrEmpty(payplacename))
            {
                where += " and c.deliverylocation=@payplacename ";
            }

            // CreateTypeCol runs its own config query each time this string is built. The inner
            // joins drop a picking row whose bill, biller login, bill detail or temporary
            // warehouse is missing, and the warehouse must match both c.deliverylocation and
            // c.depidw. lastchangetime is NULL when the part has no fit_fitdepware row for @depid,
            // and wareamount is 0 when either stock column is NULL. With isShowAccname "1",
            // accname is replaced by '-'. Only fixed fragments are spliced in; payplacename
            // travels as a parameter.
            string sql = @" 
                                  SELECT	
                                    " + CreateTypeCol() + @"
                                    (select count(*)   from fit_fittingspicindex where fittingscoding=a.fittingscoding) as fitImgCount,
                                    b.originalparts,   -- 匹配用的配件编码
                                    b.factoryclassscan, --厂家编码
                                    b.Specification,--规格
                                    a.billno ,b.fityear,
                                    CONVERT(VARCHAR(20),l.lastchangetime,20) AS lastchangetime,
		                            a.stocktype , --0=库房备货 1=急件备货 2=代订备货
		                            a.fittingscoding ,
		                            a.sells ,     --总数
		                            a.stockcounts , --要求备货数量
		                            a.stockedcounts , --已备货数量
                                    a.ejectedcount, --已退货数量
                                    j.arrivedcount, --急件已到货数量 急件库存 stocktype=2
		                            a.warehouse ,
		                            a.depidw ,
                                    b.numfit,--代替配件编码
		                            b.fittingsname ,
		                            b.unit ,
		                            b.carseries ,
		                            a.lasttime ,
		                            a.targetwarehouse ,
		                            a.fitstatus , --用户自提(付) 其他的都是（备）
		                            a.finish ,
		                            a.palmno ,
		                            a.dealtype ,
		                            a.loginid ,
		                            a.dealcount ,
		                            a.serial ,
		                            c.biller ,
		                            g.loginname,
		                            " + (isShowAccname == "1" ? "'-'" : "c.accname") + @" as accname,
		                            b.practicality ,
		                            a.ergentint ,
                                    a.ergentint  as ergent,
		                            a.pdaaccepttime ,
		                            c.deliverylocation ,
		                            ISNULL(d.payplacename, '') AS payplacename ,
		                            b.producingarea ,
		                            ISNULL(e.brandclassname, '') AS brandclassname ,
		                            b.oemcode ,
		                            b.factoryclass ,
		                            ISNULL(f.delivermodalityName, '货站发货') AS delivermodalityName ,
		                            ISNULL(h.sendware, '') AS sendware ,
		                            a.allocation,
		                            c.remark,
			                        h.transplanname, --发货车次
                                    isnull(wareamount+warecommission,0) AS wareamount, --库存数量 stocktype=0
                                    wareagentcounts --代订库存 stocktype=2
                                    
                            FROM	sub_palmstockdetailtemp AS a
		                            INNER JOIN fit_fittingsinfo AS b ON a.fittingscoding = b.fittingscoding
		                            INNER JOIN sale_sellbill AS c ON a.billno = c.billno
		                            INNER JOIN dbo.hr_loginuser g ON c.biller=g.loginid
                                    LEFT JOIN dbo.fit_fitdepware l ON a.fittingscoding=l.fittingscoding AND l.depid=@depid
		                            LEFT OUTER JOIN pub_payplace AS d ON c.depidw = d.depid
							                                             AND c.payplace = d.payplace
		                            LEFT OUTER JOIN ( SELECT	dataname AS brandclassname,datavalue
							                              FROM		pub_datacontent AS pub_datacontent_1 
							                              WHERE		( datacode LIKE 'brandclass' )
							                            ) AS e ON e.datavalue = b.brandclass

		                            LEFT OUTER JOIN ( SELECT	dataname AS delivermodalityName,datavalue
							                              FROM		pub_datacontent AS pub_datacontent_2
							                              WHERE		( datacode LIKE 'delivermodality' )
							                            ) AS f ON  c.delivermodality=f.datavalue 

                                   LEFT OUTER JOIN ( SELECT p.sendware,o.transportserial,o.transplanname
									                      FROM dbo.send_transportplan o JOIN dbo.send_transportinfo p
									                      ON p.transerial = o.transerial
							                             )  AS h ON c.transportserial=h.transportserial   

                                   INNER JOIN dbo.send_tempwarehouse i ON i.wareheader = c.deliverylocation  AND i.depid = c.depidw 
                                   INNER JOIN dbo.sale_billdetail j ON j.billserial = a.billserial    
                            WHERE	( a.palmno = @palmno )
		                            AND ( a.finish = 1 ) and a.depidw=@depid " + where + ordersql;
            // The UPDATE marks only rows still at PdaRecvTask 0 that also have a non-empty
            // a.deliverylocation and a stocktype other than '3'. Rows that fail those tests are
            // still returned by the SELECT but stay unmarked, so GetTakeBillandStockBillno never
            // lists them. A second call returns the same rows again and finds nothing left to
            // mark.
            SqlParameter[] parameters = new SqlParameter[] { 
                Param("@palmno", palmno),
                Param("@depid", depid),
                Param("@payplacename", payplacename)};
            // The UPDATE runs after the SELECT in the same batch and takes its location filter, so
            // the rows just returned are marked as received; GetTakeBillandStockBillno lists only
            // those marked rows.
            return sqldb.Query(sql + " UPDATE a SET PdaRecvTask=1 FROM sub_palmstockdetailtemp AS a INNER JOIN sale_sellbill AS c ON a.billno = c.billno WHERE a.finish=1 AND a.palmno=@palmno AND a.PdaRecvTask=0 AND a.depidw=@depid AND ( a.deliverylocation <> '' ) AND (a.stocktype <> '3') " + where, parameters);
        }
        /// <summary>
        /// 显示指定工作号下等待配货的单据清单
        /// </summary>
        /// <param name="palmno"></param>
        /// <returns></returns>
        public DataTable GetTakeBillandStockBillno(string palmno, int OrderType)
        {

            string ordersql = "";
            // Types other than 1 and 2 add no ORDER BY, so row order is undefined.
            switch (OrderType)
            {
                // 1 sorts by the urgency flag and then allocation; 2 sorts by each group's
                // earliest insert time.
                case 1:
                    ordersql = "  ORDER  BY a.ergentint ,a.allocation  ";
                    break;
                case 2:
                    ordersql = "  ORDER BY  a.inserttime ";
                    break;
            }

            // Rows are grouped per bill and per distinct dealloginid, stocktype, ergentint and
            // allocation, so one bill can appear on several lines. billcount is taken from
            // sale_sellbill and falls back to the group's part count only when that value is NULL,
            // and bills missing from sale_sellbill keep the '' and 0 defaults. Stock type '1' has
            // no label and shows NULL. Nothing filters by department here, and only rows with
            // PdaRecvTask 1 count.
            string sqlstr = @" SELECT	a.billno ,
		                    a.dealloginid ,
		                    CASE a.stocktype
		                      WHEN '0' THEN '库房备货'
		                      WHEN '2' THEN '代订备货'
		                      WHEN '3' THEN '协助'
		                    END AS stocktype ,
		                    a.inserttime ,
		                    ISNULL(b.ejecting, 0) AS ejecting ,
		                    ISNULL(b.accname, '') AS accname ,
		                    ISNULL(b.delivermodality, '') AS delivermodality ,
		                    ISNULL(b.billcount, a.billcount) AS billcount ,
		                    ISNULL(b.billsum, 0) AS billsum ,
		                    ISNULL(b.remark, '') AS remark ,
		                    ergentint as ergent,
		                    allocation
                    FROM	( SELECT	billno ,
				                    dealloginid ,
				                    stocktype ,
				                    MIN(inserttime) AS inserttime ,
				                    COUNT(fittingscoding) AS billcount ,
				                    ergentint ,
				                    allocation
		                      FROM		sub_palmstockdetailtemp
		                      WHERE		( palmno = @palmno )
				                    AND ( finish = 1 )
                                        and (PdaRecvTask = 1)
		                      GROUP BY	billno ,
				                    dealloginid ,
				                    stocktype,
				                    ergentint ,
				                    allocation
		                    ) a
		                    LEFT JOIN dbo.sale_sellbill b ON a.billno = b.billno " + ordersql;

            SqlParameter[] parameters = new SqlParameter[] { 
                Param("@palmno", palmno)};
            return sqldb.ExecuteQuery(sqlstr, parameters);
        }
        /// <summary>
        /// 修改库存配货数据
        /// </summary>
        /// <param name="dealcount"></param>
        /// <param name="loginid"></param>
        /// <param name="serial"></param>
        /// <param name="depid"></param>
        /// <returns></returns>
        public string UpdataStockCount(string dealcount, string loginid, string serial, string depid)
        {
            // @practicalityIn is always sent as an empty string; the other four values are bound
            // by name, so the order of the parameter array is free.
            string sql = @"
                EXEC  upSub_PDApalmstockdetailtemp1 
                @dealcount = @dealcount, -- int
                @loginid = @loginid, -- varchar(10)
                @practicalityIn = '', -- varchar(20)
                @serial = @serial, -- int
                @depid = @depid -- varchar(2)  ";
            SqlParameter[] parameters = new SqlParameter[] { 
                Param("@dealcount", dealcount),
                Param("@loginid", loginid),
                Param("@serial", serial),
                Param("@depid", depid)};
            // Always returns "1"; errors from the procedure surface as exceptions, not codes.
            sqldb.Query(sql, parameters);
            return "1";
        }
        /// <summary>
        /// 备货
        /// </summary>
        /// <param name="billno">销售单编号</param>
        /// <param name="stocktype">备货类型</param>
        /// <param name="fittingscoding">零配件编码</param>
        /// <param name="serial">备货临时表序列号</param>
        /// <returns></returns>
        public string SaveStockUp(string billno, string stocktype, string fittingscoding, string serial)
        {
            // The catch only rethrows, so the exception reaches the caller with its stack intact;
            // unlike allocation and accept, no "error:" string is returned.
            try
            {
                string sql = @"  EXEC  upSub_PDApalmstockdetailtemp2
                                    @billno = @billno, -- varchar(12)
                                    @stocktype = @stocktype, -- varchar(1)
                                    @fittingscoding = @fittingscoding, -- varchar(20)
                                    @serial = @serial -- int 
                                    SELECT @@ROWCOUNT AS Rows ";
                SqlParameter[] parameters = new SqlParameter[] { 
                    Param("@billno", billno),
                    Param("@stocktype", stocktype),
                    Param("@fittingscoding", fittingscoding),
                    Param("@serial", serial)};
                // Returns the @@ROWCOUNT from right after the procedure as text, e.g. "0" when
                // nothing changed.
                return sqldb.Query(sql, parameters).Tables[0].Rows[0][0].ToString();
            }
            catch (Exception)
            {
                throw;
            }
        }
        #endregion
        #region IDisposable 成员

        /// <summary>
        /// Releases the helper held in sqldb, the only resource the class holds, so a using block
        /// around an instance covers all of its queries.
        /// </summary>
        public void Dispose()
        {
            sqldb.Dispose();
        }

        #endregion
    }

}
