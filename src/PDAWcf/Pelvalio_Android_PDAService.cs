/*
 * Serves an Android handheld (PDA) warehouse client over WCF, covering tasks, stock counts,
 * storage moves, picking and shipping, receiving, delivery boxes, defective goods and transfers.
 * Almost every operation creates or reuses a data-access object, passes the request values
 * through, and turns the returned DataTable into a typed list with GetList<T>, or returns the
 * string result as it is. Part codes arrive with placeholder tokens in place of '+', so GetFitId
 * runs first, and where an ERP code is needed GetErpFitId runs after it. Several list reads
 * register each returned serial with SysTaskConnect. Logged calls go through GetUserIp, which also
 * rejects blocked addresses and requests after the configured hour. Many write operations catch
 * exceptions and return the message text, so the client tells a success code such as "1" or "true"
 * apart from error text.
 */
using PELVALIO.WCF.Model.Dal;
using GalreVio.DAL;
using PrivaLia;
using PDA_WsDAL.DAL;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Web;
using telbenix.common;
using wcfJson;

namespace PDAWcf
{
    /// <summary>
    /// The DAL fields belong to the service instance and live as long as it does; the four static
    /// settings are shared by all instances and read once when the type is initialized, so editing
    /// those keys has no effect until the application reloads.
    /// </summary>
    public class Pelvalio_Android_PDAService:IPelvalio_Android_PDAService
    {
        /// <summary>
        /// These DAL objects are created together with the service instance and reused by every
        /// call on that instance; the many methods that create their own DAL objects instead get a
        /// fresh one on each call.
        /// </summary>
        AuthorityAppDal _AuthorityAppDal = new AuthorityAppDal();
        FuHuoCKDal _FuHuoCKDal = new FuHuoCKDal();
        PrintDataDal _PrintDataDal = new PrintDataDal();
        FenHuoDal _FenHuoDal = new FenHuoDal();
        ware_defectiveGoodsDal _defectiveGoodsDal = new ware_defectiveGoodsDal();
        DBJSDal _DBJSDal = new DBJSDal();
        //客户ID
        static string customerId = ConfigurationSettings.AppSettings["customerId"];

        //PDA赋值服务器地址
        static string PDAtoPrintUrl = ConfigurationSettings.AppSettings["PDAtoPrintUrl"];

        //允许登录时间
        static string loginEndTime = ConfigurationSettings.AppSettings["loginEndTime"];

        //显示数量
        static string isMovePointShowNum = ConfigurationSettings.AppSettings["isMovePointShowNum"];
        /// <summary>
        /// +处理
        /// </summary>
        /// <param name="fitid"></param>
        /// <returns></returns>
        string GetFitId(string fitid) {
            // Clients send the token TXJIAHAOTX wherever a part code holds a '+', so
            // "AB12TXJIAHAOTX3" becomes "AB12+3". Every method that takes a barcode and needs the
            // literal plus calls this before any lookup. A null code throws
            // NullReferenceException.
            return fitid.Replace("TXJIAHAOTX", "+");
        }

        /// <summary>
        /// 获取erpfitid
        /// </summary>
        /// <param name="fitid"></param>
        /// <returns></returns>
        string GetErpFitId(string fitid)
        {
            // Maps a decoded part code to its ERP code through a short-lived fitDal, which is
            // disposed right after the single lookup. MoveWare, upBYCW and the two
            // upware_StockPayFitPDA methods call it after GetFitId, because the lookup needs the
            // real '+'.
            using (fitDal dal = new fitDal())
            {
                return dal.GetErpFitId(fitid);
            }
        }
        /// <summary>
        /// 获取IP
        /// </summary>
        /// <returns></returns>
        private string GetUserIp()
        {


            // OperationContext.Current exists only while a WCF operation is running, so calling
            // this outside a service call throws a NullReferenceException here.
            OperationContext context = OperationContext.Current;
            MessageProperties properties = context.IncomingMessageProperties;
            // The address is the client's address as the host's transport sees it; the value is
            // used only in log text and in the blocklist check below.
            RemoteEndpointMessageProperty endpoint = properties[RemoteEndpointMessageProperty.Name] as RemoteEndpointMessageProperty;

            string ip = endpoint.Address;

            // The blocked addresses are joined with '|'. A match is logged and then throws
            // "系统异常200806". Callers that catch exceptions return that text to the device, and
            // callers that do not catch turn it into a WCF fault.
            string badIp = "203.0.113.1|203.0.113.2|203.0.113.3|203.0.113.4|203.0.113.1|203.0.113.5|";
            badIp += "203.0.113.6|203.0.113.7|203.0.113.8|203.0.113.9|";
            if (badIp.Contains(ip))
            {
                PELVALIO.WCF.Service.LogMsg.Log("异常IP=" + ip);
                throw new Exception("系统异常200806");
            }
            // The setting is an hour on the server's local clock. With "22" every call between
            // 22:00 and 23:59 throws "系统异常200807", and calls from 00:00 up to 21:59 pass. A
            // missing or empty setting turns the check off. A non-numeric value makes
            // Convert.ToInt32 throw a FormatException on every call.
            if (!string.IsNullOrEmpty(loginEndTime))
            {
                if (DateTime.Now.Hour >= Convert.ToInt32(loginEndTime))
                {
                    PELVALIO.WCF.Service.LogMsg.Log("超过登入时间=" + ip);
                    throw new Exception("系统异常200807");
                }
            }

            // The address is returned only after both checks pass, so merely building a log line
            // enforces the blocklist and the time cutoff.
            return ip;
        }

        /// <summary>
        /// 系统任务链接
        /// </summary>
        /// <param name="moditype"></param>
        /// <param name="serial"></param>
        /// <param name="palmno"></param>
        /// <returns></returns>
        public string SysTaskConnect(string moditype, string serial, string palmno)
        {
            // The fourth argument is always "2" here. Inside this class the method is also used
            // for task registration: moditype "0" with a serial list, and "11" with an empty
            // serial.
            GetTaskInfo dal = new GetTaskInfo();
            return dal.SysTaskConnect(moditype, serial, palmno, "2");
        }

        /// <summary>
        /// 获取任务数量
        /// </summary>
        /// <param name="palmno"></param>
        /// <param name="loginid"></param>
        /// <param name="depid"></param>
        /// <returns></returns>
        public List<TaskCountMod> GetTaskCount(string palmno, string loginid, string depid, string version)
        {
            // The log line is written only when the hour is 21, 22 or 23. Because GetUserIp is
            // called only inside this branch, the blocklist and the cutoff apply to this method
            // during those hours only.
            if (DateTime.Now.Hour > 20)
            {
                PELVALIO.WCF.Service.LogMsg.Log("[GetTaskCount]IP=" + GetUserIp() + " req=" + new { palmno, loginid, depid, version }.ToJson());
            }



            // Records the device, user, department and client version in the PDA cache before the
            // counts are read, so every poll refreshes that record even when the count query then
            // fails.
            GalreVio.pdaCacheDal.add(palmno, loginid, depid, version);
            GetTaskInfo dal = new GetTaskInfo();
            DataSet ds = dal.GetTaskCount(palmno, loginid, depid);

            // Only the first table of the DataSet is copied and mapped. A DataSet with no tables
            // throws IndexOutOfRangeException here.
            DataTable td = ds.Tables[0].Copy();



            return td.GetList<TaskCountMod>();
        }

        /// <summary>
        /// Returns "1" when the DAL call completes and the exception message otherwise; refreshType
        /// is passed through unchanged.
        /// </summary>
        public string upsub_palmRushTakeRefresh(string palmno, string loginid, string depid, int refreshType)
        {
            try
            {

                GetTaskInfo dal = new GetTaskInfo();
                dal.upsub_palmRushTakeRefresh(palmno, loginid, depid, refreshType);
                return "1";
            }
            catch (System.Exception ex)
            {
                return ex.Message;
            }
        }
        /// <summary>
        /// Looks up a part id from a numeric code through the shared _AuthorityAppDal; the argument
        /// is not passed through GetFitId.
        /// </summary>
        public string GetFitIdByNumfit(string numfit)
        {
            return _AuthorityAppDal.GetFitIdByNumfit(numfit);
        }

        //权限管理
        public List<ModBase.Mod.T_AuthorityApp> GetAppMenuType(string login_id) 
        {
            // Returns the app menu rights for one login, read through the shared _AuthorityAppDal.
            return _AuthorityAppDal.GetAppMenuType(login_id);
        }
        /// <summary>
        /// 系统任务条目
        /// </summary>
        /// <param name="palmno"></param>
        /// <returns></returns>
        public string StockTask(string palmno, string depid)
        {
            // A new GetTaskInfo is created on each call, so no state is kept between calls.
            GetTaskInfo dal = new GetTaskInfo();
            return dal.StockTask(palmno, depid);
        }
        /// <summary>
        /// 获取pub_sysconfig参数
        /// </summary>
        /// <param name="paracode"></param>
        /// <returns></returns>
        public string GetPub_sysconfigParavalue(string paracode)
        {
            try
            {
                // On failure the exception message is returned where the parameter value would be,
                // so the caller receives either the setting's value or error text through the same
                // string.
                Longinfo dal = new Longinfo();
                return dal.pub_sysconfig(paracode);
            }
            catch (System.Exception ex)
            {
                return ex.Message;
            }
        }

