using System;
using System.Reflection;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using LantaZo.GZipEncoding;

namespace LantaZo
{
    /// <summary>
    /// Sends the client's User-Agent with every request of a service client, as the plain web
    /// requests of the client do.
    /// </summary>
    public class EndpointBehaviorHttpUserAgent : IEndpointBehavior, IClientMessageInspector
    {
        /// <summary>
        /// Version of the running client program (the library's own when no program is known).
        /// </summary>
        public static string GetVersion()
        {
            Assembly assembly = Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly();
            return assembly.GetName().Version.ToString();
        }

        /// <summary>
        /// For example "PrivaTix-Client/1.0.0.0 (Windows2; Microsoft Windows NT 6.1.7601 Service Pack 1)".
        /// </summary>
        public static string GetUserAgent()
        {
            return "PrivaTix-Client/" + GetVersion() + " (Windows2; " + Environment.OSVersion + ")";
        }

        public void AddBindingParameters(ServiceEndpoint endpoint, BindingParameterCollection bindingParameters)
        {
        }

        public void ApplyClientBehavior(ServiceEndpoint endpoint, ClientRuntime clientRuntime)
        {
            clientRuntime.MessageInspectors.Add(this);
        }

        public void ApplyDispatchBehavior(ServiceEndpoint endpoint, EndpointDispatcher endpointDispatcher)
        {
        }

        public void Validate(ServiceEndpoint endpoint)
        {
        }

        public object BeforeSendRequest(ref Message request, IClientChannel channel)
        {
            GZipEndpointBehavior.GetHttpRequestMessageProperty(request).Headers[System.Net.HttpRequestHeader.UserAgent] = GetUserAgent();
            return null;
        }

        public void AfterReceiveReply(ref Message reply, object correlationState)
        {
        }
    }
}
