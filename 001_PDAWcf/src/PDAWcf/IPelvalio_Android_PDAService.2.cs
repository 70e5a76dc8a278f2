using System;
using System.Collections.Generic;
using System.ServiceModel.Web;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.IO;
using ModBase.Mod;
using PrivaLia;
using System.ServiceModel.Activation;
using GalreVio.DAL;

namespace PDAWcf
{
  /// <summary>
  /// Every operation here is an HTTP GET bound by System.ServiceModel.Web, so all arguments arrive
  /// as query-string values and the return value is serialized as JSON. Because the query string
  /// also carries the password in CheckLogin, the plain-text login details can end up in proxy and
  /// server logs. Any rename of a method or parameter changes the URL or query key the handheld
  /// clients call.
  /// </summary>
  [ServiceContract]
  public interface IPelvalio_Android_PDAService
  {
    /// <summary>
    /// 获取数据库中的表数据
    /// </summary>
    /// <returns></returns>
    [OperationContract]
    [WebGet(ResponseFormat=WebMessageFormat.Json)]
    List<test1> GetTable();

    /// <summary>
    /// 盘点模式通过企业编码增加WIFI连接数
    /// </summary>
    /// <param name="moditype"></param>
    /// <param name="serial"></param>
    /// <param name="palmno"></param>
    /// <returns></returns>
    [OperationContract]
    [WebGet(ResponseFormat = WebMessageFormat.Json)]
    string SysTaskConnect(string moditype, string serial, string palmno);

        /// <summary>
        /// 获取快速取货
        /// </summary>
        /// <param name="palmno"></param>
        /// <param name="loginid"></param>
        /// <param name="depid"></param>
        /// <param name="version"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        List<TaskCountMod> GetTaskCount(string palmno, string loginid, string depid, string version);

        /// <summary>
        /// 快速取货
        /// </summary>
        /// <param name="palmno"></param>
        /// <param name="loginid"></param>
        /// <param name="depid"></param>
        /// <param name="refreshType"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        string upsub_palmRushTakeRefresh(string palmno, string loginid, string depid, int refreshType);

        /// <summary>
        /// 根据序列号获取配件编码
        /// </summary>
        /// <param name="numfit"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        string GetFitIdByNumfit(string numfit);

        /// <summary>
        /// 获取 是否有新手机版PDA菜单
        /// </summary>
        /// <param name="login_id">用户登录名</param>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        List<T_AuthorityApp> GetAppMenuType(string login_id);


        /// <summary>
        /// 盘点模式通过企业编码增加任务记录数
        /// </summary>
        /// <param name="palmno"></param>
        /// <param name="depid"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        string StockTask(string palmno, string depid);


    /// <summary>
    /// 获得基础配置表的参数值
    /// </summary>
    /// <param name="paracode">参数代码</param>
    /// <returns></returns>
    [OperationContract]
    [WebGet(ResponseFormat=WebMessageFormat.Json)]
    string GetPub_sysconfigParavalue(string paracode);

        /// <summary>
        /// 获得对应分店中台参数
        /// </summary>
        /// <param name="paracode">参数</param>
        /// <param name="depid">分店id</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        string GetPub_selldepconfig(string paracode, string depid);
        /// <summary>
        /// 获得对应分店中台参数的值
        /// </summary>
        /// <param name="paracode">参数</param>
        /// <param name="depid">分店id</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        string GetPubSelldepconfigAndSellDepDictionary(string paracode, string depid);
   



    /// <summary>
    /// 获取扫码序列（PDA手机端获取特殊处理手机接码串口）
    /// </summary>
    /// <returns></returns>
    [OperationContract]
    [WebGet(ResponseFormat = WebMessageFormat.Json)]
    List<string> GetSaoMaXiLie();

        /// <summary>
        /// 获取PDA界面信息
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        List<ware_PDADisplayInfoMod> GetWare_PDADisplayInfo();

        /// <summary>
        /// 获取配件图片的路径
        /// </summary>
        /// <param name="fitid">配件ID</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        List<string> GetFitImgUrl(string fitid);
        /// <summary>
        /// 获得PDA配置信息
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        PDAConfig GetPDAConfig();
        /// <summary>
        /// 获去PDA版本号
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        string[] GetPdaVersion();


        #region 界面操作处理方法

