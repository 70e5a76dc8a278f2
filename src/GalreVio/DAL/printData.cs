/*
 * Builds the data for printing a part's barcode label for one department. GetFitPrintData loads a
 * fitPrintData row by part code or original part number, then adds the print date and the
 * system-wide FitBarPrintType setting. It rewrites carmodel according to the label's PrintCarModel
 * setting. When the label asks for it, it replaces newwarehouse with the part's location in
 * another department, named by the current department's PrintOtherWarehouse setting. A part with
 * no match yields an empty fitPrintData instead of null.
 */
using System;
using System.Linq;
using System.Data.Linq;
using System.Data.SqlClient ;
using telbenix.Linq;

namespace GalreVio.DAL
{
    /// <summary>
    /// Row shape for the label query: db.ExecuteQuery fills these properties from the columns of
    /// the same name, and printTime and FitBarPrintType are set afterwards in code.
    /// </summary>
    public class fitPrintData
    {
        #region 类属性
        /// <summary>
        /// 零件代码
        /// </summary>
        public string fittingscoding { get; set; }
        /// <summary>
        /// 零件名称
        /// </summary>
        public string fittingsname { get; set; }
        /// <summary>
        /// 型号
        /// </summary>
        public string carmodel { get; set; }
        /// <summary>
        /// 产地
        /// </summary>
        public string producingarea { get; set; }
        /// <summary>
        /// 品牌
        /// </summary>
        public string brandclassname { get; set; }
        /// <summary>
        /// oem
        /// </summary>
        public string oemcode { get; set; }
        /// <summary>
        /// 部门名称
        /// </summary>
        public string depname { get; set; }
        /// <summary>
        /// 仓位
        /// </summary>
        public string warehouse { get; set; }
        /// <summary>
        /// 备用仓位
        /// </summary>
        public string newwarehouse { get; set; }
        /// <summary>
        /// 型号打印配置
        /// </summary>
        public int PrintCarModel { get; set; }
        /// <summary>
        /// 是否打印备用仓位
        /// </summary>
        public bool prinyotherwarehouse { get; set; }

        /// <summary>
        /// 打印时间
        /// </summary>
        public string printTime { get; set; }

        /// <summary>
        /// 打印类型
        /// </summary>
        public string FitBarPrintType { get; set; }
        #endregion
    }

    /// <summary>
    /// 打印类
    /// </summary>
    public class PrintDataDal : LinqDal
    {
        /// <summary>
        /// 获取打印货品数据
        /// </summary>
        /// <param name="fitid">货号</param>
        /// <param name="depid">当前部门号</param>
        /// <returns>返回打印数据类</returns>
        public fitPrintData GetFitPrintData(string fitid, string depid)
        {
            //结果中的  (f.prinyotherwarehouse ==1是否打印备用仓位,f.PrintOtherWarehouse打印的是哪个部门的仓位) 
            string sqlStr = @" SELECT a.fittingscoding,		--零件编号
                                   a.fittingsname,			--零件名称
                                   a.carmodel,				--型号
                                   a.producingarea,			--产地
                                   c.brandclassname,		--品牌
                                   a.oemcode,				--OE号
                                   d.depname,				--部门名称
                                   b.warehouse,				--仓位
                                   b.newwarehouse,			--备用仓位
	                               e.PrintCarModel,			--型号打印内容
	                               e.prinyotherwarehouse	--备用仓位打印内容
                            FROM dbo.fit_fittingsinfo a
                                JOIN dbo.fit_fitdepware b
                                    ON b.fittingscoding = a.fittingscoding
                                LEFT  JOIN
                                (
                                    SELECT datavalue AS brandclass,
                                           dataname AS brandclassname
                                    FROM dbo.pub_datacontent
                                    WHERE datacode = 'brandclass'
                                ) c
                                    ON c.brandclass = a.brandclass
                                JOIN dbo.pub_selldep d
                                    ON d.depid = b.depid
	                            JOIN dbo.fit_printbarcode e ON e.prntbarcode = a.fitbar AND e.bartype = '货品条码贴'
                            WHERE (a.fittingscoding = {0} OR a.originalparts={0})
                                  AND b.depid = {1} ";
            // {0} takes fitid and {1} takes depid, and fitid matches either fittingscoding or
            // originalparts. The inner join on fit_printbarcode with bartype '货品条码贴' means a part
            // whose fitbar has no such label row returns nothing. When several rows match, only
            // the first is used.
            fitPrintData printData = db.ExecuteQuery<fitPrintData>(sqlStr, fitid, depid).FirstOrDefault();
            if (printData != null)
            {
                // Date only, with a four-digit year, month and day joined by hyphens, taken from
                // this server's clock.
                printData.printTime = DateTime.Now.ToString("yyyy-MM-dd");
                // Global setting shared by every department; null when pub_sysconfig has no
                // FitBarPrintType row.
                printData.FitBarPrintType = db.ExecuteQuery<string>("SELECT paravalue FROM dbo.pub_sysconfig WHERE paracode = 'FitBarPrintType'").FirstOrDefault();
                //根据系统型号打印的内容
                switch (printData.PrintCarModel)
                {
                    //0： 型号
                    case 0:
                        // Case 0 leaves the model text as loaded, and any value outside 0 to 5
                        // does the same, since there is no default branch.
                        printData.carmodel = printData.carmodel;
                        break;
                    //1：品牌+型号    
                    case 1:
                        // Texts are joined with no separator, and C# treats a null part as empty.
                        // Brand "AB" with model "X1" gives "ABX1", while a part with no brand
                        // entry prints just "X1".
                        printData.carmodel = printData.brandclassname + printData.carmodel;
                        break;
                    //2：产地+型号    
                    case 2:
                        printData.carmodel = printData.producingarea + printData.carmodel;
                        break;    
                    //3：品牌+产地+型号    
                    case 3:
                        printData.carmodel = printData.brandclassname + printData.producingarea + printData.carmodel;
                        break;  
                    //4：品牌  
                    case 4:
                        // Cases 4 and 5 drop the model entirely and print only the brand or only
                        // the origin.
                        printData.carmodel = printData.brandclassname;
                        break;
                    //5: 产地    
                    case 5:
                        printData.carmodel = printData.producingarea;
                        break;    
                    
                }
            // Nested inside the non-null branch, so the empty fallback object never triggers these
            // lookups.
            if (printData.prinyotherwarehouse)//打印备用仓位
            {   
                // Reads this department's PrintOtherWarehouse setting, whose value is used as a
                // department id in the next query.
                string  PrintOtherWarehouse = db.ExecuteQuery<string>(@"SELECT paravalue AS PrintOtherWarehouse
                                                        FROM dbo.pub_selldepconfig WHERE depid = {0} AND paracode = 'PrintOtherWarehouse'", depid).FirstOrDefault();
                string warehouse = db.ExecuteQuery<string>(@"SELECT warehouse	--此仓位代替上面的备用仓位
                                                                   FROM dbo.fit_fitdepware
                                                                  WHERE fittingscoding = {0} AND depid = {1}", printData.fittingscoding, PrintOtherWarehouse).FirstOrDefault();
                // Overwrites the spare location from the main query; if the other department has
                // no fit_fitdepware row for this part, newwarehouse becomes null.
                printData.newwarehouse = warehouse;
            }
            }
            // Callers never receive null: an unmatched part gives a fitPrintData with null
            // strings, PrintCarModel 0 and prinyotherwarehouse false.
            return printData ?? new fitPrintData();
        }
    }
}
