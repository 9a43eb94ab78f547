namespace LantaZo.sms {
    using System.Runtime.Serialization;
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "3.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="smsFaultType", Namespace="http://sms.p.backup-cloud.example/sms/v1_1")]
    public enum smsFaultType : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        AuthenticationFailed = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        AccountDisabled = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        AccountDoesNotExist = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        AddressDoesNotExist = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        BillingInfoInvalid = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CertificateInvalid = 5,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DatabaseError = 6,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DeviceDoesNotExist = 7,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DeviceRemoved = 8,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        InternalServerError = 9,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        StorageUnavailable = 10,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VersionError = 11,
        
        smsFaultType_invalidShippingAddressInfo = AddressDoesNotExist,
        
        smsFaultType_invalidBillingInfo = BillingInfoInvalid,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "3.0.4506.2152")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://sms.p.backup-cloud.example/sms/v1_1")]
    public enum deviceType : int {
        
        ANDROID_SYSTEM = 0,
        
        ANDROID_REMOVABLE = 1,
        
        IOS_SYSTEM = 2,
        
        IOS_REMOVABLE = 3,
        
        JAVA = 4,
        
        LINUX = 5,
        
        OSX_SYSTEM = 6,
        
        OSX_FIXED = 7,
        
        OSX_REMOVABLE = 8,
        
        ONLINE = 9,
        
        WINDOWS_SYSTEM = 10,
        
        WINDOWS_FIXED = 11,
        
        WINDOWS_REMOVABLE = 12,
        
        [System.Xml.Serialization.XmlIgnoreAttribute()] None = WINDOWS_REMOVABLE,
        [System.Xml.Serialization.XmlIgnoreAttribute()] Computer = WINDOWS_SYSTEM,
        [System.Xml.Serialization.XmlIgnoreAttribute()] Drive = WINDOWS_FIXED,
        [System.Xml.Serialization.XmlIgnoreAttribute()] MDRIVE = ONLINE,
        [System.Xml.Serialization.XmlIgnoreAttribute()] COMPUTER = WINDOWS_SYSTEM,
        [System.Xml.Serialization.XmlIgnoreAttribute()] OTHER = ONLINE,
        [System.Xml.Serialization.XmlIgnoreAttribute()] GENERIC_HDMI_BD_PLAYER = WINDOWS_FIXED,
        [System.Xml.Serialization.XmlIgnoreAttribute()] HDMI_DVD_PLAYER_ONLY = WINDOWS_REMOVABLE,
        [System.Xml.Serialization.XmlIgnoreAttribute()] HDMI_BD_PLAYER_ONLY = OSX_FIXED,
        [System.Xml.Serialization.XmlIgnoreAttribute()] BD_PLAYER_RADIOTUNER_SPEAKER = OSX_SYSTEM,
        [System.Xml.Serialization.XmlIgnoreAttribute()] BD_PLAYER_SPEAKER = LINUX,
        [System.Xml.Serialization.XmlIgnoreAttribute()] MOBILE_PHONE = IOS_SYSTEM,
        [System.Xml.Serialization.XmlIgnoreAttribute()] TABLET = ANDROID_SYSTEM,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "3.0.4506.2152")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://sms.p.backup-cloud.example/sms/v1_1")]
    public enum shuttleDriveStatusType : int {
        
        NULL = 0,
        
        NEW = 1,
        
        SHIP = 2,
        
        USER = 3,
        
        MM = 4,
        
        COMPLETE = 5,
        
        ERROR = 6,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://sms.p.backup-cloud.example/sms/v1_1", ConfigurationName="LantaZo.sms.smsExternalService")]
    public interface smsExternalService {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://sms.p.backup-cloud.example/sms/v1_1/setDevice", ReplyAction="*")]
        [System.ServiceModel.FaultContractAttribute(typeof(LantaZo.sms.smsFaultType), Action="http://sms.p.backup-cloud.example/sms/v1_1/setDevice", Name="smsFault")]
        [System.ServiceModel.XmlSerializerFormatAttribute(Style=System.ServiceModel.OperationFormatStyle.Rpc)]
        void setDevice(ref string deviceId, string deviceName, bool create, LantaZo.sms.deviceType deviceType);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://sms.p.backup-cloud.example/sms/v1_1/removeDevice", ReplyAction="*")]
        [System.ServiceModel.FaultContractAttribute(typeof(LantaZo.sms.smsFaultType), Action="http://sms.p.backup-cloud.example/sms/v1_1/removeDevice", Name="smsFault")]
        [System.ServiceModel.XmlSerializerFormatAttribute(Style=System.ServiceModel.OperationFormatStyle.Rpc)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="success")]
        bool removeDevice(string deviceId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://sms.p.backup-cloud.example/sms/v1_1/getDeviceList", ReplyAction="*")]
        [System.ServiceModel.FaultContractAttribute(typeof(LantaZo.sms.smsFaultType), Action="http://sms.p.backup-cloud.example/sms/v1_1/getDeviceList", Name="smsFault")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameterAttribute(Name="deviceList")]
        LantaZo.sms.getDeviceListResponse getDeviceList(LantaZo.sms.getDeviceListRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://sms.p.backup-cloud.example/sms/v1_1/setDeviceBackupRules", ReplyAction="*")]
        [System.ServiceModel.FaultContractAttribute(typeof(LantaZo.sms.smsFaultType), Action="http://sms.p.backup-cloud.example/sms/v1_1/setDeviceBackupRules", Name="smsFault")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameterAttribute(Name="success")]
        LantaZo.sms.setDeviceBackupRulesResponse setDeviceBackupRules(LantaZo.sms.setDeviceBackupRulesRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://sms.p.backup-cloud.example/sms/v1_1/getBillingInfo", ReplyAction="*")]
        [System.ServiceModel.FaultContractAttribute(typeof(LantaZo.sms.smsFaultType), Action="http://sms.p.backup-cloud.example/sms/v1_1/getBillingInfo", Name="smsFault")]
        [System.ServiceModel.XmlSerializerFormatAttribute(Style=System.ServiceModel.OperationFormatStyle.Rpc)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="billingInfo")]
        LantaZo.sms.billingInfoType getBillingInfo(string foo);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://sms.p.backup-cloud.example/sms/v1_1/setBillingInfo", ReplyAction="*")]
        [System.ServiceModel.FaultContractAttribute(typeof(LantaZo.sms.smsFaultType), Action="http://sms.p.backup-cloud.example/sms/v1_1/setBillingInfo", Name="smsFault")]
        [System.ServiceModel.XmlSerializerFormatAttribute(Style=System.ServiceModel.OperationFormatStyle.Rpc)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="success")]
        bool setBillingInfo(LantaZo.sms.billingInfoType billingInfo);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://sms.p.backup-cloud.example/sms/v1_1/getDefaultShippingAddress", ReplyAction="*")]
        [System.ServiceModel.FaultContractAttribute(typeof(LantaZo.sms.smsFaultType), Action="http://sms.p.backup-cloud.example/sms/v1_1/getDefaultShippingAddress", Name="smsFault")]
        [System.ServiceModel.XmlSerializerFormatAttribute(Style=System.ServiceModel.OperationFormatStyle.Rpc)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="shippingAddress")]
        LantaZo.sms.addressType getDefaultShippingAddress(string foo);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://sms.p.backup-cloud.example/sms/v1_1/addShuttleDrive", ReplyAction="*")]
        [System.ServiceModel.FaultContractAttribute(typeof(LantaZo.sms.smsFaultType), Action="http://sms.p.backup-cloud.example/sms/v1_1/addShuttleDrive", Name="smsFault")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameterAttribute(Name="success")]
        LantaZo.sms.setDeviceBackupRulesResponse addShuttleDrive(LantaZo.sms.addShuttleDriveRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://sms.p.backup-cloud.example/sms/v1_1/getShuttleDriveList", ReplyAction="*")]
        [System.ServiceModel.FaultContractAttribute(typeof(LantaZo.sms.smsFaultType), Action="http://sms.p.backup-cloud.example/sms/v1_1/getShuttleDriveList", Name="smsFault")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameterAttribute(Name="shuttleDriveList")]
        LantaZo.sms.getShuttleDriveListResponse getShuttleDriveList(LantaZo.sms.getShuttleDriveListRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://sms.p.backup-cloud.example/sms/v1_1/addShuttleDriveFile", ReplyAction="*")]
        [System.ServiceModel.FaultContractAttribute(typeof(LantaZo.sms.smsFaultType), Action="http://sms.p.backup-cloud.example/sms/v1_1/addShuttleDriveFile", Name="smsFault")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameterAttribute(Name="aesKey")]
        LantaZo.sms.addShuttleDriveFileResponse addShuttleDriveFile(LantaZo.sms.addShuttleDriveFileRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://sms.p.backup-cloud.example/sms/v1_1/setShuttleDriveFileLoaded", ReplyAction="*")]
        [System.ServiceModel.FaultContractAttribute(typeof(LantaZo.sms.smsFaultType), Action="http://sms.p.backup-cloud.example/sms/v1_1/setShuttleDriveFileLoaded", Name="smsFault")]
        [System.ServiceModel.XmlSerializerFormatAttribute(Style=System.ServiceModel.OperationFormatStyle.Rpc)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="success")]
        bool setShuttleDriveFileLoaded(string shuttleDriveId, string deviceId, int fileIndex);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://sms.p.backup-cloud.example/sms/v1_1/getAccountInfo", ReplyAction="*")]
        [System.ServiceModel.FaultContractAttribute(typeof(LantaZo.sms.smsFaultType), Action="http://sms.p.backup-cloud.example/sms/v1_1/getAccountInfo", Name="smsFault")]
        [System.ServiceModel.XmlSerializerFormatAttribute(Style=System.ServiceModel.OperationFormatStyle.Rpc)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="accountInfo")]
        LantaZo.sms.accountInfoType getAccountInfo(string foo);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://sms.p.backup-cloud.example/sms/v1_1/autoLogin", ReplyAction="*")]
        [System.ServiceModel.FaultContractAttribute(typeof(LantaZo.sms.smsFaultType), Action="http://sms.p.backup-cloud.example/sms/v1_1/autoLogin", Name="smsFault")]
        [System.ServiceModel.XmlSerializerFormatAttribute(Style=System.ServiceModel.OperationFormatStyle.Rpc)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="autoLoginId")]
        string autoLogin(string location);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://sms.p.backup-cloud.example/sms/v1_1/sendLog", ReplyAction="*")]
        [System.ServiceModel.FaultContractAttribute(typeof(LantaZo.sms.smsFaultType), Action="http://sms.p.backup-cloud.example/sms/v1_1/sendLog", Name="smsFault")]
        [System.ServiceModel.XmlSerializerFormatAttribute(Style=System.ServiceModel.OperationFormatStyle.Rpc)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="success")]
        bool sendLog(string deviceId, string type, string message, System.DateTime logDate, string clientVersion);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://sms.p.backup-cloud.example/sms/v1_1/echoTest", ReplyAction="*")]
        [System.ServiceModel.FaultContractAttribute(typeof(LantaZo.sms.smsFaultType), Action="http://sms.p.backup-cloud.example/sms/v1_1/echoTest", Name="smsFault")]
        [System.ServiceModel.XmlSerializerFormatAttribute(Style=System.ServiceModel.OperationFormatStyle.Rpc)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="echoTestResponse")]
        string echoTest(string message);
    }
}
