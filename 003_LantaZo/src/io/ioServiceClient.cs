namespace LantaZo.io {
    using System.Runtime.Serialization;
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "3.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ioFaultType", Namespace="http://io.p.cloud-files.example/io/v1_1")]
    public enum ioFaultType : int {
        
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
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        AccountReadOnly = 12,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DeviceReadOnly = 13,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        FileIO = 14,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        FileModified = 15,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        FileNameInvalid = 16,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        FileNotFound = 17,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        FileNotModified = 18,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        FileSizeInvalid = 19,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        InsufficientSpace = 20,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TransactionInvalid = 21,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TransactionLocked = 22,
    }
}

namespace LantaZo.io {
    using System.Xml.Serialization;
    
    /// <remarks />
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "3.0.4506.2152")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://io.p.cloud-files.example/io/v1_1")]
    public enum fileType {
        File,
        Folder,
    }
    
    /// <remarks />
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "3.0.4506.2152")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://io.p.cloud-files.example/io/v1_1")]
    public enum transactionType {
        RSYNC,
        FILE,
        SPARSE,
    }
    
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://io.p.cloud-files.example/io/v1_1", ConfigurationName="LantaZo.io.ioService")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    public interface ioService {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://io.p.cloud-files.example/io/v1_1/readFile", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(Style=System.ServiceModel.OperationFormatStyle.Rpc)]
        [System.ServiceModel.FaultContractAttribute(typeof(LantaZo.io.ioFaultType), Action="http://io.p.cloud-files.example/io/v1_1/readFile", Name="ioFault")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="data")]
        LantaZo.io.readFileDataType readFile(string deviceId, string path, long offset, long length);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://io.p.cloud-files.example/io/v1_1/writeFile", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.FaultContractAttribute(typeof(LantaZo.io.ioFaultType), Action="http://io.p.cloud-files.example/io/v1_1/writeFile", Name="ioFault")]
        LantaZo.io.writeFileResponse writeFile(LantaZo.io.writeFileRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://io.p.cloud-files.example/io/v1_1/createFolder", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(Style=System.ServiceModel.OperationFormatStyle.Rpc)]
        [System.ServiceModel.FaultContractAttribute(typeof(LantaZo.io.ioFaultType), Action="http://io.p.cloud-files.example/io/v1_1/createFolder", Name="ioFault")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="success")]
        bool createFolder(string deviceId, string path);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://io.p.cloud-files.example/io/v1_1/readRsyncHash", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(Style=System.ServiceModel.OperationFormatStyle.Rpc)]
        [System.ServiceModel.FaultContractAttribute(typeof(LantaZo.io.ioFaultType), Action="http://io.p.cloud-files.example/io/v1_1/readRsyncHash", Name="ioFault")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="data")]
        LantaZo.io.readRsyncHashDataType readRsyncHash(string deviceId, string path, long fileSize, System.DateTime fileModifyTime);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://io.p.cloud-files.example/io/v1_1/createTransaction", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(Style=System.ServiceModel.OperationFormatStyle.Rpc)]
        [System.ServiceModel.FaultContractAttribute(typeof(LantaZo.io.ioFaultType), Action="http://io.p.cloud-files.example/io/v1_1/createTransaction", Name="ioFault")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="transactionId")]
        string createTransaction(string deviceId, string path, System.DateTime modifyTime, LantaZo.io.transactionType type, string eTag);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://io.p.cloud-files.example/io/v1_1/writeTransaction", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.FaultContractAttribute(typeof(LantaZo.io.ioFaultType), Action="http://io.p.cloud-files.example/io/v1_1/writeTransaction", Name="ioFault")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="processingTime")]
        LantaZo.io.writeTransactionResponse writeTransaction(LantaZo.io.writeTransactionRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://io.p.cloud-files.example/io/v1_1/commitTransaction", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(Style=System.ServiceModel.OperationFormatStyle.Rpc)]
        [System.ServiceModel.FaultContractAttribute(typeof(LantaZo.io.ioFaultType), Action="http://io.p.cloud-files.example/io/v1_1/commitTransaction", Name="ioFault")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="eTag")]
        string commitTransaction(string transactionId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://io.p.cloud-files.example/io/v1_1/deleteFile", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(Style=System.ServiceModel.OperationFormatStyle.Rpc)]
        [System.ServiceModel.FaultContractAttribute(typeof(LantaZo.io.ioFaultType), Action="http://io.p.cloud-files.example/io/v1_1/deleteFile", Name="ioFault")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="success")]
        bool deleteFile(string deviceId, LantaZo.io.filePathListType filePathList);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://io.p.cloud-files.example/io/v1_1/moveFile", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(Style=System.ServiceModel.OperationFormatStyle.Rpc)]
        [System.ServiceModel.FaultContractAttribute(typeof(LantaZo.io.ioFaultType), Action="http://io.p.cloud-files.example/io/v1_1/moveFile", Name="ioFault")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="success")]
        bool moveFile(string deviceId, string path, string newPath);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://io.p.cloud-files.example/io/v1_1/setFileModifyTime", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(Style=System.ServiceModel.OperationFormatStyle.Rpc)]
        [System.ServiceModel.FaultContractAttribute(typeof(LantaZo.io.ioFaultType), Action="http://io.p.cloud-files.example/io/v1_1/setFileModifyTime", Name="ioFault")]
        void setFileModifyTime(string deviceId, string path, System.DateTime modifyTime, ref string eTag);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://io.p.cloud-files.example/io/v1_1/setFileSize", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(Style=System.ServiceModel.OperationFormatStyle.Rpc)]
        [System.ServiceModel.FaultContractAttribute(typeof(LantaZo.io.ioFaultType), Action="http://io.p.cloud-files.example/io/v1_1/setFileSize", Name="ioFault")]
        void setFileSize(string deviceId, string path, long size, ref string eTag);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://io.p.cloud-files.example/io/v1_1/getFileInfo", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(Style=System.ServiceModel.OperationFormatStyle.Rpc)]
        [System.ServiceModel.FaultContractAttribute(typeof(LantaZo.io.ioFaultType), Action="http://io.p.cloud-files.example/io/v1_1/getFileInfo", Name="ioFault")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="fileInfo")]
        LantaZo.io.fileInfoType getFileInfo(string deviceId, string filePath);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://io.p.cloud-files.example/io/v1_1/getFileList", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.FaultContractAttribute(typeof(LantaZo.io.ioFaultType), Action="http://io.p.cloud-files.example/io/v1_1/getFileList", Name="ioFault")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="fileInfoList")]
        LantaZo.io.getFileListResponse getFileList(LantaZo.io.getFileListRequest request);
    }
}
