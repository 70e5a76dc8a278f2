namespace PrivaLia
{
    /// <summary>
    /// Allocation line for one order and part, shown on the goods-allocation screen.
    /// </summary>
    public class FenHuoData
    {
        /// <summary>
        /// 单据
        /// </summary>
        public string billno { set; get; }
        /// <summary>
        /// 单据类型
        /// </summary>
        public string stocktype { set; get; }
        /// <summary>
        /// 客户名称
        /// </summary>
        public string accname { set; get; }
        /// <summary>
        /// 送货地点
        /// </summary>
        public string deliverylocation { set; get; }
        /// <summary>
        /// 配件编码
        /// </summary>
        public string fittingscoding { set; get; }
        /// <summary>
        /// 配件名称
        /// </summary>
        public string fittingsname { set; get; }
        /// <summary>
        /// 旧代码
        /// </summary>
        public string producingarea { set; get; }
        /// <summary>
        /// 适用车型
        /// </summary>
        public string carmodel { set; get; }
        /// <summary>
        /// 品牌
        /// </summary>
        public string brabdclassname { set; get; }
        /// <summary>
        /// 需备货数量
        /// </summary>
        public int quantity { set; get; }
        /// <summary>
        /// 已分货数量
        /// </summary>
        public int DivideUpQty { set; get; }
        /// <summary>
        /// 是否派单
        /// </summary>
        public bool SendToNail { set; get; }
        /// <summary>
        /// 提货方式
        /// </summary>
        public string delivermodalityname { set; get; }
        /// <summary>
        /// 运输方案
        /// </summary>
        public string transplanname { set; get; }
        /// <summary>
        /// 出货仓库
        /// </summary>
        public string depidw { set; get; }
        /// <summary>
        /// 客户编码
        /// </summary>
        public int accid { set; get; }
        /// <summary>
        /// 厂家
        /// </summary>
        public string factoryclass { set; get; }
        /// <summary>
        /// 原厂编号
        /// </summary>
        public string oemcode { set; get; }
    }
}