        /// <summary>
    /// 验证用户是否合法
    /// </summary>
    /// <param name="username">用户名</param>
    /// <param name="pwd">密码</param>
    /// <returns></returns>
    [OperationContract]
    [WebGet(ResponseFormat = WebMessageFormat.Json)]
    string CheckLogin(string username, string pwd);

    /// <summary>
    /// 更换手持机
    /// </summary>
    /// <param name="PalmNo"></param>
    ///  <param name="LoginID"></param>
    /// <param name="depid"></param>
    /// <returns></returns>
    [OperationContract]
    [WebGet(ResponseFormat = WebMessageFormat.Json)]
    string ChangUser(string PalmNo, string LoginID, string depid);

    /// <summary>
    /// PDA归位
    /// </summary>
    /// <returns></returns>
    [OperationContract]
    [WebGet(ResponseFormat = WebMessageFormat.Json)]
    string PDAStandard();

    /// <summary>
    /// 针对ＰＤＡ：进入系统后，检查是否有退盘或者别的设备有上传任务，主要用于别的机器异常时间，强制重置任务单到本机
    /// 在每次回到主界面时进行检查
    /// 退盘：将该手持机正在执行的所有任务均重置为未开始状态
    /// </summary>
    /// <returns></returns>
    [OperationContract]
    [WebGet(ResponseFormat = WebMessageFormat.Json)]
    string PDAScanCheck();

        #endregion


        #region 盘点处理方法

        /// <summary>
        /// 获取任务单（任务盘点和快速盘点）
        /// </summary>
        /// <param name="palmno"></param>
        /// <param name="pdtype"></param>
        /// <param name="depid"></param>
        /// <param name="IsCheckType">0 全部盘点，1 快速盘点按品牌，厂家编码，2 快速盘点按柜台厂家</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        List<sub_palmpdtaskMod> GetSTakeStockData(string palmno, string pdtype, string depid,int IsCheckType);

    /// <summary>
    /// Returns the server clock as a string, so clients that stamp counts or tasks can use one time
    /// source instead of each device's own clock.
    /// </summary>
    [OperationContract]
    [WebGet(ResponseFormat=WebMessageFormat.Json)]
    string GetServerTime();

    /// <summary>
    /// 保存盘点数量
    /// </summary>
    /// <param name="checktype"></param>
    /// <param name="serial"></param>
    /// <param name="pdcount"></param>
    /// <param name="palmno"></param>
    /// <returns></returns>
    [OperationContract]
    [WebGet(ResponseFormat=WebMessageFormat.Json)]
    string UpPdTaskCheck(string checktype, string serial, string pdcount, string remarktype, string remark, string palmno, string loginid);

    /// <summary>
    /// 保存任务单
    /// </summary>
    /// <param name="serial">任务单ID</param>
    /// <param name="LoginId">用户ID</param>
    /// <returns></returns>
    [OperationContract]
    [WebGet(ResponseFormat=WebMessageFormat.Json)]
    string SaveTask(string serial, string LoginId, string depid);

    /// <summary>
    /// 保存所有任务单
    /// </summary>
    /// <param name="LoginId">用户ID</param>
    /// <returns></returns>
    [OperationContract]
    [WebGet(ResponseFormat = WebMessageFormat.Json)]
    string SaveAllTask(string LoginId, string palmno,string pdtype);

    /// <summary>
    /// 获取盘点差异原因
    /// </summary>
    /// <returns></returns>
    [OperationContract]
    [WebGet(ResponseFormat = WebMessageFormat.Json)]
    List<pub_datacontentMod> GetRemarktype();

    #endregion



    #region 公司上移处理方法

    /// <summary>
    /// 获取门市上移任务列表
    /// </summary>
    /// <param name="palmno"></param>
    /// <returns></returns>
    [OperationContract]
    [WebGet(ResponseFormat=WebMessageFormat.Json)]
    List<MoveWarehouseMod> GetRemoveStorage(string palmno);
    /// <summary>
    /// 门市上移保存配件数量
    /// </summary>
    /// <param name="serial"></param>
    /// <param name="palmno"></param>
    /// <param name="loginid"></param>
    /// <returns></returns>
    [OperationContract]
    [WebGet(ResponseFormat = WebMessageFormat.Json)]
    string SaveRemoveCount(string serial,bool Ismove, string palmno, string loginid);
    /// <summary>
    /// 公司PDA 一键上架
    /// </summary>
    /// <param name="LoginId"></param>
    /// <param name="PalmNo"></param>
    /// <returns></returns>
    [OperationContract]
    [WebGet(ResponseFormat = WebMessageFormat.Json)]
    string SaveAllRemoveTask(string LoginId, string PalmNo);
    

