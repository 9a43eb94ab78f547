using System;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.Xml;

namespace LantaZo.GZipEncoding
{
    /// <summary>
    /// Message encoder that gzips what the inner (text) encoder writes and unzips what it reads.
    /// The content type stays the inner encoder's, so the server still sees SOAP 1.1 text/xml.
    /// </summary>
    internal class GZipMessageEncoder : MessageEncoder
    {
        private MessageEncoder innerEncoder;

        internal GZipMessageEncoder(MessageEncoder messageEncoder)
        {
            if (messageEncoder == null)
                throw new ArgumentNullException("messageEncoder");
            innerEncoder = messageEncoder;
        }

        public override string ContentType
        {
            get { return innerEncoder.ContentType; }
        }

        public override string MediaType
        {
            get { return innerEncoder.MediaType; }
        }

        public override MessageVersion MessageVersion
        {
            get { return innerEncoder.MessageVersion; }
        }

        public override bool IsContentTypeSupported(string contentType)
        {
            return innerEncoder.IsContentTypeSupported(contentType);
        }

        public override Message ReadMessage(ArraySegment<byte> buffer, BufferManager bufferManager, string contentType)
        {
            byte[] data = Decompress(new MemoryStream(buffer.Array, buffer.Offset, buffer.Count));
            bufferManager.ReturnBuffer(buffer.Array);
            byte[] managedBuffer = bufferManager.TakeBuffer(data.Length);
            Array.Copy(data, 0, managedBuffer, 0, data.Length);
            return innerEncoder.ReadMessage(new ArraySegment<byte>(managedBuffer, 0, data.Length), bufferManager, contentType);
        }

        public override Message ReadMessage(Stream stream, int maxSizeOfHeaders, string contentType)
        {
            // The whole body is unzipped first, so the inner reader never waits on the network.
            return innerEncoder.ReadMessage(new MemoryStream(Decompress(stream)), maxSizeOfHeaders, contentType);
        }

        public override ArraySegment<byte> WriteMessage(Message message, int maxMessageSize, BufferManager bufferManager, int messageOffset)
        {
            var compressed = new MemoryStream();
            WriteMessage(message, compressed);
            int length = (int)compressed.Length;
            byte[] managedBuffer = bufferManager.TakeBuffer(length + messageOffset);
            Array.Copy(compressed.GetBuffer(), 0, managedBuffer, messageOffset, length);
            return new ArraySegment<byte>(managedBuffer, messageOffset, length);
        }

        public override void WriteMessage(Message message, Stream stream)
        {
            using (var gzStream = new GZipStream(stream, CompressionMode.Compress, true))
            {
                innerEncoder.WriteMessage(message, gzStream);
            }
            stream.Flush();
        }

        private static byte[] Decompress(Stream stream)
        {
            using (var gzStream = new GZipStream(stream, CompressionMode.Decompress, true))
            using (var result = new MemoryStream())
            {
                gzStream.CopyTo(result);
                return result.ToArray();
            }
        }
    }

    /// <summary>
    /// Hands WCF the gzip encoder around the encoder of the inner binding element.
    /// </summary>
    internal class GZipMessageEncoderFactory : MessageEncoderFactory
    {
        private MessageEncoder encoder;

        internal GZipMessageEncoderFactory(MessageEncoderFactory messageEncoderFactory)
        {
            if (messageEncoderFactory == null)
                throw new ArgumentNullException("messageEncoderFactory");
            encoder = new GZipMessageEncoder(messageEncoderFactory.Encoder);
        }

        public override MessageEncoder Encoder
        {
            get { return encoder; }
        }

        public override MessageVersion MessageVersion
        {
            get { return encoder.MessageVersion; }
        }
    }

    /// <summary>
    /// Binding element of the gzip encoder; it wraps another message encoding binding element
    /// (the SOAP 1.1 text encoder in <see cref="ServerManager.CreateGzipBinding"/>).
    /// </summary>
    public class GZipMessageEncodingBindingElement : MessageEncodingBindingElement
    {
        private MessageEncodingBindingElement innerBindingElement;

        public GZipMessageEncodingBindingElement(MessageEncodingBindingElement messageEncoderBindingElement)
        {
            innerBindingElement = messageEncoderBindingElement;
        }

        public MessageEncodingBindingElement InnerMessageEncodingBindingElement
        {
            get { return innerBindingElement; }
        }

        public override MessageVersion MessageVersion
        {
            get { return innerBindingElement.MessageVersion; }
            set { innerBindingElement.MessageVersion = value; }
        }

        public override MessageEncoderFactory CreateMessageEncoderFactory()
        {
            return new GZipMessageEncoderFactory(innerBindingElement.CreateMessageEncoderFactory());
        }

        public override BindingElement Clone()
        {
            return new GZipMessageEncodingBindingElement((MessageEncodingBindingElement)innerBindingElement.Clone());
        }

        public override T GetProperty<T>(BindingContext context)
        {
            if (typeof(T) == typeof(XmlDictionaryReaderQuotas))
            {
                return innerBindingElement.GetProperty<T>(context);
            }
            return base.GetProperty<T>(context);
        }

        public override IChannelFactory<TChannel> BuildChannelFactory<TChannel>(BindingContext context)
        {
            if (context == null)
                throw new ArgumentNullException("context");
            context.BindingParameters.Add(this);
            return context.BuildInnerChannelFactory<TChannel>();
        }

        public override bool CanBuildChannelFactory<TChannel>(BindingContext context)
        {
            if (context == null)
                throw new ArgumentNullException("context");
            context.BindingParameters.Add(this);
            return context.CanBuildInnerChannelFactory<TChannel>();
        }
    }

    /// <summary>
    /// Tells the server in the HTTP headers that the request body is gzipped and that a gzipped
    /// reply is expected.
    /// </summary>
    public class GZipEndpointBehavior : IEndpointBehavior, IClientMessageInspector
    {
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
            HttpRequestMessageProperty httpRequest = GetHttpRequestMessageProperty(request);
            httpRequest.Headers[HttpRequestHeader.ContentEncoding] = "gzip";
            httpRequest.Headers[HttpRequestHeader.AcceptEncoding] = "gzip";
            return null;
        }

        public void AfterReceiveReply(ref Message reply, object correlationState)
        {
        }

        /// <summary>
        /// The HTTP request property of the message, added when the message has none yet.
        /// </summary>
        internal static HttpRequestMessageProperty GetHttpRequestMessageProperty(Message request)
        {
            object property;
            if (!request.Properties.TryGetValue(HttpRequestMessageProperty.Name, out property))
            {
                property = new HttpRequestMessageProperty();
                request.Properties.Add(HttpRequestMessageProperty.Name, property);
            }
            return (HttpRequestMessageProperty)property;
        }
    }
}
