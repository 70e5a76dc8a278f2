namespace PrivaLia
{
    /// <summary>
    /// Device settings read once from the service.
    /// </summary>
    public class PDAConfig
    {
        /// <summary>
        /// PDA图片大小
        /// </summary>
        public string PDAImageSize { get; set; }
        /// <summary>
        /// 串件/拆零需要输入用于拼接的数量
        /// </summary>
        public string isMovePointShowNum { get; set; }
        /// <summary>
        /// 没货提示时间
        /// </summary>
        public int waitingTimeInt { get; set; }
        /// <summary>
        /// pda刷新
        /// </summary>
        public int isRefresh { get; set; }
    }
}
