namespace LantaZo.io {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ServiceModel.MessageContractAttribute(WrapperName="writeTransaction", WrapperNamespace="http://io.p.files-host.example/io/v1_1", IsWrapped=true)]
    public partial class writeTransactionRequest {
        
        /// <summary>
        /// A chunk names its transaction and the byte offset where it starts. For example, two
        /// 4096-byte chunks go at offsets 0 and 4096.
        /// </summary>
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string transactionId;

        /// <summary>
        /// The offset is a long, so files above 2 GB can be addressed.
        /// </summary>
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public long offset;

        [global::System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        public byte[] data;
        
        public writeTransactionRequest() {
        }
        
        public writeTransactionRequest(string transactionId, long offset, byte[] data) {
            this.transactionId = transactionId;
            this.offset = offset;
            this.data = data;
        }
    }
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ServiceModel.MessageContractAttribute(WrapperName="writeTransactionResponse", WrapperNamespace="http://io.p.files-host.example/io/v1_1", IsWrapped=true)]
    public partial class writeTransactionResponse {
        
        /// <summary>
        /// The response carries only a processing time as an int; no new eTag or byte count comes
        /// back.
        /// </summary>
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public int processingTime;
        
        public writeTransactionResponse() {
        }
        
        public writeTransactionResponse(int processingTime) {
            this.processingTime = processingTime;
        }
    }
}
