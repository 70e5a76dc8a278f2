/*
 * Holds one box-and-part line as plain auto-properties. Quantity is the only int and starts at 0;
 * every string starts null until a caller assigns it.
 */
namespace PrivaLia
{
    public class BHYWData
    {
        public string descript { set; get; }
        public string accname { set; get; }
        public string deliverylocation { set; get; }
        public string boxCode { set; get; }
        public string fittingscoding { set; get; }
        public int Quantity { set; get; }
        public string fittingsname { set; get; }
    }
}
