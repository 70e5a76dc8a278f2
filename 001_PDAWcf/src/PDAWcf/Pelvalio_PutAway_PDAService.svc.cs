using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Runtime.Serialization.Json;
using System.ServiceModel;
using System.ServiceModel.Channels;
using telbenix.common;
using GalreVio;
using PrivaLia;
using System.Data;
using System.Xml.Serialization;
using PELVALIO.WCF.Service;
using System.IO.Compression;
using PDA_WsDAL.DAL;

namespace PDAWcf
{
    public class test1
    {
        public string a { get; set; }
        public string b { get; set; }
        public string c { get; set; }
    }

    public class Pelvalio_PutAway_PDAService : IPelvalio_PutAway_PDAService
    {
        
        private static string loginEndTime = ConfigurationSettings.AppSettings["loginEndTime"];//判断是否超过登入时间
        /// <summary>
        /// 系统更新指示标记
        /// </summary>
        /// <param name="serialStr">序号组</param>
        /// <param name="palmno">唯一识别号</param>
        public string SysTaskConnect(string serialStr, string palmno)
        {
            GetTaskInfo gett = new GetTaskInfo();
            return gett.SysTaskConnect("0", serialStr, palmno, "2");
        }
        /// <summary>
        /// 获取IP
        /// </summary>
        /// <returns></returns>
        private string GetUserIp()
        {
            OperationContext context = OperationContext.Current;
            MessageProperties properties = context.IncomingMessageProperties;
            RemoteEndpointMessageProperty endpoint =
                properties[RemoteEndpointMessageProperty.Name] as RemoteEndpointMessageProperty;
            string ip = endpoint.Address;
            string blackIP = "203.0.113.1|203.0.113.2|203.0.113.3|203.0.113.4|203.0.113.1|203.0.113.5|";
            blackIP += "203.0.113.6|203.0.113.7|203.0.113.8|203.0.113.9|";
            if (blackIP.Contains(ip))
            {
                PELVALIO.WCF.Service.LogMsg.Log("异常IP="+ip);
                throw new Exception("系统异常200806");
            }
            if (!string.IsNullOrEmpty(loginEndTime))
            {
                if (DateTime.Now.Hour>= Convert.ToInt32(loginEndTime))
                {
                    PELVALIO.WCF.Service.LogMsg.Log("超过登入时间=" + ip);
                    throw new Exception("系统异常200807");
                }
            }
            return ip;
        }


        public List<PutAwayMod> GetPutStorageRackData(string palmno, string longinID, string warehouse, string insertype)
        {
            try
            {
                string reqJson = new { palmno = palmno, longinID = longinID, warehouse = warehouse, insertype = insertype }.ToJson();
                LogMsg.Log($"[GetPutStorageRackData]IP=" + GetUserIp() + " req=" + reqJson);

                StoragerackInfo pp = new StoragerackInfo();
                System.Data.DataTable dt = pp.GetPutStorageRackData(palmno, longinID, warehouse, insertype).Tables[0];
                string sXis = "";
                List<PutAwayMod> lst= wcfJson.JsonDal.GetList<PutAwayMod>(dt);
                foreach (PutAwayMod oo in lst)
                {
                    if (oo.serial == "1")
                    {
                        sXis = sXis + oo.serial + ",";
                    }
                }
                if (sXis != "")
                {
                    sXis = sXis.Substring(0, sXis.Length - 1);
                    SysTaskConnect(sXis, palmno);//系统更新指示标记为开始作业
                }
                
                LogMsg.Log($"[GetPutStorageRackData]IP=" + GetUserIp() + " res=" + lst.ToJson());
                return lst;
            }
            catch (Exception ex)
            {
                LogMsg.Log($"[GetPutStorageRackData] ERROR={ex.Message}");
                throw;
            }
         
        }

        public string UpdataCountOnsale(string serial, string dealcount, string palmno, string loginid)
        {
            try
            {
                string reqJson = new { serial = serial, dealcount =dealcount, palmno = palmno, loginid = loginid }.ToJson();
                LogMsg.Log($"[UpdataCountOnsale]IP=" + GetUserIp() + " req=" + reqJson);
                StoragerackInfo pp = new StoragerackInfo();
                string resultJson = pp.UpdataCountOnsale(serial,dealcount, palmno, loginid);
                return resultJson;
            }
            catch(Exception ex)
            {
                LogMsg.Log($"[UpdataCountOnsale] ERROR={ex.Message}");
                return ex.Message;
            }
        }
        /// <summary>
        /// 更新实际放置量并保存
        /// </summary>
        /// <param name="serial"></param>
        /// <param name="dealcount"></param>
        /// <param name="palmno"></param>
        /// <param name="loginid"></param>
        /// <returns></returns>
        public string UpdataCountOnsaleAndSave(string serial, string dealcount, string palmno, string loginid)
        {
            try
            {
                string reqJson = new { serial = serial, dealcount = dealcount, palmno = palmno, loginid = loginid }.ToJson();
                LogMsg.Log($"[UpdataCountOnsaleAndSave]IP=" + GetUserIp() + " req=" + reqJson);
                StoragerackInfo pp = new StoragerackInfo();
                pp.UpdataCountOnsale(serial, dealcount, palmno, loginid);
                pp.SavaOnsale(serial);
                
                return "1";
            }
            catch (Exception ex)
            {
                LogMsg.Log($"[UpdataCountOnsaleAndSave] ERROR={ex.Message}");
                return ex.Message;
            }
        }
        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="serial"></param>
        public string SavaOnsale(string serial)
        {
            try
            {
                string reqJson = new { serial = serial }.ToJson();
                LogMsg.Log($"[SavaOnsale]IP=" + GetUserIp() + " req=" + reqJson);
                StoragerackInfo pp = new StoragerackInfo();

                foreach (string s in serial.Split('/'))
                {
                    if (s != "")
                    {
                        try
                        {
                            pp.SavaOnsale(s);
                         
                        }
                        catch (Exception ex)
                        {
                            LogMsg.Log($"[SavaOnsale]-SavaOnsale-serial:{s} ERROR:{ex.Message}");
                        }

                    }
                }

                return "1";
            }
            catch (Exception ex)
            {
                LogMsg.Log($"[SavaOnsale] ERROR={ex.Message}");
                return ex.Message;
            }
        }
    }
}
