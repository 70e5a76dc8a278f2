using telbenix.Linq;

namespace Pelvalio.PDA.Model.DAL
{
    /// <summary>
    /// 上传文件DAL
    /// </summary>
    public class uploadFileDal : LinqBaseDal<fit_carname>
    {
        public int uploadFileToFit( byte[] FileContent,  string fittingscoding, string fileName, string FileExtName, int FileSize, string loginid) {
            // Category "03", the fixed memo and internal category 0 are always sent; the stored
            // procedure's return value is returned.
            return db.upFile_UploadFileToFit(fittingscoding, fileName, FileExtName, "03", "remark:手机拍照上传", FileSize, FileContent, loginid, 0);
        }
    }
}
