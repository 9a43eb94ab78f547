using System;
using System.IO;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Web.Script.Serialization;

namespace LantaZo
{
    /// <summary>
    /// Reply of the service's JSON interface: <c>{"success": .., "result": .., "error": ..}</c>.
    /// </summary>
    /// <typeparam name="T">Type of the result.</typeparam>
    public class PrivaTixJsonResponse<T>
    {
        public bool success;
        public T result;
        public string error;
    }

    /// <summary>
    /// One request to the service's JSON interface (external.php and setup.php).
    /// </summary>
    /// <typeparam name="T">Type of the reply's result.</typeparam>
    public class PrivaTixJsonRequest<T>
    {
        /// <summary>
        /// Sends the body as JSON (POST) or, without a body, asks with GET, and returns the decoded
        /// reply. With useCert the current user's client certificate goes along. The request is
        /// made with no synchronization context set, as every call to the service is.
        /// </summary>
        /// <param name="url">Address including the mode and its parameters.</param>
        /// <param name="body">Object to send, or null.</param>
        /// <param name="timeout">Timeout in milliseconds.</param>
        /// <param name="useCert">Whether to authenticate with the current user's certificate.</param>
        public PrivaTixJsonResponse<T> Send(string url, object body, int timeout, bool useCert)
        {
            ClientEntities.WriteLogEntry(EventLogLevel.TRACE, url);

            var serializer = new JavaScriptSerializer();
            ServerManager.SetServerCertificateValidationCallback();
            HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(url);
            webRequest.Timeout = timeout;
            webRequest.UserAgent = EndpointBehaviorHttpUserAgent.GetUserAgent();
            if (useCert)
            {
                webRequest.ClientCertificates.Add(new X509Certificate2(User.GetCurrent().Certificate, "", X509KeyStorageFlags.DefaultKeySet));
            }
            return ServerManager.WithoutSynchronizationContext(() =>
            {
                if (body != null)
                {
                    byte[] data = Encoding.UTF8.GetBytes(serializer.Serialize(body));
                    webRequest.Method = "POST";
                    webRequest.ContentType = "application/json; charset=utf-8";
                    webRequest.ContentLength = data.Length;
                    using (Stream requestStream = webRequest.GetRequestStream())
                    {
                        requestStream.Write(data, 0, data.Length);
                    }
                }

                using (WebResponse response = webRequest.GetResponse())
                using (var reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                {
                    return serializer.Deserialize<PrivaTixJsonResponse<T>>(reader.ReadToEnd());
                }
            });
        }
    }
}
