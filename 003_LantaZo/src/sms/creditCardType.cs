namespace LantaZo.sms {
    
    
    /// <summary>
    /// Valid set of credit card types.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "3.0.4506.2152")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://sms.p.cloud-files.example/sms/v1_1")]
    public enum creditCardType {
        
        Mastercard,
        
        Visa,
        
        Discover,
        
        American_Express,
    }
}
