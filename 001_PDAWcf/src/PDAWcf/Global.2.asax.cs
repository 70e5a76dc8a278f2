using System;
using System.Web;
using GalreVio;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Web.SessionState;

namespace PDAWcf
{
    /// <summary>
    /// 站点的全局方法用global.asax来实现。Global.asax.cs是新的后台代码
    /// </summary>
    public partial class Global : System.Web.HttpApplication
    {
    }
}
