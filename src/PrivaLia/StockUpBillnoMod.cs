/*
 * Holds one stock-up bill summary as string properties. Counts, sums and the insert time are text
 * with no validation, so each field is null until set.
 */
namespace PrivaLia
{
    public class StockUpBillnoMod
    {
        public string billno { get; set; }
        public string dealloginid { get; set; }
        public string stocktype { get; set; }
        public string inserttime { get; set; }
        public string billcount { get; set; }
        public string ejecting { get; set; }
        public string accname { get; set; }
        public string delivermodality { get; set; }
        public string billsum { get; set; }
        public string remark { get; set; }
        /// <summary>
        /// ergent is a string, so an urgency test compares text rather than a bool.
        /// </summary>
        public string ergent { get; set; }
        /// <summary>
        /// 状态
        /// </summary>
        public string allocation { get; set; }
    }
}
