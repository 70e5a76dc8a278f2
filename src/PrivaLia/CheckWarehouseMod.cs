namespace PrivaLia
{
    /// <summary>
    /// Stock-count line for one bin; warehouse holds the bin before the count and newwarehouse the
    /// bin after it.
    /// </summary>
    public class CheckWarehouseMod
    {
        /// <summary>
        /// 编号
        /// </summary>
        public string serial { get; set; }
        /// <summary>
        /// 仓位
        /// </summary>
        public string warehouse { get; set; }
        /// <summary>
        /// 盘库后仓位
        /// </summary>
        public string newwarehouse { get; set; }
        /// <summary>
        /// 配件编码
        /// </summary>
        public string fittingscoding { get; set; }
        /// <summary>
        /// 配件名称
        /// </summary>
        public string fittingsname { get; set; }
        /// <summary>
        /// 数量
        /// </summary>
        public string amount { get; set; }
        /// <summary>
        /// 在途
        /// </summary>
        public string ontheway { get; set; }
        public string checktype { get; set; }
        public string status { get; set; }
        public string palmno { get; set; }
        public string fitstatus { get; set; }
        public string cfitstatus { get; set; }
        public string wareremark { get; set; }
        /// <summary>
        /// Bin capacity as text; an empty value cannot be parsed as a number.
        /// </summary>
        public string waremaxcount { get; set; }

    }
}
