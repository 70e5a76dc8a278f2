using System;
using System.ServiceModel.Web;
using System.ServiceModel;
using System.IO;

namespace PDAWcf
{
    public partial interface IPDA_Android_UpLoadImage
    {
    }
}
