/*
 * Holds a part-check record: part identity, warehouse slots, order numbers, barcode and importer
 * details. Every property is a string with no validation, so each stays null until it is assigned.
 */
namespace PrivaLia
{
    public class fitCheckMod
    {
        public string fittingscoding { get; set; }
        public string fittingsname { get; set; }       
        public string carmodel { get; set; }
        public string unit { get; set; }
        public string warehouseO { get; set; }
        /// <summary>
        /// warehouseO and warehouseO1 are independent strings, and setting one does not change the
        /// other.
        /// </summary>
        public string warehouseO1 { get; set; }
        public string warehouseT { get; set; }
        public string oemcode { get; set; }
        public string brandclass { get; set; }
        public string depid { get; set; }
        public string printType { get; set;}
        /// <summary>
        /// 订单编码
        /// </summary>
        public string buyno { get; set; }
        /// <summary>
        /// 订单编码
        /// </summary>
        public string buyno1 { get; set; }
        /// <summary>
        /// 条码
        /// </summary>
        public string fitbar { get; set; }
        /// <summary>
        /// stockchecked is text, not a bool, so a test of this flag has to compare strings.
        /// </summary>
        public string stockchecked { get; set; }
        /// <summary>
        /// 旧号
        /// </summary>
        public string producingarea { get; set; }
        /// <summary>
        /// 进口商
        /// </summary>
        public string importer { get; set; }
        public string imaddress { get; set; }
    }
}
