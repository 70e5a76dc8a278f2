using System;
using System.Linq;
using System.Runtime.Serialization.Json;
using System.Text;
using System.IO;
using System.IO.Compression;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Web;
using LitJson;
using Pelvalio.PDA.Model.DAL;
using GalreVio.DAL;

namespace PDAWcf
{
    public partial class PDA_Android_UpLoadImage : IPDA_Android_UpLoadImage
    {
    }
}
