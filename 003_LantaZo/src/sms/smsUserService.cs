namespace LantaZo.sms {
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://sms.p.backup-cloud.example/sms/v1_1", ConfigurationName="LantaZo.sms.smsUserService")]
    public interface smsUserService {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://sms.p.backup-cloud.example/sms/v1_1/getCertificate", ReplyAction="*")]
        [System.ServiceModel.FaultContractAttribute(typeof(LantaZo.sms.smsFaultType), Action="http://sms.p.backup-cloud.example/sms/v1_1/getCertificate", Name="smsFault")]
        [System.ServiceModel.XmlSerializerFormatAttribute(Style=System.ServiceModel.OperationFormatStyle.Rpc)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="certificateInfo")]
        LantaZo.sms.certificateInfoType getCertificate(string emailAddress, string password, string clientId, string clientName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://sms.p.backup-cloud.example/sms/v1_1/echoTest", ReplyAction="*")]
        [System.ServiceModel.FaultContractAttribute(typeof(LantaZo.sms.smsFaultType), Action="http://sms.p.backup-cloud.example/sms/v1_1/echoTest", Name="smsFault")]
        [System.ServiceModel.XmlSerializerFormatAttribute(Style=System.ServiceModel.OperationFormatStyle.Rpc)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="echoTestResponse")]
        string echoTest(string message);
    }
}
