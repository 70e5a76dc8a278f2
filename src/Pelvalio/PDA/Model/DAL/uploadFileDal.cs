/*
 * Saves phone-photo uploads through two stored procedures on the inherited LINQ context `db`. One
 * links the file to an item code and returns the procedure's return value. The other stores a
 * standalone file and reads FileId from its result rows. Both send category "03", a fixed memo and
 * internal category 0.
 */
using System;
using System.Linq;
using GalreVio;
using telbenix.Linq;
using System.Data.Linq;

namespace Pelvalio.PDA.Model.DAL
{
    /// <summary>
    /// 上传文件DAL
    /// </summary>
    public class uploadFileDal : LinqDal
    {
        //<summary>
        //上传文件到货号共享文件
        //</summary>
        //<param name="FileContent">文件流</param>
        //<param name="fittingscoding">货号</param>
        //<param name="fileName">文件名</param>
        //<param name="FileExtName">文件后缀名（不包括小数点）</param>
        //<param name="FileSize">文件大小</param>
        //<param name="loginid">操作人</param>
        //<returns>文件ID</returns>
        public int uploadFileToFit(byte[] FileContent, string fittingscoding, string fileName, string FileExtName, int FileSize, string loginid)
        {
            // Slashes become dashes, e.g. "a/b.jpg" → "a-b.jpg"; a null fileName makes Replace
            // throw.
            fileName = fileName.Replace("/", "-");
            // The file ID here is the procedure's integer return value, not a result row.
            return db.upFile_UploadFileToFit(fittingscoding, fileName, FileExtName, "03", "remark:手机拍照上传", FileSize, FileContent, loginid, 0);
        }

        /// <summary>
        /// 上传备货任务的文件
        /// </summary>
        /// <returns>文件ID</returns>
        public int uploadFile(byte[] FileContent, string fileName, string FileExtName, int FileSize, string loginid)
        {
            var returnResult =  db.upFile_UploadFile(fileName, FileExtName, "03", "remark:手机拍照上传-文件",FileSize,FileContent,loginid,0);
            // Only the first returned row's FileId is used.
            return returnResult.FirstOrDefault().FileId;
        }
    }
}