    #endregion


    #region  上架处理方法

    /// <summary>
    /// 通过扫描配件编号，搜索配件信息
    /// </summary>
    /// <param name="fittingscoding">配件序列</param>
    /// <param name="depid">分店</param>
    /// <returns></returns>
    [OperationContract]
    [WebGet(ResponseFormat=WebMessageFormat.Json)]
    List<MoveWarehouseMod> SerchbyFittingCoding(string fittingscoding, string depid);

    /// <summary>
    /// 修改采集码厂家分类
    /// </summary>
    /// <param name="fittingscoding"></param>
    /// <param name="factoryclass"></param>
    /// <returns></returns>
    [OperationContract]
    [WebGet(ResponseFormat=WebMessageFormat.Json)]
    string upCjm(string fittingscoding, string factoryclass);


    /// <summary>
    /// 通过查找对应的配件
    /// </summary>
    /// <param name="warehouse"></param>
    /// <param name="depid"></param>
    /// <returns></returns>
    [OperationContract]
    [WebGet(ResponseFormat=WebMessageFormat.Json)]
    List<warehouseFitMod> GetFitByWarehouse(string warehouse, string depid);

    /// <summary>
    /// 上架配件
    /// </summary>
    /// <param name="depid"></param>
    /// <param name="palmno"></param>
    /// <param name="fittingscoding"></param>
    /// <param name="checker"></param>
    /// <param name="pdcount"></param>
    /// <returns></returns>
    [OperationContract]
    [WebGet(ResponseFormat = WebMessageFormat.Json)]
    string upSub_PalmAddPDdataResult(string depid, string palmno, string fittingscoding, string checker,int pdcount);

    /// <summary>
    /// 一键上架
    /// </summary>
    /// <param name="depid"></param>
    /// <param name="palmno"></param>
    /// <param name="fitidNumStr"></param>
    /// <param name="checker"></param>
    /// <returns></returns>
    [OperationContract]
    [WebGet(ResponseFormat = WebMessageFormat.Json)]
    string upSub_PalmAddPDdataResultAll(string depid, string palmno, string fitidNumStr, string checker);

    #endregion


    #region 仓库调整

    /// <summary>
    /// 按钮点击，一扫就进，营运处对应的先进先出标志
    /// </summary>
    /// <param name="palmno"></param>
    /// <param name="SiftType"></param>
    /// <returns></returns>
    [OperationContract]
    [WebGet(ResponseFormat = WebMessageFormat.Json)]
    List<CheckWarehouseMod> GetCheckWareHouse(string palmno, string SiftType);



    /// <summary>
    /// 更改配件盘点状态
    /// </summary>
    /// <param name="serial"></param>
    /// <param name="fitstatus"></param>
    /// <param name="palmno"></param>
    /// <param name="loginid"></param>
    /// <param name="remark"></param>
    /// <param name="maxcount"></param>
    /// <returns></returns>
    [OperationContract]
    [WebGet(ResponseFormat = WebMessageFormat.Json)]
    string UpdateCheckStatus(string serial, string fitstatus, string palmno, string loginid, string remark, string maxcount);

    /// <summary>
    /// 移仓
    /// </summary>
    /// <param name="fittingscoding"></param>
    /// <param name="newwarehouse"></param>
    /// <param name="loginid"></param>
    /// <param name="palmno"></param>
    /// <returns></returns>
    [OperationContract]
    [WebGet(ResponseFormat = WebMessageFormat.Json)]
    string MoveWare(string fittingscoding, string newwarehouse, string loginid, string palmno,string depid);


    /// <summary>
    /// 保存仓库
    /// </summary>
    /// <param name="fittingscoding"></param>
    /// <param name="newwarehouse"></param>
    /// <returns></returns>
    [OperationContract]
    [WebGet(ResponseFormat = WebMessageFormat.Json)]
    string upBYCW(string fittingscoding, string newwarehouse);

    /// <summary>
    /// 检查新仓库编码是否存在
    /// </summary>
    /// <param name="newwarehouse"></param>
    /// <param name="depid"></param>
    /// <returns></returns>
    [OperationContract]
    [WebGet(ResponseFormat = WebMessageFormat.Json)]
    bool CheckNewhouseCode(string newwarehouse, string depid);



