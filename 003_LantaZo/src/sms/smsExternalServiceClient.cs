#pragma warning disable 1591

namespace LantaZo.sms {
    using System;

    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="addShuttleDriveFile", WrapperNamespace="http://sms.p.backup-host.example/sms/v1_1", IsWrapped=true)]
    public class addShuttleDriveFileRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string shuttleDriveId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public string deviceId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        public int fileIndex;
        
        public addShuttleDriveFileRequest() {
        }
        
        public addShuttleDriveFileRequest(string shuttleDriveId, string deviceId, int fileIndex) {
            this.shuttleDriveId = shuttleDriveId;
            this.deviceId = deviceId;
            this.fileIndex = fileIndex;
        }
    }
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="addShuttleDriveFileResponse", WrapperNamespace="http://sms.p.backup-host.example/sms/v1_1", IsWrapped=true)]
    public class addShuttleDriveFileResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] aesKey;
        
        public addShuttleDriveFileResponse() {
        }
        
        public addShuttleDriveFileResponse(byte[] aesKey) {
            this.aesKey = aesKey;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    public class smsExternalServiceClient : System.ServiceModel.ClientBase<smsExternalService>, smsExternalService {

        /// <summary>
        /// Client Notifications Events
        /// </summary>
        public static event System.EventHandler<ClientMessageEventArgs> ClientNotificationReceived;

        /// <summary>
        /// Device Info Notifications Events
        /// </summary>
        public static event System.EventHandler<DeviceInfoListEventArgs> DeviceInfoNotificationReceived;

        public smsExternalServiceClient() {
        }
        
        public smsExternalServiceClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public smsExternalServiceClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public smsExternalServiceClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public smsExternalServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public void setDevice(ref string deviceId, string deviceName, bool create, deviceType deviceType) {
            base.Channel.setDevice(ref deviceId, deviceName, create, deviceType);
        }
        
        public bool removeDevice(string deviceId) {
            return base.Channel.removeDevice(deviceId);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getDeviceListResponse LantaZo.sms.smsExternalService.getDeviceList(getDeviceListRequest request) {
            return base.Channel.getDeviceList(request);
        }
        
        public deviceInfoType[] getDeviceList(string foo) {
            getDeviceListRequest inValue = new getDeviceListRequest();
            inValue.foo = foo;
            getDeviceListResponse retVal = ((smsExternalService)(this)).getDeviceList(inValue);
            return retVal.deviceList;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        setDeviceBackupRulesResponse LantaZo.sms.smsExternalService.setDeviceBackupRules(setDeviceBackupRulesRequest request) {
            return base.Channel.setDeviceBackupRules(request);
        }
        
        public bool setDeviceBackupRules(string deviceId, fscr[] fscrList) {
            setDeviceBackupRulesRequest inValue = new setDeviceBackupRulesRequest();
            inValue.deviceId = deviceId;
            inValue.fscrList = fscrList;
            setDeviceBackupRulesResponse retVal = ((smsExternalService)(this)).setDeviceBackupRules(inValue);
            return retVal.success;
        }
        
        public billingInfoType getBillingInfo(string foo) {
            return base.Channel.getBillingInfo(foo);
        }
        
        public bool setBillingInfo(billingInfoType billingInfo) {
            return base.Channel.setBillingInfo(billingInfo);
        }
        
        public addressType getDefaultShippingAddress(string foo) {
            return base.Channel.getDefaultShippingAddress(foo);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        setDeviceBackupRulesResponse LantaZo.sms.smsExternalService.addShuttleDrive(addShuttleDriveRequest request) {
            return base.Channel.addShuttleDrive(request);
        }
        
        public bool addShuttleDrive(addressType shippingAddress, string[] deviceIdList) {
            addShuttleDriveRequest inValue = new addShuttleDriveRequest();
            inValue.shippingAddress = shippingAddress;
            inValue.deviceIdList = deviceIdList;
            setDeviceBackupRulesResponse retVal = ((smsExternalService)(this)).addShuttleDrive(inValue);
            return retVal.success;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getShuttleDriveListResponse LantaZo.sms.smsExternalService.getShuttleDriveList(getShuttleDriveListRequest request) {
            return base.Channel.getShuttleDriveList(request);
        }
        
        public shuttleDriveInfoType[] getShuttleDriveList(string foo) {
            getShuttleDriveListRequest inValue = new getShuttleDriveListRequest();
            inValue.foo = foo;
            getShuttleDriveListResponse retVal = ((smsExternalService)(this)).getShuttleDriveList(inValue);
            return retVal.shuttleDriveList;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        addShuttleDriveFileResponse LantaZo.sms.smsExternalService.addShuttleDriveFile(addShuttleDriveFileRequest request) {
            return base.Channel.addShuttleDriveFile(request);
        }
        
        public byte[] addShuttleDriveFile(string shuttleDriveId, string deviceId, int fileIndex) {
            addShuttleDriveFileRequest inValue = new addShuttleDriveFileRequest();
            inValue.shuttleDriveId = shuttleDriveId;
            inValue.deviceId = deviceId;
            inValue.fileIndex = fileIndex;
            addShuttleDriveFileResponse retVal = ((smsExternalService)(this)).addShuttleDriveFile(inValue);
            return retVal.aesKey;
        }
        
        public bool setShuttleDriveFileLoaded(string shuttleDriveId, string deviceId, int fileIndex) {
            return base.Channel.setShuttleDriveFileLoaded(shuttleDriveId, deviceId, fileIndex);
        }
        
        public accountInfoType getAccountInfo(string foo) {
            return base.Channel.getAccountInfo(foo);
        }
        
        public string autoLogin(string location) {
            return base.Channel.autoLogin(location);
        }
        
        public bool sendLog(string deviceId, string type, string message, System.DateTime logDate, string clientVersion) {
            return base.Channel.sendLog(deviceId, type, message, logDate, clientVersion);
        }
        
        public string echoTest(string message) {
            return base.Channel.echoTest(message);
        }
        
        public static string ClientMetricsURL = "https://tsms.p.backup-host.example/sms/v1/json/external.php";

        /// <summary>
        /// Initialize connection to Service (when user is known and impersonated)
        /// </summary>
        public static smsExternalServiceClient CreateHttps(System.TimeSpan SendTimeout) {
            return CreateHttps(User.GetCurrent(), SendTimeout);
        }

        /// <summary>
        /// Initialize connection to Service (when user is known and impersonated)
        /// </summary>
        public static smsExternalServiceClient CreateHttps() {
            ClientEntities.WriteLogEntry(EventLogLevel.TRACE, "Creating connection for current user.");
            return CreateHttps(User.GetCurrent());
        }

        /// <summary>
        /// Initialize connection to Service (when user is impersonated, cert is in HKLM)
        /// </summary>
        public static smsExternalServiceClient CreateHttps(User user) {
            return CreateHttps(user, new System.TimeSpan(0, 5, 0));
        }
        
        /// <summary>
        /// Initialize connection to Service (when user is impersonated, cert is in HKLM)
        /// </summary>
        public static smsExternalServiceClient CreateHttps(User user, System.TimeSpan SendTimeout) {
            ClientEntities.WriteLogEntry(EventLogLevel.TRACE, "");
            if ((user == null))
            {
                ClientEntities.WriteLogEntry(EventLogLevel.WARN, "user is <null>");
                throw new System.ArgumentNullException("user");
            }
            else
            {
                ClientEntities.WriteLogEntry(EventLogLevel.DEBUG, "Creating connection for '" + user.UserName_OS + "'");
            }
            if (user == null || user.Certificate == null || user.Certificate.Length == 0)
            {
                return null;
            }

            smsExternalServiceClient client = null;
            System.ServiceModel.Channels.CustomBinding binding = ServerManager.CreateGzipHttpsBinding(true, SendTimeout);
            client = new smsExternalServiceClient(binding, new System.ServiceModel.EndpointAddress("https://tsms.p.backup-host.example/sms/v1/soap/external-v1_1.php"));
            var keyStorageFlags = System.Security.Cryptography.X509Certificates.X509KeyStorageFlags.DefaultKeySet;

            // NOTE: "Impersonation" is not actually the reason we would use this keyset, but our users, when using 
            // impersonation, are UAC users. In either case (run by SYSTEM, or elevated-UAC user), we need this KeySet,
            // so I'm using this check as a de facto (though perhaps naive) way to determine what we would like to do.
            if (!System.Security.Principal.WindowsIdentity.GetCurrent().Name.Equals(user.UserName_OS, StringComparison.OrdinalIgnoreCase)) {
                // When User is impersonated, we need to use a Machine Key Set
                ClientEntities.WriteLogEntry(EventLogLevel.DEBUG, "User is being impersonated, using Machine KeySet");
                keyStorageFlags = System.Security.Cryptography.X509Certificates.X509KeyStorageFlags.MachineKeySet;
            }
            client.ClientCredentials.ClientCertificate.Certificate = new System.Security.Cryptography.X509Certificates.X509Certificate2(user.Certificate, "", keyStorageFlags);
            client.Endpoint.Behaviors.Add(new GZipEncoding.GZipEndpointBehavior());
            client.Endpoint.Behaviors.Add(new EndpointBehaviorHttpUserAgent());

            return client;
        }

        public static bool sendClientMetrics(ClientMetrics clientMetrics) {
            ClientEntities.WriteLogEntry(EventLogLevel.TRACE, "");

            string url = ClientMetricsURL;
            int timeout = 30000; // 30s
            var request = new PrivaTixJsonRequest<ClientMetricsResult>();
            var response = request.Send(url, clientMetrics, timeout, true);
            if (response != null && response.result != null) {
                // To Raise an Event we'll need to copy the EventHandler reference before checking,
                // which protects against a race condition. We can't check before copying because 
                // some other thread might remove the last handler after our check and cause our 
                // NullReferenceException.
                if (response.result.message != null) {
                    ClientEntities.WriteLogEntry(EventLogLevel.DEBUG, "Raising 'ClientNotificationReceived' event.");
                    var handler = smsExternalServiceClient.ClientNotificationReceived;
                    if (handler != null) {
                        // raise the event
                        handler(null, new ClientMessageEventArgs(response.result.message));
                    }
                }
                // Raise Device Info Notifications Event
                if (response.result.deviceStatusList != null) {
                    ClientEntities.WriteLogEntry(EventLogLevel.DEBUG, "Raising 'DeviceInfoNotificationReceived' event.");
                    var handler = DeviceInfoNotificationReceived;
                    if (handler != null) {
                        handler(null, new DeviceInfoListEventArgs(response.result.deviceStatusList));
                    }
                }
            }

            return (response != null && response.success);
        }

        /// <summary>
        /// Passes a query string to the server's client-callback endpoint.
        /// The response is not used. No personal data of any kind should be sent via this channel.
        /// </summary>
        /// <param name="query">A query string to send to our back-end.</param>
        public static void sendCallback(string query) {
            ClientEntities.WriteLogEntry(EventLogLevel.TRACE, "");
            try {
                string url = "https://tsms.p.backup-host.example/sms/v1/json/external.php?mode=client-callback&" + query;
                int timeout = 10000; // 10s
                var request = new PrivaTixJsonRequest<Object>();
                request.Send(url, null, timeout, true);
            }
            catch (Exception e) {
               var level = EventLogLevel.ERROR;
                // If this was a connectivity problem, we can't do anything about it, so don't log it as an error.
                if (e is System.ServiceModel.CommunicationException || e is System.Net.WebException || e is TimeoutException) {
                    level = EventLogLevel.WARN;
                }

                ClientEntities.WriteLogEntry(level, "Failed to relay client callback to server.", e);
            }
        }

        public static void sendWizardTracking(User user, string wizardId, string action) {
            ClientEntities.WriteLogEntry(EventLogLevel.TRACE, "");
            try {
                string server = "sms";
                string script = "setup";
                bool useCert = false;
                if (user != null && user.Certificate != null && user.Certificate.Length > 0) {
                    server = "tsms";
                    script = "external";
                    useCert = true;
                }
                string url = "https://{0}.p.backup-host.example/sms/v1/json/{1}.php?mode=wizard-tracking&wizardId={2}&version={3}&action={4}";
                var version = LantaZo.EndpointBehaviorHttpUserAgent.GetVersion();
                var finalUrl = string.Format(url, server, script, wizardId, version, "Windows2." + action);
                int timeout = 5000; // 5s
                var request = new PrivaTixJsonRequest<Object>();
                request.Send(finalUrl, null, timeout, useCert);
            }
            catch (Exception e) {
               var level = EventLogLevel.ERROR;
                // If this was a connectivity problem, we can't do anything about it, so don't log it as an error.
                if (e is System.ServiceModel.CommunicationException || e is System.Net.WebException || e is TimeoutException) {
                    level = EventLogLevel.WARN;
                }

                ClientEntities.WriteLogEntry(level, "Failed to dispatch Wizard Tracking event to server.", e);
            }
        }

        public static DeviceMetrics getDeviceMeta(string deviceId) {
            ClientEntities.WriteLogEntry(EventLogLevel.TRACE, "");

            try {
                string url = "https://tsms.p.backup-host.example/sms/v1/json/external.php?mode=get-device-meta&deviceId=" + deviceId;
                var request = new PrivaTixJsonRequest<DeviceMetrics>();
                var resp = request.Send(url, null, 10000, true); // 10s

                if (resp.success) {
                    return resp.result;
                }
                else {
                    throw new JsonError(resp.error);
                }
            }
            catch (Exception e) {
                var level = EventLogLevel.ERROR;
                // If this was a connectivity problem, we can't do anything about it, so don't log it as an error.
                if (e is System.ServiceModel.CommunicationException || e is System.Net.WebException || e is TimeoutException || e is JsonError) {
                    level = EventLogLevel.WARN;
                }

                ClientEntities.WriteLogEntry(level, "Failed to retrieve device meta from server.", e, deviceId);

                throw;
            }
        }
    }
}
