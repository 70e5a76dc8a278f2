/*
 * Handles the data side of packing and shipping sales-bill parts. It lists bills and parts waiting
 * to be packed. It opens, fills, seals and deletes package boxes through stored procedures. It
 * ships boxes or whole bills out of the warehouse, and it builds the data for printed shipping
 * labels. Every query runs through the inherited db object: each {n} marker in the SQL text is
 * filled by position from the arguments passed after it. Write methods catch exceptions and return
 * them as text, so callers must inspect the returned string rather than catch anything. Label data
 * is chosen by a per-department layout setting and filled by a chain of private helpers, all
 * reading the FuHuoCKDYMod that GetFHT loads first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELVALIO.WCF.Service;
using PrivaLia;
using Newtonsoft.Json;

namespace GalreVio.DAL
{
    /// <summary>
    /// Keeps no fields of its own; every method reads or writes through the inherited db, so calls
    /// are independent apart from the database rows they touch.
    /// </summary>
    public class FuHuoCKDal : telbenix.Linq.LinqDal
    {
        /// <summary>
        /// 查询所有套车车型
        /// </summary>
        /// <returns></returns>
        public List<string> GetSaoMaXiLie()
        {
            // The placeholder entry is added before any query result, so the list is never empty
            // and real values start at index 1.
            List<string> SaoMaXiLieList = new List<string>();
            SaoMaXiLieList.Add("请选择");

            // Each row joins series name and leader with a pipe, as in "A|B", so a consumer must
            // split on '|' to get both parts back; under SQL Server's default null handling a NULL
            // in either column makes the whole row NULL.
            string liebiao_sql = @" SELECT carseriesname+'|'+leader FROM dbo.fit_carseries WHERE 1=1 ";

            SaoMaXiLieList.AddRange(db.ExecuteQuery<string>(liebiao_sql).ToList());

            return SaoMaXiLieList;

        }

        /// <summary>
        /// 获取所有单据信息表头
        /// </summary>
        /// <returns></returns>
        public List<FuHuoCKMod> GetFHCK_DanJu(int HavingFlag, int orderFlag,string depid, string deliverylocation, string billno)
        {
            // Any HavingFlag other than 1 or 2 leaves this blank, so grouped bills come back
            // without a stock filter.
            string having = " ";
            switch (HavingFlag)
            {
                case 1: //已备齐
                    // Keeps bills whose stocked total has reached the required total: 5 stocked of
                    // 5 required passes, 4 of 5 does not.
                    having = " HAVING SUM(b.stockedcounts) >= SUM(b.stockcounts) ";
                    break;
                case 2://备货不为0
                    // Keeps every bill with any stocked quantity at all, whether complete or
                    // partial.
                    having = " HAVING SUM(b.stockedcounts) > 0 ";
                    break;
            }

            //排序
            string orderby = " ORDER BY  a.billno ";
            // Any orderFlag other than 1 to 3 keeps the default ordering by bill number.
            switch (orderFlag)
            {
                case 1://销售日期
                    orderby = " ORDER BY  a.sendtime ";
                    break;
                case 2://交货完毕度 
                    // The 1.0 factor forces decimal division if the count columns are integers, so
                    // 3 stocked of 4 sorts as 0.75 rather than 0, and partial bills sort by how
                    // far along they are.
                    orderby = " ORDER BY 1.0*SUM(b.stockedcounts)/SUM(b.stockcounts) ";
                    break;
                case 3://接货地区
                    orderby = " ORDER BY  a.deliverylocation ";
                    break;
            }

            // depid is always argument 0, matching the {0} in the WHERE clause; optional filters
            // are numbered after it.
            List<object> args = new List<object>();
            args.Add(depid);

            string queryCondition = "";
            // A null or empty filter adds no condition, so only supplied values narrow the result.
            if (!string.IsNullOrEmpty(deliverylocation))
            {
                // The marker number is read from args.Count before the value is added, which keeps
                // marker and value aligned. With both filters set, deliverylocation is {1} and
                // billno {2}. With only billno set, billno becomes {1}.
                queryCondition += " and  a.deliverylocation ={" + args.Count + "} ";
                args.Add(deliverylocation);
            }

            if (!string.IsNullOrEmpty(billno))
            {
                queryCondition += " and  a.billno ={" + args.Count + "} ";
                args.Add(billno);
            }

            // Groups every detail line of a bill into one row and sums required and stocked
            // counts. Style 120 cut to 16 characters gives sendtime as yyyy-mm-dd hh:mi. Delivery
            // code 00 and 02 get their own text, and any other code falls to the third text. The
            // GROUP BY repeats each non-aggregated column, which the HAVING and ORDER BY fragments
            // appended at the end depend on.
            string sellbill_sql = @" SELECT a.billno,a.selltype,
                                   a.accid,
                                   a.accname, --客户名称 带到下一层
                                   a.deliverylocation,
                                   CONVERT(VARCHAR(16),a.sendtime,120) AS sendtime,
                                   CASE a.delivermodality
                                       WHEN '00' THEN
                                           '用户自提'
                                       WHEN '02' THEN
                                           '货站发货'
                                       ELSE
                                           '送货上门'
                                   END AS delivermodality,
                                   ISNULL(c.transplanname, '') AS transplanname,
                                   SUM(b.stockedcounts) AS stockedcounts,
                                   SUM(b.stockcounts) AS stockcounts,
                                   a.transportserial,         -- 发货车次流水号 带到下一层 不显示
                                   a.billway         -- 付款方式 带到下一层 不显示
                            FROM dbo.sale_sellbill a
                                JOIN dbo.send_palmstockdetail b
                                    ON b.billno = a.billno
                                LEFT JOIN dbo.send_transportplan c
                                    ON c.transportserial = a.transportserial
                            WHERE a.depidw = {0}" + queryCondition + @"
                            GROUP BY a.billno,
                                     a.accid,
                                     a.accname,
                                     a.deliverylocation,
                                     a.sendtime,
                                     a.delivermodality,
                                     ISNULL(c.transplanname, ''),
                                     a.transportserial,
                                     a.billway,a.selltype " + having + orderby;


            // The argument array is passed in the order built above, so its positions must match
            // the markers in queryCondition.
            return db.ExecuteQuery<FuHuoCKMod>(sellbill_sql, args.ToArray()).ToList();
        }

        /// <summary>
        /// 获取数据-根据套车
        /// </summary>
        /// <returns></returns>
        public List<FuHuoCKMod> GetFHCK_DanJuByFit(string fitid,string depid)
        {
            // Strips hyphens so the value can match originalparts, e.g. 12-345-6 becomes 123456;
            // spaces and other characters stay, and a null fitid throws before any query runs.
            fitid = fitid.Replace("-", "");

            // Because the parts join and the originalparts test filter detail rows before
            // grouping, the summed counts cover only the lines of that one part, not the whole
            // bill. Only bills with some stock come back. There is no ORDER BY, so row order is
            // whatever the server returns.
            string sellbill_sql = @" SELECT a.billno,
                                   a.accid,
                                   a.accname,
                                   a.deliverylocation,
                                   CASE a.delivermodality
                                       WHEN '00' THEN
                                           '用户自提'
                                       WHEN '02' THEN
                                           '货站发货'
                                       ELSE
                                           '送货上门'
                                   END AS delivermodality,
                                   ISNULL(c.transplanname, '') AS transplanname,
                                   SUM(b.stockedcounts) AS stockedcounts,
                                   SUM(b.stockcounts) AS stockcounts,
                                   a.transportserial,         -- 发货车次流水号 带到下一层 不显示
                                   a.billway         -- 付款方式 带到下一层 不显示  selltype
                            FROM dbo.sale_sellbill a
                                JOIN dbo.send_palmstockdetail b
                                    ON b.billno = a.billno
                                LEFT JOIN dbo.send_transportplan c
                                    ON c.transportserial = a.transportserial
                                JOIN dbo.fit_fittingsinfo d
                                    ON d.fittingscoding = b.fittingscoding
                            WHERE a.depidw = {0}
                                  AND d.originalparts = {1}
                            GROUP BY a.billno,
                                     a.accid,
                                     a.accname,
                                     a.deliverylocation,
                                      a.delivermodality,
                                     ISNULL(c.transplanname, ''),
                                     a.transportserial,
                                     a.billway
                            HAVING SUM(b.stockedcounts) > 0";

            // depid fills {0} and the cleaned fitid fills {1}; swapping them would compare
            // department to part code.
            return db.ExecuteQuery<FuHuoCKMod>(sellbill_sql, depid, fitid).ToList();
        }

        /// <summary>
        /// 获取所有单据信息详细
        /// </summary>
        /// <returns></returns>
        public List<FuHuoCKMod> GetFHCK_XiangHao(string accid,string depid)
        {
            // Returns one row per box that is still open (isfinished = 0) for the given customer
            // in the given department.
            string sql = @" SELECT  packboxno , --箱号
                                    packcount , --装箱数量
                                    isdxbox ,   --需要订箱
                                    isgroup ,    --分组装箱
                                    packer ,		--装箱员
                                    packagepayer ,	--订箱费付费方
                                    transportpayer ,	--运费付费方
                                    citytransportpayer ,	--短运费付费方
                                    handlingpayer ,		--手续费付费方	
                                    isinform ,		--是否封箱 0=未封箱 1=已封箱
                                    checkdep				--核算部门
                            FROM    dbo.send_packagebox
                            WHERE   depid = {0}
                                    AND accid = {1}
                                    AND isfinished = 0";
            
            // Arguments go depid then accid to match {0} and {1}, the reverse of the method's
            // parameter order.
            return db.ExecuteQuery<FuHuoCKMod>(sql, depid, accid).ToList();
        }

        /// <summary>
        /// 保存物流车次基本信息并返回箱号
        /// </summary>
        /// <param name="accid">客户id</param>
        /// <param name="accname">客户名称</param>
        /// <param name="transportserial">物流车次流水号</param>
        /// <param name="packer">操作员名字</param>
        /// <param name="billway">付款方式</param>
        /// <param name="depid">登录部门</param>
        /// <param name="isgroup">按组改为1</param>
        /// <returns></returns>
        public string upsend_PackageBoxAddition(int accid, string accname, string transportserial, string packer, string billway, string depid, int isgroup)
        {
            try
            {
                // accid and isgroup are integers written straight into the text, while the string
                // values go through markers {0} to {4}. The procedure fills the OUTPUT variable,
                // and the trailing SELECT returns it as a one-column result so it can be read as a
                // string.
                string iSql = @" DECLARE @packboxno VARCHAR(12);
                            EXEC dbo.upsend_PackageBoxAddition @accid = " + accid + @",                    -- 客户ID
                                                               @accname = {0},                 -- 客户名称
                                                               @transportserial = {1},          -- 发货车次流水号
                                                               @packer = {2},                  -- 装箱人员 当前登入人员
                                                               @billway = {3},                 -- 付款方式
                                                               @depid = {4},                   -- 装箱部门 当前登入部门
                                                               @isgroup = " + isgroup + @",               -- 按组装箱默认为0 0不按组 1按组
                                                               @packboxno = @packboxno OUTPUT -- 返回装箱箱号
                           SELECT @packboxno ";

                // Argument order must match markers {0} to {4}: accname, transportserial, packer,
                // billway, depid; the value read back is the new box number.
                return db.ExecuteQuery<string>(iSql, accname, transportserial, packer, billway, depid).FirstOrDefault<string>();
            }
            catch (Exception ee)
            {
                // The error: prefix lets a caller tell a failure apart from a box number, since
                // both come back as plain strings.
                return "error:" + ee.Message;
            }
        }

        /// <summary>
        /// 删除当前箱子
        /// </summary>
        public string upsend_PackageBoxDelPDA(string packboxno)
        {
            try
            {
                string iSql = @" EXEC dbo.upsend_PackageBoxDelPDA @packboxno = {0} -- 要删除的箱号 ";

                db.ExecuteCommand(iSql, packboxno);


                // "1" means success; on failure the bare exception message comes back with no
                // prefix, so any other value means the delete failed.
                return "1";
            }
            catch (Exception e)
            {
                return e.Message;
            }
        }

        /// <summary>
        /// 装箱出库
        /// </summary>
        /// <returns></returns>
        public string upsend_WareStockUpByBox(string depidw, string deliveryer,string packagenoall)
        {
            try
            {
                // packagenoall carries several box numbers as one comma-separated string; the
                // procedure receives it whole. Markers run depidw {0}, packagenoall {1},
                // deliveryer {2}.
                string upSql = @"DECLARE @sendboxserial INT;
                            EXEC dbo. upsend_WareStockUpByBoxAll @depidw = {0},                          -- 出库库房
                                                             @packagenoall = {1},                    -- 所选择一起出库的箱子号，以逗号隔开
                                                             @deliveryer = {2},                      -- 确认出库人员
                                                             @sendboxserial = @sendboxserial OUTPUT -- 返回的发货记录流水号
                            SELECT @sendboxserial ";

            

                // Arguments follow marker order rather than parameter order, so packagenoall sits
                // second even though it is the method's third parameter.
                int sendboxserial = db.ExecuteQuery<int>(upSql, depidw, packagenoall, deliveryer).FirstOrDefault();

                // Success text carries the shipment serial after ok:, e.g. serial 1057 returns
                // "ok:1057"; failures start with error:.
                return "ok:" + sendboxserial;
            }
            catch (Exception e)
            {
                return "error:" + e.Message;
            }
        }


        /// <summary>
        /// 关箱
        /// </summary>
        /// <returns></returns>
        public string upsend_PackFeeBillUpdatePrintStatus(string packboxno,int isinform,string packer)
        {
            try
            {
                // isinform is inlined as an integer, 0 to open and 1 to seal per the procedure
                // comment; packboxno and packer fill {0} and {1}.
                string upSql = @" EXEC dbo.upsend_PackFeeBillUpdatePrintStatus @packboxno = {0},  -- 封箱箱号
                                                                             @isinform = " + isinform + @", -- 0开箱 1封箱
                                                                             @packer = {1}      -- 封箱人员";

                db.ExecuteCommand(upSql, packboxno, packer);

                // Returns "1" on success and the raw exception message otherwise, the same
                // convention as the box delete.
                return "1";
            }
            catch (Exception e)
            {
                return e.Message;
            }
        }

        /// <summary>
        /// 查询所有待配货的所有单据零件
        /// </summary>
        /// <param name="billnoStr">销售记录号</param>
        /// <param name="flag">0显示全部 1未付齐 2无需等待</param>
        /// <returns></returns>
        public List<FuHuoCKMod> GetFHList(string billnoStr, string flag)
        {
            // args stays aligned with marker numbers because both branches below add values
            // starting at index 0.
            List<object> args = new List<object>();
            string billnoWhere = " 1=1 ";
            // A single bill number has no comma, so Split yields one element and an equality test
            // is used.
            if (billnoStr.Split(',').Length == 1)
            {
                billnoWhere += " and a.billno= {0}";
                args.Add(billnoStr);
            }
            else
            {
                // This branch drops everything from the last comma, which suits input ending in a
                // comma: "A,B," gives A and B, and "A," gives just A. Input without a trailing
                // comma, such as "A,B", loses its last bill and queries only A.
                string[] billnos = billnoStr.Remove(billnoStr.LastIndexOf(",")).Split(',');
                string[] marks = new string[billnos.Length];
                for (int i = 0; i < billnos.Length; i++)
                {
                    // Each bill gets its own marker and argument at the same index, so "A,B,"
                    // produces in({0},{1}) with args A and B.
                    marks[i] = "{" + i + "}";
                    args.Add(billnos[i]);
                }
                billnoWhere += " and a.billno in(" + string.Join(",", marks) + ") ";
            }
            // flag "1" keeps lines stocked beyond what has been paid out, and "2" keeps lines
            // still short of the required count; "0" or any other value adds no filter.
            switch (flag)
            {
                case "1": //未付齐
                    billnoWhere += " and a.stockedcounts > a.payedcount ";
                    break;
                case "2": //无需等待
                    billnoWhere += " and a.stockcounts > a.stockedcounts ";
                    break;
            }

            // The left join to the brandclass lookup keeps lines with no matching brand, showing a
            // null brand name. Ordering by part code and then stock type keeps every line of one
            // part together across bills.
            string Sql = @" SELECT  e.brandclassname ,
                                    a.billno ,         --销售单号
                                    a.stocktype ,      --0库房备货 1急件备货 2代订备货
                                    a.fittingscoding , --零件编号
                                    a.stockcounts ,    --要求备货数
                                    a.stockedcounts ,  --已备货数
                                    a.payedcount ,     --已付货数
                                    a.fittingsname ,   --零件名称
                                    a.unit ,           --单位
                                    a.billserial ,     --销售记录流水号
                                    a.originalparts ,   --去掉横线空格后零件编号
                                    a.factoryclass ,
                                    a.factoryclassscan ,
                                    a.oemcode ,
                                    a.carmodel ,
                                    a.warehouse
                            FROM    dbo.vsend_palmstockdetail a
                                    LEFT OUTER JOIN ( SELECT    dataname AS brandclassname ,
                                                                datavalue
                                                      FROM      pub_datacontent AS pub_datacontent_1
                                                      WHERE     ( datacode LIKE 'brandclass' )
                                                    ) AS e ON e.datavalue = a.brandclass
                            WHERE " + billnoWhere + @"
                            ORDER BY a.fittingscoding,a.stocktype ";

            return db.ExecuteQuery<FuHuoCKMod>(Sql, args.ToArray()).ToList();
        }

        /// <summary>
        /// PDA付货出库
        /// </summary>
        /// <param name="billno">销售单号</param>
        /// <param name="fittingscoding">零件编号</param>
        /// <param name="stocktype">付货类型</param>
        /// <param name="dealcount">单次扫描付货数量</param>
        /// <param name="loginid">付货人</param>
        /// <param name="packboxno">箱子条码号</param>
        /// <returns>返回1 表示已经全部付货完毕，可以提醒付货出库</returns>
        public string upware_StockPayFitPDA(string billno, string fittingscoding, string stocktype, int dealcount, string loginid, string packboxno)
        {
            try
            {
                // dealcount is inlined as an integer; the other values go through markers {0} to
                // {4}. The BIT output is selected back so the call returns it as a row.
                string upSql = @" DECLARE @stocked BIT;
                            EXEC dbo.upware_StockPayFitPDA @stocked = @stocked OUTPUT, -- 返回1 表示已经全部付货完毕，可以提醒付货出库
                                                            @billno = {0},               -- 销售单号
                                                            @fittingscoding = {1},       -- 零件编号
                                                            @stocktype = {2},            -- 付货类型 0库存 1代订 2急件
                                                            @dealcount = " + dealcount + @",             -- 付货数量
                                                            @deliveryer = {3},           -- 付货员
                                                            @packboxno = {4}             -- 装箱箱号
                            SELECT  @stocked  ";

    

                // Argument order must be billno, fittingscoding, stocktype, loginid, packboxno,
                // matching {0} to {4}; loginid is passed as the deliveryer.
                bool stocked = db.ExecuteQuery<bool>(upSql, billno, fittingscoding, stocktype, loginid, packboxno).FirstOrDefault();

                // bool.ToString yields "True" or "False", not "1" or "0", so callers compare
                // against that text; failures start with error:.
                return stocked.ToString();
            }
            catch (Exception e)
            {
                return "error:" + e.Message;
            }
        }

        /// <summary>
        /// PDA付货出库取消
        /// </summary>
        /// <param name="billno">销售单号</param>
        /// <param name="fittingscoding">零件编号</param>
        /// <param name="stocktype">付货类型</param>
        /// <param name="dealcount">取消付货数量</param>
        /// <param name="packboxno">箱子条码号</param>
        /// <returns>1正常取消</returns>
        public string upware_StockPayFitPDACancel(string billno, string fittingscoding, string stocktype, int dealcount, string packboxno)
        {
            try
            {
                // dealcount is inlined and the four string values fill {0} to {3}.
                string upSql = @" EXEC dbo.upware_StockPayFitPDACancel @billno = {0},         -- 销售单号
                                     @fittingscoding = {1}, -- 零件编号
                                     @stocktype = {2},      -- 付货类型0库存 1代订 2急件
                                     @dealcount = " + dealcount + @",       -- 取消类型数量
                                     @packboxno = {3};      -- 装箱箱号(12) ";

                // string.Format on the same text writes the values into the marker positions so
                // the log shows a readable statement; the call below still passes them as separate
                // arguments.
                LogMsg.Log("[upware_StockPayFitPDACancel]sql=" + string.Format(upSql, billno, fittingscoding, stocktype, packboxno));
                db.ExecuteCommand(upSql, billno, fittingscoding, stocktype, packboxno);


                // Returns "1" on success and the bare exception message on failure.
                return "1";
            }
            catch (Exception e)
            {
                return e.Message;
            }
        }


        /// <summary>
        /// 分组装箱
        /// </summary>
        /// <param name="accid">客户编号</param>
        /// <param name="accname">客户名称</param>
        /// <param name="transportserial">发货流水号</param>
        /// <param name="packer">装箱人员</param>
        /// <param name="billway">付款方式</param>
        /// <param name="depid">处理库房</param>
        /// <param name="billserial">待装箱销售明细流水号</param>
        /// <param name="packcount">装箱数量</param>
        /// <returns>箱号</returns>
        public string upsend_PackageBoxAdditionGroup(int accid, string accname, int transportserial, string packer, string billway, string depid, int billserial, int packcount)
        {
            try
            {
                // Here transportserial, billserial and packcount are integers written into the
                // text, while accname, packer, billway and depid fill {0} to {3}. The VARCHAR(MAX)
                // output holds every box number the grouping finished.
                string iSql = @" DECLARE @packboxnos VARCHAR(MAX);
                                EXEC dbo.upsend_PackageBoxAdditionGroup @accid = " + accid + @",                      -- 客户编号
                                        @accname = {0},                   -- 客户名称
                                        @transportserial = " + transportserial + @",            -- 发货流水号
                                        @packer = {1},                    -- 装箱人员
                                        @billway = {2},                   -- 付款方式
                                        @depid = {3},                     -- 处理库房
                                        @billserial = " + billserial + @",                 -- 待装箱销售明细流水号
                                        @packcount = " + packcount + @",                  -- 装箱数量
                                        @packboxnos = @packboxnos OUTPUT -- 全部完成分组装箱的箱号
                            SELECT  @packboxnos  ";

              
                // Returns the procedure's output, which may name several boxes, rather than the
                // single box number of upsend_PackageBoxAddition.
                return db.ExecuteQuery<string>(iSql, accname, packer, billway, depid).FirstOrDefault<string>();
            }
            catch (Exception ee)
            {
                // Failures come back prefixed with error:, matching the single-box method.
                return "error:" + ee.Message;
            }
        }


        /// <summary>
        /// 装箱出库 分货出库
        /// </summary>
        /// <returns></returns>
        public string upsend_WareStockUpBySellbill(string billno, int packagecount, string deliveryer, int accid, string depid, out string sendmsg)
        {
            // sendmsg is set before the try so every path, including the catch, leaves the out
            // value assigned.
            sendmsg = "";
            try
            {
                // Drops one trailing comma: "A,B," becomes "A,B". An empty billno throws an index
                // exception here, which the catch turns into an error: result.
                if (billno[billno.Length - 1] == ',')
                {
                    billno = billno.Remove(billno.Length - 1, 1);
                }

                // Marks a merged shipment when more than one bill remains after trimming: "A,B,"
                // gives 1, "A," gives 0.
                int mergePackage = billno.Contains(",") ? 1 : 0;


                // allprocess is fixed at 1, packagecount and mergePackage are inlined, and billno
                // and deliveryer fill {0} and {1}.
                string upSql = @" DECLARE @sendboxserial INT;
                                EXEC dbo.upsend_WareStockUpBySellbillAll 
                                      @allprocess=1,
                                      @billno = {0},  -- 完成付货出库的单号
                                      @packagecount = " + packagecount + @",                     -- 箱数
                                      @deliveryer = {1},                      -- 付货人员
                                      @sendboxserial = @sendboxserial OUTPUT, -- 返货出库流水号 PDA暂时无用
                                      @MergePackage = " + mergePackage+ @"
                              SELECT  @sendboxserial  ";

              
                int sendboxserial = db.ExecuteQuery<int>(upSql, billno, deliveryer).FirstOrDefault<int>();

                //判断是否做装其他部门出库款
                string isSendOtherDep = db.ExecuteQuery<string>(@" SELECT paravalue FROM dbo.pub_sysconfig WHERE paracode='otherdepsend' ").FirstOrDefault<string>();
                // The extra message step runs only when the otherdepsend setting is exactly "1"; a
                // missing row reads as null and skips it.
                if (isSendOtherDep == "1")
                {
                    // depid fills {0} and accid is inlined; the procedure's message comes back
                    // through the OUTPUT variable and the final SELECT.
                    string sellMsgSql = @"DECLARE @sendmsg VARCHAR(400);                                    
                                     EXEC dbo.upsend_otherdepsendmsg @depid = {0}, -- varchar(2)
                                        @accid = " + accid + @", -- int
                                        @sendmsg = @sendmsg OUTPUT
                                     SELECT @sendmsg ";

                    // Overwrites the empty default with the procedure's message, which can itself
                    // be null.
                    sendmsg = db.ExecuteQuery<string>(sellMsgSql, depid).FirstOrDefault<string>();
                }

                // Success returns the bare serial with no prefix, unlike the ok: form of
                // upsend_WareStockUpByBox.
                return sendboxserial.ToString();
            }
            catch (Exception e)
            {
                // The error is logged before being returned, and sendmsg keeps whatever value it
                // had when the exception occurred.
                LogMsg.Log("[upsend_WareStockUpBySellbill]error=" + e.Message);
                return "error:" + e.Message;
            }
        }

        /// <summary>
        /// 超备货退回（提前通知放货的可以超付）
        /// </summary>
        /// <returns></returns>
        public string upware_OverStockBackToWare(string billno)
        {
            try
            {
                string sql = @"EXEC dbo.upware_OverStockBackToWare @billno = {0} -- varchar(12)";

                db.ExecuteCommand(sql, billno);
                // Returns "1" on success and the bare exception message otherwise.
                return "1";
            }
            catch (Exception e)
            {
                return e.Message;
            }
        }

        /// <summary>
        /// 发货装箱中信息
        /// </summary>
        /// <returns></returns>
        public List<FuHuoCKMod> GetFHZXInfo(string packboxno)
        {
            // Lists each sales line packed in one box. For each line it shows the packed count,
            // billed quantity net of returns (sells minus factejectedcount) and stocked-but-unpaid
            // quantity (stockedcounts minus payedcount). yfhlbs counts the joined rows in each
            // group whose payedcount is above zero.
            string sql = @" SELECT  a.billserial ,                   --销售流水号
                                    a.packcount ,                    --装箱数量
                                    a.billno ,                       --销售单号
                                    c.fittingsname ,                 --名称
                                    b.sells
                                    - b.factejectedcount AS kds ,   --开单数
                                    d.stockedcounts
                                    - d.payedcount AS ybhwzxs , --已备货未装箱数量
                                    SUM(CASE
                                        WHEN d.payedcount > 0
                                        THEN 1
                                        ELSE 0
                                        END) AS yfhlbs                           --已付货类别数 
                            FROM    dbo.send_packageboxdetail a
                                    JOIN dbo.sale_billdetail b ON b.billserial = a.billserial
                                        AND b.billno = a.billno
                                    JOIN dbo.fit_fittingsinfo c ON c.fittingscoding = b.fittingscoding
                                    JOIN dbo.send_palmstockdetail d ON d.billserial = b.billserial
                            WHERE   a.packboxno = {0}
                            GROUP BY a.billserial ,
                                    a.packcount ,
                                    a.billno ,
                                    c.fittingsname ,
                                    b.sells
                                    - b.factejectedcount ,
                                    d.stockedcounts
                                    - d.payedcount ";

            return db.ExecuteQuery<FuHuoCKMod>(sql, packboxno).ToList();
        }

        /// <summary>
        /// 删除分组装箱中销售记录
        /// </summary>
        /// <param name="packboxno"></param>
        /// <param name="billserial"></param>
        /// <returns></returns>
        public string upSend_PackageBoxDelete(string packboxno,int billserial)
        {
            // billserial is inlined as an integer and packboxno fills {0}.
            string sql = @" EXEC dbo.upSend_PackageBoxDelete @packboxno = {0}, -- varchar(12)
                                                             @billserial = " + billserial + @"  -- int ";

            db.ExecuteCommand(sql, packboxno);
            // There is no try block, so a failing procedure throws to the caller instead of coming
            // back as text like the other write methods; reaching here always returns "1".
            return "1";
        }

        /// <summary>
        /// 得到打印数据
        /// </summary>
        public FuHuoDYData GetDaYinData(string id, int isZX, string depid,string loginid,string jianshuNum,string accid)
        {
            // The department's MPackageBoxPrintNo setting picks the label layout. id is a box
            // number when isZX is 1, otherwise a send serial, as GetFHT shows.
            string printNo =
                db.ExecuteQuery<string>(
                    "SELECT paravalue FROM dbo.pub_selldepconfig WHERE paracode = 'MPackageBoxPrintNo' AND depid = {0}",
                    depid).FirstOrDefault<string>();

            // Only "1" and "2" select a layout.
            switch (printNo)
            {
                case "1":
                    return GetDaYinData01(id, isZX, depid, loginid, jianshuNum, accid);
                case "2":
                    return GetDaYinData02(id, isZX, depid, loginid, jianshuNum, accid);
            }

            // A missing setting or any other value returns null, so callers must handle a null
            // label.
            return null;
        }

        /// <summary>
        /// 得到打印数据--1型
        /// </summary>
        public FuHuoDYData GetDaYinData01(string id, int isZX, string depid, string loginid, string jianshuNum, string accid)
        {
            FuHuoDYData data = new FuHuoDYData();

            FuHuoCKDYMod dataFHXX = new FuHuoCKDYMod();

            // dyFlag records which layout filled the object, so later code can tell layout 1 data
            // from layout 2.
            data.dyFlag = "1";

            //1获取发货条相关数据
            GetFHT(ref data, ref dataFHXX, isZX, id);

            #region 2获取收货客户

            // GetFHT must run before this and every later helper, because they all read dataFHXX;
            // it is passed by ref because GetFHT replaces the object rather than filling it.
            GetSHKH(ref data, dataFHXX, depid);
            #endregion

            #region 3获取交货地

            // Layout 1 fills shdz with the place returned for the transport serial; layout 2 fills
            // the same field with an address through GetSHDZ.
            GetJHD(ref data, dataFHXX);
            #endregion

            #region 4获取件数

            GetJianShu(ref data, isZX, jianshuNum);
            #endregion

            #region 5 获取发货车次

            GetFHCC(ref data, dataFHXX);
            #endregion

            #region 6带钉箱款信息
            // The amount text depends on isZX: a box print shows only payment-type words, while a
            // shipment print can show a computed amount.
            GetDKJE(ref data, dataFHXX, isZX);
            #endregion

            #region 7运费付费标志
            GetYFFFBZ(ref data, dataFHXX);
            #endregion

            #region 8保价金额

            GetBJJE(ref data, dataFHXX, isZX);
            #endregion

            #region 9开单人
            GetKDR(ref data, dataFHXX);
            #endregion

            #region 10出库库房
            // Sets both ckkf and the sender header fields, so no separate warehouse step is needed
            // in this layout.
            GetFHGSXX(ref data, dataFHXX, depid, accid);
            #endregion

            #region 11带班人
            GetDBR(ref data, loginid);
            #endregion

            #region 12开单备注
            // The bill remark is copied as loaded, with no default, so it may be null.
            data.kdbz = dataFHXX.remark;
            #endregion

            #region 13提示信息
            // Runs last and adds the department's configured notice text.
            GetTSXX(ref data, depid); 
            #endregion
            return data;
        }

        /// <summary>
        /// 得到打印数据--2型
        /// </summary>
        public FuHuoDYData GetDaYinData02(string id, int isZX, string depid, string loginid, string jianshuNum, string accid)
        {
            FuHuoDYData data = new FuHuoDYData();

            FuHuoCKDYMod dataFHXX = new FuHuoCKDYMod();

            // Layout 2 starts from the same GetFHT load as layout 1 but fills a different set of
            // fields.
            data.dyFlag = "2";

            //1获取发货条相关数据
            GetFHT(ref data, ref dataFHXX, isZX, id);


            #region 2获取客户名及部门

            // Needs depid because the customer and department names come from the department
            // record unless the bill is marked Daefat.
            GetKHM_BM(ref data, dataFHXX, depid);
            #endregion

            #region 3获取收货客户

            GetSHKH(ref data, dataFHXX, depid);
            #endregion


            #region 4收货地址

            // isZX decides whether the address comes from the loaded view or from a client lookup.
            GetSHDZ(ref data, dataFHXX, isZX);
            #endregion

            #region 5获取件数

            GetJianShu(ref data, isZX, jianshuNum);
            #endregion

            #region 6 获取发货车次

            GetFHCC(ref data, dataFHXX);
            #endregion

            #region 7发货仓储
            // Warehouse location and send place are copied directly from the loaded data, with no
            // lookup.
            data.fhcw = dataFHXX.sendware;
            #endregion

            #region 8发货地
            data.fhd = dataFHXX.SendPlace;
            #endregion

            #region 9提示信息
            GetTSXX(ref data, depid);
            #endregion
            return data;
        }




        #region 公共方法
        //1获取发货条相关数据
        private void GetFHT(ref FuHuoDYData data, ref FuHuoCKDYMod dataFHXX, int isZX, string id)
        {
            // With isZX 1, id is a box number: the packing view is loaded and the box number
            // itself becomes the code value. Otherwise id is a send serial, and the code value is
            // the box number linked to that serial, the first row if several match.
            if (isZX == 1)
            {
                dataFHXX = GetDY_ZX(id);
                data.erwm = id;
            }
            else
            {
                dataFHXX = GetDY_BZX(id);
                data.erwm = db.ExecuteQuery<string>("SELECT packboxno  FROM dbo.send_packagebox WHERE sendboxserial = {0}", id).FirstOrDefault<string>();
            }
        }
        /// <summary>
        /// 获取本箱子的收货信息
        /// </summary>
        private FuHuoCKDYMod GetDY_BZX(string sendboxserial)
        {
            // Joins the send view with the sold-bill row for the same serial. FirstOrDefault gives
            // null when the serial matches nothing, and the helpers that read dataFHXX afterwards
            // then cannot read its fields.
            string sql = @" SELECT *  FROM (SELECT transportserial,sendboxserial,
                                       billway,					--付款方式
                                       snrc,					--等通知放货
                                       billsum,					--销售金额
                                       adjust,					--带款调整金额
                                       packagepayer,			--钉箱费承担方
                                       packfeesum,				--钉箱费
                                       handlingpayer,			--手续费承担方
                                       handlingcharge,			--手续费
	                                   sendway,					--发货方式
	                                   amountinsured,			--保价金额
	                                   accname,					--客户名称
                                       transplanname,   --发货车次名称
	                                   depids,					--核算公司部门
		                               ADDRESS,			--收货地址
		                               signareaname as SendPlace,	--发货地
		                               sendware		    --发货仓位
                                FROM dbo.vsend_sendboxinfo_showdata
                                WHERE (sendboxserial = {0})) AS a  
                                JOIN 
                                (SELECT a.sendboxserial,
                                        a.Daefat,--代发
                                       a.DaefatLinkman,   --代发客户名称
                                       a.DaefatTelephone, --代发联系电话
                                       a.accname,         --客户名称
                                       a.biller,		  --开单人
                                       a.buyer,           --客户联系人
                                       a.telephone,        --客户联系电话
	                                   a.depids,				--核算公司部门
	                                   a.remark			--开单备注
                                FROM dbo.sale_selledbill AS a
                                where a.sendboxserial = {0})  AS b ON a.sendboxserial=b.sendboxserial ";

            return db.ExecuteQuery<FuHuoCKDYMod>(sql, sendboxserial).FirstOrDefault<FuHuoCKDYMod>();
        }

        /// <summary>
        /// 获取装箱中的箱子内容
        /// </summary>
        private FuHuoCKDYMod GetDY_ZX(string packboxno)
        {
            // When a box holds lines from several bills, the inner TOP(1) ordered by billno
            // descending takes contact, remark and Daefat details from the highest bill number
            // only.
            string sql = @"  SELECT * FROM (SELECT packboxno,accid,
                                               accname, --客户名称
									   transportserial, --物流车次
									   packcount,       --件数
									   transplanname,   --发货车次名称
									   isdxbox,         --钉箱
									   billway,         --付款方式
									   snrc,            --等通知放货
									   transportpayer,	--运费承担方
                                       signareaname as SendPlace, --发货地
                                       sendware --发货仓位
								FROM dbo.vsend_packagebox
								WHERE packboxno = {0}) AS a JOIN

								(SELECT top(1) packboxno,
                                              a.Daefat,   --代发
									   a.DaefatLinkman,   --代发客户名称
									   a.DaefatTelephone, --代发联系电话
									   a.accname,         --客户名称
									   a.biller,
									   a.buyer,           --客户联系人
									   a.telephone,        --客户联系电话
									   a.depids,				--核算公司部门
									   a.remark,			--开单备注
                                       a.DaefatAdress,--Daefat代发1时用
                                       a.inceptserial		--接货地址流水号
								FROM dbo.sale_sellbill AS a
									INNER JOIN
									(
										SELECT DISTINCT
											   billno,packboxno
										FROM dbo.send_packageboxdetail
										WHERE (packboxno = {0})
									) AS b
										ON b.billno = a.billno
								ORDER BY a.billno DESC) AS b ON a.packboxno=b.packboxno ";

            return db.ExecuteQuery<FuHuoCKDYMod>(sql, packboxno).FirstOrDefault<FuHuoCKDYMod>();
        }


        //2获取客户名及部门
        private void GetKHM_BM(ref FuHuoDYData data, FuHuoCKDYMod dataFHXX, string depid)
        {
            // When Daefat is set, the customer name prints and the department field is blank;
            // otherwise both come from the department record, which must exist for that path.
            var selldepInfo = db.ExecuteQuery<selldepData>("SELECT billheadname,depname FROM dbo.pub_selldep where depid={0}", depid).FirstOrDefault<selldepData>();
            if (dataFHXX.Daefat)
            {
                data.khm = dataFHXX.accname;
            }
            else
            {
                data.khm = selldepInfo.billheadname;
            }

            data.bm = dataFHXX.Daefat ? "" : selldepInfo.depname;
        }

        //3获取收货客户
        private void GetSHKH(ref FuHuoDYData data, FuHuoCKDYMod dataFHXX, string depid)
        {
            // The receiver company is the Daefat linkman or the customer name. Contact and phone
            // print only when the department's PackPrintClientTel setting is "1". Under Daefat the
            // contact stays blank but the Daefat phone is used.
            string PackPrintClientTel =
                db.ExecuteQuery<string>(
                    @"SELECT paravalue as PackPrintClientTel FROM dbo.pub_selldepconfig WHERE paracode = 'PackPrintClientTel' AND depid = {0} --登录部门", depid)
                    .FirstOrDefault<string>();
            data.shgsm = dataFHXX.Daefat ? dataFHXX.DaefatLinkman : dataFHXX.accname;

            if (PackPrintClientTel == "1")
            {
                data.shr = dataFHXX.Daefat ? "" : dataFHXX.buyer;

                data.shTel = dataFHXX.Daefat ? dataFHXX.DaefatTelephone : dataFHXX.telephone;
            }
            else
            {
                data.shr = "";

                data.shTel = "";
            }
        }

        //4交货地

        private void GetJHD(ref FuHuoDYData data, FuHuoCKDYMod dataFHXX)
        {
            // transportserial is written into the EXEC text, and the procedure's VARCHAR(20)
            // output is selected back as the place.
            data.shdz = db.ExecuteQuery<string>(@"DECLARE @SendPlace VARCHAR(20);
                                                  EXEC dbo.upsend_GetTransportSerialAreaPlace @transportserial =" + dataFHXX.transportserial + @",           -- 物流车次
                                                                                              @SendPlace = @SendPlace OUTPUT; -- 接货地
                                                  SELECT @SendPlace").FirstOrDefault<string>();
        }

        //5 获取收货地址
        private void GetSHDZ(ref FuHuoDYData data, FuHuoCKDYMod dataFHXX, int isZX)
        {
            // isZX 0 uses the address already loaded from the send view.
            if (isZX == 0)
            {
                data.shdz = dataFHXX.ADDRESS;
            }
            else
            {
                // A positive inceptserial means a specific consignment place was chosen; otherwise
                // the client's own address is read by accid.
                if (dataFHXX.inceptserial > 0)
                    data.shdz =
                        db.ExecuteQuery<string>("SELECT address FROM dbo.client_clientconsignmentplace WHERE serial = " +
                                                dataFHXX.inceptserial + " ").FirstOrDefault<string>();
                else
                    data.shdz =
                        db.ExecuteQuery<string>("SELECT address FROM dbo.client_info WHERE accid = " + dataFHXX.accid + " ")
                          .FirstOrDefault<string>();
            }
        }

        //6获取件数

        private void GetJianShu(ref FuHuoDYData data, int isZX, string jianshuNum)
        {
            // Box prints leave the count blank; shipment prints use the count the caller passed.
            data.shjs = isZX == 1 ? "" : jianshuNum;
        }

        //7 获取发货车次

        private void GetFHCC(ref FuHuoDYData data, FuHuoCKDYMod dataFHXX)
        {
            // A null or empty plan name becomes an empty string so the field is never null.
            data.fhccm = string.IsNullOrEmpty(dataFHXX.transplanname) ? "" : dataFHXX.transplanname;

        }

        //8代款等信息

        private void GetDKJE(ref FuHuoDYData data, FuHuoCKDYMod dataFHXX, int isZX)
        {
            // Box prints build only a text, e.g. isdxbox true, billway "2" and snrc false give the
            // box-fee word followed by the collect word. billway "0" adds the cash word, and any
            // value other than 0, 2 or 3 adds the on-account word.
            if (isZX == 1)
            {
                string dksyy = dataFHXX.isdxbox == true ? "钉箱" : "";//订箱

                if (dataFHXX.billway == "2" || dataFHXX.billway == "3")//带款和等通知放货
                {
                    if (dataFHXX.snrc == false)//如果不是等通知放货单据 显示带款
                        dksyy += "带款";
                    else//如果是等通知放货单据 显示等通知放款
                    {
                        dksyy += "等通知放款";
                    }
                }
                else
                {
                    dksyy += dataFHXX.billway == "0" ? "现销" : "挂账";
                }
                data.dsje = dksyy;
            }
            else
            {
                // For shipment prints with billway 2 or 3, a bill held for notice shows a waiting
                // text instead of an amount.
                if (dataFHXX.billway == "2" || dataFHXX.billway == "3")//带款和等通知放货
                {
                    if (dataFHXX.snrc == false)//如果不是等通知放货单据 显示代收金额
                    {
                        // Fees are added only when the customer side pays them (payer flag false).
                        // For example, billsum 1000, adjust -20, packfeesum 15 with packagepayer
                        // false, and handlingcharge 8 with handlingpayer true give 995. The n0
                        // format prints it with no decimals and with group separators for larger
                        // sums.
                        decimal money = dataFHXX.billsum + dataFHXX.adjust + ((!dataFHXX.packagepayer) ? dataFHXX.packfeesum : 0) + ((!dataFHXX.handlingpayer) ? dataFHXX.handlingcharge : 0);
                        data.dsje = money.ToString("n0");
                    }
                    else data.dsje = "等待放货";
                }
                else
                {
                    // Prefixes cash or on-account text to the sendway name from the lookup table;
                    // if no name is found, only the prefix prints.
                    data.dsje = dataFHXX.billway == "0" ? "现销" +
                        db.ExecuteQuery<string>(@"select dataname from pub_datacontent where datacode = 'sendway' and datavalue =" + dataFHXX.sendway).FirstOrDefault<string>() :
                        "挂账" + db.ExecuteQuery<string>(@"select dataname from pub_datacontent where datacode = 'sendway' and datavalue = " + dataFHXX.sendway).FirstOrDefault<string>();
                }
            }
        }

        //9运费付费标志

        private void GetYFFFBZ(ref FuHuoDYData data, FuHuoCKDYMod dataFHXX)
        {
            // true shows freight paid; any other value shows freight collect.
            data.yfffbz = dataFHXX.transportpayer == true ? "已付运费" : "运费到付";
        }

        //10保价金额

        private void GetBJJE(ref FuHuoDYData data, FuHuoCKDYMod dataFHXX, int isZX)
        {
            // Box prints leave the insured value blank; shipment prints show two decimals, e.g.
            // 1500 becomes "1500.00".
            data.bjje = isZX == 1 ? "" : dataFHXX.amountinsured.ToString("f2");
        }

        //11 获取开单人信息
        private void GetKDR(ref FuHuoDYData data, FuHuoCKDYMod dataFHXX)
        {
            // Turns the biller id into a login name; an unknown id gives null.
            data.kdr = db.ExecuteQuery<string>("select loginname from dbo.hr_loginuser WHERE loginid ={0}", dataFHXX.biller).FirstOrDefault<string>();
        }

        //12   获取出库库房
        private void GetCKKF(ref FuHuoDYData data, FuHuoCKDYMod dataFHXX, string depid)
        {
            // Reads department name and transport phone, but only the name is used here; a Daefat
            // bill leaves the warehouse blank.
            FuHuoCKDYMod depinfo = db.ExecuteQuery<FuHuoCKDYMod>(@"SELECT  depname,  --出库库房
                                                                 transphone  --物流电话
                                                           FROM dbo.pub_selldep WHERE depid = {0}", depid).FirstOrDefault<FuHuoCKDYMod>();
            data.ckkf = dataFHXX.Daefat == true ? "" : depinfo.depname;
        }

        //13 获取发货公司信息
        private void GetFHGSXX(ref FuHuoDYData data, FuHuoCKDYMod dataFHXX, string depid, string accid)
        {
            // The department record supplies the warehouse name and, further down, the sender
            // phone.
            FuHuoCKDYMod depinfo = db.ExecuteQuery<FuHuoCKDYMod>(@"SELECT  depname,  --出库库房
                                                                 transphone  --物流电话
                                                           FROM dbo.pub_selldep WHERE depid = {0}", depid).FirstOrDefault<FuHuoCKDYMod>();
            data.ckkf = dataFHXX.Daefat ? "" : depinfo.depname;

            // Uses the parent account when one exists: accid 88 with parentaccid 12 reads settings
            // for 12, and parentaccid 0 keeps 88.
            int tempaccid = db.ExecuteQuery<int>("SELECT (CASE WHEN parentaccid=0 THEN accid ELSE parentaccid END) as tempaccid FROM client_info WHERE accid = {0}", accid).FirstOrDefault<int>();
            // printbillname decides whether sender header and phone print; a missing row reads as
            // false, which blanks both.
            bool printflag = db.ExecuteQuery<bool>(@"SELECT printbillname	--打印单据头 0不打印 1打印 
                                                          FROM dbo.client_sale_info WHERE (accid = '" + tempaccid + @"')").FirstOrDefault<bool>();

            if (printflag)
            {
                data.fhTel = depinfo.transphone;
                if (dataFHXX.Daefat)
                {
                    data.fhgsm = dataFHXX.accname;
                }
                else
                {
                    // Two steps: the department's checkdep is looked up first, then that
                    // department's bill head name is used as the sender company.
                    string checkdep = db.ExecuteQuery<string>(@"SELECT checkdep FROM dbo.pub_selldep  where depid={0}", depid).FirstOrDefault<string>();
                    data.fhgsm = db.ExecuteQuery<string>(@"select billheadname from pub_selldep where depid = {0}", checkdep).FirstOrDefault<string>();
                }
            }
            else
            {
                data.fhTel = "";
                data.fhgsm = "";
            }
        }

        //14  带班人
        private void GetDBR(ref FuHuoDYData data, string loginid)
        {
            // Turns the current login id into a name for the shift-lead field; an unknown id gives
            // null.
            data.dbr = db.ExecuteQuery<string>("select loginname from dbo.hr_loginuser WHERE loginid ={0}", loginid).FirstOrDefault<string>();
        }

        //13 提示信息

        private void GetTSXX(ref FuHuoDYData data, string depid)
        {
            // Reads the department's SendLabelInfo setting as the notice text; null when the
            // department has none.
            data.tsxx = db.ExecuteQuery<string>("SELECT paravalue FROM dbo.pub_selldepconfig WHERE paracode = 'SendLabelInfo' AND depid = {0}", depid).FirstOrDefault<string>();
        }

        #endregion





    }
}
