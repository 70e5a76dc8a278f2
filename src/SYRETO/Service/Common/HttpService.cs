/*
 * Sends blocking HTTP requests through HttpWebRequest and returns the response body as a UTF-8
 * string with leading and trailing whitespace trimmed. Both Post overloads encode the body as
 * UTF-8, write it out and then wait for the response. They report any failure as a string starting
 * with "error" rather than throwing, while Get lets exceptions reach the caller. Every method
 * first changes process-wide ServicePointManager settings, so an https call also installs
 * CheckValidationResult as the certificate callback for all later requests in the process. Each
 * method closes the response and aborts the request in its finally block, whether or not the call
 * succeeded.
 */
using System;
using System.Net;
using System.IO;
using System.Text;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;

namespace SYRETO.Service.Common
{
    /// <summary>
    /// HTTP请求工具类，用于请求外部资源
    /// </summary>
    public class HttpService
    {
        /// <summary>
        /// 验证HTTPS安全证书
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="certificate"></param>
        /// <param name="chain"></param>
        /// <param name="errors"></param>
        /// <returns></returns>
        public static bool CheckValidationResult(object sender, System.Security.Cryptography.X509Certificates.X509Certificate certificate, System.Security.Cryptography.X509Certificates.X509Chain chain, System.Net.Security.SslPolicyErrors errors)
        {
            // Accepts the server certificate only when no policy error was reported, so a name
            // mismatch, an untrusted chain or a missing certificate makes the request fail.
            return errors == System.Net.Security.SslPolicyErrors.None;
        }

        /// <summary>
        /// POST提交http请求（请求异常时返回以error开头的信息）
        /// </summary>
        /// <param name="reqData">提交数据</param>
        /// <param name="url">url地址（http协议）</param>
        /// <param name="timeout">超时时间（秒）</param>
        /// <param name="ContentType">提交方式</param> 
        public static string Post(string reqData, string url, int timeout = 100, string ContentType = "application/json;charset=UTF-8")
        {
            // Forces a full garbage collection on every call, before the request is built.
            GC.Collect();
            string result = "";
            System.Net.HttpWebRequest request = null;
            System.Net.HttpWebResponse httpResponse = null;
            System.IO.Stream requestStream = null;

            try
            {
                // This limit applies to the whole process and affects ServicePoint objects created
                // after it is set, not only this request.
                System.Net.ServicePointManager.DefaultConnectionLimit = 200;
                if (url.StartsWith("https", StringComparison.OrdinalIgnoreCase))
                {
                    // The callback is assigned only for https URLs, but once set it stays in place
                    // for every later connection in the process, including connections made
                    // outside this class.
                    System.Net.ServicePointManager.ServerCertificateValidationCallback = new System.Net.Security.RemoteCertificateValidationCallback(CheckValidationResult);
                }

                request = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(url);

                request.Method = "POST";
                // The timeout is given in seconds and HttpWebRequest expects milliseconds, so the
                // default of 100 becomes 100000 ms.
                request.Timeout = timeout * 1000;
                request.ContentType = ContentType;

                // ContentLength must be the byte count, not the character count: a body of two
                // Chinese characters is 6 UTF-8 bytes.
                byte[] data = System.Text.Encoding.UTF8.GetBytes(reqData);
                request.ContentLength = data.Length;

                requestStream = request.GetRequestStream();
                requestStream.Write(data, 0, data.Length);
                requestStream.Close();

                // GetResponse throws WebException for error status codes such as 404 or 500 as
                // well as for timeouts, and the catch below turns that into an error string.
                httpResponse = (System.Net.HttpWebResponse)request.GetResponse();

                System.IO.StreamReader streamReader = new System.IO.StreamReader(httpResponse.GetResponseStream(), System.Text.Encoding.UTF8);
                // Trim strips surrounding whitespace, so a body of " ok\n" is returned as "ok".
                result = streamReader.ReadToEnd().Trim();
                streamReader.Close();
            }
            catch (Exception ex)
            {
                // Callers detect failure by the "error" prefix, and the exception message follows
                // it directly with no separator.
                return "error" + ex.Message;
            }
            finally
            {
                //关闭连接和流
                if (httpResponse != null)
                {
                    // The finally block also runs after the early return from catch, so the
                    // response is released on both the success and the failure path.
                    httpResponse.Close();
                }
                //关闭连接
                if (request != null)
                {
                    // Abort is called even when no response was obtained, so a request that failed
                    // while writing its body is also torn down.
                    request.Abort();
                }
            }

            return result;
        }


