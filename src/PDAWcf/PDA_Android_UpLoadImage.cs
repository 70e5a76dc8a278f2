/*
 * Accepts uploads from a handheld client in which the first byte gives the length of a JSON
 * header, followed by that header and then the raw file bytes. Each upload method reads the whole
 * stream with ReadToEnd, splits off the header, maps it with LitJson and passes the payload to the
 * shared _uploadFileDal instance. DyDefectiveGoodsUpFile also links the stored file id to a
 * defective-goods task. DyUpFileToERP also writes a PNG copy to disk and returns a structured
 * code. Failures come back to the caller as message text or an error code rather than as
 * exceptions.
 */
using PELVALIO.WCF.Service;
using System;
using System.Data;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Web;
using System.Web;
using telbenix.common;
using System.Runtime.Serialization.Json;
using System.Text;
using System.IO;
using System.IO.Compression;
using LitJson;
using Pelvalio.PDA.Model.DAL;
using GalreVio.DAL;


namespace PDAWcf
{
    /// <summary>
    /// WCF implementation whose methods all share one uploadFileDal instance for storage.
    /// </summary>
    public class PDA_Android_UpLoadImage : IPDA_Android_UpLoadImage
    {
        public string GpsUpFile(System.IO.Stream ImageContext)
        {
            try
            {

                // The whole stream is buffered in memory before parsing, so the payload size is
                // bounded only by available memory.
                byte[] fileBytes = ReadToEnd(ImageContext);
                // The header length is a single byte, so it can be at most 255 bytes; an empty
                // stream throws here and the catch returns the exception message.
                var jsonlength = fileBytes[0];
                // Example: if the first byte is 32, bytes 1 to 32 are the JSON and the file data
                // starts at index 33.
                byte[] jsonBytes = fileBytes.Skip(1).Take(jsonlength).ToArray();
                // Encoding.Default is the server's default code page, so the client must encode
                // the header to match.
                string json = System.Text.Encoding.Default.GetString(jsonBytes);
                // LitJson maps JSON keys to JsonModel properties by name, so the client's keys
                // must match the property names.
                JsonModel item = LitJson.JsonMapper.ToObject<JsonModel>(json);
                string ImageType = item.type;
                string EmployeeID = item.EmployeeID;
                string TaskID = item.TaskID;
                byte[] fileData = fileBytes.Skip(1 + jsonlength).ToArray();

                // The literal token in the employee id is turned back into a plus sign before the
                // id is stored.
                EmployeeID = EmployeeID.Replace("TXJIAHAOTX", "+");


                // EmployeeID is passed as the fittingscoding argument and TaskID as the loginid
                // argument.
                var res = SaveToDB(ImageType, fileData, EmployeeID, TaskID);
                ImageContext.Close();
                return res;
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }


        Pelvalio.PDA.Model.DAL.uploadFileDal _uploadFileDal = new Pelvalio.PDA.Model.DAL.uploadFileDal();

        /// <summary>
        /// Stores the bytes under a code and returns a fixed success or failure text based on the
        /// DAL's integer result.
        /// </summary>
        public string SaveToDB(string ImageType, byte[] fileData, string fittingscoding, string loginid)
        {
            // The stored name is the code followed by a 14-digit timestamp to the second, and the
            // extension is built by prefixing a dot, so "jpg" becomes ".jpg".
            int result = _uploadFileDal.uploadFileToFit(fileData, fittingscoding, fittingscoding + DateTime.Now.ToString("yyyyMMddHHmmss"), "." + ImageType, fileData.Length, loginid);

            // Only a positive DAL result counts as success; zero or a negative value gives the
            // failure text.
            if (result > 0)
            {
                return "上传成功！";
            }
            return "保存失败！";
        }
        /// <summary>
        /// Writes the bytes to a folder, creating the folder first when it is absent.
        /// </summary>
        public string SaveToFile(string fileUrl, string ImageType, byte[] fileData)
        {
            if (!System.IO.Directory.Exists(fileUrl))
            {
                System.IO.Directory.CreateDirectory(fileUrl);
            }
            // Names have one-second resolution, so a second upload in the same second finds the
            // file already present and gets the error text instead of overwriting it.
            string tempFileName = System.DateTime.Now.ToString("yyyyMMddHHmmss.") + ImageType;
            string filepath = fileUrl + "//" + tempFileName;
            string result;
            if (!System.IO.File.Exists(filepath))
            {
                try
                {
                    System.IO.File.WriteAllBytes(filepath, fileData);
                    result = "上传成功！" + filepath;
                }
                catch
                {
                    result = "上传失败！";
                }
            }
            else
            {
                return "文件目录错误！";
            }
            return result;
        }


        /// <summary>
        /// Returns every byte from the start of a seekable stream and restores its position
        /// afterwards; a non-seekable stream is read from wherever it currently stands.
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

                // Each read fills the unused tail of the buffer, so the loop ends only when Read
                // returns 0.
                while ((bytesRead = stream.Read(readBuffer, totalBytesRead, readBuffer.Length - totalBytesRead)) > 0)
                {
                    totalBytesRead += bytesRead;

                    // A full buffer may mean end of stream, so one extra byte is read to check
                    // before growing the buffer.
                    if (totalBytesRead == readBuffer.Length)
                    {
                        int nextByte = stream.ReadByte();
                        if (nextByte != -1)
                        {
                            // Example: after 4096 bytes a probe byte exists, so the buffer grows
                            // to 8192, the probe byte goes to index 4096 and the count becomes
                            // 4097.
                            byte[] temp = new byte[readBuffer.Length * 2];
                            Buffer.BlockCopy(readBuffer, 0, temp, 0, readBuffer.Length);
                            Buffer.SetByte(temp, totalBytesRead, (byte)nextByte);
                            readBuffer = temp;
                            totalBytesRead++;
                        }
                    }
                }

                byte[] buffer = readBuffer;
                // The result is trimmed to the bytes actually read; an exactly full buffer is
                // returned as is.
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


        /// <summary>
        /// Stores an uploaded file, then records its id against a defective-goods task.
        /// </summary>
        public string DyDefectiveGoodsUpFile(System.IO.Stream ImageContext)
        {
            try
            {

                byte[] fileBytes = ReadToEnd(ImageContext);
                var jsonlength = fileBytes[0];
                byte[] jsonBytes = fileBytes.Skip(1).Take(jsonlength).ToArray();
                string json = System.Text.Encoding.Default.GetString(jsonBytes);
                JsonFileModel item = LitJson.JsonMapper.ToObject<JsonFileModel>(json);
                string fileType = item.fileType;
                string fileName = item.fileName;
                string TaskID = item.TaskID;
                string loginid = item.loginid;
                byte[] fileData = fileBytes.Skip(1 + jsonlength).ToArray();

                // The returned integer is the new file id, which is linked to the task below.
                var res = SaveFileToDB(fileType, fileData, fileName, loginid);
                ImageContext.Close();
                using (var _dal = new GalreVio.DAL.ware_defectiveGoodsDal())
                {
                    // int.Parse throws on a non-numeric TaskID, and because the file is already
                    // stored by then, the caller gets the exception message while the stored file
                    // stays.
                    _dal.addDefectiveGoodsImage(int.Parse(TaskID), res, loginid);
                }
                // Success is written through LogError as well.
                PELVALIO.WCF.Service.LogMsg.LogError("上传成功[DyDefectiveGoodsUpFile]TaskID=" + TaskID + "|fileID=" + res + "|loginid=" + loginid);
                return "上传成功";
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        /// <summary>
        /// Thin wrapper that prefixes a dot to the type and passes the payload length along with
        /// the bytes.
        /// </summary>
        public int SaveFileToDB(string fileType, byte[] fileData, string fileName, string loginid)
        {
            return _uploadFileDal.uploadFile(fileData, fileName, "." + fileType, fileData.Length, loginid);
        }


        /// <summary>
        /// Stores an uploaded file and reports code "20000" with the new file id, or "3001" on any
        /// failure.
        /// </summary>
        public JsonFileToERPRes DyUpFileToERP(System.IO.Stream ImageContext)
        {
            try
            {

                byte[] fileBytes = ReadToEnd(ImageContext);
                var jsonlength = fileBytes[0];
                byte[] jsonBytes = fileBytes.Skip(1).Take(jsonlength).ToArray();
                string json = System.Text.Encoding.Default.GetString(jsonBytes);
                JsonFileToERPModel item = LitJson.JsonMapper.ToObject<JsonFileToERPModel>(json);
                string fileType = item.fileType;
                // The client's fileName is replaced by a new GUID in "N" format, which is 32 hex
                // digits without hyphens.
                string fileName = Guid.NewGuid().ToString("N");
                string loginid = item.loginid;
                byte[] fileData = fileBytes.Skip(1 + jsonlength).ToArray();
                PELVALIO.WCF.Service.LogMsg.Log("[DyUpFileToERP2]item=" + item.ToJson());
                int res = 0;
                // Runs before the database write, and because saveImgToPath logs its own failures,
                // a payload that is not a valid image is still stored.
                this.saveImgToPath(fileData);
                // The file is tied to a code only when flag is exactly "0" and a code is present;
                // otherwise it is stored without one.
                if (item.flag == "0" && !string.IsNullOrEmpty(item.fittingscoding))
                {
                    res = _uploadFileDal.uploadFileToFit(fileData, item.fittingscoding, fileName, "." + fileType, fileData.Length, loginid);

                }
                else
                {
                    res = _uploadFileDal.uploadFile(fileData, fileName, "." + fileType, fileData.Length, loginid);

                }

                ImageContext.Close();
                JsonFileToERPRes result = new JsonFileToERPRes();
                result.code = "20000";
                // The array always holds exactly one id, which is 0 if neither branch assigned a
                // value.
                result.fileIndexArray = new int[1] { res };
                PELVALIO.WCF.Service.LogMsg.Log("[DyUpFileToERP]Res=" + result.ToJson());
                return result;
            }
            catch (Exception ex)
            {
                PELVALIO.WCF.Service.LogMsg.Log("[DyUpFileToERP]ERROR=" + ex.Message);
                var json = new JsonFileToERPRes();
                // The error response sets only code, so fileIndexArray stays null.
                json.code = "3001";
                return json;
            }
        }


        /// <summary>
        /// Decodes the bytes as a bitmap and saves a copy under FitImage in the application base
        /// directory with a new GUID name.
        /// </summary>
        private void saveImgToPath(byte[] imgByte)
        {

            string filePath = "/FitImage/" + Guid.NewGuid().ToString("N") + ".png";

            using (var dataStream = new System.IO.MemoryStream(imgByte))
            {
                try
                {
                    //获取图片流  
                    using (var img = new System.Drawing.Bitmap(dataStream))
                    {
                        img.Save(System.AppDomain.CurrentDomain.BaseDirectory + filePath);
                    }
                }
                catch (Exception exception)
                {
                    PELVALIO.WCF.Service.LogMsg.Log(exception.Message);
                }
            }
        }
    }



    /// <summary>
    /// Header for GpsUpFile; property names must match the JSON keys.
    /// </summary>
    public class JsonModel
    {
        public string type { get; set; }
        public string EmployeeID { get; set; }
        public string TaskID { get; set; }
    }

    /// <summary>
    /// Header for DyDefectiveGoodsUpFile; TaskID must parse as an integer.
    /// </summary>
    public class JsonFileModel
    {
        public string fileType { get; set; }
        public string fileName { get; set; }
        public string loginid { get; set; }
        public string TaskID { get; set; }
    }

    /// <summary>
    /// Header for DyUpFileToERP, where flag and fittingscoding choose the storage call.
    /// </summary>
    public class JsonFileToERPModel
    {
        public string fittingscoding { get; set; }
        public string fileType { get; set; }
        public string fileName { get; set; }
        public string loginid { get; set; }
        public string flag { get; set; }
    }
    /// <summary>
    /// Response for DyUpFileToERP: code "20000" on success or "3001" on failure, and the stored
    /// file ids.
    /// </summary>
    public class JsonFileToERPRes
    {
        public string code { get; set; }
        public int[] fileIndexArray { get; set; }
    }
}
