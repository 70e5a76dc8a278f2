/*
 * On application start, calls DecodeSql.GetSqlConnect and then starts pdaCacheDal's user-list
 * thread; on application end, calls its matching end method. The session, request, authentication
 * and error handlers are empty, so those events do nothing here.
 */
using SYRETO.Service.Common;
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
    public class Global : System.Web.HttpApplication
    {

        protected void Application_Start(object sender, EventArgs e)
        {
            DecodeSql.GetSqlConnect();
            GalreVio.pdaCacheDal.clearUserListThread();
        }

        protected void Session_Start(object sender, EventArgs e)
        {

        }


        protected void Application_BeginRequest(object sender, EventArgs e)
        {

        }

        protected void Application_AuthenticateRequest(object sender, EventArgs e)
        {

        }

        protected void Application_Error(object sender, EventArgs e)
        {

        }

        protected void Session_End(object sender, EventArgs e)
        {

        }

        protected void Application_End(object sender, EventArgs e)
        {
            GalreVio.pdaCacheDal.clearUserListThreadEnd();
        }
    }
}
