using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Text;
using System.Threading;
using LantaZo;
using LantaZo.io;
using LantaZo.sms;
using PrivaTix_OS;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The service proxies (gzip SOAP over HTTPS with the client certificate, and JSON) against the
    /// service's stand-in started by stubs/start.
    /// </summary>
    [Collection(TestEnvironment.Database)]
    public class ProxyTests
    {
        private static readonly Lazy<User> CurrentUser = new Lazy<User>(TestEnvironment.SignIn);

        /// <summary>
        /// Signs in once with the stand-in's test account; the current user then holds its certificate.
        /// </summary>
        internal static User SignIn()
        {
            return CurrentUser.Value;
        }

        /// <summary>
        /// A new device of the signed-in account.
        /// </summary>
        internal static string NewDevice(string name)
        {
            string deviceId = null;
            using (var service = smsExternalServiceClient.CreateHttps(SignIn()))
            {
                service.setDevice(ref deviceId, name, true, deviceType.Drive);
            }
            return deviceId;
        }

        [Fact]
        public void CertificateFromSignInOpensTheExternalService()
        {
            var user = SignIn();
            string name = "Proxy-" + Guid.NewGuid().ToString("N").Substring(0, 8);
            string deviceId = null;
            using (var service = smsExternalServiceClient.CreateHttps(user))
            {
                Assert.Equal(TestEnvironment.Email, service.getAccountInfo("").email);
                service.setDevice(ref deviceId, name, true, deviceType.Drive);
                var device = service.getDeviceList("").Single(d => d.deviceId == deviceId);
                Assert.Equal(name, device.deviceName);
                Assert.Equal(deviceType.WINDOWS_FIXED, device.deviceType);
                Assert.True(service.setDeviceBackupRules(deviceId, new[] { new LantaZo.sms.fscr { fscrId = "1", backupRoot = "/", pathFilter = "^/.*", order = 100 } }));
                Assert.True(service.sendLog(deviceId, "INFO", "Backup Status for '" + name + "'", DateTime.UtcNow, EndpointBehaviorHttpUserAgent.GetVersion()));
            }
        }

        /// <summary>
        /// The status window and the wizard call the service on the UI thread and wait there for the
        /// answer: no part of the call may need that thread meanwhile (Mono's web requests post
        /// their rest to the calling thread's context now and then), and the thread keeps its
        /// context afterwards.
        /// </summary>
        [Fact]
        public void CallsFromAUiThread_GetTheirAnswers()
        {
            var user = SignIn();
            int answered = 0;
            Exception failure = null;
            bool keptItsContext = false;
            Thread ui = new Thread(() =>
            {
                UiThreadContext context = UiThreadContext.Install();
                try
                {
                    for (int i = 0; i < 50; i++)
                        using (var service = smsExternalServiceClient.CreateHttps(user, TimeSpan.FromSeconds(5)))
                            if (service.getAccountInfo("").email == TestEnvironment.Email)
                                answered++;
                    keptItsContext = SynchronizationContext.Current == context;
                }
                catch (Exception e)
                {
                    failure = e;
                }
            });
            ui.SetApartmentState(ApartmentState.STA);
            ui.Start();
            Assert.True(ui.Join(60000));
            Assert.Null(failure);
            Assert.Equal(50, answered);
            Assert.True(keptItsContext);
        }

        [Fact]
        public void WrongPasswordIsRefused()
        {
            TestEnvironment.InitializeLogger();
            using (var smsClient = smsUserServiceClient.CreateHttps(new TimeSpan(0, 0, 15)))
            {
                var fault = Assert.Throws<FaultException<smsFaultType>>(() => smsClient.getCertificate(TestEnvironment.Email, "wrong", null, Environment.MachineName));
                Assert.Equal(smsFaultType.AuthenticationFailed, fault.Detail);
            }
        }

        [Fact]
        public void BillingInfoIsRefusedWhileUnpaid()
        {
            var billingInfo = new billingInfoType
            {
                billingAddress = new addressType { firstName = "Test", lastName = "User", zip = "12345" },
                creditCardInfo = new creditCardInfoType { type = creditCardType.Visa, ccnum = "4111111111111111", cvv = "123", expMonth = 12, expYear = 2030 }
            };
            using (var service = smsExternalServiceClient.CreateHttps(SignIn()))
            {
                var fault = Assert.Throws<FaultException<smsFaultType>>(() => service.setBillingInfo(billingInfo));
                Assert.Equal(smsFaultType.smsFaultType_invalidBillingInfo, fault.Detail);
            }
        }

        [Fact]
        public void NewLargeAndChangedFilesReachTheServer()
        {
            string deviceId = NewDevice("Proxy-Files");
            byte[] small = Encoding.UTF8.GetBytes("a small file");
            byte[] large = new byte[3 * 1048576 + 100];
            new Random(4).NextBytes(large);
            bool cancel = false;
            using (var cancelEvent = new ManualResetEvent(false))
            using (var io = ioServiceClient.CreateHttps())
            {
                string eTag = "";
                io.writeFile(deviceId, "/small.txt", DateTime.UtcNow, small, ref eTag);
                string transactionId = io.createTransaction(deviceId, "/large.bin", DateTime.UtcNow, transactionType.FILE, "");
                Assert.NotNull(io.writeTransactionFromStream(deviceId, transactionId, new MemoryStream(large), 1048576, ref cancel, cancelEvent));

                // One byte changes: only an rsync delta against the server's signature goes up.
                large[2 * 1048576 + 7] ^= 0xFF;
                string localFile = Path.Combine(Path.GetTempPath(), deviceId + ".bin");
                File.WriteAllBytes(localFile, large);
                string deltaFile = RsyncWrapper.GetDeltaFilename(deviceId);
                string signatureFile = io.readRsyncHash_REST(deviceId, "/large.bin", (ulong)large.Length, DateTime.Now, ref eTag);
                RsyncWrapper.CreateDelta(signatureFile, localFile, deltaFile);
                Assert.True(new FileInfo(deltaFile).Length < 1048576);
                transactionId = io.createTransaction(deviceId, "/large.bin", DateTime.UtcNow, transactionType.RSYNC, eTag);
                using (var delta = File.OpenRead(deltaFile))
                {
                    Assert.NotNull(io.writeTransactionFromStream(deviceId, transactionId, delta, 1048576, ref cancel, cancelEvent));
                }
                File.Delete(signatureFile);
                File.Delete(deltaFile);
                File.Delete(localFile);

                Assert.Equal(new long[] { large.Length, small.Length }, io.getFileList(deviceId, "/").OrderBy(f => f.fileName).Select(f => f.fileSize));
                Assert.Equal(small, io.readFile(deviceId, "/small.txt", 0, 1048576).data);
                Assert.Equal(large.Skip(2 * 1048576).Take(1048576), io.readFile(deviceId, "/large.bin", 2 * 1048576, 1048576).data);
            }
        }

        [Fact]
        public void CancelledUploadIsNotCommitted()
        {
            string deviceId = NewDevice("Proxy-Cancel");
            bool cancel = true;
            using (var cancelEvent = new ManualResetEvent(true))
            using (var io = ioServiceClient.CreateHttps())
            {
                string transactionId = io.createTransaction(deviceId, "/cancelled.bin", DateTime.UtcNow, transactionType.FILE, "");
                Assert.Null(io.writeTransactionFromStream(deviceId, transactionId, new MemoryStream(new byte[10000]), 4096, ref cancel, cancelEvent));
                Assert.Empty(io.getFileList(deviceId, "/"));
            }
        }

        [Fact]
        public void UploadWithSleepSuppressed_IsCommitted()
        {
            string deviceId = NewDevice("Proxy-Awake");
            bool cancel = false;
            ioServiceClient.SuppressSleepMode = true;
            try
            {
                using (var cancelEvent = new ManualResetEvent(false))
                using (var io = ioServiceClient.CreateHttps())
                {
                    string transactionId = io.createTransaction(deviceId, "/awake.txt", DateTime.UtcNow, transactionType.FILE, "");
                    Assert.NotNull(io.writeTransactionFromStream(deviceId, transactionId, new MemoryStream(new byte[100]), 4096, ref cancel, cancelEvent));
                }
            }
            finally
            {
                ioServiceClient.SuppressSleepMode = false;
            }
        }

        [Fact]
        public void MissingFileHasNoSignature()
        {
            string deviceId = NewDevice("Proxy-Missing");
            string eTag = "";
            using (var io = ioServiceClient.CreateHttps())
            {
                var fault = Assert.Throws<FaultException<ioFaultType>>(() => io.readRsyncHash_REST(deviceId, "/missing.txt", 10, DateTime.Now, ref eTag));
                Assert.Equal(ioFaultType.FileNotFound, fault.Detail);
            }
        }

        [Fact]
        public void MetricsAndDeviceMetaGetTheirReplies()
        {
            string deviceId = NewDevice("Proxy-Metrics");
            List<DeviceInfo> deviceStatusList = null;
            EventHandler<DeviceInfoListEventArgs> handler = (sender, e) => deviceStatusList = e.DeviceInfoList;
            smsExternalServiceClient.DeviceInfoNotificationReceived += handler;
            try
            {
                ClientMetrics metrics = ClientMetrics.CurrentMetrics(120000);
                metrics.devices.Add(new DeviceMetrics { device_id = deviceId, name = "Proxy-Metrics", pending_count = 3 });
                Assert.True(smsExternalServiceClient.sendClientMetrics(metrics));
            }
            finally
            {
                smsExternalServiceClient.DeviceInfoNotificationReceived -= handler;
            }
            Assert.Contains(deviceStatusList, d => d.deviceId == deviceId && d.deviceType == deviceType.Drive);

            DeviceMetrics meta = smsExternalServiceClient.getDeviceMeta(deviceId);
            Assert.Equal(deviceId, meta.device_id);
            Assert.Equal(3UL, meta.pending_count);
        }
    }
}
