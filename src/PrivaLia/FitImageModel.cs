/*
 * Holds one image as an int picid (0 until set), raw file bytes (null until set) and a URL string.
 */
namespace PrivaLia
{
    public class fitImageModel
    {
        #region 视图字段
        /// <summary>
        /// picid
        /// </summary>
        public int picid { get; set; }

        /// <summary>
        /// FileContent
        /// </summary>
        public byte[] FileContent { get; set; }

        public string imageUrl { get; set; }

        #endregion
    }
}