    /// <summary>
    /// 仓库调整保存仓位媒介
    /// </summary>
    /// <param name="serial"></param>
    /// <param name="palmno"></param>
    /// <param name="loginid"></param>
    /// <returns></returns>
    [OperationContract]
    [WebGet(ResponseFormat = WebMessageFormat.Json)]
    bool SaveTaskCheckWareHouse(string serial, string palmno, string loginid);




    #endregion

    #region 2012-4-20 新增配件先进先出规则，和面向所有仓库
    /// <summary>
    /// 面向所有仓库一键全部由PDA响应上架（接单完成不需要验货）
    /// </summary>
    /// <param name="depid">分店id</param>
    /// <param name="palmno">PDA号码</param>
    /// <param name="UseIntelligentWH"></param>
    /// <returns></returns>
    [OperationContract]
    [WebGet(ResponseFormat = WebMessageFormat.Json)]
    String upsend_AllocatePDAByWareGroup(String depid, String palmno, String UseIntelligentWH);

    /// <summary>
    /// 按单据编码上架
    /// </summary>
    /// <param name="depid"></param>
    /// <param name="palmno"></param>
    /// <param name="billno"></param>
    /// <param name="UseIntelligentWH"></param>
    /// <returns></returns>
    [OperationContract]
    [WebGet(ResponseFormat = WebMessageFormat.Json)]
    String upsend_PDAAcceptStockTaskByBill(String depid, String palmno, String billno, String UseIntelligentWH);
    #endregion

    #region 2012-08-23 按单一键拣配
    /// <summary>
    /// 获取所有包装，单据信息
    /// </summary>
    /// <param name="palmno"></param>
    /// <param name="OrderType"></param>
    /// <returns></returns>
    [OperationContract]
    [WebGet(ResponseFormat = WebMessageFormat.Json)]
    List<StockUpMod> GetTakeBillandStockData(string palmno, int OrderType, string depid, string payplacename);

    /// <summary>
    /// 获取所有包装箱，单据编码
    /// </summary>
    /// <param name="palmno"></param>
    /// <param name="OrderType"></param>
    /// <returns></returns>
    [OperationContract]
    [WebGet(ResponseFormat = WebMessageFormat.Json)]
    List<StockUpBillnoMod> GetTakeBillandStockBillno(string palmno, int OrderType);

    /// <summary>
    /// 更新一键配件数量
    /// </summary>
    /// <param name="dealcount"></param>
    /// <param name="loginid"></param>
    /// <param name="serial"></param>
    /// <returns></returns>
    [OperationContract]
    [WebGet(ResponseFormat = WebMessageFormat.Json)]
    string UpdataStockCount(string dealcount, string loginid, string serial, string depid);

    /// <summary>
    /// 一键拣配
    /// </summary>
    /// <param name="billno"></param>
    /// <param name="stocktype"></param>
    /// <param name="fittingscoding"></param>
    /// <param name="serial"></param>
    /// <returns></returns>
    [OperationContract]
    [WebGet(ResponseFormat = WebMessageFormat.Json)]
    string SaveStockUp(string billno, string stocktype, string fittingscoding, string serial);

    /// <summary>
    /// 保存任务单
    /// </summary>
    /// <param name="plstockInfo"></param>
    /// <returns></returns>
    [OperationContract]
    [WebGet(ResponseFormat = WebMessageFormat.Json)]
    string SaveStockUpAll(string plstockInfo);

    #endregion

    #region 电话同时补配逻辑

    /// <summary>
    /// Looks up the rows tied to a scanned box code. An unknown code is expected to come back as an
    /// empty JSON array rather than a fault.
    /// </summary>
    [OperationContract]
    [WebGet(ResponseFormat = WebMessageFormat.Json)]
    List<BHYWData> upware_AIboxCodeSearch(string boxCode);

    /// <summary>
    /// Confirms the box named by boxCode on behalf of loginid. The outcome is reported as a string,
    /// so callers must read the text rather than rely on an HTTP status.
    /// </summary>
    [OperationContract]
    [WebGet(ResponseFormat = WebMessageFormat.Json)]
    string upware_AIOutBillupBoxAffirm(string boxCode, string loginid);
    #endregion

    #region 店管家点火拣配

    /// <summary>
    /// Lists suppliers for the store given by depid, as the first step of the delivery-check flow.
    /// </summary>
    [OperationContract]
    [WebGet(ResponseFormat = WebMessageFormat.Json)]
    List<TallyingBillMod> GetGYS(string depid);

