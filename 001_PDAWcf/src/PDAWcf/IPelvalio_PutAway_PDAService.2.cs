using System.Collections.Generic;
using System.ServiceModel.Web;
using System.ServiceModel;
using System.ServiceModel.Channels;
using ModBase.Mod;
using PrivaLia;

namespace PDAWcf
{
  /// <summary>
  /// This is the put-away contract. Its operations are GET calls that return JSON, like the main
  /// PDA service, so every argument is a query-string value.
  /// </summary>
  public partial interface IPelvalio_PutAway_PDAService
  {
  }
}
