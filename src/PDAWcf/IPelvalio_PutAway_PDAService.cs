using System.Collections.Generic;
using ModBase.Mod;

using System.ServiceModel.Web;
using System.ServiceModel;
using System.Runtime.Serialization.Json;
using PrivaLia;
using GalreVio.DAL;
using System.ServiceModel.Channels;
namespace PDAWcf
{
    /// <summary>
    /// This is the put-away contract. Its operations are WebGet with JSON responses, like the main
    /// PDA service, so each parameter is a query-string key of the same name. The second key of
    /// GetPutStorageRackData is spelled longinID, and clients must send it that way. Every count
    /// and serial here is typed string, so binding accepts any text, and an omitted key arrives as
    /// null.
    /// </summary>
    [ServiceContract]
    public interface IPelvalio_PutAway_PDAService
    {

        /// <summary>
        /// 获取上架数据
        /// </summary>
        /// <param name="palmno"></param>
        /// <param name="longinID"></param>
        /// <returns></returns>
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        [OperationContract]
        List<PutAwayMod> GetPutStorageRackData(string palmno, string longinID, string warehouse, string insertype);

        /// <summary>
        /// 上架扫码，修改上架数量
        /// </summary>
        /// <param name="dealcount">数量</param>
        /// <param name="serial">id</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        string UpdataCountOnsale(string serial, string dealcount, string palmno, string loginid);

        /// <summary>
        /// 上架修改上架数量后保存
        /// </summary>
        /// <param name="serial"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        string UpdataCountOnsaleAndSave(string serial, string dealcount, string palmno, string loginid);


        /// <summary>
        /// 保存上架数据
        /// </summary>
        /// <param name="serial"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        string SavaOnsale(string serial);


    }
}
