namespace LantaZo.io {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "3.0.4506.2152")]
    [global::System.SerializableAttribute()]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    [global::System.Xml.Serialization.XmlTypeAttribute(Namespace="http://io.p.files-host.example/io/v1_1")]
    public partial class readFileDataType {
        
        private byte[] dataField;
        
        private string eTagField;
        
        /// <summary>
        /// Content is base64 in XML and is decoded into the array all at once.
        /// </summary>
        [global::System.Xml.Serialization.XmlElementAttribute(Form=global::System.Xml.Schema.XmlSchemaForm.Unqualified, DataType="base64Binary", Order=0)]
        public byte[] data {
            get {
                return this.dataField;
            }
            set {
                this.dataField = value;
            }
        }
        
        /// <summary>
        /// This eTag identifies the version that was read.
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
