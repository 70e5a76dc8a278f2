/*
 * Serves put-away (shelving) operations to handheld devices. Each public method logs its request
 * through GetUserIp, creates a StoragerackInfo and delegates the work to it. GetUserIp throws for
 * listed addresses and after the configured end hour, which stops the request before any database
 * work. By convention "1" means success, and any other string is an error message.
 * GetPutStorageRackData rethrows its errors, while the other methods return them as text.
 */
using PELVALIO.WCF.Service;
using System;
using System.Data;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Web;
using telbenix.common;
using PDA_WsDAL.DAL;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Runtime.Serialization.Json;
using GalreVio;
using PrivaLia;
using System.Xml.Serialization;
using System.IO.Compression;


namespace PDAWcf
{


    /// <summary>
    /// 提供给PDA上架回库操作的WCF服务类
    /// </summary>
    public class Pelvalio_PutAway_PDAService : IPelvalio_PutAway_PDAService
    {

        /// <summary>
        /// 系统任务连接字段表
        /// <param name="serialStr">物理库位列</param>
        /// <param name="palmno">登录用户PDA编号</param>
        /// <returns> 1-成功 其它-失败原因</returns>
        /// </summary>
        public string SysTaskConnect(string serialStr, string palmno)
        {
            GetTaskInfo getTaskInfo = new GetTaskInfo();
            // Passes the fixed arguments "0" and "2" around the caller's serial list and device
            // number.
            return getTaskInfo.SysTaskConnect("0", serialStr, palmno,"2");
        }


        /// <summary>
        /// 获取上架目标库位限制
        /// <param name="palmno">登录用户PDA编号</param>
        /// <param name="insertype">上架类型  0 全部  1 整箱  2 拆零  3 退货  4 返修</param>
        /// <returns>上架数据列表</returns>
        /// </summary>
        public List<PutAwayMod> GetPutStorageRackData(string palmno, string longinID, string warehouse, string insertype)
        {
            try
            {
                PELVALIO.WCF.Service.LogMsg.Log("[GetPutStorageRackData]IP=" + GetUserIp() + " req=" + new
                {
                    palmno = palmno,
                    longinID = longinID,
                    warehouse = warehouse,
                    insertype = insertype
                }.ToJson());
                PDA_WsDAL.DAL.StoragerackInfo storageInfo = new StoragerackInfo();
                // Only the first table of the returned data set is used.
                DataTable dt = storageInfo.GetPutStorageRackData(palmno, longinID, warehouse, insertype).Tables[0];

                string connextStr = "";
                List<PutAwayMod> resultList = wcfJson.JsonDal.GetList<PutAwayMod>(dt);
                // Collects serials whose status is "1"; for example, rows S1 and S3 give "S1,S3,"
                // and the trailing comma is trimmed below.
                foreach (var item in resultList)
                {
                    if (item.status == "1")
                    {
                        connextStr += item.serial + ",";
                    }
                }
                if (connextStr != "")
                {
                    connextStr = connextStr.Substring(0, connextStr.Length - 1);
                    // Links the collected serials as a task; the result string is not checked, so
                    // a failed link does not stop the list being returned.
                    this.SysTaskConnect(connextStr, palmno);
                }
                // GetUserIp runs again here, so its address and hour checks apply a second time
                // after the work is done.
                PELVALIO.WCF.Service.LogMsg.Log("[GetPutStorageRackData]IP=" + GetUserIp() + " res=" + resultList.ToJson());
                return resultList;
            }
            catch (Exception ex)
            {

                PELVALIO.WCF.Service.LogMsg.Log("[GetPutStorageRackData] ERROR=" + ex.Message);
                // A bare throw keeps the original stack trace for the WCF layer.
                throw;
            }
        }

        /// <summary>
        /// 更新实际上架数
        /// </summary>
        public string UpdataCountOnsale(string serial, string dealcount, string palmno, string loginid)
        {
            try
            {
                PELVALIO.WCF.Service.LogMsg.Log("[UpdataCountOnsale]IP=" + GetUserIp() + " req=" + new
                {
                    serial = serial,
                    dealcount = dealcount,
                    palmno = palmno,
                    loginid = loginid
                }.ToJson());
                PDA_WsDAL.DAL.StoragerackInfo storageInfo = new StoragerackInfo();
                return storageInfo.UpdataCountOnsale(serial, dealcount, palmno, loginid);
            }
            catch (Exception ex)
            {
                PELVALIO.WCF.Service.LogMsg.Log("[UpdataCountOnsale] ERROR=" + ex.Message);
                return ex.Message;
            }
        }

