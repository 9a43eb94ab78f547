namespace LantaZo.io {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "3.0.4506.2152")]
    [global::System.SerializableAttribute()]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    [global::System.Xml.Serialization.XmlTypeAttribute(Namespace="http://io.p.files-host.example/io/v1_1")]
    public partial class filePathListType {
        
        private string[] filePathField;
        
        /// <summary>
        /// Each path is written as its own repeated filePath element with no wrapper, and a null
        /// array writes no elements at all.
        /// </summary>
        [global::System.Xml.Serialization.XmlElementAttribute("filePath", Form=global::System.Xml.Schema.XmlSchemaForm.Unqualified, Order=0)]
        public string[] filePath {
            get {
                return this.filePathField;
            }
            set {
                this.filePathField = value;
            }
        }
    }
}
