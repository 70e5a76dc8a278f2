/*
 * Holds one palm count task row with slot, part, counts, status and remark fields. All fields but
 * imgCount are strings, so counts and times need parsing by the reader. imgCount is an int that
 * starts at 0, so an unset value reads the same as zero uploaded images.
 */
namespace PrivaLia
{
    public class sub_palmpdtaskMod
    {
        public string serial { get; set; }
        public string warehouse { get; set; }
        public string fittingscoding { get; set; }
        public string palmno { get; set; }
        /// <summary>
        /// fitcount and pdcount are independent strings. Any difference between them has to be
        /// computed after parsing, and null or empty values need handling first.
        /// </summary>
        public string fitcount { get; set; }
        public string pdcount { get; set; }
        public string status { get; set; }
        public string fittingsname { get; set; }
        public string remark { get; set; }
        public string remarktype { get; set; }
        public string fitstatus { get; set; }
        public string addnew { get; set; }
        public string loginid { get; set; }
        public string pdtime { get; set; }
        public string pdresult { get; set; }
        public string pdtype { get; set; }
        public string refuseremark { get; set; }
        /// <summary>
        /// movewarehouse is kept apart from warehouse, and neither is filled from the other here.
        /// </summary>
        public string movewarehouse { get; set; }
        public string printcount { get; set; }
        public string carmodel { get; set; }
        public string factoryclass { get; set; }
        public string oemcode { get; set; }
        /// <summary>
        /// 串件/拆零需要输入用于拼接的数量
        /// </summary>
        public string isMovePointShowNum { get; set; }
        public string lastchangetime { get; set; }
        /// <summary>
        /// numfit is a string, while imgCount below is an int. The two are not linked or kept in
        /// step.
        /// </summary>
        public string numfit { get; set; }
        /// <summary>
        /// 已上传的图片数量
        /// </summary>
        public int imgCount { get; set; }
        /// <summary>
        /// 规格型号
        /// </summary>
        public string specification { get; set; }
    }
}
