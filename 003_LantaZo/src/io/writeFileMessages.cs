namespace LantaZo.io {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ServiceModel.MessageContractAttribute(WrapperName="writeFile", WrapperNamespace="http://io.p.files-host.example/io/v1_1", IsWrapped=true)]
    public partial class writeFileRequest {
        
        /// <summary>
        /// Members go out in the Order values shown, inside a writeFile wrapper element; changing
        /// Order or the namespace breaks the wire contract.
        /// </summary>
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string deviceId;

        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public string path;

        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        public System.DateTime modifyTime;

        /// <summary>
        /// The file content travels inline as base64, which makes the message about a third larger
        /// than the raw bytes.
        /// </summary>
        [global::System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=3)]
        public byte[] data;

        /// <summary>
        /// The caller passes the eTag it last saw, and the response returns a new one.
        /// </summary>
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=4)]
        public string eTag;
        
        public writeFileRequest() {
        }
        
        public writeFileRequest(string deviceId, string path, System.DateTime modifyTime, byte[] data, string eTag) {
            this.deviceId = deviceId;
            this.path = path;
            this.modifyTime = modifyTime;
            this.data = data;
            this.eTag = eTag;
        }
    }
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ServiceModel.MessageContractAttribute(WrapperName="writeFileResponse", WrapperNamespace="http://io.p.files-host.example/io/v1_1", IsWrapped=true)]
    public partial class writeFileResponse {
        
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string eTag;
        
        public writeFileResponse() {
        }
        
        public writeFileResponse(string eTag) {
            this.eTag = eTag;
        }
    }
}
