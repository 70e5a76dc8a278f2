using System;
using System.Net;
using System.Runtime.Serialization.Json;
using System.ServiceModel.Channels;
using System.ServiceModel.Configuration;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;

namespace PDAWcf
{
    /// <summary>
    /// Mono's WCF host adds the RemoteEndpointMessageProperty that GetUserIp reads to POST requests
    /// only; this endpoint behavior (webHttp endpoints in Web.config) adds it to the others from the
    /// client address that the front web server (nginx, run.sh) passes in the X-Real-IP header.
    /// It also reads a '+' in the query string as a space, as the .NET host does, and gives a request
    /// that fails before its operation runs (a query value that does not convert) a 400 reply that
    /// Mono can write: Mono's own fault for it cannot be written and ends the host process.
    /// </summary>
    public class RemoteEndpointBehavior : BehaviorExtensionElement, IEndpointBehavior, IDispatchMessageInspector, IErrorHandler
    {
        [ThreadStatic]
        static Exception handled;

        public override Type BehaviorType { get { return typeof(RemoteEndpointBehavior); } }

        protected override object CreateBehavior() { return new RemoteEndpointBehavior(); }

        public void ApplyDispatchBehavior(ServiceEndpoint endpoint, EndpointDispatcher endpointDispatcher)
        {
            endpointDispatcher.DispatchRuntime.MessageInspectors.Add(this);
            endpointDispatcher.ChannelDispatcher.ErrorHandlers.Add(this);
        }

        // Mono calls HandleError before ProvideFault only for an error outside the operation (the
        // operation's own errors keep Mono's InternalServiceFault reply).
        public bool HandleError(Exception error)
        {
            handled = error;
            return false;
        }

        public void ProvideFault(Exception error, MessageVersion version, ref Message fault)
        {
            if (fault != null || !ReferenceEquals(error, handled)) return;
            handled = null;
            fault = Message.CreateMessage(version, null, error.Message, new DataContractJsonSerializer(typeof(string)));
            fault.Properties.Add(WebBodyFormatMessageProperty.Name, new WebBodyFormatMessageProperty(WebContentFormat.Json));
            fault.Properties.Add(HttpResponseMessageProperty.Name, new HttpResponseMessageProperty { StatusCode = HttpStatusCode.BadRequest, Headers = { [HttpResponseHeader.ContentType] = "application/json; charset=utf-8" } });
        }

        public object AfterReceiveRequest(ref Message request, System.ServiceModel.IClientChannel channel, System.ServiceModel.InstanceContext instanceContext)
        {
            HttpRequestMessageProperty http = request.Properties[HttpRequestMessageProperty.Name] as HttpRequestMessageProperty;
            if (!request.Properties.ContainsKey(RemoteEndpointMessageProperty.Name) && http != null && http.Headers["X-Real-IP"] != null)
            {
                request.Properties.Add(RemoteEndpointMessageProperty.Name, new RemoteEndpointMessageProperty(http.Headers["X-Real-IP"], 0));
            }
            Uri to = request.Headers.To;
            if (to != null && to.IsAbsoluteUri && to.Query.Contains("+"))
            {
                request.Headers.To = new UriBuilder(to) { Query = to.Query.Substring(1).Replace("+", "%20") }.Uri;
            }
            return null;
        }

        public void BeforeSendReply(ref Message reply, object correlationState) { }

        public void AddBindingParameters(ServiceEndpoint endpoint, BindingParameterCollection bindingParameters) { }

        public void ApplyClientBehavior(ServiceEndpoint endpoint, System.ServiceModel.Dispatcher.ClientRuntime clientRuntime) { }

        public void Validate(ServiceEndpoint endpoint) { }
    }
}
