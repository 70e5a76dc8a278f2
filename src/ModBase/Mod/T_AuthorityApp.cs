namespace ModBase.Mod
{
    /// <summary>
    /// T_AuthorityApp:实体类(属性说明自动提取数据库字段的描述信息)
    /// One menu entry a user is allowed to see on the device.
    /// </summary>
    public class T_AuthorityApp
    {
        #region Model
        public int AuthorityId { get; set; }
        public string AppMenuName { get; set; }
        /// <summary>
        /// The URL and type are strings and are not validated here.
        /// </summary>
        public string AppMenuURL { get; set; }
        public string AppMenuIco { get; set; }
        public string AppMenuType { get; set; }
        public string AppTag { get; set; }
        #endregion Model

    }
}
