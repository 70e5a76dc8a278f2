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
    public partial class Pelvalio_PutAway_PDAService : IPelvalio_PutAway_PDAService
    {
    }
}
