using System;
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
    /// </summary>
    public class RemoteEndpointBehavior : BehaviorExtensionElement, IEndpointBehavior, IDispatchMessageInspector
    {
        public override Type BehaviorType { get { return typeof(RemoteEndpointBehavior); } }

        protected override object CreateBehavior() { return new RemoteEndpointBehavior(); }

        public void ApplyDispatchBehavior(ServiceEndpoint endpoint, EndpointDispatcher endpointDispatcher)
        {
            endpointDispatcher.DispatchRuntime.MessageInspectors.Add(this);
        }

        public object AfterReceiveRequest(ref Message request, System.ServiceModel.IClientChannel channel, System.ServiceModel.InstanceContext instanceContext)
        {
            HttpRequestMessageProperty http = request.Properties[HttpRequestMessageProperty.Name] as HttpRequestMessageProperty;
            if (!request.Properties.ContainsKey(RemoteEndpointMessageProperty.Name) && http != null && http.Headers["X-Real-IP"] != null)
            {
                request.Properties.Add(RemoteEndpointMessageProperty.Name, new RemoteEndpointMessageProperty(http.Headers["X-Real-IP"], 0));
            }
            return null;
        }

        public void BeforeSendReply(ref Message reply, object correlationState) { }

        public void AddBindingParameters(ServiceEndpoint endpoint, BindingParameterCollection bindingParameters) { }

        public void ApplyClientBehavior(ServiceEndpoint endpoint, System.ServiceModel.Dispatcher.ClientRuntime clientRuntime) { }

        public void Validate(ServiceEndpoint endpoint) { }
    }
}
