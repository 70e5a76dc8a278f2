/*
 * Holds a department's receipt header text and cashier-point name as two string properties.
 */
namespace GalreVio.DAL
{
    public class selldepData 
    {
        /// <summary>
        /// 小票抬头
        /// </summary>
        public string billheadname { get; set; }
        /// <summary>
        /// 收款处名称
        /// </summary>
        public string depname { get; set; }    
    }
}
