namespace LantaZo.io {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ServiceModel.MessageContractAttribute(WrapperName="getFileList", WrapperNamespace="http://io.p.files-host.example/io/v1_1", IsWrapped=true)]
    public partial class getFileListRequest {
        
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string deviceId;

        /// <summary>
        /// Takes one folder path per call, with no flag for subfolders in this request.
        /// </summary>
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public string folderPath;
        
        public getFileListRequest() {
        }
        
        public getFileListRequest(string deviceId, string folderPath) {
            this.deviceId = deviceId;
            this.folderPath = folderPath;
        }
    }
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ServiceModel.MessageContractAttribute(WrapperName="getFileListResponse", WrapperNamespace="http://io.p.files-host.example/io/v1_1", IsWrapped=true)]
    public partial class getFileListResponse {
        
        /// <summary>
        /// The list is wrapped in a fileInfoList element with unqualified fileInfo items; null
        /// entries are not allowed in it.
        /// </summary>
        [global::System.Xml.Serialization.XmlArrayAttribute()]
        [global::System.Xml.Serialization.XmlArrayItemAttribute("fileInfo", Form=global::System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable=false)]
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public fileInfoType[] fileInfoList;
        
        public getFileListResponse() {
        }
        
        /// <summary>
        /// The array is stored as given and not copied.
        /// </summary>
        public getFileListResponse(fileInfoType[] fileInfoList) {
            this.fileInfoList = fileInfoList;
        }
    }
}
