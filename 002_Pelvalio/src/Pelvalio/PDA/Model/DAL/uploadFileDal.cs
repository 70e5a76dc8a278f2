using telbenix.Linq;

namespace Pelvalio.PDA.Model.DAL
{
    /// <summary>
    /// 上传文件DAL
    /// </summary>
    public partial class uploadFileDal
    {
    }
}
