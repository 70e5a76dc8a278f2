/*
 * Declares a WCF REST contract through which clients POST image data to three URI templates:
 * GPSUpFile, DyDefectiveGoodsUpFile and DyUpFileToERP. All three declare wrapped JSON request and
 * response formats; the first two return a string, and the ERP upload returns a JsonFileToERPRes.
 */
using System;
using GalreVio.DAL;
using System.ServiceModel.Web;
using System.ServiceModel;
using System.IO;
using System.Runtime.Serialization.Json;
using PrivaLia;

namespace PDAWcf
{
    /// <summary>
    /// Each operation takes the request body as its single Stream parameter, so the implementing
    /// class must read and parse the uploaded content itself rather than relying on WCF's JSON
    /// parameter binding.
    /// </summary>
    [ServiceContract]
    public interface IPDA_Android_UpLoadImage
    {
        /// <summary>
        /// 上传图片到GPS_UP文件夹中对应文件夹中
        /// </summary>
        /// <param name="ImageContext"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "GPSUpFile", Method = "POST",
            BodyStyle = WebMessageBodyStyle.Wrapped,
            RequestFormat = WebMessageFormat.Json,
            ResponseFormat = WebMessageFormat.Json)]
        string GpsUpFile(Stream ImageContext);

        /// <summary>
        /// 上传图片到DYDefectiveGoods_UP文件夹中对应文件夹中
        /// </summary>
        /// <param name="ImageContext"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "DyDefectiveGoodsUpFile", Method = "POST",
            BodyStyle = WebMessageBodyStyle.Wrapped,
            RequestFormat = WebMessageFormat.Json,
            ResponseFormat = WebMessageFormat.Json)]
        string DyDefectiveGoodsUpFile(Stream ImageContext);

        /// <summary>
        /// 将图片上传到ERP文件库
        /// </summary>
        /// <param name="ImageContext"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "DyUpFileToERP", Method = "POST",
            BodyStyle = WebMessageBodyStyle.Wrapped,
            RequestFormat = WebMessageFormat.Json,
            ResponseFormat = WebMessageFormat.Json)]
        JsonFileToERPRes DyUpFileToERP(Stream ImageContext);
        
    }


}
