using SYRETO.Service.Common;
using System;
using System.Web;
namespace PDAWcf
{
    public partial class Global : System.Web.HttpApplication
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