    /// <summary>
    /// accidStr carries several supplier ids packed into one string because GET parameters cannot
    /// bind arrays. The delimiter is agreed with the implementation, so client and server must
    /// change it together.
    /// </summary>
    [OperationContract]
    [WebGet(ResponseFormat = WebMessageFormat.Json)]
    List<TallyingBillMod> GetCGDH(string depid, string accidStr, string PDACheckDirectUpRack,string checker);

    /// <summary>
    /// buynoStr packs several purchase numbers into one string. UseIntelligentWH and OrderByFlag
    /// are integers, so the client must send digits or WCF rejects the call before it runs.
    /// </summary>
    [OperationContract]
    [WebGet(ResponseFormat = WebMessageFormat.Json)]
    List<TallyingBillMod> GetDianHuoInfo(string depid, string buynoStr, int UseIntelligentWH, int OrderByFlag);

    /// <summary>
    /// 移仓
    /// </summary>
    /// <param name="fittingscoding"></param>
    /// <param name="newwarehouse"></param>
    /// <param name="loginid"></param>
    /// <param name="palmno"></param>
    /// <returns></returns>
    [OperationContract]
    [WebGet(ResponseFormat = WebMessageFormat.Json)]
    string upTiaoCang(string fittingscoding, string newwarehouse, string loginid, string palmno, string depid);

    /// <summary>
    /// The *Str arguments are parallel packed lists, one entry per checked line. They must hold the
    /// same number of items in the same order, or counts get matched to the wrong purchase line.
    /// </summary>
    [OperationContract]
    [WebGet(ResponseFormat = WebMessageFormat.Json)]
    string upDianHuo(string buynoStr, string buyserialStr, string checkcountStr, string CheckedIntelligentStr, string checker, string palmno, string PDACheckDirectUpRack);

    /// <summary>
    /// Completes the delivery check for every purchase number packed in buynoStr, and SplitAIWHStr
    /// is packed the same way.
    /// </summary>
    [OperationContract]
    [WebGet(ResponseFormat = WebMessageFormat.Json)]
    string upDianYanWC(string buynoStr, string checker, string PDACheckDirectUpRack, string SplitAIWHStr);
    #endregion

    #region 店管家收货盘点

    /// <summary>
    /// Returns the stock quantity as a bare JSON number for one part in one store.
    /// </summary>
    [OperationContract]
    [WebGet(ResponseFormat=WebMessageFormat.Json)]
    int GetKuCunNum(string depid, string fittingscoding);

    /// <summary>
    /// Lists purchase bills still awaiting a receipt check in the given store.
    /// </summary>
    [OperationContract]
    [WebGet(ResponseFormat=WebMessageFormat.Json)]
    List<TallyingBillMod> CheckStockBill(string depid);

    /// <summary>
    /// Returns the lines of one purchase bill, identified by buyno, within depid.
    /// </summary>
    [OperationContract]
    [WebGet(ResponseFormat=WebMessageFormat.Json)]
    List<TallyingBillDetailMod> BillDetial(string buyno, string depid);

    /// <summary>
    /// Returns the same line shape as BillDetial, but selected by account id instead of bill
    /// number.
    /// </summary>
    [OperationContract]
    [WebGet(ResponseFormat = WebMessageFormat.Json)]
    List<TallyingBillDetailMod> BillDetialPro(string Accid, string depid);

    /// <summary>
    /// Records checkedcount against one purchase line. checkedcount is an int, so a non-numeric
    /// value fails at binding.
    /// </summary>
    [OperationContract]
    [WebGet(ResponseFormat=WebMessageFormat.Json)]
    string inventory(string buyserial, string buyno, int checkedcount, string LoginID, string CheckedIntelligent);

    /// <summary>
    /// Checks whether checkdcount is acceptable for the purchase line before inventory commits it,
    /// so clients call this first.
    /// </summary>
    [OperationContract]
    [WebGet(ResponseFormat=WebMessageFormat.Json)]
    bool InventoryProving(string BuySerial, int checkdcount);
    #endregion

    #region 验货改造
    /// <summary>
    /// Lists outbound stock documents that are waiting for inspection.
    /// </summary>
    [OperationContract]
    [WebGet(ResponseFormat = WebMessageFormat.Json)]
    List<stockOutMod> GetBuy_stockOut();

