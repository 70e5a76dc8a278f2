namespace PrivaLia
{
    /// <summary>
    /// 打印页面参数
    /// Parameters for the print page; every field is a string, including accid.
    /// </summary>
    public class PDAPrintDataEntity
    {
        public string customerId { get; set; }
        public string depId { get; set; }
        /// <summary>
        /// printType is text; its values have to agree with fitCheckMod.printType.
        /// </summary>
        public string printType { get; set; }
        public string billno { get; set; }
        public string sendboxserial { get; set; }
        public string selltype { get; set; }
        public string billway { get; set; }
        /// <summary>
        /// accid here is text while FenHuoData.accid is an int; convert when copying.
        /// </summary>
        public string accid { get; set; }
        public string accname { get; set; }
        public string fittingscoding { get; set; }
        public string remark { get; set; }
    }
}
