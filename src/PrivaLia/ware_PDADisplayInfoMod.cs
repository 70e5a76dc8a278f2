namespace PrivaLia
{
    /// <summary>
    /// 查询PDA功能里显示需要显示信息
    /// One display setting row; all values are strings.
    /// </summary>
    public class ware_PDADisplayInfoMod
    {
        public string DisplayType { get; set; }
        public string InfoCode { get; set; }
        public string InfoName { get; set; }
        /// <summary>
        /// display is text, not a bool; compare with the exact values sent.
        /// </summary>
        public string display { get; set; }
        public string special { get; set; }
    }
}
