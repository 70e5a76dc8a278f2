using System;
using System.Linq;
using System.Runtime.Serialization.Json;
using System.Text;
using System.IO;
using System.IO.Compression;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Web;
using LitJson;
using Pelvalio.PDA.Model.DAL;
using GalreVio.DAL;

namespace PDAWcf
{
    public class PDA_Android_UpLoadImage : IPDA_Android_UpLoadImage
    {
        uploadFileDal _uploadFileDal = new uploadFileDal();
        public string GpsUpFile(Stream ImageContext)
        {

            try
            {
                //取得流的总字节数
                byte[] fileBytes = ReadToEnd(ImageContext);
                //取JSON字符串的长度，JSON长度固定为1个字节
                int jsonLength = fileBytes[0];
                //取得JSON字符串
                byte[] JsonBytes = fileBytes.Skip(1).Take(jsonLength).ToArray();
                //取得字符串
                String JsonString = Encoding.Default.GetString(JsonBytes);
                //解析JSON为对象
                JsonModel jm = LitJson.JsonMapper.ToObject<JsonModel>(JsonString);
                string type = jm.type;
                string EmployeeID = jm.EmployeeID;
                string choosnalNum = jm.TaskID;
                //取得图片数据流
                byte[] ImageData = fileBytes.Skip(1 + jsonLength).ToArray();
                EmployeeID = EmployeeID.Replace("TXJIAHAOTX", "+");
                string resultMsg = SaveToDB(type, ImageData, EmployeeID, choosnalNum);
                ImageContext.Close();

                return resultMsg;


            }
            catch (Exception e)
            {
                return e.Message;
            }

        }

        /// <summary>
        /// 保存到数据库中
        /// </summary>
        /// <param name="ImageType"></param>
        /// <param name="fileData"></param>
        /// <param name="fittingscoding"></param>
        /// <param name="loginid"></param>
        /// <returns></returns>
        public string SaveToDB(string ImageType, byte[] fileData, string fittingscoding, string loginid)
        {
            int recode = _uploadFileDal.uploadFileToFit(fileData, fittingscoding, fittingscoding + DateTime.Now.ToString("yyyyMMddHHmmss"), "." + ImageType, fileData.Length, loginid);
            if (recode == 1)
            {
                return "上传成功！";
            }
            else
            {
                return "保存失败！";
            }
        }
        /// <summary>
        /// 保存到本地
        /// </summary>
        /// <param name="fileUrl"></param>
        /// <param name="ImageType"></param>
        /// <param name="fileData"></param>
        /// <returns></returns>
        public string SaveToFile(string fileUrl, string ImageType, byte[] fileData)
        {
            if (!Directory.Exists(fileUrl))
            {
                Directory.CreateDirectory(fileUrl);
            }
            string fname = DateTime.Now.ToString("yyyyMMddhhmmss.") + ImageType;
            string fileFullName = fileUrl + "//" + fname;
            if (!File.Exists(fileFullName))
            {
                try
                {
                    File.WriteAllBytes(fileFullName, fileData);
                    return "上传成功！" + fileFullName;
                }
                catch
                {
                    return "上传失败！";
                }

            }
            else
            {
                return "文件目录错误！";
            }
        }

        /// <summary>
        /// 读取流中的全部字节,返回字节数组
        /// </summary>
        public byte[] ReadToEnd(System.IO.Stream stream)
        {
            long originalPosition = 0;

            if (stream.CanSeek)
            {
                originalPosition = stream.Position;
                stream.Position = 0;
            }

            try
            {
                byte[] readBuffer = new byte[4096];

                int totalBytesRead = 0;
                int bytesRead;

                while ((bytesRead = stream.Read(readBuffer, totalBytesRead, readBuffer.Length - totalBytesRead)) > 0)
                {
                    totalBytesRead += bytesRead;

                    if (totalBytesRead == readBuffer.Length)
                    {
                        int nextByte = stream.ReadByte();
                        if (nextByte != -1)
                        {
                            byte[] temp = new byte[readBuffer.Length * 2];
                            Buffer.BlockCopy(readBuffer, 0, temp, 0, readBuffer.Length);
                            Buffer.SetByte(temp, totalBytesRead, (byte)nextByte);
                            readBuffer = temp;
                            totalBytesRead++;
                        }
                    }
                }

                byte[] buffer = readBuffer;
                if (readBuffer.Length != totalBytesRead)
                {
                    buffer = new byte[totalBytesRead];
                    Buffer.BlockCopy(readBuffer, 0, buffer, 0, totalBytesRead);
                }
                return buffer;
            }
            finally
            {
                if (stream.CanSeek)
                {
                    stream.Position = originalPosition;
                }
            }
        }

        #region 上传次品图片
        public string DyDefectiveGoodsUpFile(Stream ImageContext)
        {
            try
            {
                //取得流的总字节数
                byte[] fileBytes = ReadToEnd(ImageContext);
                //取JSON字符串的长度，JSON长度固定为1个字节
                int jsonLength = fileBytes[0];
                //取得JSON字符串
                byte[] JsonBytes = fileBytes.Skip(1).Take(jsonLength).ToArray();
                //取得字符串
                String JsonString = Encoding.Default.GetString(JsonBytes);
                //解析JSON为对象
                JsonFileModel jm = LitJson.JsonMapper.ToObject<JsonFileModel>(JsonString);
                string fileType = jm.fileType;
                string fileName = jm.fileName;
                string taskId = jm.TaskID;
                string loginid = jm.loginid;
                //取得图片数据流
                byte[] ImageData = fileBytes.Skip(1 + jsonLength).ToArray();
                //引用上传公用方法，保存图片信息，单号、图片扩展名、创建人，返回file表主键
                int fourId = SaveFileToDB(fileType, ImageData, fileName, loginid);
                ImageContext.Close();

                using (ware_defectiveGoodsDal bll = new ware_defectiveGoodsDal())
                {
                    bll.addDefectiveGoodsImage(int.Parse(taskId), fourId, loginid);
                }
                PELVALIO.WCF.Service.LogMsg.LogError($"上传成功[DyDefectiveGoodsUpFile]TaskID={taskId}|fileID={fourId}|loginid={loginid}");
                
                return "上传成功";


            }
            catch (Exception e)
            {
                return e.Message;
            }
        }

        /// <summary>
        /// 保存到数据库中，图片信息
        /// </summary>
        /// <param name="fileType"></param>
        /// <param name="fileData"></param>
        /// <param name="fileName"></param>
        /// <param name="loginid"></param>
        /// <returns></returns>
        public int SaveFileToDB(string fileType, byte[] fileData, string fileName, string loginid)
        {
            int recode = _uploadFileDal.uploadFile(fileData, fileName, "." + fileType, fileData.Length, loginid);
            return recode;
        }

        #endregion
    }
    /// <summary>
    /// 用于解析流头上的JSON
    /// </summary>
    public class JsonModel
    {
        public string type { set; get; }
        public string EmployeeID { set; get; }
        public string TaskID { set; get; }
        
    }

    /// <summary>
    /// 用于解析流头上的JSON
    /// </summary>
    public class JsonFileModel
    {
        public string fileType { set; get; }
        public string fileName { set; get; }
        public string loginid { set; get; }
        public string TaskID { set; get; }
    }
}
