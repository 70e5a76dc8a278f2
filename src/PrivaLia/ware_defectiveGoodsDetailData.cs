/*
 * Holds one defective-goods detail line. It carries the same-named defectiveGoodsHeaderID int as
 * ware_defectiveGoodsData, and qty and imageQty start at 0.
 */
namespace PrivaLia
{
    public class ware_defectiveGoodsDetailData
    {
        public int defectiveGoodsDetailID { set; get; }
        public int defectiveGoodsHeaderID { set; get; }
        public string description { set; get; }
        public int qty { set; get; }
        public int imageQty { set; get; }
    }
}
