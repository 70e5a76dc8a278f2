using System.Collections.Generic;
using System.ServiceModel.Web;
using System.ServiceModel;
using System.ServiceModel.Channels;
using ModBase.Mod;
using PrivaLia;

namespace PDAWcf
{
  /// <summary>
  /// This is the put-away contract. Its operations are GET calls that return JSON, like the main
  /// PDA service, so every argument is a query-string value.
  /// </summary>
  [ServiceContract]
  public interface IPelvalio_PutAway_PDAService
  { 

      #region 获取数据

      /// <summary>
      ///  获取任务单
      /// </summary>
      /// <param name="palmno"></param>
      /// <param name="longinID"></param>
      /// <param name="warehouse"></param>
      /// <param name="insertype"></param>
      /// <returns></returns>
      [OperationContract]
      [WebGet(ResponseFormat = WebMessageFormat.Json)]
      List<PutAwayMod> GetPutStorageRackData(string palmno, string longinID, string warehouse, string insertype);

      #endregion

      #region 保存处理

      /// <summary>
      /// 保存任务单数量
      /// </summary>
      /// <param name="serial"></param>
      /// <param name="dealcount"></param>
      /// <param name="palmno"></param>
      /// <param name="loginid"></param>
      /// <returns></returns>
      [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
      string UpdataCountOnsale(string serial, string dealcount, string palmno, string loginid);

      /// <summary>
      /// 保存所有任务单数量
      /// </summary>
      /// <param name="serial"></param>
      /// <param name="dealcount"></param>
      /// <param name="palmno"></param>
      /// <param name="loginid"></param>
      /// <returns></returns>
      [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        string UpdataCountOnsaleAndSave(string serial, string dealcount, string palmno, string loginid);

      /// <summary>
      /// 保存任务单
      /// </summary>
      /// <param name="serial"></param>
      /// <returns></returns>
      [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
      string SavaOnsale(string serial);

      #endregion
  }
}