        /// <summary>
        /// 更新实际上架数并保存修改
        /// </summary>
        public string UpdataCountOnsaleAndSave(string serial, string dealcount, string palmno, string loginid)
        {
            try
            {
                PELVALIO.WCF.Service.LogMsg.Log("[UpdataCountOnsaleAndSave]IP=" + GetUserIp() + " req=" + new
                {
                    serial = serial,
                    dealcount = dealcount,
                    palmno = palmno,
                    loginid = loginid
                }.ToJson());
                PDA_WsDAL.DAL.StoragerackInfo storageInfo = new StoragerackInfo();
                string result = storageInfo.UpdataCountOnsale(serial, dealcount, palmno, loginid);
                // Saving happens only when the count update returned exactly "1"; otherwise the
                // DAL's message is passed back unchanged.
                if (result != "1")
                {
                    return result;
                }
                // If saving throws, the outer catch returns the message even though the count has
                // already been updated.
                storageInfo.SavaOnsale(serial);
                return "1";
            }
            catch (Exception ex)
            {

                PELVALIO.WCF.Service.LogMsg.Log("[UpdataCountOnsaleAndSave] ERROR=" + ex.Message);
                return ex.Message;
            }
        }

        /// <summary>
        /// 保存修改上架数
        /// </summary>
        public string SavaOnsale(string serial)
        {
            try
            {
                PELVALIO.WCF.Service.LogMsg.Log("[SavaOnsale]IP=" + GetUserIp() + " req=" + new
                {
                    serial = serial
                }.ToJson());
                PDA_WsDAL.DAL.StoragerackInfo storageInfo = new StoragerackInfo();
                // Serials are separated by '/', and empty pieces such as the one after a trailing
                // slash are skipped, so "A/B/" saves A and B.
                string[] arr = serial.Split('/');
                string result = "1";
                for (int i = 0; i < arr.Length; i++)
                {
                    if (arr[i] != "")
                    {
                        // Each serial is saved on its own, so one failure does not stop the rest;
                        // the result keeps the last error message and stays "1" only if all saves
                        // succeed.
                        try
                        {
                            storageInfo.SavaOnsale(arr[i]);
                         }
                        catch (Exception ex)
                        {
                            PELVALIO.WCF.Service.LogMsg.Log("[SavaOnsale]-SavaOnsale-serial:" + arr[i] + " ERROR:" + ex.Message);
                            result = ex.Message;
                        }
                    }
                }
                return result;
            }
            catch (Exception ex)
            {

                PELVALIO.WCF.Service.LogMsg.Log("[SavaOnsale] ERROR=" + ex.Message);
                return ex.Message;
            }
        }

        /// <summary>
        /// 获取客户端IP并校验访问限制
        /// </summary>
        private string GetUserIp()
        {
            // Assumes a current WCF operation context and a remote-endpoint property on the
            // incoming message.
            OperationContext context = OperationContext.Current;
            MessageProperties properties = context.IncomingMessageProperties;
            RemoteEndpointMessageProperty endpoint = properties[RemoteEndpointMessageProperty.Name] as RemoteEndpointMessageProperty;

            string clientIPAddress = endpoint.Address;
            string badIp = "203.0.113.1|203.0.113.2|203.0.113.3|203.0.113.4|203.0.113.1|203.0.113.5|";
            badIp += "203.0.113.6|203.0.113.7|203.0.113.8|203.0.113.9|";
            // The check is a plain substring match against the pipe-separated address list.
            if (badIp.Contains(clientIPAddress))
            {
                PELVALIO.WCF.Service.LogMsg.Log("异常IP=" + clientIPAddress);
                throw new Exception("系统异常200806");
            }


            // An empty or missing setting disables the hour limit.
            if (!string.IsNullOrEmpty(loginEndTime))
            {
                // Example: with the value "22", calls from 22:00 until midnight are rejected; a
                // non-numeric value makes Convert.ToInt32 throw.
                if (DateTime.Now.Hour >= Convert.ToInt32(loginEndTime))
                {
                    PELVALIO.WCF.Service.LogMsg.Log("超过登入时间=" + clientIPAddress);
                    throw new Exception("系统异常200807");
                }
            }

            return clientIPAddress;
        }
        /// <summary>
        /// Static, so the setting is read once when the type is first used and later configuration
        /// edits are not seen.
        /// </summary>
        private static string loginEndTime = System.Configuration.ConfigurationSettings.AppSettings["loginEndTime"];
    }
}