    /// <summary>
    /// Adds a checked count for one part on an outbound document and returns the refreshed check
    /// lines, so the client can redraw its list from a single response.
    /// </summary>
    [OperationContract]
    [WebGet(ResponseFormat = WebMessageFormat.Json)]
    List<fitCheckMod> upbuy_stockoutchecked(int stockoutserial, string fittingscoding, int checkedcount, string loginid);

    /// <summary>
    /// Returns the current check lines of one outbound document.
    /// </summary>
    [OperationContract]
    [WebGet(ResponseFormat = WebMessageFormat.Json)]
    List<fitCheckMod> GetStockoutcheckdetail(int stockoutserial);

    #endregion

    #region 盘点检查

    /// <summary>
    /// When Isinventory is true, the search is restricted to inventory-related records. A bool
    /// parameter accepts only the query values true and false.
    /// </summary>
    [OperationContract]
    [WebGet(ResponseFormat = WebMessageFormat.Json)]
    List<SearchInfoMod> SearchByWareCode(string WarehouseCode, string depid, bool Isinventory);

    /// <summary>
    /// Returns the check task rows assigned to one handheld, identified by PalmNo.
    /// </summary>
    [OperationContract]
    [WebGet(ResponseFormat = WebMessageFormat.Json)]
    List<SearchInfoMod> GetCheckTaskDataByPalm(string PalmNo);

    #region 照片存放

    /// <summary>
    /// This is the only POST operation with a fixed UriTemplate in this contract. With a Bare body
    /// and a Stream parameter, WCF hands over the raw request body unparsed, so the RequestFormat
    /// setting has no effect on reading it.
    /// </summary>
    [OperationContract]
    [WebInvoke(UriTemplate = "upLoadImage", Method = "POST", RequestFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Json)]
    string upLoadImage(Stream stream);

    #endregion
    #endregion

    #region 分店自配

    /// <summary>
    /// Lists send batches for the sending store given by senddep.
    /// </summary>
    [OperationContract]
    [WebGet(ResponseFormat = WebMessageFormat.Json)]
    List<CheckPudInfoMod> GetSendbatch(string senddep);

    /// <summary>
    /// Finds box details by packing box number, for the Android client.
    /// </summary>
    [OperationContract]
    [WebGet(ResponseFormat = WebMessageFormat.Json)]
    List<CheckPudInfoMod> GetSendBoxInfoForAndroidByPackboxno(string packboxno, string depid);

    /// <summary>
    /// Returns box counts for one packing box number in one store.
    /// </summary>
    [OperationContract]
    [WebGet(ResponseFormat = WebMessageFormat.Json)]
    List<CheckPudInfoMod> GetBoxCountByNo(string packboxno, string depid);

    /// <summary>
    /// Returns box counts keyed by the combined box serial and the single box serial.
    /// </summary>
    [OperationContract]
    [WebGet(ResponseFormat = WebMessageFormat.Json)]
    List<CheckPudInfoMod> GetBoxCountByNoCheck(string unitesendboxserial, string sendboxserial);

    /// <summary>
    /// Same as GetBoxCountByNoCheck, but keyed only by the combined box serial.
    /// </summary>
    [OperationContract]
    [WebGet(ResponseFormat = WebMessageFormat.Json)]
    List<CheckPudInfoMod> GetboxCountByTow(string unitesendboxserial);

    //取消上架
    [OperationContract]
    [WebGet(ResponseFormat = WebMessageFormat.Json)]
    void UpdateBoxCountByNo(string packboxno);

    /// <summary>
    /// Adds one box to a send batch. sendboxserial must be an integer.
    /// </summary>
    [OperationContract]
    [WebGet(ResponseFormat = WebMessageFormat.Json)]
    string updatesend_AddtoSendbatch(int sendboxserial, string sendbatchno, string addcarriage, string loginid);

    /// <summary>
    /// Isunitesendboxserial selects whether sendboxserial is read as a combined box serial or a
    /// single one.
    /// </summary>
    [OperationContract]
    [WebGet(ResponseFormat = WebMessageFormat.Json)]
    bool InputMoney(int sendboxserial, bool Isunitesendboxserial);
    #endregion

    #region 仓库调整+
    /// <summary>
    /// Returns the temporary stock detail rows for one handheld in one store.
    /// </summary>
    [OperationContract]
    [WebGet(ResponseFormat = WebMessageFormat.Json)]//批量信息
    List<WarehouseAssistMod> GetSubPalmstockdetailtemp(string palmno, string depid);
    //改变大小类型
    [OperationContract]
    [WebGet(ResponseFormat = WebMessageFormat.Json)]
    string upsub_DealWarehouseAssistance(string serial, string dealer, string practicality);
    #endregion

