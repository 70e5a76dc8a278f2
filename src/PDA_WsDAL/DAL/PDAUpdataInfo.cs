/*
 * Returns the PdaVer and Url application settings as a two-element array, version first; a missing
 * key leaves a null entry.
 */
using System.Configuration;

namespace PDA_WsDAL.DAL
{
   public class PDAUpdataInfo
    {
       /// <summary>
       /// 更新接口
       /// </summary>
       /// <returns></returns>
       public string[] GetPdaVersion()
       {
           string ver = ConfigurationSettings.AppSettings["PdaVer"];
           string url = ConfigurationSettings.AppSettings["Url"];
           return new string[] {ver,url};
       }
    }
}
