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
    public partial class HttpService
    {
    }
}
