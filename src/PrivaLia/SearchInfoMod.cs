/*
 * Holds one stock or warehouse-slot search result as string properties. Quantities, times and
 * status all stay as text, with no parsing, defaults or checks, so every field is null until
 * assigned.
 */
namespace PrivaLia
{
    public class SearchInfoMod
    {
        /// <summary>
        /// 库存存放点
        /// </summary>
        public string Countunite { get; set; }
        /// <summary>
        /// 仓位编码
        /// </summary>
        public string warekey { get; set; }
        /// <summary>
        /// 仓位数量
        /// </summary>
        public string wareamount { get; set; }
        public string carmodel { get; set; }
        public string checktime { get; set; }
        /// <summary>
        /// decrease and increase are separate strings, and nothing here updates wareamount from
        /// them.
        /// </summary>
        public string decrease { get; set; }
        public string fittingscoding { get; set; }
        public string fittingsname { get; set; }
        public string increase { get; set; }
        public string lastchangetime { get; set; }
        public string warehouse { get; set; }
        public string ind1 { get; set; }
        public string ind2 { get; set; }
        public string palmno { get; set; }
        public string status { get; set; }
        public string loginname { get; set; }
        public string regtime { get; set; }
        /// <summary>
        /// 仓位存放类型
        /// </summary>
        public string wareposition { get; set; }
        /// <summary>
        /// fitcount, fitamount, overcount and execptioncount are strings. Comparing or adding them
        /// needs a parse, and an empty value is not zero until it is parsed.
        /// </summary>
        public string fitcount { get; set; }
        public string fitamount { get; set; }
        public string overcount { get; set; }
        public string execptioncount { get; set; }
    }
}
