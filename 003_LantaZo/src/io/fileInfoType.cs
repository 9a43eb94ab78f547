namespace LantaZo.io {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "3.0.4506.2152")]
    [global::System.SerializableAttribute()]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    [global::System.Xml.Serialization.XmlTypeAttribute(Namespace="http://io.p.files-host.example/io/v1_1")]
    public partial class fileInfoType {
        
        /// <summary>
        /// Elements serialize in the Order values 0 to 4, unqualified, in the service namespace.
        /// </summary>
        private string fileNameField;
        
        private long fileSizeField;
        
        /// <summary>
        /// The server's modify time is taken as it arrives; the Kind of the DateTime depends on the
        /// XML value.
        /// </summary>
        private System.DateTime fileModifyTimeField;
        
        private fileType fileTypeField;
        
        private string eTagField;
        
        [global::System.Xml.Serialization.XmlElementAttribute(Form=global::System.Xml.Schema.XmlSchemaForm.Unqualified, Order=0)]
        public string fileName {
            get {
                return this.fileNameField;
            }
            set {
                this.fileNameField = value;
            }
        }
        
        [global::System.Xml.Serialization.XmlElementAttribute(Form=global::System.Xml.Schema.XmlSchemaForm.Unqualified, Order=1)]
        public long fileSize {
            // fileSize defaults to 0 when unset, so it is not clear whether a zero means an empty
            // file or a missing value.
            get {
                return this.fileSizeField;
            }
            set {
                this.fileSizeField = value;
            }
        }
        
        [global::System.Xml.Serialization.XmlElementAttribute(Form=global::System.Xml.Schema.XmlSchemaForm.Unqualified, Order=2)]
        public System.DateTime fileModifyTime {
            get {
                return this.fileModifyTimeField;
            }
            set {
                this.fileModifyTimeField = value;
            }
        }
        
        [global::System.Xml.Serialization.XmlElementAttribute(Form=global::System.Xml.Schema.XmlSchemaForm.Unqualified, Order=3)]
        public fileType fileType {
            get {
                return this.fileTypeField;
            }
            set {
                this.fileTypeField = value;
            }
        }
        
        /// <summary>
        /// Keep this eTag and send it back with writeFile to match against the server copy.
        /// </summary>
        [global::System.Xml.Serialization.XmlElementAttribute(Form=global::System.Xml.Schema.XmlSchemaForm.Unqualified, Order=4)]
        public string eTag {
            get {
                return this.eTagField;
            }
            set {
                this.eTagField = value;
            }
        }
    }
}
