/*
 * Holds a defective-goods part header. defectiveGoodsHeaderID is an int that starts at 0, and
 * ware_defectiveGoodsDetailData carries a field with the same name.
 */
namespace PrivaLia
{
    public class ware_defectiveGoodsData
    {
        public string fittingscoding { set; get; }
        public string fittingsname { set; get; }
        public string depid { set; get; }
        public string depname { set; get; }
        public int defectiveGoodsHeaderID { set; get; }
    }
}
