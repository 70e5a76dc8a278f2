/*
 * Holds one tallying line per part and order as string properties. checkedcount and
 * notarraivedcount are text and have to be parsed before any arithmetic.
 */
namespace PrivaLia
{
    public class TallyingBillDetailMod
    {
        public string checkedcount { get; set; }
        public string fittingscoding { get; set; }
        public string fittingsname { get; set; }
        public string notarraivedcount { get; set; }
        public string warehouse { get; set; }
        public string carmodel { get; set; }
        public string buyno { get; set; }
        public string buyserial { get; set; }
        public string oemcode { get; set; }
    }
}