        /// <summary>
        /// 获取GetPub_selldepconfig参数
        /// </summary>
        /// <param name="paracode"></param>
        /// <param name="depid"></param>
        /// <returns></returns>
        public string GetPub_selldepconfig(string paracode, string depid)
        {
            try
            {
                Longinfo dal = new Longinfo();
                // Error handling matches GetPub_sysconfigParavalue: the department-level value or
                // the exception text.
                return dal.GetPub_selldepconfig(paracode, depid);
            }
            catch (System.Exception ex)
            {
                return ex.Message;
            }
        }
        /// <summary>
        /// 获取GetPubSelldepconfigAndSellDepDictionary参数
        /// </summary>
        /// <param name="paracode"></param>
        /// <param name="depid"></param>
        /// <returns></returns>
        public string GetPubSelldepconfigAndSellDepDictionary(string paracode, string depid)
        {
            try
            {
                Longinfo dal = new Longinfo();
                // Same contract as GetPub_selldepconfig: the result string or the exception
                // message.
                return dal.GetPubSelldepconfigAndSellDepDictionary(paracode, depid);
            }
            catch (System.Exception ex)
            {
                return ex.Message;
            }
        }
        /// <summary>
        /// 获取扫码规则
        /// </summary>
        /// <returns></returns>
        public List<string> GetSaoMaXiLie()
        {
            // Scan rules come from the shared _FuHuoCKDal instance.
            return _FuHuoCKDal.GetSaoMaXiLie();
        }
        /// <summary>
        /// 获取PDA显示规则
        /// </summary>
        /// <returns></returns>
        public List<ware_PDADisplayInfoMod> GetWare_PDADisplayInfo()
        {
            try
            {
                Longinfo dal = new Longinfo();
                // Exceptions are rethrown unchanged, so a DAL failure reaches the client as a WCF
                // fault rather than as text.
                DataTable dt = dal.GetWare_PDADisplayInfo();
                return dt.GetList<ware_PDADisplayInfoMod>();
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// 获取规格图片
        /// </summary>
        /// <param name="fitid"></param>
        /// <returns></returns>
        public List<string> GetFitImgUrl(string fitid) 
        {
            fitImageDal imageDal = new fitImageDal();
            // Image URLs are looked up with the code exactly as sent; GetFitId is not applied
            // here.
            return imageDal.GetImageListByFitid(fitid);
        }
        /// <summary>
        /// 获取PDA显示配置
        /// </summary>
        /// <returns></returns>
        public PDAConfig GetPDAConfig()
        {
            try
            {
                // Unlike the static isMovePointShowNum field, these settings are read from
                // AppSettings on every call, so edits show up without a reload.
                PDAConfig mod = new PDAConfig();
                mod.isMovePointShowNum = ConfigurationSettings.AppSettings["isMovePointShowNum"];
                mod.PDAImageSize = ConfigurationSettings.AppSettings["PDAImageSize"];
                string waitingTime = ConfigurationSettings.AppSettings["waitingTimeInt"];
                // A missing or empty waitingTimeInt gives 30 and a missing or empty isRefresh
                // gives 0; a non-numeric value throws a FormatException, which is rethrown to the
                // client.
                mod.waitingTimeInt = string.IsNullOrEmpty(waitingTime) ? 30 : Convert.ToInt32(waitingTime);
                string isRefresh = ConfigurationSettings.AppSettings["isRefresh"];
                mod.isRefresh = string.IsNullOrEmpty(isRefresh) ? 0 : Convert.ToInt32(isRefresh);
                return mod;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// 获取PDA版本
        /// </summary>
        /// <returns></returns>
        public string[] GetPdaVersion() {
            PDAUpdataInfo dal = new PDAUpdataInfo();
            // Returns the version data from PDAUpdataInfo unchanged.
            return dal.GetPdaVersion();
        }

        /// <summary>
        /// 检查用户登录
        /// </summary>
        /// <param name="username"></param>
        /// <param name="pwd"></param>
        /// <returns></returns>
        public string CheckLogin(string username, string pwd)
        {
            try
            {
                // Only the user name goes into the log, never the password. GetUserIp runs inside
                // the try, so a blocked address or a late hour returns the exception text instead
                // of "true" or "false".
                PELVALIO.WCF.Service.LogMsg.Log("[CheckLogin]IP=" + GetUserIp() + " req=" + new { username }.ToJson());
                Longinfo dal = new Longinfo();
                // The boolean is sent as the literal strings "true" and "false", which the client
                // compares against.
                bool IsTrue = dal.CheckLogin(username, pwd);
                if (IsTrue)
                {
                    return "true";
                }
                else
                {
                    return "false";
                }
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }
        /// <summary>
        /// 切换用户账户
        /// </summary>
        /// <param name="PalmNo"></param>
        public string ChangUser(string PalmNo, string LoginID, string depid)
        {
            try
            {
                // The same logging and address check as CheckLogin; success is the string "true"
                // and any failure returns the exception message.
                PELVALIO.WCF.Service.LogMsg.Log("[ChangUser]IP=" + GetUserIp() + " req=" + new { PalmNo, LoginID, depid }.ToJson());
                Longinfo dal = new Longinfo();
                dal.ChangUser(PalmNo, LoginID, depid);
                return "true";
            }
            catch (System.Exception ex)
            {
                return ex.Message;
            }
        }
        /// <summary>
        /// 同步PDA标准
        /// </summary>
        public string PDAStandard()
        {
            try
            {
                Longinfo dal = new Longinfo();
                // Unlike the login methods, exceptions here are rethrown and reach the client as
                // faults.
                return dal.PDAStandard();
            }
            catch (System.Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// PDA扫码校验统一提醒
        /// </summary>
        /// <returns></returns>
        public string PDAScanCheck()
        {
            try
            {
                Longinfo dal = new Longinfo();
                // Follows PDAStandard: the DAL string is returned, and failures propagate as
                // faults.
                return dal.PDAScanCheck();
            }
            catch (System.Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// 盘点任务
        /// </summary>
        /// <param name="palmno"></param>
        /// <param name="pdtype"></param>
        /// <param name="depid"></param>
        /// <returns></returns>
        public List<sub_palmpdtaskMod> GetSTakeStockData(string palmno, string pdtype, string depid,int IsCheckType)
        {
            // One fitImageDal serves every image-count lookup in the loop below.
            fitImageDal imageDal = new fitImageDal();
            TakeStockInfo dal = new TakeStockInfo();
            // Reads the stock-count tasks for this device and count type; only the first result
            // table is used.
            DataTable dt = dal.GetSTakeStockData(palmno, pdtype, depid, IsCheckType).Tables[0];
            var lst = dt.GetList<sub_palmpdtaskMod>();
            string serial = "";
            // Serials of tasks whose status is "1" are collected into a comma list. For tasks with
            // serial 5 (status "1"), 6 (status "0") and 7 (status "1") the list becomes "5,7," and
            // is trimmed below to "5,7".
            foreach (var pdtask in lst)
            {
                if (pdtask.status=="1")
                {
                    serial = serial + pdtask.serial + ",";
                }
                // Each task carries the static setting. When the setting is "1", fitcount is
                // forced to "0", so the device does not see the expected quantity.
                pdtask.isMovePointShowNum = isMovePointShowNum;
                if (isMovePointShowNum=="1")
                {
                    pdtask.fitcount = "0";
                }
                

                // One image-count query runs per task, so the number of database calls grows with
                // the number of tasks returned.
                pdtask.imgCount = imageDal.GetImgCountByFitid(pdtask.fittingscoding);
            }
            // Registration runs only when at least one status-"1" task exists; the trailing comma
            // is cut off first, and all serials go in a single SysTaskConnect call.
            if (serial!="")
            {
                serial = serial.Substring(0, serial.Length - 1);
                SysTaskConnect("0", serial, palmno);
            }
            return lst;
        }
        /// <summary>
        /// 获取服务器时间
        /// </summary>
        /// <returns></returns>
        public string GetServerTime()
        {
            // Server local time in a fixed 24-hour format, such as "2024-01-05 14:03:09" for the
            // device to parse.
            return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
        }

        /// <summary>
        /// 盘点提交
        /// </summary>
        /// <param name="checktype"></param>
        /// <param name="serial"></param>
        /// <param name="pdcount"></param>
        /// <param name="remarktype"></param>
        /// <param name="remark"></param>
        /// <param name="palmno"></param>
        /// <param name="loginid"></param>
        /// <returns></returns>
        public string UpPdTaskCheck(string checktype, string serial, string pdcount, string remarktype, string remark, string palmno, string loginid)
        {
            TakeStockInfo dal = new TakeStockInfo();
            // Passes all seven values through to the DAL unchanged and returns its result string.
            return dal.UpPdTaskCheck(checktype, serial, pdcount, remarktype, remark, palmno, loginid);
        }
        /// <summary>
        /// 盘点单个提交
        /// </summary>
        /// <param name="serial"></param>
        /// <param name="LoginId"></param>
        /// <param name="depid"></param>
        /// <returns></returns>
        public string SaveTask(string serial, string LoginId, string depid)
        {
            TakeStockInfo dal = new TakeStockInfo();
            // Submits one count task by serial; any exception propagates as a fault.
            return dal.SaveTask(serial, LoginId, depid);
        }
        /// <summary>
        /// 盘点批量提交
        /// </summary>
        /// <param name="LoginId"></param>
        /// <param name="palmno"></param>
        /// <param name="pdtype"></param>
        /// <returns></returns>
        public string SaveAllTask(string LoginId, string palmno, string pdtype)
        {
            TakeStockInfo dal = new TakeStockInfo();
            // Submits all tasks of the given type for this device in one DAL call.
            return dal.SaveAllTask(LoginId, palmno, pdtype);
        }

        /// <summary>
        /// 获取盘点异常类型
        /// </summary>
        /// <returns></returns>
        public List<pub_datacontentMod> GetRemarktype()
        {
            TakeStockInfo dal = new TakeStockInfo();
            // Count-exception remark types are mapped into pub_datacontentMod items.
            DataTable dt = dal.GetRemarktype();
            return dt.GetList<pub_datacontentMod>();
        }

        /// <summary>
        /// 获取移库数据
        /// </summary>
        /// <param name="palmno"></param>
        /// <returns></returns>
        public List<MoveWarehouseMod> GetRemoveStorage(string palmno)
        {
            RemoveStorageInfo dal = new RemoveStorageInfo();
            // Type "3" is passed here, and the same value is used by SaveRemoveCount and
            // SaveAllRemoveTask. Each row is then registered with its own SysTaskConnect call,
            // unlike GetSTakeStockData, which sends one comma list; the table must have a "serial"
            // column.
            DataTable dt = dal.GetRemoveStorage(palmno,"3").Tables[0];
            foreach (DataRow dr in dt.Rows)
            {
                SysTaskConnect("0", dr["serial"].ToString(), palmno);
            }
           return dt.GetList<MoveWarehouseMod>();
        }

        /// <summary>
        /// 保存移库数量
        /// </summary>
        /// <param name="serial"></param>
        /// <param name="Ismove"></param>
        /// <param name="palmno"></param>
        /// <param name="loginid"></param>
        public string SaveRemoveCount(string serial, bool Ismove, string palmno, string loginid)
        {

            RemoveStorageInfo dal = new RemoveStorageInfo();
          // Uses the same storage-move type "3" as GetRemoveStorage and returns the DAL's result
          // string.
          return   dal.SaveRemoveCount("3",serial, Ismove, palmno, loginid);
        }

        /// <summary>
        /// 批量移库提交，转移完成转下一条
        /// </summary>
        /// <param name="LoginId"></param>
        /// <param name="PalmNo"></param>
        /// <returns></returns>
        public string SaveAllRemoveTask(string LoginId, string PalmNo)
        {
            RemoveStorageInfo dal = new RemoveStorageInfo();
            // Batch-submits every storage-move task of type "3" for this device.
            return dal.SaveAllRemoveTask(LoginId, PalmNo,"3");
        }

        /// <summary>
        /// 配件编码查询
        /// </summary>
        /// <param name="fittingscoding"></param>
        /// <param name="depid"></param>
        public List<MoveWarehouseMod> SerchbyFittingCoding(String fittingscoding, String depid)
        {
            // The barcode is decoded before the search, so "TXJIAHAOTX" in the request matches a
            // code containing '+'.
            fittingscoding = GetFitId(fittingscoding);
            SearchInfo dal = new SearchInfo();
            DataTable dt= dal.SerchbyFittingCoding(fittingscoding, depid);
            // The column is added only when rows came back. ADO.NET fills existing rows with the
            // column's DefaultValue, so every mapped item carries the current isMovePointShowNum
            // setting.
            if (dt !=null && dt.Rows.Count>0 )
            {
                DataColumn newDC = new DataColumn("isMovePointShowNum");
                newDC.DefaultValue = isMovePointShowNum;
                dt.Columns.Add(newDC);
            }
            return dt.GetList<MoveWarehouseMod>();
        }
        /// <summary>
        /// 修改厂家码
        /// </summary>
        /// <param name="fittingscoding"></param>
        /// <param name="factoryclass"></param>
        /// <returns></returns>
        public string upCjm(String fittingscoding, String factoryclass) {
            // Decodes the plus token before updating the manufacturer code; the ERP code lookup is
            // not applied here.
            fittingscoding = GetFitId(fittingscoding);
            SearchInfo dal = new SearchInfo();
            return dal.upCjm(fittingscoding, factoryclass); 
        }

        /// <summary>
        /// 货位柜移库
        /// </summary>
        /// <param name="warehouse"></param>
        /// <param name="depid"></param>
        public List<warehouseFitMod> GetFitByWarehouse( String warehouse, String depid)
        {
            CheckWareHouseInfo dal = new CheckWareHouseInfo();
            // The DAL returns a table directly, with no DataSet step, and it is mapped straight
            // into warehouseFitMod items.
            return dal.GetFitByWarehouse(warehouse, depid).GetList<warehouseFitMod>();
        }
        /// <summary>
        /// 货位柜移库记录改变查询1
        /// </summary>
        /// <param name="depid"></param>
        /// <param name="palmno"></param>
        /// <param name="fittingscoding"></param>
        /// <param name="checker"></param>
        /// <param name="pdcount"></param>
        /// <returns></returns>
        public string upSub_PalmAddPDdataResult(string depid, string palmno, string fittingscoding, string checker, int pdcount)
        {
            // The DAL is disposed when the single call returns.
            using (CheckWareHouseInfo dal = new CheckWareHouseInfo())
            {
                return dal.upSub_PalmAddPDdataResult(depid, palmno, fittingscoding, checker, pdcount);
            }
           
 

        }
        /// <summary>
        /// 盘点单据所有配件差异录入
        /// </summary>
        /// <param name="depid"></param>
        /// <param name="palmno"></param>
        /// <param name="fitidNumStr"></param>
        /// <param name="checker"></param>
        /// <returns></returns>
        public string upSub_PalmAddPDdataResultAll(string depid, string palmno, string fitidNumStr, string checker)
        {
            // Tokens decode as TX9696TX to ',' and TX2323TX to '|'. So
            // "A1TX9696TX3TX2323TXB2TX9696TX5" becomes "A1,3|B2,5" and leads to two calls, (A1, 3)
            // and (B2, 5); empty pieces, such as the one after a trailing separator, are skipped.
            fitidNumStr = fitidNumStr.Replace("TX9696TX", ",").Replace("TX2323TX", "|");
            using (CheckWareHouseInfo dal = new CheckWareHouseInfo())
            {
                foreach (var item in fitidNumStr.Split('|'))
                {
                    if (!string.IsNullOrEmpty(item))
                    {
                        // A piece without a count throws IndexOutOfRangeException, and a
                        // non-numeric count throws FormatException. Neither is caught, and pairs
                        // processed before the failure stay written. Part codes here are used
                        // without GetFitId.
                        string[] fitAndNum = item.Split(',');
                        string fitid = fitAndNum[0];
                        int num = Convert.ToInt32(fitAndNum[1]);
                        dal.upSub_PalmAddPDdataResult(depid, palmno, fitid, checker, num);
                    }
                }
            }
            // "1" is returned only after every pair has been written.
            return "1";
        }
        /// <summary>
        /// 货位柜移库记录改变提交
        /// </summary>
        /// <param name="serial"></param>
        /// <param name="palmno"></param>
        public bool SaveTaskCheckWareHouse(string serial,string palmno,string loginid)
        {
            try
            {
                CheckWareHouseInfo dal = new CheckWareHouseInfo();
                // Serials are separated by '/', and empty pieces are skipped, so "12/15/" saves 12
                // and then 15.
                string[] serialarr = serial.Split('/');
                for (int i = 0; i < serialarr.Length; i++)
                {
                    if (serialarr[i] != "")
                    {
                        dal.SaveTaskCheckWareHouse( serialarr[i], palmno,loginid);
                    }
                }
                return true;
            }
            catch (System.Exception ex)
            {
                // Any failure is logged and reported as false, and serials saved before the
                // failure remain saved.
                PELVALIO.WCF.Service.LogMsg.Log("[SaveTaskCheckWareHouse] ERROR=" + ex.Message);
                return false;
            }

        }

        /// <summary>
        /// 货位柜移库台账
        /// </summary>
        /// <param name="palmno"></param>
        /// <param name="SiftType"></param>
        /// <returns></returns>
        public List<CheckWarehouseMod> GetCheckWareHouse( string palmno, String SiftType)
        {
            CheckWareHouseInfo dal = new CheckWareHouseInfo();
            // The device is registered with moditype "11" and no serial before the ledger is read.
            SysTaskConnect("11", "", palmno);
            return dal.GetCheckWareHouse( palmno, SiftType).Tables[0].GetList<CheckWarehouseMod>();
        }

        /// <summary>
        /// 货位柜移库台账提交
        /// </summary>
        /// <param name="serial"></param>
        /// <param name="palmno"></param>
        /// <param name="loginid"></param>
        /// <returns></returns>
        public string UpdateCheckStatus(string serial, string fitstatus,string palmno,string loginid,string remark,string maxcount)
        {
            CheckWareHouseInfo dal = new CheckWareHouseInfo();
            // All six values go to the DAL unchanged; maxcount stays a string here.
            return dal.UpdateCheckStatus(serial, fitstatus, palmno, loginid, remark, maxcount);
        }
        /// <summary>
        /// 货位柜移库
        /// </summary>
        /// <param name="fittingscoding"></param>
        /// <param name="newwarehouse"></param>
        /// <param name="loginid"></param>
        /// <param name="palmno"></param>
        /// <param name="depid"></param>
        /// <returns></returns>
        public string MoveWare(string fittingscoding, string newwarehouse, string loginid, string palmno, string depid)
        {
            // The order matters: the plus token must be decoded before the ERP lookup, since that
            // lookup works on the real part code.
            fittingscoding = GetFitId(fittingscoding);
            fittingscoding = GetErpFitId(fittingscoding);
            CheckWareHouseInfo dal = new CheckWareHouseInfo();
            return dal.MoveWare(fittingscoding, newwarehouse, loginid, palmno, depid);
        }

        /// <summary>
        /// pda修改保有仓位
        /// </summary>
        /// <param name="fittingscoding"></param>
        /// <param name="newwarehouse"></param>
        /// <returns></returns>
        public string upBYCW(String fittingscoding, String newwarehouse) {
            // Same two-step conversion as MoveWare before the reserved location is updated.
            fittingscoding = GetFitId(fittingscoding);
            fittingscoding = GetErpFitId(fittingscoding);
            CheckWareHouseInfo dal = new CheckWareHouseInfo();
            return dal.upBYCW(fittingscoding, newwarehouse);
        }
        /// <summary>
        /// 判断仓位是否存在
        /// </summary>
        /// <param name="newwarehouse"></param>
        /// <param name="depid"></param>
        /// <returns></returns>
        public Boolean CheckNewhouseCode(string newwarehouse, string depid)
        {
            CheckWareHouseInfo dal = new CheckWareHouseInfo();
            // Returns the DAL's answer on whether the location code exists in this department.
            return dal.CheckNewhouseCode(newwarehouse, depid);
        }

        /// <summary>
        /// 单据配货
        /// </summary>
        /// <param name="depid"></param>
        /// <param name="palmno"></param>
        /// <returns></returns>
        public string upsend_AllocatePDAByWareGroup(string depid, string palmno, string UseIntelligentWH) {
            using (BillStockInfo dal = new BillStockInfo())
            {
                // The DAL is wrapped in using, so it is disposed even when allocation throws.
                return dal.upsend_AllocatePDAByWareGroup(depid, palmno, UseIntelligentWH);
            }
        }


        /// <summary>
        /// 单据发货
        /// </summary>
        /// <param name="depid"></param>
        /// <param name="palmno"></param>
        /// <param name="billno"></param>
        /// <returns></returns>
        public string upsend_PDAAcceptStockTaskByBill(string depid, string palmno, string billno, string UseIntelligentWH)
        {
            using (BillStockInfo dal = new BillStockInfo())
            {
                // The bill is accepted for shipping through a disposable BillStockInfo; the
                // intelligent-warehouse flag is passed through as a string.
                return dal.upsend_PDAAcceptStockTaskByBill(depid, palmno, billno, UseIntelligentWH);
            }
        }

        /// <summary>
        /// 备货单发货台账
        /// </summary>
        /// <param name="palmno"></param>
        /// <param name="OrderType"></param>
        /// <returns></returns>
        public List<StockUpMod> GetTakeBillandStockData(String palmno, int OrderType, string depid, string payplacename)
        {
            using (BillStockInfo dal = new BillStockInfo())
            {
                // Every returned row is registered with its own SysTaskConnect("0", serial) call
                // while the DAL is still open; the table needs a "serial" column.
                DataTable dt = dal.GetTakeBillandStockData(palmno, OrderType, depid, payplacename).Tables[0];
                foreach (DataRow dr in dt.Rows)
                {
                    SysTaskConnect("0", dr["serial"].ToString(), palmno);
                }
                return dt.GetList<StockUpMod>();
            }
        }

        /// <summary>
        /// 获取发货编号
        /// </summary>
        /// <param name="palmno"></param>
        /// <param name="OrderType"></param>
        /// <returns></returns>
        public List<StockUpBillnoMod> GetTakeBillandStockBillno(String palmno, int OrderType)
        {
            BillStockInfo dal = new BillStockInfo();
            // Unlike GetTakeBillandStockData, this DAL is not disposed, and no task registration
            // happens.
            DataTable dt = dal.GetTakeBillandStockBillno(palmno, OrderType);
            return dt.GetList<StockUpBillnoMod>();
        }
        /// <summary>
        /// 出库点货
        /// </summary>
        /// <param name="dealcount"></param>
        /// <param name="loginid"></param>
        /// <param name="serial"></param>
        /// <returns></returns>
        public string UpdataStockCount(string dealcount, string loginid, string serial, string depid)
        {
            try
            {
                // dealcount is left out of the log line; the address check runs inside the try, so
                // a rejection comes back as message text.
                PELVALIO.WCF.Service.LogMsg.Log("[UpdataStockCount]IP=" + GetUserIp() + " req=" + new { loginid, serial, depid }.ToJson());
                BillStockInfo dal = new BillStockInfo();
                return dal.UpdataStockCount(dealcount, loginid, serial, depid);
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }
        /// <summary>
        /// 出库提交
        /// </summary>
        /// <param name="billno"></param>
        /// <param name="stocktype"></param>
        /// <param name="fittingscoding"></param>
        /// <param name="serial"></param>
        /// <returns></returns>
        public string SaveStockUp(string billno, string stocktype, string fittingscoding, string serial)
        {
            BillStockInfo dal = new BillStockInfo();
            try
            {
                // This path uses the token "2BJH" for '+', not the one GetFitId decodes. On
                // failure the decoded code and a colon come before the message, for example
                // "AB+1:message".
                fittingscoding = fittingscoding.Replace("2BJH", "+");
                return dal.SaveStockUp(billno, stocktype, fittingscoding, serial);
            }
            catch (System.Exception ex)
            {

                return fittingscoding + ":" + ex.Message;
            }
            
           
        }

        /// <summary>
        /// 全部出库
        /// </summary>
        /// <param name="plstockInfo"></param>
        /// <returns></returns>
        public string SaveStockUpAll(string plstockInfo)
        {
            
            using (BillStockInfo dal = new BillStockInfo())
            {
                // Records are separated by ',' and fields within a record by "/DAUACA/", in the
                // order billno, stocktype, part code, serial. The loop stops before the last
                // piece, so the input must end with a comma: "r1,r2," processes r1 and r2, while
                // "r1,r2" processes only r1.
                string[] str = plstockInfo.Split(',');
                string strInfo = "";
                for (int i = 0; i < str.Length-1; i++)
                {
                    if (!string.IsNullOrEmpty(str[i]))
                    {
                        // The token is decoded across the whole record before it is split into
                        // fields.
                        string[] stockInfo = str[i].Replace("2BJH", "+").Split(new string[] { "/DAUACA/" }, StringSplitOptions.None);

                        try
                        {

                            // A record with fewer than four fields throws IndexOutOfRangeException
                            // inside this try, so it is reported like any other failed record and
                            // does not stop the rest.
                            dal.SaveStockUp(stockInfo[0], stockInfo[1], stockInfo[2], stockInfo[3]);
                        }
                        catch (System.Exception ex)
                        {
                            // Each failure is recorded as message plus "[record]". An identical
                            // text already present is removed before it is appended, so a repeated
                            // failure appears once, at the end.
                            string strTemp = ex.Message + "[" + str[i] + "]";
                            strInfo = strInfo.Replace(strTemp, "");
                            strInfo = strInfo + strTemp;
                        }
                    }
                    
                }
                // The fixed success text is returned only when no record failed; otherwise the
                // caller gets the joined failure texts.
                return strInfo == "" ? "完成全部成功！" : strInfo;
            }
           
         
          
        }

        #region  报货业务

        /// <summary>
        /// \\报货箱号扫描
        /// </summary>
        /// <param name="boxCode"></param>
        /// <returns></returns>
        public List<BHYWData> upware_AIboxCodeSearch(string boxCode)
        {
            using (BHYWDal dal = new BHYWDal())
            {
                // Searches by box code through a BHYWDal that is disposed when the call returns.
                return dal.upware_AIboxCodeSearch(boxCode);
            }
          
        }
        /// <summary>
        /// 报货扫描箱号
        /// </summary>
        /// <param name="boxCode"></param>
        /// <param name="loginid"></param>
        /// <returns></returns>
        public string upware_AIOutBillupBoxAffirm(string boxCode, string loginid)
        {
            using (BHYWDal dal = new BHYWDal())
            {
                // Confirms the scanned box for the given login and returns the DAL's result
                // string.
                return dal.upware_AIOutBillupBoxAffirm(boxCode, loginid);
            }
           
         
        }
        #endregion


        /// <summary>
        /// 供应商点货
        /// </summary>
        /// <param name="depid"></param>
        /// <returns></returns>
        public List<TallyingBillMod> GetGYS(string depid)
        {
            CheckStockInfo dal = new CheckStockInfo();
            // Suppliers with goods to check in this department are read from the first result
            // table.
            DataTable dt = dal.GetGYS(depid).Tables[0];
            return dt.GetList<TallyingBillMod>();
        }

        /// <summary>
        /// 采购点货[重构2013-01-22]
        /// filterIsUnite【是否满足整箱：true是，false否】
        /// </summary>
        /// <param name="depid"></param>
        /// <returns></returns>
        public List<TallyingBillMod> GetCGDH(string depid, string accidStr, string PDACheckDirectUpRack, string checker)
        {
            // The call is logged with the client address first, so a blocked address or a late
            // hour throws before any query runs.
            PELVALIO.WCF.Service.LogMsg.Log("[GetCGDH]IP=" + GetUserIp() + " req=" + new { depid, accidStr, PDACheckDirectUpRack, checker }.ToJson());
            CheckStockInfo dal = new CheckStockInfo();
            DataTable dt = dal.GetCGDH(depid, accidStr, PDACheckDirectUpRack, checker).Tables[0];
            return dt.GetList<TallyingBillMod>();
        }
        /// <summary>
        /// 单据点货
        /// </summary>
        /// <param name="depid"></param>
        /// <param name="buynoStr"></param>
        /// <param name="UseIntelligentWH"></param>
        /// <returns></returns>
        public List<TallyingBillMod> GetDianHuoInfo(string depid, string buynoStr, int UseIntelligentWH, int OrderByFlag)
        {
            // OrderByFlag is passed to the query but left out of the log line.
            PELVALIO.WCF.Service.LogMsg.Log("[GetDianHuoInfo]IP=" + GetUserIp() + " req=" + new { depid, buynoStr, UseIntelligentWH }.ToJson());
            CheckStockInfo dal = new CheckStockInfo();
            DataTable dt = dal.GetDianHuoInfo(depid, buynoStr, UseIntelligentWH, OrderByFlag).Tables[0];
            return dt.GetList<TallyingBillMod>();
        }

        /// <summary>
        /// 点货调仓
        /// </summary>
        /// <param name="fittingscoding"></param>
        /// <param name="newwarehouse"></param>
        /// <param name="loginid"></param>
        /// <param name="palmno"></param>
        /// <param name="depid"></param>
        /// <returns></returns>
        public string upTiaoCang(String fittingscoding, String newwarehouse, string loginid, string palmno, string depid) {
            // The part code reaches the DAL exactly as sent, without GetFitId or the ERP lookup.
            PELVALIO.WCF.Service.LogMsg.Log("[upTiaoCang]IP=" + GetUserIp() + " req=" + new { fittingscoding, newwarehouse, loginid, palmno, depid }.ToJson());
            CheckStockInfo dal = new CheckStockInfo();
            return dal.upware_ModifyFitWareHouse(fittingscoding, newwarehouse, loginid, palmno, depid);
        }

        /// <summary>
        /// 点货提交
        /// </summary>
        /// <param name="buynoStr"></param>
        /// <param name="buyserialStr"></param>
        /// <param name="checkcountStr"></param>
        /// <param name="CheckedIntelligentStr"></param>
        /// <param name="checker"></param>
        /// <param name="palmno"></param>
        /// <param name="PDACheckDirectUpRack"></param>
        /// <returns></returns>
        public string upDianHuo(string buynoStr, string buyserialStr, string checkcountStr, string CheckedIntelligentStr,
            string checker, string palmno, string PDACheckDirectUpRack)
        {
            try
            {
                PELVALIO.WCF.Service.LogMsg.Log("[upDianHuo]IP=" + GetUserIp() + " req=" + new { buynoStr, buyserialStr, checkcountStr, CheckedIntelligentStr, checker, palmno, PDACheckDirectUpRack }.ToJson());
                CheckStockInfo dal = new CheckStockInfo();
                // The four comma lists are read in parallel by index, so buyno "B1,B2" goes with
                // serials "11,12", counts "3,4" and flags "0,1". Any list shorter than the buyno
                // list throws IndexOutOfRangeException, which comes back as message text.
                string[] buynoArr = buynoStr.Split(',');
                string[] buyserialArr = buyserialStr.Split(',');
                string[] checkcountArr = checkcountStr.Split(',');
                string[] CheckedIntelligentArr = CheckedIntelligentStr.Split(',');
                for (int i = 0; i < buynoArr.Length; i++)
                {
                    string buyno = buynoArr[i];
                    string buyserial = buyserialArr[i];
                    string checkedcount = checkcountArr[i];
                    string CheckedIntelligent = CheckedIntelligentArr[i];
                    // A row is skipped when its buyno, serial or count is empty; the
                    // intelligent-warehouse flag may be empty.
                    if (!string.IsNullOrEmpty(buyno) && !string.IsNullOrEmpty(buyserial) && !string.IsNullOrEmpty(checkedcount))
                    {
                        // Mode "0" records a normal check. Any other value takes the
                        // direct-to-rack path, which needs a count of at least 1.
                        if (PDACheckDirectUpRack == "0")
                            dal.inventory(buyserial, buyno, checkedcount.ToString(), checker, CheckedIntelligent);
                        else
                        {
                            if (int.Parse(checkedcount) < 1)
                            {
                                // The method returns at the first count below 1, and rows
                                // submitted before it are not undone; a non-numeric count throws
                                // FormatException, which also comes back as text.
                                return "ERROR:数量必须大于0!";
                            }
                            dal.upbuy_OTWArrivedDirect(buyno, buyserial, checkedcount, checker, palmno);
                        }
                            
                    }
                }
                return "1";
            }
            catch (Exception ex)
            {
                return ex.Message;
            }

        }

        /// <summary>
        /// 点验完成
        /// </summary>
        /// <param name="buynoStr"></param>
        /// <param name="checker"></param>
        /// <param name="PDACheckDirectUpRack"></param>
        /// <returns></returns>
        public string upDianYanWC(string buynoStr, string checker, string PDACheckDirectUpRack, string SplitAIWHStr)
        {
            try
            {
                // A null split list is treated as empty, so SplitAIWH becomes "" for every bill
                // and counts as 0 below.
                SplitAIWHStr = string.IsNullOrEmpty(SplitAIWHStr) ? "" : SplitAIWHStr;
                PELVALIO.WCF.Service.LogMsg.Log("[upDianYanWC]IP=" + GetUserIp() + " req=" + new { buynoStr, checker, PDACheckDirectUpRack }.ToJson());
                CheckStockInfo dal = new CheckStockInfo();
                string[] buynoArr = buynoStr.Split(',');
                string[] SplitAIWHArr = SplitAIWHStr.Split(',');
                for (int i = 0; i < buynoArr.Length; i++)
                {
                    string buyno = buynoArr[i];
                    // When a split list is given it is indexed in step with the buyno list and
                    // needs at least as many entries.
                    string SplitAIWH = string.IsNullOrEmpty(SplitAIWHStr) ? "" : SplitAIWHArr[i];
                    if (!string.IsNullOrEmpty(buyno))
                    {
                        // Mode "0" finishes arrival with the split flag as an integer, 0 when
                        // empty; other modes finish the direct-to-rack arrival.
                        if (PDACheckDirectUpRack == "0")
                            dal.upbuy_OTWArrivedForPDA(buyno, checker, string.IsNullOrEmpty(SplitAIWH) ? 0 : Convert.ToInt32(SplitAIWH));
                        else
                            dal.upbuy_OTWArrivedDirectFinish(buyno, checker);
                    }
                }

                return "1";
            }
            catch (Exception ex)
            {
                return ex.Message;
            }

        }
        /// <summary>
        /// 获取配件库存指定门店和指定配件的库存数量
        /// </summary>
        /// <param name="depid"></param>
        /// <param name="fittingscoding"></param>
        /// <returns></returns>
        public int GetKuCunNum(string depid, string fittingscoding)
        { 
            CheckStockInfo dal = new CheckStockInfo();
            // Returns the stock quantity from the DAL; any exception becomes a fault.
            return dal.GetKuCunNum(depid, fittingscoding);
        }

        /// <summary>
        /// 单据点货
        /// </summary>
        /// <returns></returns>
        public List<TallyingBillMod> CheckStockBill(string depid)
        {
            // Logged with the caller's address, so a blocked address or a late hour stops the call
            // with a fault.
            PELVALIO.WCF.Service.LogMsg.Log("[CheckStockBill]IP=" + GetUserIp() + " req=" + new { depid }.ToJson());
            CheckStockInfo dal = new CheckStockInfo();
            DataTable dt = dal.CheckStockBill(depid).Tables[0];
            return dt.GetList<TallyingBillMod>();
        }
        /// <summary>
        /// 点货明细查询
        /// </summary>
        /// <param name="buyno"></param>
        /// <param name="depid"></param>
        /// <returns></returns>
        public List<TallyingBillDetailMod> BillDetial(string buyno, string depid)
        {
            // Bill details for one purchase number, logged the same way as CheckStockBill.
            PELVALIO.WCF.Service.LogMsg.Log("[BillDetial]IP=" + GetUserIp() + " req=" + new { buyno, depid }.ToJson());
            CheckStockInfo dal = new CheckStockInfo();
            DataTable dt = dal.BillDetial(buyno, depid).Tables[0];
            return dt.GetList<TallyingBillDetailMod>();
        }

        /// <summary>
        /// 点货明细查询（按供货商）
        /// </summary>
        /// <param name="Accid"></param>
        /// <param name="depid"></param>
        /// <returns></returns>
        public List<TallyingBillDetailMod> BillDetialPro(string Accid, string depid)
        {
            // The same detail query keyed by supplier account instead of bill number.
            PELVALIO.WCF.Service.LogMsg.Log("[BillDetialPro]IP=" + GetUserIp() + " req=" + new { Accid, depid }.ToJson());
            CheckStockInfo dal = new CheckStockInfo();
            DataTable dt = dal.BillDetialPro(Accid, depid).Tables[0];
            return dt.GetList<TallyingBillDetailMod>();
        }

        /// <summary>
        /// 点货提交
        /// </summary>
        /// <param name="buyserial"></param>
        /// <param name="LoginID"></param>
        /// <returns></returns>
        public string inventory(string buyserial, string buyno, int checkedcount, string LoginID, string CheckedIntelligent)
        {
            PELVALIO.WCF.Service.LogMsg.Log("[inventory]IP=" + GetUserIp() + " req=" + new { buyserial, buyno, checkedcount, LoginID, CheckedIntelligent }.ToJson());
            // The counted quantity is checked against the expected quantity with a separate DAL
            // call first, and only a match writes the check; a mismatch returns the fixed text and
            // writes nothing.
            if (InventoryProving(buyserial, checkedcount))
            {
                CheckStockInfo dal = new CheckStockInfo();
                dal.inventory(buyserial, buyno, checkedcount.ToString(), LoginID,CheckedIntelligent);
            }
            else
            {
                return "实际点货数量与应到数量不符！";
            }
            // "1" means the check was written; exceptions are not caught here and reach the client
            // as faults.
            return "1";
        }
        /// <summary>
        /// 点货数量验证
        /// </summary>
        /// <param name="BuySerial"></param>
        /// <param name="checkdcount"></param>
        /// <returns></returns>
        public Boolean InventoryProving(string BuySerial, int checkdcount)
        {
            CheckStockInfo dal = new CheckStockInfo();
            // Public on its own, and also the gate used by inventory before any write.
            return dal.InventoryProving(BuySerial, checkdcount);
        }


        /// <summary>
        /// 检查出库
        /// </summary>
        /// <returns></returns>
        public List<stockOutMod> GetBuy_stockOut()
        {
            CheckStockInfo dal = new CheckStockInfo();
            // The pending stock-out checks are mapped into stockOutMod items.
            return dal.GetBuy_stockOut().GetList<stockOutMod>();
        }

        /// <summary>
        /// 检查出库提交
        /// </summary>
        /// <param name="stockoutserial"></param>
        /// <param name="fittingscoding"></param>
        /// <param name="checkedcount"></param>
        /// <returns></returns>
        public List<fitCheckMod> upbuy_stockoutchecked(int stockoutserial, string fittingscoding, int checkedcount, string loginid)
        {
            CheckStockInfo dal = new CheckStockInfo();
            // The DAL records the check and returns the affected rows, which are reformatted below
            // for label printing.
            List<fitCheckMod> Lst = dal.upbuy_stockoutchecked(stockoutserial, fittingscoding, checkedcount, loginid).GetList<fitCheckMod>();
            foreach (var item in Lst)
            {
                // The raw values are kept in buyno1 and warehouseO1 before buyno and warehouseO
                // are rewritten.
                item.buyno1 = item.buyno;
                item.warehouseO1 = item.warehouseO;
                // printType is read from AppSettings once for each item.
                item.printType = ConfigurationSettings.AppSettings["printType"];
                if (!string.IsNullOrEmpty(item.buyno))
                {
                    // Takes chars 1–4, then char 0, chars 5–6, and everything from index 9,
                    // dropping chars 7–8. "X12345678901" becomes "APX1234*NXX56901". A buyno
                    // shorter than 9 characters throws ArgumentOutOfRangeException.
                    item.buyno = "APX" + item.buyno.Substring(1, 4) + "*" + "NX" + item.buyno.Substring(0, 1) + item.buyno.Substring(5, 2) + item.buyno.Substring(9);
                }
                string warehouseO = item.warehouseO;

                if (!string.IsNullOrEmpty(item.warehouseO))
                {
                    int n = 0;
                    // Characters 1–2 are read as a number; a non-numeric pair leaves n at 0, and a
                    // location shorter than three characters throws.
                    int.TryParse(warehouseO.Substring(1, 2), out n);
                    // Values 0–9 become the digits '0'–'9' (48 is '0'). Values from 10 become
                    // letters starting at 65 ('A'): 10 gives 'A', 12 gives 'D', and the modulo
                    // wraps so 35 gives 'A' again.
                    if (n < 10)
                    {
                        n = n + 48;
                    }
                    else
                    {
                        n = ((n - 9) % 26) + 65;
                    }
                    string depLetter = "";
                    if (item.depid != "")
                    {
                        // The department number becomes a letter counted from 'A' (64 + 1), and is
                        // doubled: depid "3" gives "CC". A non-numeric depid throws
                        // FormatException.
                        char c = ((char)((int.Parse(item.depid)) + 64));
                        depLetter = c.ToString();
                        depLetter = depLetter + depLetter;
                    }
                    // For warehouseO "B12X" and depid "3" the result is "CC-DB-12X". With an empty
                    // depid it is "-DB-12X".
                    warehouseO = depLetter + '-' + ((char)n) + warehouseO.Substring(0, 1) + '-' + warehouseO.Substring(1);
                    item.warehouseO = warehouseO;
                }
                
            }
                
            

             // Items with an empty buyno or location are returned with only the copies and
             // printType set.
             return Lst;
        }

        /// <summary>
        /// 检查出库明细
        /// </summary>
        /// <param name="stockoutserial"></param>
        /// <returns></returns>
        public List<fitCheckMod> GetStockoutcheckdetail(int stockoutserial)
        {
            CheckStockInfo dal = new CheckStockInfo();
            // Details of one stock-out check, mapped into the same fitCheckMod shape as
            // upbuy_stockoutchecked but without reformatting.
            return dal.GetStockoutcheckdetail(stockoutserial).GetList<fitCheckMod>() ;
        }

        /// <summary>
        /// 检查入库
        /// </summary>
        public List<SearchInfoMod> SearchByWareCode(String WarehouseCode, String depid, Boolean Isinventory)
        {
            SearchInfo dal = new SearchInfo();
            // The location code and the Isinventory flag are passed through unchanged.
            return dal.SearchByWareCode(WarehouseCode, depid, Isinventory).GetList<SearchInfoMod>();
        }
        public List<SearchInfoMod> GetCheckTaskDataByPalm(string PalmNo)
        {
            SearchInfo dal = new SearchInfo();
            // Reads the check tasks assigned to one device and maps them into SearchInfoMod items.
            return dal.GetCheckTaskDataByPalm(PalmNo).GetList<SearchInfoMod>();
        }


        #region 配送箱(转移箱)写权限
        /// <summary>
        /// 获取出库批次
        /// </summary>
        /// <param name="senddep">门店</param>
        /// <returns></returns>
        public List<CheckPudInfoMod> GetSendbatch(string senddep)
        {
            CheckPudInfoDal dal = new CheckPudInfoDal();
            // Outbound batches for one store are returned as CheckPudInfoMod items.
            DataTable dt = dal.GetSendbatch(senddep);
            return dt.GetList<CheckPudInfoMod>();
        }

        /// <summary>
        /// 获取配送箱
        /// </summary>
        /// <param name="packboxno">包裹箱号</param>
        /// <returns></returns>
        public List<CheckPudInfoMod> GetSendBoxInfoForAndroidByPackboxno(string packboxno, string depid)
        {
            CheckPudInfoDal dal = new CheckPudInfoDal();
            // Box lookup by package box number; the code is used as sent.
            DataTable dt = dal.GetSendBoxInfoForAndroidByPackboxno(packboxno, depid);
            return dt.GetList<CheckPudInfoMod>();
        }

        /// <summary>
        /// 配送箱加入出库批次
        /// </summary>
        /// <param name="sendboxserial">配送箱serial</param>
        /// <param name="sendbatchno">出库批次no</param>
        /// <param name="addcarriage">增加运费</param>
        /// <param name="loginid">登录id</param>
        public string updatesend_AddtoSendbatch(int sendboxserial, string sendbatchno, string addcarriage, string loginid)
        {
            try
            {
                // Returns "1" on success and the exception message otherwise.
                CheckPudInfoDal dal = new CheckPudInfoDal();
                dal.updatesend_AddtoSendbatch(sendboxserial, sendbatchno, addcarriage, loginid);
                return "1";
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        /// <summary>
        /// 转移箱扣费
        /// </summary>
        /// <param name="packboxno">包裹箱号</param>
        public void UpdateBoxCountByNo(string packboxno)
        {
            // Being void, this method reports failure only as a FaultException carrying the
            // original message, never as text.
            try
            {
                CheckPudInfoDal dal = new CheckPudInfoDal();
                dal.UpdateBoxCountByNo(packboxno);
                // no body for void: Mono's WCF host fails writing an empty reply through ASP.NET
                WebOperationContext.Current.OutgoingResponse.SuppressEntityBody = true;
            }
            catch (Exception ex)
            {
                throw new FaultException(ex.Message);
                
            }
        }

        /// <summary>
        /// 获取配送箱数量信息(配送箱数量 费用...)
        /// </summary>
        /// <param name="packboxno"></param>
        /// <param name="depid"></param>
        public List<CheckPudInfoMod> GetBoxCountByNo(string packboxno, string depid)
        {
            CheckPudInfoDal dal = new CheckPudInfoDal();
            // Box count and fee information is mapped from the DAL table as it is returned.
            DataTable dt = dal.GetBoxCountByNo(packboxno, depid);
            return dt.GetList<CheckPudInfoMod>();
        }

        /// <summary>
        /// 转移箱确认
        /// </summary>
        /// <param name="unitesendboxserial"></param>
        /// <param name="sendboxserial"></param>
        /// <returns></returns>
        public List<CheckPudInfoMod> GetBoxCountByNoCheck(string unitesendboxserial,string sendboxserial)
        {
            CheckPudInfoDal dal = new CheckPudInfoDal();
            // Both serials are passed as strings and used to confirm the transfer box.
            DataTable dt = dal.GetBoxCountByNoCheck(unitesendboxserial,sendboxserial);
            return dt.GetList<CheckPudInfoMod>();
        }

        /// <summary>
        /// 转移箱扣费计算
        /// </summary>
        /// <param name="unitesendboxserial">转移箱编码：例 AFQYC2014030015412</param>
        /// <returns></returns>
        public List<CheckPudInfoMod> GetboxCountByTow(string unitesendboxserial)
        {
            CheckPudInfoDal dal = new CheckPudInfoDal();
            // The fee calculation for a combined transfer box is read from its code.
            DataTable dt = dal.GetboxCountByTow(unitesendboxserial);
            return dt.GetList<CheckPudInfoMod>();
        }

        /// <summary>
        /// 确认转移箱扣费
        /// </summary>
        /// <param name="sendboxserial"></param>
        public bool InputMoney(int sendboxserial, bool Isunitesendboxserial)
        {
            try
            {

                CheckPudInfoDal dal = new CheckPudInfoDal();
                // Success returns the DAL's boolean; failures are turned into a FaultException
                // with the message.
                return dal.InputMoney(sendboxserial, Isunitesendboxserial);
            }
            catch (Exception ex)
            {
                throw new FaultException(ex.Message);
            }
        }

        #endregion

        #region 仓库协作

        /// <summary>
        /// 查询仓库协助详情
        /// </summary>
        /// <param name="palmno">终端标识</param>
        /// <returns></returns>
        public List<WarehouseAssistMod> GetSubPalmstockdetailtemp(string palmno, string depid)
        {
            WarehouseAssistDal dal = new WarehouseAssistDal();
            // Assistance tasks for one device and department are mapped into WarehouseAssistMod
            // items.
            return dal.GetSubPalmstockdetailtemp(palmno,depid).GetList<WarehouseAssistMod>();
        }
        /// <summary>
        /// 仓库协助提交
        /// </summary>
        /// <param name="serial"></param>
        /// <param name="dealer"></param>
        /// <param name="practicality"></param>
        /// <returns></returns>
        public string upsub_DealWarehouseAssistance(string serial, string dealer, string practicality)
        {
            WarehouseAssistDal dal = new WarehouseAssistDal();
            // Returns the DAL's result string for the assistance record it handles.
            return dal.upsub_DealWarehouseAssistance(serial,dealer,practicality);
        }
        #endregion

        #region 付货业务

        /// <summary>
        /// Reads through the shared _FuHuoCKDal; the flags and filters are passed through
        /// unchanged.
        /// </summary>
        public List<FuHuoCKMod> GetFHCK_DanJu(int HavingFlag, int orderFlag, string depid, string deliverylocation, string billno)
        {
            return _FuHuoCKDal.GetFHCK_DanJu(HavingFlag, orderFlag, depid, deliverylocation, billno);
        }

        /// <summary>
        /// 获取单据明细
        /// </summary>
        /// <param name="fitid"></param>
        /// <param name="depid"></param>
        /// <returns></returns>
        public List<FuHuoCKMod> GetFHCK_DanJuByFit(string fitid, string depid)
        {
            // Only this lookup decodes the part code; GetFHCK_XiangHao and the box methods take
            // their values as sent.
            fitid = GetFitId(fitid);
            return _FuHuoCKDal.GetFHCK_DanJuByFit(fitid, depid);
        }

        /// <summary>
        /// 查询满足单据维度的单据详情-自营
        /// </summary>
        /// <param name="accid"></param>
        /// <param name="depid"></param>
        /// <returns></returns>
        public List<FuHuoCKMod> GetFHCK_XiangHao(string accid, string depid)
        {
            // Self-run bill details for one account and department come from the shared DAL.
            return _FuHuoCKDal.GetFHCK_XiangHao(accid, depid);
        }

        /// <summary>
        /// 新加打包箱
        /// </summary>
        /// <param name="accid"></param>
        /// <param name="accname"></param>
        /// <param name="transportserial"></param>
        /// <param name="packer"></param>
        /// <param name="billway"></param>
        /// <param name="depid"></param>
        /// <param name="isgroup"></param>
        /// <returns></returns>
        public string upsend_PackageBoxAddition(int accid, string accname, string transportserial, string packer, string billway, string depid, int isgroup)
        {
            // Creates a package box with the given carrier and packer data and returns the DAL's
            // result string.
            return _FuHuoCKDal.upsend_PackageBoxAddition(accid, accname, transportserial, packer, billway, depid, isgroup);
        }
        /// <summary>
        /// 销毁整箱
        /// </summary>
        /// <param name="packboxno"></param>
        /// <returns></returns>
        public string upsend_PackageBoxDelPDA(string packboxno)
        {
            // Removes a whole package box by number.
            return _FuHuoCKDal.upsend_PackageBoxDelPDA(packboxno);
        }
        /// <summary>
        /// 检查箱内配件是否都有库存，有则做整箱出库
        /// </summary>
        /// <param name="depidw">出货方</param>
        /// <param name="deliveryer">出库人</param>
        /// <param name="packagenoall">打包箱号组，用，隔开</param>
        /// <returns></returns>
        public string upsend_WareStockUpByBox(string depidw, string deliveryer, string packagenoall)
        {
            // packagenoall holds box numbers separated by commas, in the form the DAL expects.
            return _FuHuoCKDal.upsend_WareStockUpByBox(depidw, deliveryer, packagenoall);
        }
        /// <summary>
        /// PDA打印完成后改变打印箱状态
        /// </summary>
        /// <param name="packboxno"></param>
        /// <param name="isinform"></param>
        /// <param name="packer"></param>
        /// <returns></returns>
        public string upsend_PackFeeBillUpdatePrintStatus(string packboxno, int isinform, string packer)
        {
            // Sets the box's print status once the device has printed it.
            return _FuHuoCKDal.upsend_PackFeeBillUpdatePrintStatus(packboxno,isinform,packer);
        }

        public List<FuHuoCKMod> GetFHList(string billnoStr, string flag)
        {
            // billnoStr and flag are passed through to the DAL unparsed.
            return _FuHuoCKDal.GetFHList(billnoStr, flag);
        }
        public string upware_StockPayFitPDA(string billno, string fittingscoding, string stocktype, int dealcount, string loginid,string packboxno)
        {
            // The code is decoded and then mapped to the ERP code before the pick is recorded
            // against the package box.
            fittingscoding = GetFitId(fittingscoding);
            fittingscoding = GetErpFitId(fittingscoding);
            return _FuHuoCKDal.upware_StockPayFitPDA(billno, fittingscoding, stocktype, dealcount, loginid, packboxno);
        }
        public string upware_StockPayFitPDACancel(string billno, string fittingscoding, string stocktype, int dealcount, string packboxno)
        {
            // The cancel path converts the code the same way, so a pick and its cancellation refer
            // to the same ERP code.
            fittingscoding = GetFitId(fittingscoding);
            fittingscoding = GetErpFitId(fittingscoding);
            return _FuHuoCKDal.upware_StockPayFitPDACancel(billno, fittingscoding, stocktype, dealcount, packboxno);
        }

        /// <summary>
        /// 加入合箱,不存在则新增一箱。箱小于制定数量则不新增，需要先关箱进行扣费
        /// </summary>
        /// <param name="accid"></param>
        /// <param name="accname"></param>
        /// <param name="transportserial"></param>
        /// <param name="packer"></param>
        /// <param name="billway"></param>
        /// <param name="depid"></param>
        /// <param name="billserial"></param>
        /// <param name="packcount"></param>
        /// <returns></returns>
        public string upsend_PackageBoxAdditionGroup(int accid, string accname, int transportserial, string packer, string billway, string depid,int billserial,int packcount)
        {
            // Adds the bill to a combined box; the DAL handles creating a new box or refusing one.
            return _FuHuoCKDal.upsend_PackageBoxAdditionGroup(accid, accname, transportserial, packer, billway, depid, billserial, packcount);
        }
        /// <summary>
        /// 付货出库
        /// </summary>
        /// <param name="billno"></param>
        /// <param name="packagecount"></param>
        /// <param name="deliveryer"></param>
        /// <param name="accid"></param>
        /// <param name="depid"></param>
        /// <returns></returns>
        public string upsend_WareStockUpBySellbill(string billno, int packagecount, string deliveryer, int accid, string accname,string billway, string selltype, string depid)
        {
           

            // Logs the input without the client address, so this path does not run the blocklist
            // or the hour check.
            PELVALIO.WCF.Service.LogMsg.Log("[upsend_WareStockUpBySellbill]input=" + new { billno, packagecount, deliveryer, accid, accname, billway, selltype, depid }.ToJson());
            string packagenoall = "";
            // The DAL fills packagenoall through the out parameter with the box numbers it
            // shipped.
            string res = _FuHuoCKDal.upsend_WareStockUpBySellbill(billno, packagecount, deliveryer, accid, depid, out packagenoall);

            // The case-sensitive test for "error" returns only the result and skips the print
            // request.
            if (res.Contains("error"))
            {
                return new { result = res}.ToJson();
            }
            // The print request combines the static customerId, the department and the shipped box
            // numbers with values that are used only here: billway, selltype and accname.
            var req = new
            {
                customerId = customerId,
                branchid = depid,
                exMessage = "完成付货出库",
                result = packagenoall,
                billway = billway,
                selltype = selltype,
                accname=accname,
                billno=billno
            };
            PELVALIO.WCF.Service.LogMsg.Log("[upsend_WareStockUpBySellbill]打印req=" + req.ToJson());
            // The JSON is posted to the configured print URL. The response is only logged and does
            // not change the result, while an exception from the post is not caught and becomes a
            // fault after the shipment has been recorded.
            string waitPrintres = SYRETO.Service.Common.HttpService.Post(req.ToJson(), PDAtoPrintUrl);
            PELVALIO.WCF.Service.LogMsg.Log("[upsend_WareStockUpBySellbill]打印res=" + waitPrintres);
            // The client receives the DAL result and the box numbers as JSON.
            return new { result = res, packagenoall }.ToJson();

        }
        /// <summary>
        /// 返库
        /// </summary>
        /// <param name="billno"></param>
        /// <returns></returns>
        public string upware_OverStockBackToWare(string billno)
        {
            // Returns a bill's surplus stock to the warehouse and returns the DAL's result string.
            return _FuHuoCKDal.upware_OverStockBackToWare(billno);
        }


        /// <summary>
        /// 获取付货执行信息
        /// </summary>
        /// <param name="packboxno"></param>
        /// <returns></returns>
        public List<FuHuoCKMod> GetFHZXInfo(string packboxno)
        {
            // Shipping execution details for one package box.
            return _FuHuoCKDal.GetFHZXInfo( packboxno);
        }

        public string upSend_PackageBoxDelete(string packboxno, int billserial)
        {
            // Deletes a package box from a bill and returns the DAL's result.
            return _FuHuoCKDal.upSend_PackageBoxDelete(packboxno, billserial);
        }

        #endregion



        #region 打印数据获取
        public FuHuoDYData GetDaYinData(string id, int isZX, string depid, string loginid,string jianshuNum,string accid)
        {
            // The print data comes from _FuHuoCKDal, not from _PrintDataDal.
            return _FuHuoCKDal.GetDaYinData(id, isZX, depid, loginid, jianshuNum,accid);
        }
        #endregion



        #region 调价

        public GalreVio.DAL.fitPrintData GetFitPrintData(string fitid,string depid)
        {
            // The part code is decoded before the price-label data is read.
            fitid = GetFitId(fitid);
            return _PrintDataDal.GetFitPrintData(fitid, depid);
        }

        #endregion

        #region 分货

        public List<FenHuoData> GetFenHuoListByFitId(string depid, string fitid)
        {
            // Decodes the part code, then lists the sorting rows for this department.
            fitid = GetFitId(fitid);
            return _FenHuoDal.GetFenHuoListByFitId(depid, fitid);
        }

        /// <summary>
        /// 分货上架
        /// </summary>
        /// <param name="billno"></param>
        /// <param name="stocktype"></param>
        /// <param name="fitid"></param>
        /// <param name="DivideUpQty"></param>
        /// <param name="loginname"></param>
        /// <param name="SendToNail"></param>
        /// <returns></returns>
        public string upware_DividePalmStockDetail(string billno, string stocktype, string fitid, string DivideUpQty, string loginname, int SendToNail)
        {
            // Decodes the part code before putting the sorted quantity on the shelf; DivideUpQty
            // stays a string.
            fitid = GetFitId(fitid);
            return _FenHuoDal.upware_DividePalmStockDetail(billno, stocktype, fitid, DivideUpQty, loginname, SendToNail);
        }

        public List<FuHuoCKMod> GetFenHuoZDMX(string flag, string billno, int accid, string depidw)
        {
            // Account and shipper department are passed through; nothing is decoded.
            return _FenHuoDal.GetFenHuoZDMX(flag, billno, accid, depidw);
        }

        #endregion

        #region 次品录入

        public List<ware_defectiveGoodsData> GetWare_defectiveGoodsData(string fitid, string depid)
        {
            // The part code is used as sent, without GetFitId.
            return _defectiveGoodsDal.GetWare_defectiveGoodsData(fitid, depid);
        }

        public int addWare_defectiveGoods(string fitid, string depid, string description, int defectiveGoodsHeaderID, string loginid)
        {
            // Adds a defect under the given header and returns the integer the DAL returns.
            return _defectiveGoodsDal.addWare_defectiveGoods(fitid, depid, description, defectiveGoodsHeaderID, loginid);
        }

        public List<ware_defectiveGoodsDetailData> GetWare_defectiveGoodsDetailData(int defectiveGoodsHeaderID)
        {
            // Details for one defect header are returned from the shared DAL.
            return _defectiveGoodsDal.GetWare_defectiveGoodsDetailData(defectiveGoodsHeaderID);
        }

        public int DelWare_defectiveGoodsDetailData(int defectiveGoodsDetailID)
        {
            // Deletes one detail row and returns the DAL's integer result.
            return _defectiveGoodsDal.DelWare_defectiveGoodsDetailData(defectiveGoodsDetailID);
        }

        public int addDefectiveGoodsImage(int defectiveGoodsDetailID, int fileID, string loginid)
        {
            // Links an uploaded file id to a defect detail row.
            return _defectiveGoodsDal.addDefectiveGoodsImage(defectiveGoodsDetailID, fileID, loginid);
        }

        public List<string> GetDefectiveGoodsImage(int defectiveGoodsDetailID)
        {
            fitImageDal imageDal = new fitImageDal();
            // A new fitImageDal is created for each call, as in GetFitImgUrl.
            return imageDal.GetDefectiveGoodsImage(defectiveGoodsDetailID);
        }

        #endregion

        #region 调拨结算

        /// <summary>
        /// 获取调拨转换单
        /// </summary>
        /// <param name="depid"></param>
        /// <returns>包裹箱号第一条存提示信息</returns>
        public List<string> GetDBSend_packagebox(string depid)
        {
            return _DBJSDal.GetDBSend_packagebox(depid);
        }

        /// <summary>
        /// 调拨入库确认
        /// </summary>
        /// <returns></returns>
        public int upsend_packageboxreceive(string packboxno, string loginid)
        {
            // Confirms receipt of a transfer box by number and login and returns the DAL's
            // integer.
            return _DBJSDal.upsend_packageboxreceive(packboxno,loginid);
        }

        #endregion





        public string upLoadImage(System.IO.Stream stream){
            try
            {
                // The stream is read to its end through StreamToBytes; the success text is
                // returned once reading completes, and any read error is returned as its message.
                StreamToBytes(stream);
                return "图片上传成功！";
            }
            catch (System.Exception ex)
            {
                return ex.Message;
            }

        }


        public byte[] StreamToBytes(System.IO.Stream stream)
        {
            // 读到流的末尾：请求流不能定位，也没有长度
            using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
            {
                // CopyTo reads until the stream ends and holds the whole body in memory; the
                // stream passed in is not disposed here.
                stream.CopyTo(ms);
                return ms.ToArray();
            }
        }




        /// <summary>
        /// 测试传值
        /// </summary>
        /// <param name="name"></param>
        /// <param name="pwd"></param>
        /// <returns></returns>
        public string testPost(string name, string pwd)
        {
            // Returns the two values joined with no separator, such as "ab" + "12" giving "ab12".
            return name+pwd;
        }
        public List<test1> GetTable()
        {
            // Builds fixed sample data without any database: 50 identical rows in columns a, b and
            // c, mapped into test1 items.
            DataTable dt=new DataTable(); 
            dt.Columns.Add("a");
            dt.Columns.Add("b");
            dt.Columns.Add("c");
            for (int i = 0; i < 50; i++)
			{
			  DataRow dr=dt.NewRow();
              dr[0] = "11111111";
              dr[1] = "222222222222222";
              dr[2] = "333333333333333333333333";
               dt.Rows.Add(dr);
			}
            
            // The table name is set only after all rows are added, just before the mapping.
            dt.TableName = "aaa";
            return dt.GetList<test1>();
        }
    }
}