        /// <summary>
        /// post提交数据报文（请求异常时返回以error开头的信息）
        /// </summary>
        /// <param name="xml">提交数据</param>
        /// <param name="url">url地址</param>
        /// <param name="isUseCert">是否使用证书</param>
        /// <param name="timeout">超时时间</param>
        /// <param name="ContentType">提交方式</param> 
        /// <param name="SSLCERT_PATH">证书路径</param>
        /// <param name="SSLCERT_PASSWORD">证书密码</param>
        /// <returns></returns>
        public static string Post(string xml, string url, bool isUseCert, int timeout, string ContentType = "text/xml", string SSLCERT_PATH = "", string SSLCERT_PASSWORD = "")
        {
            // Follows the same steps as the other Post overload, except that timeout has no
            // default and the content type defaults to text/xml.
            GC.Collect();
            string result = "";

            System.Net.HttpWebRequest request = null;
            System.Net.HttpWebResponse httpResponse = null;
            System.IO.Stream requestStream = null;

            try
            {
                System.Net.ServicePointManager.DefaultConnectionLimit = 200;
                if (url.StartsWith("https", StringComparison.OrdinalIgnoreCase))
                {
                    System.Net.ServicePointManager.ServerCertificateValidationCallback = new System.Net.Security.RemoteCertificateValidationCallback(CheckValidationResult);
                }
                request = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(url);

                request.Method = "POST";
                request.Timeout = timeout * 1000;
                request.ContentType = ContentType;

                byte[] data = System.Text.Encoding.UTF8.GetBytes(xml);
                request.ContentLength = data.Length;

                requestStream = request.GetRequestStream();
                requestStream.Write(data, 0, data.Length);
                requestStream.Close();

                httpResponse = (System.Net.HttpWebResponse)request.GetResponse();

                System.IO.StreamReader streamReader = new System.IO.StreamReader(httpResponse.GetResponseStream(), System.Text.Encoding.UTF8);
                result = streamReader.ReadToEnd().Trim();
                streamReader.Close();
            }
            catch (System.Threading.ThreadAbortException)
            {
                // ResetAbort cancels the thread abort, so execution continues past the try
                // statement and the method returns result as it stands, which is empty unless the
                // body had already been read.
                System.Threading.Thread.ResetAbort();
            }
            catch (System.Net.WebException wex)
            {
                //timeout
                return "error" + wex.Message;
            }
            catch (Exception ex)
            {
                // Other failures get the same "error" prefix as a WebException; for example, a
                // null url fails at StartsWith and comes back as an error string.
                return "error" + ex.Message;
            }
            finally
            {
                //关闭连接
                if (httpResponse != null)
                {
                    httpResponse.Close();
                }
                //关闭连接
                if (request != null)
                {
                    request.Abort();
                }
            }
            return result;
        }

        /// <summary>
        /// get提交url请求
        /// </summary>
        /// <param name="url">url地址</param>
        public static string Get(string url)
        {
            // Unlike the Post methods, Get sends no body and sets no timeout, so HttpWebRequest's
            // default of 100 seconds applies.
            GC.Collect();
            string result = "";
            System.Net.HttpWebRequest request = null;
            System.Net.HttpWebResponse httpResponse = null;

            try
            {
                System.Net.ServicePointManager.DefaultConnectionLimit = 200;
                if (url.StartsWith("https", StringComparison.OrdinalIgnoreCase))
                {
                    System.Net.ServicePointManager.ServerCertificateValidationCallback = new System.Net.Security.RemoteCertificateValidationCallback(CheckValidationResult);
                }

                request = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(url);
                request.Method = "GET";


                httpResponse = (System.Net.HttpWebResponse)request.GetResponse();

                System.IO.StreamReader streamReader = new System.IO.StreamReader(httpResponse.GetResponseStream(), System.Text.Encoding.UTF8);
                result = streamReader.ReadToEnd().Trim();
                streamReader.Close();
            }
            catch (Exception)
            {
                // Rethrowing keeps the original stack trace, so WebException and other failures
                // reach the caller, while the finally block still closes the response and aborts
                // the request.
                throw;
            }
            finally
            {
                //关闭连接和流

                if (httpResponse != null)
                {
                    httpResponse.Close();
                }
                //关闭连接
                if (request != null)
                {
                    request.Abort();
                }
            }
            return result;
        }

    }
}
