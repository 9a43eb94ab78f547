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
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    public partial class ioServiceClient : System.ServiceModel.ClientBase<ioService>, ioService {
        
        public ioServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public LantaZo.io.readFileDataType readFile(string deviceId, string path, long offset, long length) {
            return base.Channel.readFile(deviceId, path, offset, length);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        LantaZo.io.writeFileResponse LantaZo.io.ioService.writeFile(LantaZo.io.writeFileRequest request) {
            return base.Channel.writeFile(request);
        }
        
        public void writeFile(string deviceId, string path, System.DateTime modifyTime, byte[] data, ref string eTag) {
            LantaZo.io.writeFileRequest inValue = new LantaZo.io.writeFileRequest();
            inValue.deviceId = deviceId;
            inValue.path = path;
            inValue.modifyTime = modifyTime;
            inValue.data = data;
            inValue.eTag = eTag;
            LantaZo.io.writeFileResponse retVal = ((LantaZo.io.ioService)(this)).writeFile(inValue);
            eTag = retVal.eTag;
        }
        
        public bool createFolder(string deviceId, string path) {
            return base.Channel.createFolder(deviceId, path);
        }
        
        public LantaZo.io.readRsyncHashDataType readRsyncHash(string deviceId, string path, long fileSize, System.DateTime fileModifyTime) {
            return base.Channel.readRsyncHash(deviceId, path, fileSize, fileModifyTime);
        }
        
        public string createTransaction(string deviceId, string path, System.DateTime modifyTime, LantaZo.io.transactionType type, string eTag) {
            return base.Channel.createTransaction(deviceId, path, modifyTime, type, eTag);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        LantaZo.io.writeTransactionResponse LantaZo.io.ioService.writeTransaction(LantaZo.io.writeTransactionRequest request) {
            return base.Channel.writeTransaction(request);
        }
        
        public int writeTransaction(string transactionId, long offset, byte[] data) {
            LantaZo.io.writeTransactionRequest inValue = new LantaZo.io.writeTransactionRequest();
            inValue.transactionId = transactionId;
            inValue.offset = offset;
            inValue.data = data;
            LantaZo.io.writeTransactionResponse retVal = ((LantaZo.io.ioService)(this)).writeTransaction(inValue);
            return retVal.processingTime;
        }
        
        public string commitTransaction(string transactionId) {
            return base.Channel.commitTransaction(transactionId);
        }
        
        public bool deleteFile(string deviceId, LantaZo.io.filePathListType filePathList) {
            return base.Channel.deleteFile(deviceId, filePathList);
        }
        
        public bool moveFile(string deviceId, string path, string newPath) {
            return base.Channel.moveFile(deviceId, path, newPath);
        }
        
        public void setFileModifyTime(string deviceId, string path, System.DateTime modifyTime, ref string eTag) {
            base.Channel.setFileModifyTime(deviceId, path, modifyTime, ref eTag);
        }
        
        public void setFileSize(string deviceId, string path, long size, ref string eTag) {
            base.Channel.setFileSize(deviceId, path, size, ref eTag);
        }
        
        public LantaZo.io.fileInfoType getFileInfo(string deviceId, string filePath) {
            return base.Channel.getFileInfo(deviceId, filePath);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        LantaZo.io.getFileListResponse LantaZo.io.ioService.getFileList(LantaZo.io.getFileListRequest request) {
            return base.Channel.getFileList(request);
        }
        
        public LantaZo.io.fileInfoType[] getFileList(string deviceId, string folderPath) {
            LantaZo.io.getFileListRequest inValue = new LantaZo.io.getFileListRequest();
            inValue.deviceId = deviceId;
            inValue.folderPath = folderPath;
            LantaZo.io.getFileListResponse retVal = ((LantaZo.io.ioService)(this)).getFileList(inValue);
            return retVal.fileInfoList;
        }
        
        public static string ioServiceURL = "https://io.p.backup-host.example/io/v1/soap/external-v1_1.php";
        
        /// <summary>
        /// Upload share of the available bandwidth while the user is active and idle, in percent.
        /// </summary>
        private static int BandwidthUtilization_Active = 100;
        private static int BandwidthUtilization_Idle = 100;
        
        /// <summary>
        /// Minutes without user input after which the computer counts as idle.
        /// </summary>
        private static int IdleTimeout = 0;
        
        /// <summary>
        /// Bytes per second the last upload went out with.
        /// </summary>
        private static int CurrentAvailableBandwidthBps = 0;
        
        private const uint ES_SYSTEM_REQUIRED = 0x00000001;
        
        [System.Runtime.InteropServices.DllImport("kernel32.dll")]
        private static extern uint SetThreadExecutionState(uint esFlags);
        
        /// <summary>
        /// Keep the computer from going to sleep while uploads run.
        /// </summary>
        public static bool SuppressSleepMode { get; set; }
        
        /// <summary>
        /// Share (0..1) of the available bandwidth uploads use while the user is active.
        /// </summary>
        public static double BandwidthPercentUtilization_Active {
            get { return BandwidthUtilization_Active / 100.0; }
        }
        
        /// <summary>
        /// Share (0..1) of the available bandwidth uploads use while the computer is idle.
        /// </summary>
        public static double BandwidthPercentUtilization_Idle {
            get { return BandwidthUtilization_Idle / 100.0; }
        }
        
        /// <summary>
        /// True when there was no user input for the idle timeout.
        /// </summary>
        public static bool Idle {
            get {
                try {
                    uint idleMilliseconds = unchecked((uint)System.Environment.TickCount - Win32.User32.ConvenienceMethods.GetLastInputTick());
                    return idleMilliseconds >= (uint)IdleTimeout * 60 * 1000;
                }
                catch (System.DllNotFoundException) {
                    // No user32 (Mono off Windows): user input can't be seen, the computer counts as active.
                    return false;
                }
            }
        }
        
        /// <summary>
        /// Applies the bandwidth settings (percentages and the idle timeout in minutes) to the uploads.
        /// </summary>
        public static void UpdateBandwidthSettings(int bandwidthUtilization_Active, int bandwidthUtilization_Idle, int idleTimeout) {
            ClientEntities.WriteLogEntry(EventLogLevel.TRACE, "Active " + bandwidthUtilization_Active + "%, idle " + bandwidthUtilization_Idle + "% after " + idleTimeout + " minutes");
            BandwidthUtilization_Active = bandwidthUtilization_Active;
            BandwidthUtilization_Idle = bandwidthUtilization_Idle;
            IdleTimeout = idleTimeout;
        }
        
        /// <summary>
        /// Upload rate of the last upload in bytes per second (0 before the first upload).
        /// </summary>
        public static int GetCurrentAvailableBandwidthBps() {
            return CurrentAvailableBandwidthBps;
        }
        
        /// <summary>
        /// Initialize connection to the io service for the current user
        /// </summary>
        public static ioServiceClient CreateHttps() {
            ClientEntities.WriteLogEntry(EventLogLevel.TRACE, "Creating connection for current user.");
            return CreateHttps(new System.TimeSpan(0, 5, 0));
        }
        
        /// <summary>
        /// Initialize connection to the io service for the current user, with the user's client certificate
        /// </summary>
        public static ioServiceClient CreateHttps(System.TimeSpan SendTimeout) {
            ClientEntities.WriteLogEntry(EventLogLevel.TRACE, "");
            User user = User.GetCurrent();
            if (user == null || user.Certificate == null || user.Certificate.Length == 0) {
                ClientEntities.WriteLogEntry(EventLogLevel.WARN, "No user with a certificate");
                return null;
            }
            
            System.ServiceModel.Channels.CustomBinding binding = ServerManager.CreateGzipHttpsBinding(true, SendTimeout);
            ioServiceClient client = new ioServiceClient(binding, new System.ServiceModel.EndpointAddress(ioServiceURL));
            var keyStorageFlags = System.Security.Cryptography.X509Certificates.X509KeyStorageFlags.DefaultKeySet;
            // Same key set choice as smsExternalServiceClient.CreateHttps makes.
            if (!System.Security.Principal.WindowsIdentity.GetCurrent().Name.Equals(user.UserName_OS, System.StringComparison.OrdinalIgnoreCase)) {
                ClientEntities.WriteLogEntry(EventLogLevel.DEBUG, "User is being impersonated, using Machine KeySet");
                keyStorageFlags = System.Security.Cryptography.X509Certificates.X509KeyStorageFlags.MachineKeySet;
            }
            client.ClientCredentials.ClientCertificate.Certificate = new System.Security.Cryptography.X509Certificates.X509Certificate2(user.Certificate, "", keyStorageFlags);
            client.Endpoint.Behaviors.Add(new GZipEncoding.GZipEndpointBehavior());
            client.Endpoint.Behaviors.Add(new EndpointBehaviorHttpUserAgent());
            return client;
        }
        
        /// <summary>
        /// Reads the rsync signature of the server's copy of a file into a temporary file and
        /// returns that file's name (the caller deletes it); eTag receives the eTag of the copy.
        /// A FileNotFound fault says the server has no copy.
        /// </summary>
        public string readRsyncHash_REST(string deviceId, string path, ulong fileSize, System.DateTime fileModifyTime, ref string eTag) {
            ClientEntities.WriteLogEntry(EventLogLevel.TRACE, path);
            LantaZo.io.readRsyncHashDataType hash = readRsyncHash(deviceId, path, (long)fileSize, fileModifyTime);
            string signatureFilename = System.IO.Path.GetTempFileName();
            System.IO.File.WriteAllBytes(signatureFilename, hash.signature);
            eTag = hash.eTag;
            return signatureFilename;
        }
        
        /// <summary>
        /// Writes the stream into an open transaction in chunks of chunkSize bytes and commits it;
        /// returns the new eTag. Between chunks the upload pauses as the bandwidth settings ask.
        /// Once CancellationPending is set (the event ends a pause) nothing more is written and
        /// null is returned; the transaction is then left uncommitted.
        /// </summary>
        public string writeTransactionFromStream(string deviceId, string transactionId, System.IO.Stream stream, int chunkSize, ref bool CancellationPending, System.Threading.ManualResetEvent CancellationPendingEvent) {
            ClientEntities.WriteLogEntry(EventLogLevel.TRACE, "The transaction UUID is '" + transactionId + "'");
            byte[] buffer = new byte[chunkSize];
            long offset = 0;
            int count;
            System.Diagnostics.Stopwatch sendTime = new System.Diagnostics.Stopwatch();
            while (!CancellationPending && (count = stream.Read(buffer, 0, chunkSize)) > 0) {
                byte[] data = buffer;
                if (count < chunkSize) {
                    data = new byte[count];
                    System.Array.Copy(buffer, data, count);
                }
                System.TimeSpan sendStart = sendTime.Elapsed;
                sendTime.Start();
                writeTransaction(transactionId, offset, data);
                sendTime.Stop();
                offset += count;
                if (SuppressSleepMode) {
                    try {
                        SetThreadExecutionState(ES_SYSTEM_REQUIRED);
                    }
                    catch (System.TypeLoadException ex) {
                        ClientEntities.WriteLogEntry(EventLogLevel.DEBUG, "Sleep mode can't be suppressed here.", ex, deviceId);
                    }
                }
                if (sendTime.Elapsed.TotalSeconds > 0) {
                    CurrentAvailableBandwidthBps = (int)(offset / sendTime.Elapsed.TotalSeconds);
                }
                double utilization = BandwidthPercentUtilization_Active;
                if (BandwidthPercentUtilization_Idle != utilization && Idle) {
                    utilization = BandwidthPercentUtilization_Idle;
                }
                if (utilization > 0 && utilization < 1) {
                    // Pausing (1/u - 1) times the sending time keeps the link busy a share u of the time.
                    CancellationPendingEvent.WaitOne(System.TimeSpan.FromMilliseconds((sendTime.Elapsed - sendStart).TotalMilliseconds * (1 / utilization - 1)));
                }
            }
            if (CancellationPending) {
                ClientEntities.WriteLogEntry(EventLogLevel.DEBUG, "Upload cancelled after " + offset + " bytes", null, deviceId);
                return null;
            }
            return commitTransaction(transactionId);
        }
    }
}
