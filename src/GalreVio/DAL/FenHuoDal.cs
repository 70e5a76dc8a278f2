/*
 * Supports dividing stocked sale-bill lines at a depot. A scanned part code is normalized and
 * matched to stocked lines not yet delivered. A division is written through
 * upware_DividePalmStockDetail. GetFenHuoZDMX lists the stock-detail lines of one bill or one
 * customer under several filters. All three use the db context inherited from LinqDal, with
 * {0}/{1} placeholders filled from the arguments that follow the SQL text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using telbenix.Linq ;
using PrivaLia;

namespace GalreVio.DAL
{
    public class FenHuoDal : LinqDal 
    {
        /// <summary>
        /// 获取分货信息列表
        /// by fitid
        /// </summary>
        /// <param name="depid"></param>
        /// <param name="fitid"></param>
        /// <returns></returns>
        public List<FenHuoData> GetFenHuoListByFitId(string depid,string fitid)
        {
            // Hyphens and spaces are removed, so "AB-12 34" becomes "AB1234" before it is compared
            // with the three part-code columns; a null fitid throws here, before any query runs.
            fitid = fitid.Replace("-", "").Replace(" ", "");
            // quantity is stocked minus delivered (payedcount): stockedcounts 5 and payedcount 2
            // give 3, and the WHERE keeps only rows where this is above zero. The
            // delivery-modality lookup is an inner join, so a bill without a matching
            // delivermodality entry drops out. Brand class and transport plan are left joins, so
            // they may be empty.
            string sql = @"  SELECT c.factoryclass ,
                                    c.oemcode ,
                                    a.accname ,
                                    a.depidw ,
                                    a.accid ,
                                    a.deliverylocation ,
                                    b.fittingscoding ,
                                    c.fittingsname ,
                                    c.producingarea ,
                                    c.carmodel ,
                                    d.brabdclassname ,
                                    a.billno ,
                                    b.stocktype ,
                                    b.stockedcounts - b.payedcount AS quantity ,
                                    b.DivideUpQty , --已分货数量
                                    b.SendToNail , --已送钉箱
                                    e.delivermodalityname , --配送形式
                                    ISNULL(f.transplanname, '') AS transplanname --发货车次名称
                            FROM    dbo.sale_sellbill a
                                    JOIN dbo.send_palmstockdetail b ON b.billno = a.billno
                                    JOIN dbo.fit_fittingsinfo c ON c.fittingscoding = b.fittingscoding
                                    LEFT JOIN ( SELECT
                                                    datavalue AS brandclass ,
                                                    dataname AS brabdclassname
                                                FROM
                                                    dbo.pub_datacontent
                                                WHERE
                                                    datacode = 'brandclass'
                                                ) d ON d.brandclass = c.brandclass
                                    JOIN ( SELECT datavalue AS delivermodality ,
                                                    dataname AS delivermodalityname
                                            FROM   dbo.pub_datacontent
                                            WHERE  datacode = 'delivermodality'
                                            ) e ON e.delivermodality = a.delivermodality
                                    LEFT JOIN dbo.send_transportplan f ON f.transportserial = a.transportserial
                            WHERE   a.depidw = {0}
                                    AND b.stockedcounts > b.payedcount
                                    AND ( c.originalparts = {1}
                                            OR c.factoryclass = {1}
                                            OR c.factoryclassscan = {1}
                                        ); ";
            return db.ExecuteQuery<FenHuoData>(sql, depid, fitid).ToList();
        }

        /// <summary>
        /// 分货
        /// </summary>
        /// <param name="billno"></param>
        /// <param name="stocktype"></param>
        /// <param name="fittingscoding"></param>
        /// <param name="DivideUpQty"></param>
        /// <param name="loginname"></param>
        /// <param name="SendToNail"></param>
        /// <returns></returns>
        public string upware_DividePalmStockDetail(string billno,
                                                string stocktype,string fittingscoding,string DivideUpQty,
                                                string loginname,int SendToNail)
        {
            // Returns "1" on success and the exception text otherwise, so callers compare with "1"
            // instead of catching.
            try
            {
                // SendToNail is an int written straight into the command text, while the other
                // five values go through {0}..{4} in the order they are given to ExecuteCommand.
                string sql =@"   EXEC dbo.upware_DividePalmStockDetail @billno = {0}, -- varchar(12)
                                                                  @stocktype = {1}, -- varchar(1)
                                                                  @fittingscoding = {2}, -- varchar(20)
                                                                  @DivideUpQty = {3}, -- int
                                                                  @DivideUper = {4}, -- varchar(4)
                                                                  @SendToNail = "+SendToNail+@" -- bit";
                db.ExecuteCommand(sql, billno, stocktype, fittingscoding, DivideUpQty, loginname);
                return "1";
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
            
        }

        /// <summary>
        /// 获取付货单明细表信息
        /// </summary>
        /// <param name="flag"></param>
        /// <param name="billno"></param>
        /// <param name="accid">客户编码-客户配货时</param>
        /// <returns></returns>
        public List<FuHuoCKMod> GetFenHuoZDMX(string flag,string billno,int accid,string depidw)
        {
            // Starting from "1=1" lets every case append its filters with " and ..."; a flag
            // outside "0" to "5" adds nothing, and the query returns the whole view.
            string condition=" 1=1 ";
            switch(flag)
            {
                // Flags "0" and "3" build the same filter: every line of the bill.
                case "0":
                    //请求全部
                    condition = condition + " and a.billno= {0}";
                    break ;
                // Keeps lines stocked more than delivered, that is, still to be delivered.
                case "1":
                    condition = condition + " and a.billno= {0}";
                    condition += " and a.stockedcounts > a.payedcount ";
                    break ;
                // Keeps lines asked for more than has been stocked.
                case "2":
                    condition = condition + " and a.billno= {0}";
                    condition += " and a.stockcounts > a.stockedcounts ";
                    break ;
                case "3":
                    condition = condition + " and a.billno= {0}";
                    break;
                // The customer flags filter on accid, an int concatenated into the text, and on
                // depidw through {1}, instead of on billno.
                case "4":
                    //客户配货时 请求全部
                    condition = condition + " and a.accid = "+accid+" and a.depidw = {1} ";
                    break ;
                case "5":
                    //客户配货时 请求有数量的
                    condition = condition + " and a.accid = "+accid+" and a.depidw = {1} and a.stockedcounts > 0 ";
                    break;

            }

            string sql = @" SELECT a.billno,         --销售单号
                                   a.stocktype,      --0库房备货 1急件备货 2代订备货
                                   a.fittingscoding, --零件编号
                                   a.stockcounts,    --要求备货数
                                   a.stockedcounts,  --已备货数
                                   a.payedcount,     --已付货数
                                   a.fittingsname,   --零件名称
                                   a.unit,           --单位
                                   a.billserial,     --销售记录流水号
                                   a.originalparts   --去掉横线空格后零件编号
                            FROM dbo.vsend_palmstockdetail a
                            WHERE "+condition+@"
                            ORDER BY a.fittingscoding,a.stocktype ";
            // billno and depidw are always both passed, so {0} and {1} are filled whichever
            // condition was built.
            return db.ExecuteQuery<FuHuoCKMod>(sql, billno, depidw).ToList();

        }
    }
}