    #region 复货出库
    /// <summary>
    /// HavingFlag and orderFlag are integer switches that the implementation interprets. billno and
    /// deliverylocation narrow the list of documents.
    /// </summary>
    [OperationContract]
    [WebGet(ResponseFormat = WebMessageFormat.Json)]
    List<FuHuoCKMod> GetFHCK_DanJu(int HavingFlag, int orderFlag, string depid, string deliverylocation, string billno);

    /// <summary>
    /// Lists documents that contain the given part, within one store.
    /// </summary>
    [OperationContract]
    [WebGet(ResponseFormat = WebMessageFormat.Json)]
    List<FuHuoCKMod> GetFHCK_DanJuByFit(string fitid, string depid);

    /// <summary>
    /// Lists the box numbers for one account within a store.
    /// </summary>
    [OperationContract]
    [WebGet(ResponseFormat = WebMessageFormat.Json)]
    List<FuHuoCKMod> GetFHCK_XiangHao(string accid, string depid);

    /// <summary>
    /// Creates a package box for the account. isgroup is an integer flag.
    /// </summary>
    [OperationContract]
    [WebGet(ResponseFormat = WebMessageFormat.Json)]
    string upsend_PackageBoxAddition(int accid, string accname, string transportserial, string packer, string billway, string depid, int isgroup);

    /// <summary>
    /// Deletes a package box by its number, for handheld use.
    /// </summary>
    [OperationContract]
    [WebGet(ResponseFormat = WebMessageFormat.Json)]
    string upsend_PackageBoxDelPDA(string packboxno);

    /// <summary>
    /// packagenoall carries several package numbers packed into one GET string.
    /// </summary>
    [OperationContract]
    [WebGet(ResponseFormat = WebMessageFormat.Json)]
    string upsend_WareStockUpByBox(string depidw, string deliveryer, string packagenoall);

    /// <summary>
    /// isinform is an integer flag that is passed along with the print-status update.
    /// </summary>
    [OperationContract]
    [WebGet(ResponseFormat = WebMessageFormat.Json)]
    string upsend_PackFeeBillUpdatePrintStatus(string packboxno, int isinform, string packer);

        //查询复货门市要货补货人用户名
        [OperationContract]
    [WebGet(ResponseFormat = WebMessageFormat.Json)]
    List<FuHuoCKMod> GetFHList(string billnoStr, string flag);

    /// <summary>
    /// Records dealcount units of one part being paid out of a bill into packboxno.
    /// </summary>
    [OperationContract]
    [WebGet(ResponseFormat = WebMessageFormat.Json)]
    string upware_StockPayFitPDA(string billno,string fittingscoding,string stocktype, int dealcount, string loginid,string packboxno);

    /// <summary>
    /// Reverses upware_StockPayFitPDA. It takes the same key fields, so the values must match the
    /// original call.
    /// </summary>
    [OperationContract]
    [WebGet(ResponseFormat = WebMessageFormat.Json)]
    string upware_StockPayFitPDACancel(string billno, string fittingscoding, string stocktype, int dealcount, string packboxno);

    /// <summary>
    /// This is the grouped variant of upsend_PackageBoxAddition. Here transportserial is an int,
    /// while in the single variant it is a string.
    /// </summary>
    [OperationContract]
    [WebGet(ResponseFormat = WebMessageFormat.Json)]
    string upsend_PackageBoxAdditionGroup(int accid, string accname, int transportserial, string packer, string billway, string depid, int billserial, int packcount);

    /// <summary>
    /// Ships a whole sell bill as packagecount packages.
    /// </summary>
    [OperationContract]
    [WebGet(ResponseFormat = WebMessageFormat.Json)]//复货出库整单出库
    string upsend_WareStockUpBySellbill(string billno, int packagecount, string deliveryer, int accid, string accname, string billway, string selltype, string depid);

    /// <summary>
    /// Returns excess stock from bill billno back to the warehouse.
    /// </summary>
    [OperationContract]
    [WebGet(ResponseFormat = WebMessageFormat.Json)]
    string upware_OverStockBackToWare(string billno);

    /// <summary>
    /// Returns the packing contents of one box.
    /// </summary>
    [OperationContract]
    [WebGet(ResponseFormat = WebMessageFormat.Json)]
    List<FuHuoCKMod> GetFHZXInfo(string packboxno);

