/*
 * Holds one warehouse move or count task as plain string properties with no logic. Counts, times
 * and status codes are all text, so parsing and defaults belong to the code that reads them.
 */
namespace PrivaLia
{
    public class MoveWarehouseMod
    {
        public string serial { get; set; }
        public string warehouse { get; set; }
        public string fittingscoding { get; set; }
        public string fittingsname { get; set; }
        public string palmno { get; set; }
        /// <summary>
        /// fitcount and pdcount are separate strings, so any difference between them has to be
        /// computed after parsing both. Null or empty values need handling first.
        /// </summary>
        public string fitcount { get; set; }
        public string pdcount { get; set; }
        public string status { get; set; }
        public string remark { get; set; }
        public string remarktype { get; set; }
        public string fitstatus { get; set; }
        public string addnew { get; set; }
        public string loginid { get; set; }
        public string pdtime { get; set; }
        public string pdtype { get; set; }
        public string refuseremark { get; set; }
        /// <summary>
        /// warehouse, movewarehouse and newwarehouse are three independent slot fields. None is
        /// derived from another here.
        /// </summary>
        public string movewarehouse { get; set; }
        public string oemcode { get; set; }
        public string wareamount    { get; set; }
        public string carmodel { get; set; }
        public string checktime { get; set; }
        public string decrease { get; set; }
        public string increase { get; set; }
        public string lastchangetime { get; set; }
        public string factoryclass { get; set; }
        public string warechanger { get; set; }
        public string warechangetime { get; set; }
        public string newwarehouse { get; set; }
        /// <summary>
        /// 串件/拆零需要输入用于拼接的数量
        /// </summary>
        public string isMovePointShowNum { get; set; }
        /// <summary>
        /// pictures is one string rather than a collection, so it holds whatever single text value
        /// the caller assigns.
        /// </summary>
        public string pictures { get; set; }
    }
}
