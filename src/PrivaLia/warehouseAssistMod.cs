/*
 * Holds one warehouse assist task with part, slot, handler, brand and department fields. Every
 * property is a string, including times and counts, so nothing is validated or converted here and
 * each field starts null.
 */
namespace PrivaLia
{
    public class WarehouseAssistMod
    {

        public string serial { get; set; }
        /// <summary>
        /// 已上传的图片数量
        /// </summary>
        public string fitImgCount { get; set; }
        public string fittingscoding { get; set; }
        public string warehouse { get; set; }
        public string fittingsname { get; set; }
        public string unit { get; set; }
        public string fitstatus { get; set; }
        public string loginname { get; set; }
        /// <summary>
        /// practicality and pdaaccepttime are text. Any ordering by time or test of practicality
        /// has to parse or compare strings.
        /// </summary>
        public string practicality { get; set; }
        public string pdaaccepttime { get; set; }
        /// <summary>
        /// 旧号 
        /// </summary>
        public string producingarea { get; set; }
        /// <summary>
        /// 品牌
        /// </summary>
        public string brandclassname { get; set; }
        /// <summary>
        /// 原厂编码
        /// </summary>
        public string oemcode { get; set; }
        /// <summary>
        /// 所属厂家
        /// </summary>
        public string factoryclass { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string billerremark { get; set; }
        /// <summary>
        /// 适用车型
        /// </summary>
        public string carmodel { get; set; }
        /// <summary>
        /// 车系
        /// </summary>
        public string carseriesname { get; set; }
        /// <summary>
        /// 部门
        /// </summary>
        public string depname { get; set; }
        /// <summary>
        /// dealtype is a string code with no checked set of allowed values in this type.
        /// </summary>
        public string dealtype { get; set; }

    }
}