    /// <summary>
    /// Deletes one box, identified by its box number together with the bill serial.
    /// </summary>
    [OperationContract]
    [WebGet(ResponseFormat = WebMessageFormat.Json)]
    string upSend_PackageBoxDelete(string packboxno, int billserial);

    /// <summary>
    /// isZX switches how id is interpreted. jianshuNum is the piece count that is sent as text.
    /// </summary>
    [OperationContract]
    [WebGet(ResponseFormat = WebMessageFormat.Json)]
    FuHuoDYData GetDaYinData(string id, int isZX, string depid, string loginid, string jianshuNum,string accid);

    /// <summary>
    /// Returns the label print data for one part in one store.
    /// </summary>
    [OperationContract]
    [WebGet(ResponseFormat = WebMessageFormat.Json)]
    fitPrintData GetFitPrintData(string fitid, string depid);
    #endregion

    #region 门市自补货
    [OperationContract]
    [WebGet(ResponseFormat = WebMessageFormat.Json)]//根据配件编码获取复货派发信息
    List<FenHuoData> GetFenHuoListByFitId(string depid, string fitid);

    /// <summary>
    /// DivideUpQty is quantity sent as text, so the implementation does the parsing. SendToNail is
    /// an integer flag.
    /// </summary>
    [OperationContract]
    [WebGet(ResponseFormat = WebMessageFormat.Json)]
    string upware_DividePalmStockDetail(string billno, string stocktype,string fitid,string DivideUpQty,string loginname, int SendToNail);

    /// <summary>
    /// Lists the dispatch details for one bill and account.
    /// </summary>
    [OperationContract]
    [WebGet(ResponseFormat = WebMessageFormat.Json)]
    List<FuHuoCKMod> GetFenHuoZDMX(string flag, string billno, int accid, string depidw);
    #endregion

    #region 配件残次品维护
    /// <summary>
    /// Lists defect headers for one part in one store.
    /// </summary>
    [OperationContract]
    [WebGet(ResponseFormat = WebMessageFormat.Json)]
    List<ware_defectiveGoodsData> GetWare_defectiveGoodsData(string fitid,string depid);

    /// <summary>
    /// A defectiveGoodsHeaderID of 0 presumably starts a new header, but that meaning depends on
    /// the implementation. The method returns an integer result.
    /// </summary>
    [OperationContract]
    [WebGet(ResponseFormat = WebMessageFormat.Json)]
    int addWare_defectiveGoods(string fitid, string depid, string description, int defectiveGoodsHeaderID,string loginid);

    /// <summary>
    /// Lists the defect lines under one header.
    /// </summary>
    [OperationContract]
    [WebGet(ResponseFormat = WebMessageFormat.Json)]
    List<ware_defectiveGoodsDetailData> GetWare_defectiveGoodsDetailData(int defectiveGoodsHeaderID);

    /// <summary>
    /// Deletes one defect line and returns an integer result.
    /// </summary>
    [OperationContract]
    [WebGet(ResponseFormat = WebMessageFormat.Json)]
    int DelWare_defectiveGoodsDetailData(int defectiveGoodsDetailID);

    /// <summary>
    /// Links an uploaded file id to a defect line.
    /// </summary>
    [OperationContract]
    [WebGet(ResponseFormat = WebMessageFormat.Json)]
    int addDefectiveGoodsImage(int defectiveGoodsDetailID, int fileID, string loginid);

    /// <summary>
    /// Returns the image paths for one defect line.
    /// </summary>
    [OperationContract]
    [WebGet(ResponseFormat = WebMessageFormat.Json)]
    List<string> GetDefectiveGoodsImage(int defectiveGoodsDetailID);
    #endregion

    #region 配件收货
    /// <summary>
    /// Lists package box numbers for the store given by depid.
    /// </summary>
    [OperationContract]
    [WebGet(ResponseFormat = WebMessageFormat.Json)]
    List<string> GetDBSend_packagebox(string depid);

    /// <summary>
    /// Marks one package box as received by loginid and returns an integer status.
    /// </summary>
    [OperationContract]
    [WebGet(ResponseFormat = WebMessageFormat.Json)]//配件收货
    int upsend_packageboxreceive(string packboxno,string loginid);
    #endregion

        /// <summary>
        /// Wrapped body style means the JSON body must be an object whose properties are named name
        /// and pwd.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Wrapped)]
        string testPost(string name, string pwd);
  }
}
