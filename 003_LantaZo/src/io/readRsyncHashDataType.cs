namespace LantaZo.io {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "3.0.4506.2152")]
    [global::System.SerializableAttribute()]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    [global::System.Xml.Serialization.XmlTypeAttribute(Namespace="http://io.p.files-host.example/io/v1_1")]
    public partial class readRsyncHashDataType {
        
        private byte[] signatureField;
        
        private string eTagField;
        
        /// <summary>
        /// The signature is carried as opaque base64 bytes; this type does not interpret them.
        /// </summary>
        [global::System.Xml.Serialization.XmlElementAttribute(Form=global::System.Xml.Schema.XmlSchemaForm.Unqualified, DataType="base64Binary", Order=0)]
        public byte[] signature {
            get {
                return this.signatureField;
            }
            set {
                this.signatureField = value;
            }
        }
        
        /// <summary>
        /// This is the eTag of the file the signature was taken from.
        /// </summary>
        [global::System.Xml.Serialization.XmlElementAttribute(Form=global::System.Xml.Schema.XmlSchemaForm.Unqualified, Order=1)]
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
