using System;
using System.Collections.Generic;
using GalreVio.DAL;
using System.ServiceModel.Web;
using System.ServiceModel;
using System.IO;
using System.Runtime.Serialization.Json;
using PrivaLia;
using ModBase.Mod;
using System.ServiceModel.Channels;
using System.ServiceModel.Activation;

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
        /// 测试接口
        /// </summary>
        /// <returns></returns>
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        [OperationContract]
        List<test1> GetTable();

        /// <summary>
        /// 系统任务登录
        /// </summary>
        /// <param name="moditype"></param>
        /// <param name="serial"></param>
        /// <param name="palmno"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        string SysTaskConnect(string moditype, string serial, string palmno);

        /// <summary>
        /// 获取任务数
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
        /// 抢单功能    refreshType=1  配单/入库    refreshType =2  备货/出库
        /// </summary>
        /// <param name="palmno"></param>
        /// <param name="loginid"></param>
        /// <param name="depid"></param>
        /// <param name="refreshType">1：获取配单/入库的可用数与抢单数；   2：获取备货/出库的可用数与抢单数</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        string upsub_palmRushTakeRefresh(string palmno, string loginid, string depid, int refreshType);

        /// <summary>
        /// 获取配件id
        /// </summary>
        /// <param name="numfit"></param>
        /// <returns></returns>
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        [OperationContract]
        string GetFitIdByNumfit(string numfit);

        /// <summary>
        /// 获取Android菜单类型
        /// </summary>
        /// <param name="login_id"></param>
        /// <returns></returns>
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        [OperationContract]
        List<T_AuthorityApp> GetAppMenuType(string login_id);

        /// <summary>
        /// 获取PDA接收任务类型
        /// </summary>
        /// <param name="palmno"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        string StockTask(string palmno, string depid);

        /// <summary>
        /// 根据配置参数编码获取配置值
        /// </summary>
        /// <param name="paracode"></param>
        /// <returns></returns>
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        [OperationContract]
        string GetPub_sysconfigParavalue(string paracode);

        /// <summary>
        /// 根据参数编码 与门店编号获得 pub_selldepconfig表配置
        /// </summary>
        /// <param name="paracode"></param>
        /// <param name="depid"></param>
        /// <returns></returns>
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        [OperationContract]
        string GetPub_selldepconfig(string paracode, string depid);

        /// <summary>
        /// 根据参数编码和部门编码获取参数配置和门店配置
        /// </summary>
        /// <param name="paracode"></param>
        /// <param name="depid"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        string GetPubSelldepconfigAndSellDepDictionary(string paracode, string depid);

        /// <summary>
        /// 获得扫码器序列号
        /// </summary>
        /// <returns></returns>
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        [OperationContract]
        List<string> GetSaoMaXiLie();

        /// <summary>
        /// 配件显示配置
        /// </summary>
        /// <returns></returns>
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        [OperationContract]
        List<ware_PDADisplayInfoMod> GetWare_PDADisplayInfo();

        /// <summary>
        /// 配件图片URl
        /// </summary>
        /// <param name="fitid"></param>
        /// <returns></returns>
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        [OperationContract]
        List<string> GetFitImgUrl(string fitid);

        /// <summary>
        /// 获取PDA系统配置
        /// </summary>
        /// <returns></returns>
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        [OperationContract]
        PDAConfig GetPDAConfig();

        /// <summary>
        /// 检验PDA版本
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        string[] GetPdaVersion();

        /// <summary>
        /// 登录
        /// </summary>
        /// <param name="username"></param>
        /// <param name="pwd"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        string CheckLogin(string username, string pwd);

        /// <summary>
        /// PDA切换用户修改账号绑定
        /// </summary>
        /// <param name="PalmNo">掌机号</param>
        /// <param name="LoginID">账户号</param>
        /// <param name="depid">部门编码</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        string ChangUser(string PalmNo, string LoginID, string depid);

        /// <summary>
        /// 配件标准
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        string PDAStandard();

        /// <summary>
        /// 扫码返回URL
        /// </summary>
        /// <returns></returns>
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        [OperationContract]
        string PDAScanCheck();

        /// <summary>
        /// 拿取任务配件信息
        /// </summary>
        /// <returns></returns>
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        [OperationContract]
        List<sub_palmpdtaskMod> GetSTakeStockData(string palmno, string pdtype, string depid, int IsCheckType);

        /// <summary>
        /// 获得服务器时间显示到app上
        /// </summary>
        /// <returns></returns>
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        [OperationContract]
        string GetServerTime();

        /// <summary>
        /// 盘点后任务操作
        /// </summary>
        /// <param name="checktype">1：损毁；2：改品牌；3：改名称；4：改规格；5：改价格；6：余 损毁=1，只有损毁为填空值</param>
        /// <param name="pdcount"></param>
        /// <param name="remarktype"></param>
        /// <param name="remark"></param>
        /// <param name="palmno"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        string UpPdTaskCheck(string checktype, string serial, string pdcount, string remarktype,
            string remark, string palmno, string loginid);

        /// <summary>
        /// 上架任务
        /// </summary>
        /// <param name="serial"></param>
        /// <returns></returns>
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        [OperationContract]
        string SaveTask(string serial, string LoginId, string depid);

        /// <summary>
        /// 盘点后批量上架
        /// </summary>
        /// <param name="LoginId"></param>
        /// <param name="palmno"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        string SaveAllTask(string LoginId, string palmno, string pdtype);

        /// <summary>
        /// 获取盘点备注
        /// </summary>
        /// <returns></returns>
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        [OperationContract]
        List<pub_datacontentMod> GetRemarktype();

        /// <summary>
        /// 获取同价调仓配件清单
        /// </summary>
        /// <param name="palmno">掌机号</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        List<MoveWarehouseMod> GetRemoveStorage(string palmno);

        /// <summary>
        /// 库位移动
        /// </summary>
        /// <param name="serial">序列1</param>
        /// <param name="Ismove">是否移库</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        string SaveRemoveCount(string serial, bool Ismove, string palmno, string loginid);

        /// <summary>
        /// 同价批量调仓
        /// </summary>
        /// <returns></returns>
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        [OperationContract]
        string SaveAllRemoveTask(string LoginId, string PalmNo);

        /// <summary>
        /// 同价调仓查询
        /// </summary>
        /// <param name="fittingscoding"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        List<MoveWarehouseMod> SerchbyFittingCoding(string fittingscoding, string depid);

        /// <summary>
        /// 采集上架
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        string upCjm(string fittingscoding, string factoryclass);

        /// <summary>
        /// 配件仓库盘点,修改配件所属仓库
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        List<PrivaLia.warehouseFitMod> GetFitByWarehouse(string warehouse, string depid);

        /// <summary>
        /// 修改配件仓库盘点结果
        /// </summary>
        /// <param name="fittingscoding">配件编号</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        string upSub_PalmAddPDdataResult(string depid, string palmno, string fittingscoding, string checker, int pdcount);

        /// <summary>
        /// 配件一键盘点
        /// </summary>
        /// <param name="depid">部门编号</param>
        /// <param name="fitidNumStr">配件ID集合(多个ID以,拼接成的字符串)</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        string upSub_PalmAddPDdataResultAll(string depid, string palmno, string fitidNumStr, string checker);
        /// <summary>
        /// 根据仓位类型删选仓位信息
        /// </summary>
        /// <returns></returns>
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        [OperationContract]
        List<CheckWarehouseMod> GetCheckWareHouse(string palmno, string SiftType);

        /// <summary>
        /// 配件仓库盘点修改配件状态
        /// </summary>
        /// <param name="serial">serial</param>
        /// <param name="fitstatus">fitstatus=“”  盘点下一个仓库配件</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        string UpdateCheckStatus(string serial, string fitstatus, string palmno, string loginid, string remark, string maxcount);

        /// <summary>
        /// 同价调仓
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        string MoveWare(string fittingscoding, string newwarehouse, string loginid, string palmno, string depid);

        /// <summary>
        /// 采集盘点,修改配件所属仓库
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        string upBYCW(string fittingscoding, string newwarehouse);

        /// <summary>
        /// 判断转入仓位是否能转入
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        bool CheckNewhouseCode(string newwarehouse, string depid);

        /// <summary>
        /// 更改配件盘点任务表任务状态信息
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        bool SaveTaskCheckWareHouse(string serial, string palmno, string loginid);

        /// <summary>
        /// 进行批量自动派单
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        string upsend_AllocatePDAByWareGroup(string depid, string palmno, string UseIntelligentWH);

        /// <summary>
        /// 根据单号自动派单
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        string upsend_PDAAcceptStockTaskByBill(string depid, string palmno, string billno, string UseIntelligentWH);

        /// <summary>
        /// 获取备货的单据与配件信息
        /// </summary>
        /// <param name="palmno"></param>
        /// <param name="OrderType">OrderType ==1 按单备货</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        List<StockUpMod> GetTakeBillandStockData(string palmno, int OrderType, string depid, string payplacename);

        /// <summary>
        /// 取得备货的单据数据
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        List<StockUpBillnoMod> GetTakeBillandStockBillno(string palmno, int OrderType);

        /// <summary>
        /// 扫码修改备货数据
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        string UpdataStockCount(string dealcount, string loginid, string serial, string depid);

        /// <summary>
        /// 上架保存扫码数量
        /// </summary>
        /// <param name="serial"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        string SaveStockUp(string billno, string stocktype, string fittingscoding, string serial);

        /// <summary>
        /// 一件上架
        /// </summary>
        /// <param name="plstockInfo">含备货单号/备货类型/配件编码 的符合字符串</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        string SaveStockUpAll(string plstockInfo);

        /// <summary>
        /// 外包装校验
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        List<BHYWData> upware_AIboxCodeSearch(string boxCode);

        /// <summary>
        /// 外包装校验确认
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        string upware_AIOutBillupBoxAffirm(string boxCode, string loginid);

        /// <summary>
        /// 获取供应商列表
        /// </summary>
        /// <param name="depid"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        List<TallyingBillMod> GetGYS(string depid);

        /// <summary>
        /// 获取采购单与备货单数据
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        List<TallyingBillMod> GetCGDH(string depid, string accidStr, string PDACheckDirectUpRack, string checker);


        /// <summary>
        /// 点货接口 2015-09-13 新增参数orderByFlag 1按配件编码排序；2按配件规格排序
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        List<TallyingBillMod> GetDianHuoInfo(string depid, string buynoStr, int UseIntelligentWH, int OrderByFlag);

        /// <summary>
        /// 同仓位移  
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        string upTiaoCang(string fittingscoding, string newwarehouse, string loginid, string palmno, string depid);

        /// <summary>
        /// 修改点货数据
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        string upDianHuo(string buynoStr, string buyserialStr, string checkcountStr,
           string CheckedIntelligentStr, string checker, string palmno, string PDACheckDirectUpRack);

        /// <summary>
        /// 点验完成
        /// Its wire contract is the four query keys buynoStr,
        /// checker, PDACheckDirectUpRack and SplitAIWHStr, spelled exactly as here. All four are
        /// strings, so binding never fails on their content, and an omitted key reaches the
        /// implementation as null rather than as an empty string.
        /// </summary>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        string upDianYanWC(string buynoStr, string checker, string PDACheckDirectUpRack, string SplitAIWHStr);

        /// <summary>
        /// 根据配件和门店获得可用库存
        /// </summary>
        /// <param name="depid"></param>
        /// <param name="fittingscoding"></param>
        /// <returns>可用库存数</returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        int GetKuCunNum(string depid, string fittingscoding);

        /// <summary>
        /// 仓储主页面装载提示获取单据
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        List<TallyingBillMod> CheckStockBill(string depid);

        /// <summary>
        /// 采购单，备货单，点货页面 单号 返回配件明细
        /// </summary>
        /// <param name="buyno"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        List<TallyingBillDetailMod> BillDetial(string buyno, string depid);

        /// <summary>
        /// 采购单，备货单，点货页面 单号 返回配件明细
        /// </summary>
        /// <param name="Accid"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        List<TallyingBillDetailMod> BillDetialPro(string Accid, string depid);

        /// <summary>
        /// 点货接口
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        string inventory(string buyserial, string buyno, int checkedcount, string LoginID,string CheckedIntelligent);

        /// <summary>
        /// 通过任务单ID查询采购配件 退货任务配件 验证扫描的配件
        /// </summary>
        /// <param name="BuySerial">任务单id</param>
        /// <param name="checkdcount">扫描次数</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        bool InventoryProving(string BuySerial, int checkdcount);

        /// <summary>
        ///  退货主页面承载
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        List<stockOutMod> GetBuy_stockOut();

        /// <summary>
        /// 退货付件通过退货单和配件获取退货盘点明细
        /// </summary>
        /// <param name="stockoutserial">退货单标识Id</param>
        /// <param name="fittingscoding">配件编码</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        List<fitCheckMod> upbuy_stockoutchecked(int stockoutserial, string fittingscoding, int checkedcount, string loginid);

        /// <summary>
        /// 退货单通过退货单编码获得退货盘点明细
        /// </summary>
        /// <param name="stockoutserial">退货单标识ID</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        List<fitCheckMod> GetStockoutcheckdetail(int stockoutserial);

        /// <summary>
        /// 配件查询界面，获取配件所在仓库下的配件信息
        /// </summary>
        /// <param name="WarehouseCode">仓库编码</param>
        /// <param name="depid">部门编码</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        List<SearchInfoMod> SearchByWareCode(string WarehouseCode, string depid, bool Isinventory);

        /// <summary>
        /// 配件查询界面，获取配件所在仓库下的配件信息（PDA手机端专用）
        /// </summary>
        /// <param name="PalmNo">PDA掌机号</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        List<SearchInfoMod> GetCheckTaskDataByPalm(string PalmNo);

        /// <summary>
        /// 装箱主页面承载 未装箱列表1
        /// </summary>
        /// <param name="senddep">部门代码</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        List<CheckPudInfoMod> GetSendbatch(string senddep);

        /// <summary>
        /// 已装箱未批量列表2
        /// </summary>
        /// <param name="packboxno"></param>
        /// <param name="depid"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        List<CheckPudInfoMod> GetSendBoxInfoForAndroidByPackboxno(string packboxno, string depid);

        /// <summary>
        /// PDA 页面扫码查询验证 一级箱号是否存在
        /// </summary>
        /// <param name="packboxno">一级箱号</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        List<CheckPudInfoMod> GetBoxCountByNo(string packboxno, string depid);

        /// <summary>
        /// 获取一级箱子数据
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        List<CheckPudInfoMod> GetBoxCountByNoCheck(string unitesendboxserial, string sendboxserial);

        /// <summary>
        /// 通过二级箱号查询二级箱装箱明细
        /// </summary>
        /// <param name="unitesendboxserial">二级箱号</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        List<CheckPudInfoMod> GetboxCountByTow(string unitesendboxserial);

        /// <summary>
        /// PDA 修改一级箱统计
        /// </summary>
        /// <param name="packboxno">一级箱号</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        void UpdateBoxCountByNo(string packboxno);

        /// <summary>
        /// PDA 未装箱装箱
        /// </summary>
        /// <param name="sendboxserial">二级箱标识Id</param>
        /// <param name="sendbatchno">配送批次单号</param>
        /// <param name="addcarriage">运费</param>
        /// <param name="loginid">登陆账号</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        string updatesend_AddtoSendbatch(int sendboxserial, string sendbatchno, string addcarriage, string loginid);

        /// <summary>
        /// PDA 确认检查箱运费是否完整
        /// </summary>
        /// <param name="sendboxserial">二级箱号</param>
        /// <param name="Isunitesendboxserial">Isunitesendboxserial=true 二级箱批量修改一级箱状态  false 二级箱修改一级箱状态</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        bool InputMoney(int sendboxserial, bool Isunitesendboxserial);

        /// <summary>
        /// 获取清点单据数据承载
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        List<WarehouseAssistMod> GetSubPalmstockdetailtemp(string palmno, string depid);

        /// <summary>
        /// 仓储清点更改实际数
        /// </summary>
        /// <param name="serial">任务编号</param>
        /// <param name="dealer">处理人</param>
        /// <param name="practicality">实际数</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        string upsub_DealWarehouseAssistance(string serial, string dealer, string practicality);

        /// <summary>
        /// 馈货出库单据表数据承载
        /// </summary>
        /// <param name="HavingFlag">已分货：1；未分货0；已打包2</param>
        /// <param name="orderFlag">根据运费自付，当地自提，地区物流排序</param>
        /// <param name="depid">部门id</param>
        /// <param name="deliverylocation">发货地</param>
        /// <param name="billno">单号</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        List<FuHuoCKMod> GetFHCK_DanJu(int HavingFlag, int orderFlag, string depid, string deliverylocation, string billno);

        /// <summary>
        /// 馈货出库界面承载配件单据查询数据
        /// </summary>
        /// <param name="fitid">配件ID</param> 
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        List<FuHuoCKMod> GetFHCK_DanJuByFit(string fitid, string depid);

        /// <summary>
        /// 馈货出库界面承载搜索客户数据
        /// </summary>
        /// <param name="accid">客户ID</param> 
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        List<FuHuoCKMod> GetFHCK_XiangHao(string accid, string depid);

        /// <summary>
        ///  新开装箱单
        /// </summary>
        /// <param name="accid"></param>
        /// <param name="accname"></param>
        /// <param name="transportserial">物流编码</param>
        /// <param name="packer">装箱员</param>
        /// <param name="billway">单据类型</param>
        /// <param name="depid">部门编码</param>
        /// <param name="isgroup">是否含有区域物流配件：1含有，0不含有</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        string upsend_PackageBoxAddition(int accid, string accname, string transportserial, string packer, string billway, string depid, int isgroup);

        /// <summary>
        /// 删除一级箱数据
        /// </summary>
        /// <param name="packboxno">一级箱号</param> 
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        string upsend_PackageBoxDelPDA(string packboxno);

        /// <summary>
        /// 配返出库批量装箱计算配件件数
        /// </summary>
        /// <param name="depidw">部门ID</param> 
        /// <param name="deliveryer">发货员</param> 
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        string upsend_WareStockUpByBox(string depidw, string deliveryer, string packagenoall);

        /// <summary>
        /// 标记装箱配件装箱结束打印清单标志
        /// </summary>  
        /// <param name="packboxno">装箱号</param>   
        /// <param name="isinform">1</param> 
        /// <param name="packer">装箱员</param>  
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        string upsend_PackFeeBillUpdatePrintStatus(string packboxno, int isinform, string packer);

        /// <summary>
        /// 改变发货状态
        /// </summary>
        /// <param name="billnoStr">单据数组</param>   
        /// <param name="flag">备货：39 发货：leiji=40</param>    
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        List<FuHuoCKMod> GetFHList(string billnoStr, string flag);

        /// <summary>
        /// pda批量备货记配件件数
        /// </summary>
        /// <param name="billno">单据代码</param>  
        /// <param name="fittingscoding">配件编码</param> 
        /// <param name="stocktype">备货类型</param>   
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        string upware_StockPayFitPDA(string billno, string fittingscoding, string stocktype, int dealcount, string loginid, string packboxno);

        /// <summary>
        /// pda取消一件打包
        /// </summary>
        /// <param name="billno">单据代码</param>  
        /// <param name="fittingscoding">配件编码</param> 
        /// <param name="stocktype">备货类型</param>   
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        string upware_StockPayFitPDACancel(string billno, string fittingscoding, string stocktype, int dealcount, string packboxno);

        /// <summary>
        /// PDA批量装箱新开装箱单
        /// </summary>   
        /// <param name="transportserial">物流编码</param>
        ///  <param name="packer">装箱员</param> 
        /// <param name="billway">单据类型</param>    
        /// <param name="depid">部门代码</param>
        /// <param name="billserial">:批量箱号</param>  
        /// <param name="packcount">箱件数</param>  
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        string upsend_PackageBoxAdditionGroup(int accid, string accname, int transportserial, string packer, string billway, string depid, int billserial, int packcount);

        /// <summary>
        /// 装箱批量
        /// </summary>   
        /// <param name="accid">客户</param>
        /// <param name="accname">客户名称</param> 
        /// <param name="selltype">销售类型</param>    
        /// <param name="billway">单据类型</param>
        /// <param name="deliveryer">发货员</param>  
        /// <param name="packagecount">包装数</param>  
        /// <param name="billno">单据ID</param>  
        /// <param name="depid">部门代码</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        string upsend_WareStockUpBySellbill(string billno, int packagecount, string deliveryer, int accid, string accname, string billway, string selltype, string depid);

        /// <summary>
        /// 超架子销售回库
        /// </summary>  
        /// <param name="billno">单据ID</param>  
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        string upware_OverStockBackToWare(string billno);

        /// <summary>
        /// 根据箱号查询装箱单编号
        /// </summary>  
        /// <param name="packboxno">装箱单编号</param>  
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        List<FuHuoCKMod> GetFHZXInfo(string packboxno);

        /// <summary>
        /// 删除配送装箱数据
        /// </summary>  
        /// <param name="packboxno">装箱号</param>   
        /// <param name="billserial">标识ID</param>  
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        string upSend_PackageBoxDelete(string packboxno, int billserial);

        /// <summary>
        /// 获取装箱单的数据(显示装箱单的数据以及要打印的数据) pda
        /// </summary>  
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        FuHuoDYData GetDaYinData(string id, int isZX, string depid, string loginid, string jianshuNum, string accid);

        /// <summary>
        /// 通过id 获取分货界面的配件信息,包括配件类型数据
        /// </summary>
        /// <param name="fitid">配件ID</param>       
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        fitPrintData GetFitPrintData(string fitid, string depid);

        /// <summary>
        /// 分货界面数据承载
        /// </summary>
        /// <param name="depid">门店</param>
        /// <param name="fitid">配件ID</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        List<FenHuoData> GetFenHuoListByFitId(string depid, string fitid);

        /// <summary>
        /// pda计算备货纪录件数
        /// </summary>  
        /// <param name="billno">单据ID</param>  
        /// <param name="stocktype">备货类型</param>  
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        string upware_DividePalmStockDetail(string billno, string stocktype, string fitid, string DivideUpQty, string loginname, int SendToNail);

        /// <summary>
        /// 备货重发
        /// </summary>  
        /// <param name="flag">类型(备货/单个客户/所有配件) </param>  
        /// <param name="billno">单据ID</param>   
        /// <param name="accid">客户</param> 
        /// <param name="depidw">部门门店</param>     
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        List<FuHuoCKMod> GetFenHuoZDMX(string flag, string billno, int accid, string depidw);

        /// <summary>
        /// 配返问题件登记页面承载搜索配件数据
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        List<ware_defectiveGoodsData> GetWare_defectiveGoodsData(string fitid, string depid);

        /// <summary>
        /// 登记问题件表(Ware_defectiveGoods)ware_defectiveGoods
        /// </summary>       
        /// <param name="description">备注</param>  
        /// <param name="defectiveGoodsHeaderID">问题件标识ID</param>       
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        int addWare_defectiveGoods(string fitid, string depid, string description, int defectiveGoodsHeaderID, string loginid);

        /// <summary>
        /// 登记问题件明细界面承载数据
        /// </summary> 
        /// <param name="defectiveGoodsHeaderID">标识ID</param> 
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        List<ware_defectiveGoodsDetailData> GetWare_defectiveGoodsDetailData(int defectiveGoodsHeaderID);

        /// <summary>
        /// 登记问题件明细删除
        /// </summary> 
        /// <param name="defectiveGoodsDetailID">标识ID</param> 
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        int DelWare_defectiveGoodsDetailData(int defectiveGoodsDetailID);

        /// <summary>
        /// 登记问题件界面上传图片了转换成的流数据
        /// </summary>       
        /// <param name="defectiveGoodsDetailID">问题件标识ID</param>       
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        int addDefectiveGoodsImage(int defectiveGoodsDetailID, int fileID, string loginid);

        /// <summary>
        /// 通过问题件标识ID获取图片信息
        /// </summary>   
        /// <param name="defectiveGoodsDetailID">问题件标识ID</param>       
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        List<string> GetDefectiveGoodsImage(int defectiveGoodsDetailID);

        /// <summary>
        /// 获取可以派送的配送单号
        /// </summary> 
        /// <param name="depid">门店编码</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        List<string> GetDBSend_packagebox(string depid);

        /// <summary>
        /// 收货更改状态
        /// </summary>        
        /// <param name="packboxno">装箱单号</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        int upsend_packageboxreceive(string packboxno, string loginid);

        /// <summary>
        /// .net 接受图片文件
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "upLoadImage", Method = "POST", RequestFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Json)]
        string upLoadImage(Stream stream);

        /// <summary>
        /// Unlike the WebGet operations, this one reads a POST body at .../testPost. With the
        /// Wrapped body style, the request must be a JSON object whose member names match the
        /// parameters, e.g. {"name":"a","pwd":"b"}. The reply is wrapped too, as
        /// {"testPostResult":"..."}. upLoadImage above instead takes the raw body as a Stream with
        /// the Bare style, so that body is not parsed as JSON whatever RequestFormat says. Its path
        /// is also fixed by its UriTemplate rather than by its method name.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Wrapped)]
        string testPost(string name, string pwd);
    }
}
