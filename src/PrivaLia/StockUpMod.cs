/*
 * Holds one stock-up line with bill, part, warehouse, customer and handling fields. Every property
 * is a string, including the counts, prices and times, so nothing is validated, defaulted or
 * converted here. Any arithmetic on these fields, such as the counts still left to pick, has to
 * parse them first and handle null or empty values.
 */
namespace PrivaLia
{
    public class StockUpMod
    {
        public string billno { get; set; }
        public string stocktype { get; set; }
        public string fittingscoding { get; set; }
        public string sells { get; set; }
        /// <summary>
        /// stockcounts, stockedcounts, ejectedcount and arrivedcount are independent strings. No
        /// rule here keeps one at or below another.
        /// </summary>
        public string stockcounts { get; set; }
        public string stockedcounts { get; set; }
        public string ejectedcount { get; set; }
        public string arrivedcount { get; set; }
        /// <summary>
        /// 仓库
        /// </summary>
        public string warehouse { get; set; }
        /// <summary>
        /// 代理仓单价
        /// </summary>
        public string agent { get; set; }
        /// <summary>
        /// depidw, targetdep and targetwarehouse are separate fields. Setting one does not fill or
        /// check the others.
        /// </summary>
        public string depidw { get; set; }
        public string fittingsname { get; set; }
        public string carmodel { get; set; }
        public string unit { get; set; }
        public string carseries { get; set; }
        public string wareposition { get; set; }
        public string lasttime { get; set; }
        public string targetdep { get; set; }
        public string targetwarehouse { get; set; }
        public string canremark { get; set; }
        public string wareremark { get; set; }
        public string stocker { get; set; }
        public string deliveryer { get; set; }
        /// <summary>
        /// ergent sits beside the separately described ergentint. Both are strings, and neither is
        /// derived from the other.
        /// </summary>
        public string ergent { get; set; }
        public string fitstatus { get; set; }
        public string finish { get; set; }
        public string palmno { get; set; }
        public string dealtype { get; set; }
        public string loginid { get; set; }
        /// <summary>
        /// dealcount is text like the other counts, so it has to be parsed before it is compared
        /// with stockcounts.
        /// </summary>
        public string dealcount { get; set; }
        public string serial { get; set; }
        public string biller { get; set; }
        /// <summary>
        /// 实用性
        /// </summary>
        public string practicality { get; set; }
        /// <summary>
        /// 索赔紧急级别
        /// </summary>
        public string ergentint { get; set; }
        public string pdaaccepttime { get; set; }
        public string deliverylocation { get; set; }
        /// <summary>
        /// 品牌
        /// </summary>
        public string brandclassname { get; set; }
        /// <summary>
        /// 旧号
        /// </summary>
        public string producingarea { get; set; }
        /// <summary>
        /// 原厂编号
        /// </summary>
        public string oemcode { get; set; }
        /// <summary>
        /// 厂家
        /// </summary>
        public string factoryclass { get; set; }
        /// <summary>
        /// 提货方式
        /// </summary>
        public string delivermodalityName { get; set; }
        /// <summary>
        /// 结算方式
        /// </summary>
        public string payplacename { get; set; }
        /// <summary>
        /// 客户
        /// </summary>
        public string accname { get; set; }
        public string loginname { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string remark { get; set; }
        public string sendware { get; set; }
        /// <summary>
        /// 已上传的图片数量
        /// </summary>
        public string fitImgCount { get; set; }
        /// <summary>
        /// numfit and fitImgCount are separate strings, and this type does not keep them in step.
        /// </summary>
        public string numfit { get; set; }
        /// <summary>
        /// 承运商
        /// </summary>
        public string transplanname { get; set; }
        /// <summary>
        /// 上次调价时间
        /// </summary>
        public string lastchangetime { get; set; }
        /// <summary>
        /// 剩余未下架仓库数量
        /// </summary>
        public string wareamount { get; set; }
        /// <summary>
        /// 剩余未下架代理仓数量
        /// </summary>
        public string wareagentcounts { get; set; }

        /// <summary>
        /// originalparts, factoryclassscan, specification and fityear are plain strings with no
        /// format checks. fityear in particular is text and is never converted to a number or date.
        /// </summary>
        public string originalparts { get; set; }

        public string factoryclassscan { get; set; }

        public string specification { get; set; }

        public string fityear { get; set; }
    }
}
