/*
 * Holds a tallying bill that combines order header data, cost fields and one part line in a single
 * flat type. Every property is a string, so costs, counts and times are stored as text with no
 * checks and start null.
 */
namespace PrivaLia
{
    public class TallyingBillMod
    {
        public string buyno { get; set; }
        public string accid { get; set; }
        public string accname { get; set; }
        public string inserttime { get; set; }
        public string sendway { get; set; }
        public string buytype { get; set; }
        public string status { get; set; }
        public string inceptserial { get; set; }
        /// <summary>
        /// longcarriage, shortcarriage, forklifting and manpowercost are strings. Adding them up
        /// needs parsing, and a null or empty entry has to be handled first.
        /// </summary>
        public string longcarriage { get; set; }
        public string shortcarriage { get; set; }
        public string forklifting { get; set; }
        public string manpowercost { get; set; }
        public string shsm { get; set; }
        public string includecarriage { get; set; }
        /// <summary>
        /// checkedcount and notarraivedcount are independent strings, and nothing here keeps them
        /// consistent with each other.
        /// </summary>
        public string checkedcount { get; set; }
        public string fittingscoding { get; set; }
        public string fittingsname { get; set; }
        public string notarraivedcount { get; set; }
        /// <summary>
        /// 收货仓库
        /// </summary>
        public string warehouse { get; set; }
        public string carmodel { get; set; }
        /// <summary>
        /// buyserial and buyno are separate fields, and neither is validated against the other.
        /// </summary>
        public string buyserial { get; set; }
        public string originalparts { get; set; }
        /// <summary>
        /// 已上传的图片数量
        /// </summary>
        public string numfit { get; set; }
        /// <summary>
        /// 配件厂家
        /// </summary>
        public string factoryclassscan { get; set; }
        /// <summary>
        /// 所属的厂家
        /// </summary>
        public string factoryclass { get; set; }
        /// <summary>
        /// 是否有附件。有：1,无：0
        /// </summary>
        public string indenture { get; set; }
        public string SplitAIWH { get; set; }
    }
}
