using System;
using System.Collections.Generic;
using System.ServiceModel.Web;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.IO;
using ModBase.Mod;
using PrivaLia;
using System.ServiceModel.Activation;
using GalreVio.DAL;

namespace PDAWcf
{
  /// <summary>
  /// Every operation here is an HTTP GET bound by System.ServiceModel.Web, so all arguments arrive
  /// as query-string values and the return value is serialized as JSON. Because the query string
  /// also carries the password in CheckLogin, the plain-text login details can end up in proxy and
  /// server logs. Any rename of a method or parameter changes the URL or query key the handheld
  /// clients call.
  /// </summary>
  public partial interface IPelvalio_Android_PDAService
  {
  }
}
