/*
 * Holds one put-away task as plain string properties: slot, part, counts, times and handling
 * users. Nothing is validated or converted, so every field starts null and numeric or time values
 * need parsing by the reader.
 */
namespace PrivaLia
{
    public class PutAwayMod
    {
        public string serial { get; set; }
        public string warehouse { get; set; }
        public string fittingscoding { get; set; }
        /// <summary>
        /// fitcount, sumdealcount, dealcount and agentsellcount are all text. Totals between them
        /// have to be computed outside this type.
        /// </summary>
        public string fitcount { get; set; }
        public string status { get; set; }
        public string fitstatus { get; set; }
        public string inserttime { get; set; }
        public string accepttime { get; set; }
        public string insertype { get; set; }
        public string insertloginid { get; set; }
        public string palmno { get; set; }
        public string overtime { get; set; }
        public string fittingsname { get; set; }
        public string sumdealcount { get; set; }
        public string imperfect { get; set; }
        public string onsaleserial { get; set; }
        public string dealloginid { get; set; }
        /// <summary>
        /// ifagent is a string, not a bool, so tests of it compare text.
        /// </summary>
        public string ifagent { get; set; }
        public string agentsellcount { get; set; }
        public string dealcount { get; set; }
        public string carmodel { get; set; }
        public string loginname { get; set; }
        public string factoryclass { get; set; }
        public string oemcode { get; set; }
        public string deliverylocation { get; set; }
        public string numfit { get; set; }
        /// <summary>
        /// 已上传的图片数量
        /// </summary>
        public string imgCount { get; set; }
    }
}
