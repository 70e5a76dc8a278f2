/*
 * Holds send-batch, vehicle and box details as plain auto-properties with no checks. Every value
 * is a string, including counts, flags and the send time, so each one starts null and is never
 * validated or converted here.
 */
namespace PrivaLia
{
    public class CheckPudInfoMod
    {
        public string sendbatchno { get; set; }        
        public string sender2 { get; set; }
        public string loginname { get; set; }
        /// <summary>
        /// 车牌号
        /// </summary>
        public string vehicleNum { get; set; }
        public string sendtime { get; set; }
        public string sendmodel { get; set; }
        public string dataname { get; set; }
        public string carmodel { get; set; }
        public string unitesendboxserial { get; set; }
        public string sendboxserial { get; set; }
        /// <summary>
        /// packages is text like the other counts, so a null or empty value has to be handled
        /// before it is read as a number.
        /// </summary>
        public string packages { get; set; }
        public string isaddbatch { get; set; }
        public string transerial { get; set; }
        public string transportserial { get; set; }
        public string delivermodality { get; set; }
        public string packboxno { get; set; }
        /// <summary>
        /// scancount is a string rather than an int, so any arithmetic or comparison needs a parse
        /// first.
        /// </summary>
        public string scancount { get; set; }
        public string accname { get; set; }
    }
}
