using System;
using System.Net;
using System.IO;
using System.Text;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;

namespace SYRETO.Service.Common
{
    /// <summary>
    /// HttpService 的摘要说明
    /// </summary>
    public class HttpService
    {
        public static bool CheckValidationResult(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors errors)
        {
            return errors == SslPolicyErrors.None; //仅接受有效证书
        }
        /// <summary>
        /// 功能: 用post方式向HTTP地址发送数据
        /// </summary>
        /// <param name="reqData">请求数据</param>
        /// <returns>返回http交互接受结果</returns>
        public static string Post(string reqData, string url, int timeout = 100, string ContentType = "application/json;charset=UTF-8")
        {
            GC.Collect(); //启动回收器进行垃圾收集

            string responseContent = ""; // 响应的结果
            HttpWebRequest httpWebRequest = null; // 请求
            HttpWebResponse httpWebResponse = null; // 响应
            Stream reqStream = null;
            try
            {
                ServicePointManager.DefaultConnectionLimit = 200; //默认2

                //设置https验证方式
                if (url.StartsWith("https", StringComparison.OrdinalIgnoreCase))
                {
                    ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(CheckValidationResult);
                }
                //创建请求
                httpWebRequest = WebRequest.Create(url) as HttpWebRequest;
                httpWebRequest.Method = "POST"; // 请求方式
                httpWebRequest.Timeout = timeout * 1000; // 超时时间 
                httpWebRequest.ContentType = ContentType; //"application/json;charset=UTF-8"

                byte[] buff = Encoding.UTF8.GetBytes(reqData);
                httpWebRequest.ContentLength = buff.Length;
                reqStream = httpWebRequest.GetRequestStream();
                reqStream.Write(buff, 0, buff.Length); //写入参数
                reqStream.Close();

                httpWebResponse = httpWebRequest.GetResponse() as HttpWebResponse; //获取响应

                StreamReader reader = new StreamReader(httpWebResponse.GetResponseStream(), Encoding.UTF8);
                responseContent = reader.ReadToEnd().Trim();
                reader.Close();

            }
            catch (Exception ex)
            {
                return "error"+ex.Message;
            }
            finally
            {
                //关闭连接和流
                if (httpWebResponse != null)
                {
                    httpWebResponse.Close();
                }
                if (httpWebRequest != null)
                {
                    httpWebRequest.Abort();
                }
            }
            return responseContent;
        }

        /// <summary>
        /// 功能: 用post方式向HTTP地址发送xml格式数据
        /// </summary>
        /// <param name="xml">形如<xml></xml></param>
        /// <returns>返回http交互接受结果</returns>
        public static string Post(string xml, string url,bool isUseCert, int timeout,string ContentType = "text/xml", string SSLCERT_PATH = "", string SSLCERT_PASSWORD = "")
        {
            GC.Collect(); //启动回收器进行垃圾收集

            string responseContent = ""; // 响应的结果
            HttpWebRequest httpWebRequest = null; // 请求
            HttpWebResponse httpWebResponse = null; // 响应
            Stream reqStream = null;
            try
            {
                ServicePointManager.DefaultConnectionLimit = 200; //默认2

                //设置https验证方式
                if (url.StartsWith("https", StringComparison.OrdinalIgnoreCase))
                {
                    ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(CheckValidationResult);
                }
                //创建请求
                httpWebRequest = WebRequest.Create(url) as HttpWebRequest;
                httpWebRequest.Method = "POST"; // 请求方式
                httpWebRequest.Timeout = timeout * 1000; // 超时时间 
                httpWebRequest.ContentType = ContentType; //"application/json;charset=UTF-8"

                byte[] buff = Encoding.UTF8.GetBytes(xml);
                httpWebRequest.ContentLength = buff.Length;
                reqStream = httpWebRequest.GetRequestStream();
                reqStream.Write(buff, 0, buff.Length); //写入参数
                reqStream.Close();

                httpWebResponse = httpWebRequest.GetResponse() as HttpWebResponse; //获取响应

                StreamReader reader = new StreamReader(httpWebResponse.GetResponseStream(), Encoding.UTF8);
                responseContent = reader.ReadToEnd().Trim();
                reader.Close();

            }
            catch (System.Threading.ThreadAbortException e)
            {
                System.Threading.Thread.ResetAbort();
            }
            catch (WebException e)
            {
                WebExceptionStatus status = e.Status;
            }
            catch (Exception ex)
            {
                //异步请求超时会返回空，需要进行特殊处理
            }
            finally
            {
                //关闭连接和流
                if (httpWebResponse != null)
                {
                    httpWebResponse.Close();
                }
                if (httpWebRequest != null)
                {
                    httpWebRequest.Abort();
                }
            }
            return responseContent;
        }

        /// <summary>
        /// 发送get请求
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        public static string Get(string url)
        {
            GC.Collect(); //启动回收器进行垃圾收集

            string responseContent = ""; // 响应的结果
            HttpWebRequest httpWebRequest = null; // 请求
            HttpWebResponse httpWebResponse = null; // 响应
            try
            {
                ServicePointManager.DefaultConnectionLimit = 200; //默认2

                //设置https验证方式
                if (url.StartsWith("https", StringComparison.OrdinalIgnoreCase))
                {
                    ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(CheckValidationResult);
                }
                //创建请求
                httpWebRequest = WebRequest.Create(url) as HttpWebRequest;
                httpWebRequest.Method = "GET"; // 请求方式

                httpWebResponse = httpWebRequest.GetResponse() as HttpWebResponse; //获取响应

                StreamReader reader = new StreamReader(httpWebResponse.GetResponseStream(), Encoding.UTF8);
                responseContent = reader.ReadToEnd().Trim();
                reader.Close();

            }
            catch (Exception ex)
            {
                throw;
            }
            finally
            {
                //关闭连接和流
                if (httpWebResponse != null)
                {
                    httpWebResponse.Close();
                }
                if (httpWebRequest != null)
                {
                    httpWebRequest.Abort();
                }
            }
            return responseContent;
        }
    }
}
