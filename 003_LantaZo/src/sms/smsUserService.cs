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
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    public class smsUserServiceClient : System.ServiceModel.ClientBase<smsUserService>, smsUserService {
        
        public smsUserServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public LantaZo.sms.certificateInfoType getCertificate(string emailAddress, string password, string clientId, string clientName) {
            return base.Channel.getCertificate(emailAddress, password, clientId, clientName);
        }
        
        public string echoTest(string message) {
            return base.Channel.echoTest(message);
        }
        
        /// <summary>
        /// Initialize connection to the sign-in service (no user and no client certificate yet)
        /// </summary>
        public static smsUserServiceClient CreateHttps(System.TimeSpan SendTimeout) {
            ClientEntities.WriteLogEntry(EventLogLevel.TRACE, "");
            System.ServiceModel.Channels.CustomBinding binding = ServerManager.CreateGzipHttpsBinding(false, SendTimeout);
            smsUserServiceClient client = new smsUserServiceClient(binding, new System.ServiceModel.EndpointAddress("https://sms.p.backup-host.example/sms/v1/soap/user-v1_1.php"));
            client.Endpoint.Behaviors.Add(new GZipEncoding.GZipEndpointBehavior());
            client.Endpoint.Behaviors.Add(new EndpointBehaviorHttpUserAgent());
            return client;
        }
    }
}
