using System;
using System.ServiceModel.Web;
using System.ServiceModel;
using System.IO;

namespace PDAWcf
{
    /// <summary>
    /// This contract has no OperationContract attributes. WCF requires that attribute for a method
    /// to be exposed, so as written neither upload method is published as an operation.
    /// </summary>
    [ServiceContract]
    public interface IPDA_Android_UpLoadImage
    {
        /// <summary>
        /// 提供上传GPS文件功能
        /// </summary>
        /// <param name="ImageContext"></param>
        /// <returns></returns>
        [WebInvoke(UriTemplate = "GPSUpFile", Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        string GpsUpFile(Stream ImageContext);

        /// <summary>
        /// 上传残次品照片文件功能
        /// </summary>
        /// <param name="ImageContext"></param>
        /// <returns></returns>
        [WebInvoke(UriTemplate = "DyDefectiveGoodsUpFile", Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        string DyDefectiveGoodsUpFile(Stream ImageContext);
    }
}
