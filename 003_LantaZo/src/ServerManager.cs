/*
 * Builds gzip-compressed SOAP 1.1 bindings over HTTP or HTTPS, and uses the file service's HTTPS
 * client to delete, move and upload a device's files. Some service faults are turned into success,
 * a warning, or a cleanup delete before they are rethrown. An upload first asks the server for an
 * rsync signature of its copy, builds a delta against the local file and streams that delta in a
 * write transaction. When the server reports the file missing, the whole file is sent instead,
 * either in one call or as a streamed transaction depending on its length. Clients are opened per
 * operation in using blocks, so each one is disposed afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.ServiceModel;
using System.ServiceModel.Channels;
using LantaZo.GZipEncoding;
using PrivaTix_OS;
using ICSharpCode.SharpZipLib.Zip;
using Win32.Kernel32;

namespace LantaZo
{
    public class ServerManager
    {
        /// <summary>
        /// Guards the install below so the process-wide callback is assigned once, however many
        /// HTTPS bindings are built.
        /// </summary>
        private static bool _ServerCertificateValidationCallbackSet = false;

        internal static void SetServerCertificateValidationCallback()
        {
            ClientEntities.WriteLogEntry(EventLogLevel.TRACE, "");

            if (!_ServerCertificateValidationCallbackSet)
            {
                // ServicePointManager's callback applies to every HTTPS connection the process
                // makes through System.Net, not just to this service.
                System.Net.ServicePointManager.ServerCertificateValidationCallback = new System.Net.Security.RemoteCertificateValidationCallback(
                    delegate(
                        object sender,
                        System.Security.Cryptography.X509Certificates.X509Certificate certificate,
                        System.Security.Cryptography.X509Certificates.X509Chain chain,
                        System.Net.Security.SslPolicyErrors sslPolicyErrors)
                    {
                        // Accepts the server certificate only when the platform found no policy
                        // error; a name mismatch, an untrusted chain or a missing certificate each
                        // reject the connection.
                        return sslPolicyErrors == System.Net.Security.SslPolicyErrors.None;
                    }
                );
                _ServerCertificateValidationCallbackSet = true;
            }
        }

        /// <summary>
        /// Makes a call to the service with no synchronization context set and puts the thread's
        /// context back afterwards, whatever the call's outcome. Mono's web requests await without
        /// ConfigureAwait(false): on a UI thread they would post the rest of the call to that
        /// thread's context, which never runs it while the thread waits for the answer.
        /// </summary>
        internal static T WithoutSynchronizationContext<T>(Func<T> call)
        {
            System.Threading.SynchronizationContext context = System.Threading.SynchronizationContext.Current;
            System.Threading.SynchronizationContext.SetSynchronizationContext(null);
            try
            {
                return call();
            }
            finally
            {
                System.Threading.SynchronizationContext.SetSynchronizationContext(context);
            }
        }

        internal static CustomBinding CreateGzipHttpBinding(TimeSpan SendTimeout)
        {
            ClientEntities.WriteLogEntry(EventLogLevel.TRACE, "");
            // Plain HTTP transport with replies capped at 67108864 bytes; unlike the HTTPS
            // variant, it installs no certificate callback.
            return ServerManager.CreateGzipBinding(new HttpTransportBindingElement()
            {
                MaxReceivedMessageSize = 67108864
            }, "GzipHttpBinding", SendTimeout);
        }

        internal static CustomBinding CreateGzipHttpsBinding(bool requireClientCertificate, TimeSpan SendTimeout)
        {
            ClientEntities.WriteLogEntry(EventLogLevel.TRACE, "");
            // Installed before the binding is returned, so the first HTTPS request already goes
            // through the certificate check.
            SetServerCertificateValidationCallback();
            // Same 67108864-byte reply cap as the HTTP binding; requireClientCertificate is handed
            // straight to the transport.
            return ServerManager.CreateGzipBinding(new HttpsTransportBindingElement()
            {
                RequireClientCertificate = requireClientCertificate,
                MaxReceivedMessageSize = 67108864
            }, "GzipHttpsBinding", SendTimeout);
        }

        /// <summary>
        /// Element order matters to WCF: the message encoder must come before the transport, which
        /// must be last in the binding. Every request goes through the first element, which makes
        /// it with no synchronization context set.
        /// </summary>
        internal static CustomBinding CreateGzipBinding(TransportBindingElement transport, string bindingName, TimeSpan SendTimeout)
        {
            ClientEntities.WriteLogEntry(EventLogLevel.TRACE, "");
            ICollection<BindingElement> bindingElements = new List<BindingElement>()
            {
                new NoSynchronizationContextBindingElement(),
                new GZipMessageEncodingBindingElement(new TextMessageEncodingBindingElement(MessageVersion.Soap11, Encoding.UTF8)),
                transport
            };
            // SendTimeout comes from the caller and bounds sends on channels built from this
            // binding; Name and Namespace label the binding.
            return new CustomBinding(bindingElements)
            {
                SendTimeout = SendTimeout,
                Name = bindingName,
                Namespace = "http://tempuri.org/bindings"
            };
        }

        /// <summary>
        /// Deletes the single remote path deleteEvent.path on the device given by file.DeviceUUID
        /// and returns the server's answer. A FileNotFound fault counts as success because the path
        /// is already gone; other service faults and any other exception reach the caller.
        /// </summary>
        internal static bool FileDelete_Internet(file file, eventjournal deleteEvent)
        {
            ClientEntities.WriteLogEntry(EventLogLevel.TRACE, "");

            bool success = false;

            try
            {
                using (LantaZo.io.ioServiceClient client = LantaZo.io.ioServiceClient.CreateHttps())
                {
                    LantaZo.io.filePathListType deleteFiles = new LantaZo.io.filePathListType();
                    // The service takes a list of paths; this call sends exactly one.
                    deleteFiles.filePath = new string[] { deleteEvent.path };
                    success = client.deleteFile(file.DeviceUUID, deleteFiles);
                }
            }
            catch (FaultException<LantaZo.io.ioFaultType> fe)
            {
                switch (fe.Detail)
                {
                    case LantaZo.io.ioFaultType.FileNotFound:
                        success = true;
                        break;
                    default:
                        throw;
                }
            }

            return success;
        }

        /// <summary>
        /// Renames original_path to path on the server for newFile's device. FileIO and
        /// FileNotFound faults are only logged, and the method returns false. FileNameInvalid
        /// removes the source from the server and then rethrows. Every other fault is rethrown
        /// unchanged.
        /// </summary>
        internal static bool FileMove_Internet(file newFile, eventjournal moveEvent)
        {
            ClientEntities.WriteLogEntry(EventLogLevel.TRACE, "");
            
            bool success = false;


            try
            {
                using (LantaZo.io.ioServiceClient client = LantaZo.io.ioServiceClient.CreateHttps())
                {
                    success = client.moveFile(newFile.DeviceUUID, moveEvent.original_path, moveEvent.path);
                }
            }
            catch (FaultException<LantaZo.io.ioFaultType> fe)
            {
                switch (fe.Detail)
                {
                    case LantaZo.io.ioFaultType.FileIO:
                    case LantaZo.io.ioFaultType.FileNotFound:
                        //because we don't want to stop the synchronization/reconcilation process
                        //just because of an issue with one file
                        ClientEntities.WriteLogEntry(EventLogLevel.WARN, "The file is '" + newFile.AbsolutePath + "'", fe);
                        break;
                    case LantaZo.io.ioFaultType.FileNameInvalid:
                        // The server won't accept the new name, so the old path is deleted from
                        // the server; the move fault is still rethrown afterwards, whether or not
                        // this delete succeeds.
                        ClientEntities.WriteLogEntry(EventLogLevel.DEBUG, "Received 'FileNameInvalid' while moving file.  Deleting source file from server.", fe, newFile.DeviceUUID);
                        LantaZo.io.filePathListType deleteFiles = new LantaZo.io.filePathListType();
                        deleteFiles.filePath = new string[] { moveEvent.original_path };
                        try
                        {
                            using (LantaZo.io.ioServiceClient client = LantaZo.io.ioServiceClient.CreateHttps())
                            {
                                client.deleteFile(newFile.DeviceUUID, deleteFiles);
                            }
                        }
                        catch (Exception ex)
                        {
                            // A failed cleanup is only logged, so it can't replace the
                            // FileNameInvalid fault that is rethrown next.
                            ClientEntities.WriteLogEntry(EventLogLevel.DEBUG, "Failed to delete source file from server.  Source file will be removed during reconciliation.", ex, newFile.DeviceUUID);
                        }
                        // Rethrows fe, the move fault, because the inner catch has already
                        // finished.
                        throw;
                    default:
                        throw;
                }
            }

            return success;
        }

        /// <summary>
        /// Uploads the local file to currentEvent.path. Normally it downloads the server's rsync
        /// signature to a local file, builds a delta from it and sends the delta as an RSYNC
        /// transaction. A FileNotFound fault switches to a full upload, whether the signature read
        /// or that transaction raised it. FileSizeInvalid deletes the remote path and rethrows.
        /// Cancellation is checked only inside PerformWriteTransaction, so the small-file path
        /// ignores it.
        /// </summary>
        internal static bool FileSynchronize_Internet(file file, eventjournal currentEvent, ref bool CancellationPending, System.Threading.ManualResetEvent CancellationPendingEvent)
        {
            ClientEntities.WriteLogEntry(EventLogLevel.TRACE, "");

            bool success = false;

            string RsyncSignatureFilename = null;
            // Starts empty, is updated by reference by the signature read, and is then passed on
            // to the write calls.
            string eTag = "";
            try
            {
                Win32.Kernel32.MMFileInfo fileInfo = Win32.Kernel32.ConvenienceMethods.GetFileInfo(file.AbsolutePath);

                using (LantaZo.io.ioServiceClient client = LantaZo.io.ioServiceClient.CreateHttps())
                {
                    // Sends the local length and modification time along with the path. The result
                    // is the path of a local file holding the server's signature, which the outer
                    // finally deletes.
                    RsyncSignatureFilename = client.readRsyncHash_REST(file.DeviceUUID, currentEvent.path, fileInfo.Length, fileInfo.ModifyTime, ref eTag);
                }

                string RsyncDeltaFilename = null;

                try
                {
                    ClientEntities.WriteLogEntry(EventLogLevel.TRACE, "Creating RSYNC DELTA data for '" + file.AbsolutePath + "'");
                    RsyncDeltaFilename = RsyncWrapper.GetDeltaFilename(file.DeviceUUID);
                    ClientEntities.WriteLogEntry(EventLogLevel.TRACE, "The signature file location is '" + RsyncSignatureFilename + "'");
                    ClientEntities.WriteLogEntry(EventLogLevel.TRACE, "The delta file location is '" + RsyncDeltaFilename + "'");
                    RsyncWrapper.CreateDelta(RsyncSignatureFilename, file.AbsolutePath, RsyncDeltaFilename);

                    // Timestamps sent with transactions are converted to UTC; here the delta file,
                    // not the local file, is what gets streamed.
                    success = PerformWriteTransaction(file, RsyncDeltaFilename, currentEvent.path, fileInfo.ModifyTime.ToUniversalTime(), LantaZo.io.transactionType.RSYNC, ref CancellationPending, CancellationPendingEvent, eTag);
                }
                catch (FaultException<LantaZo.io.ioFaultType>)
                {
                    // Service faults pass through unlogged so the outer switch can decide what to
                    // do. Anything else is logged as an error before it propagates, and it
                    // bypasses that switch.
                    throw;
                }
                catch (System.Exception ex)
                {
                    ClientEntities.WriteLogEntry(EventLogLevel.ERROR, "During RSYNC for file '" + file.AbsolutePath + "'", ex);
                    throw;
                }
                finally
                {
                    try
                    {
                        // RsyncDeltaFilename is still null if GetDeltaFilename threw; that failure
                        // and any other delete failure are swallowed.
                        System.IO.File.Delete(RsyncDeltaFilename);
                    }
                    catch { }
                }
            }
            catch (FaultException<LantaZo.io.ioFaultType> fe)
            {
                switch (fe.Detail)
                {
                    case LantaZo.io.ioFaultType.FileNotFound:
                        #region readRsyncHash response
                        // Read again because the first fileInfo is scoped to the try block.
                        Win32.Kernel32.MMFileInfo fileInfo = Win32.Kernel32.ConvenienceMethods.GetFileInfo(file.AbsolutePath);
                        // Files shorter than DeviceConstants.TRANSACTION_MIN_FILE_LENGTH go up in
                        // one writeFile call, with the whole file held in memory. Longer ones are
                        // streamed from disk as a FILE transaction.
                        if (fileInfo.Length < DeviceConstants.TRANSACTION_MIN_FILE_LENGTH)
                        {
                            using (LantaZo.io.ioServiceClient client = LantaZo.io.ioServiceClient.CreateHttps())
                            {
                                client.writeFile(file.DeviceUUID, currentEvent.path, fileInfo.ModifyTime.ToUniversalTime(), Win32.Kernel32.ConvenienceMethods.File_ReadAllBytes(file.AbsolutePath), ref eTag);
                                success = true;
                            }
                        }
                        else
                        {
                            success = PerformWriteTransaction(file, file.AbsolutePath, currentEvent.path, fileInfo.ModifyTime.ToUniversalTime(), LantaZo.io.transactionType.FILE, ref CancellationPending, CancellationPendingEvent, eTag);
                        }
                        #endregion
                        break;
                    case LantaZo.io.ioFaultType.FileSizeInvalid:
                        // The server rejects the size, so the remote copy at currentEvent.path is
                        // removed before the fault is rethrown; a failed delete is logged and left
                        // for reconciliation.
                        ClientEntities.WriteLogEntry(EventLogLevel.DEBUG, "Received 'FileSizeInvalid' while uploading file.  Deleting source file from server.", fe, file.DeviceUUID);
                        LantaZo.io.filePathListType deleteFiles = new LantaZo.io.filePathListType();
                        deleteFiles.filePath = new string[] { currentEvent.path };
                        try
                        {
                            using (LantaZo.io.ioServiceClient client = LantaZo.io.ioServiceClient.CreateHttps())
                            {
                                client.deleteFile(file.DeviceUUID, deleteFiles);
                            }
                        }
                        catch (Exception ex)
                        {
                            ClientEntities.WriteLogEntry(EventLogLevel.DEBUG, "Failed to delete source file from server.  Source file will be removed during reconciliation.", ex, file.DeviceUUID);
                        }
                        throw;
                    default:
                        throw;
                }
            }
            finally
            {
                try
                {
                    // Null when the signature read threw; the resulting exception and any other
                    // delete failure are ignored.
                    System.IO.File.Delete(RsyncSignatureFilename);
                }
                catch { }
            }

            return success;
        }

        /// <summary>
        /// Creates a server transaction for remotePath and streams localPath into it.
        /// CancellationPending is read through the caller's reference before the transaction is
        /// created and again before the file is opened; a cancel seen at either check returns false
        /// without throwing. The flag and the event are also handed to the streaming call. Success
        /// means that call returned a non-null result.
        /// </summary>
        private static bool PerformWriteTransaction(file file, string localPath, string remotePath, DateTime dateTime, LantaZo.io.transactionType transType, ref bool CancellationPending, System.Threading.ManualResetEvent CancellationPendingEvent, string eTag)
        {
            ClientEntities.WriteLogEntry(EventLogLevel.TRACE, "The file is '" + file.AbsolutePath + "'");
            ClientEntities.WriteLogEntry(EventLogLevel.TRACE, "The transaction type is '" + transType + "'");
            
            bool success = false;

            ClientEntities.WriteLogEntry(EventLogLevel.DEBUG, "Contacting IO server to create new transaction.");
            using (LantaZo.io.ioServiceClient client = LantaZo.io.ioServiceClient.CreateHttps())
            {
                if (!CancellationPending)
                {
                    string transactionUUID = client.createTransaction(file.DeviceUUID, remotePath, dateTime, transType, eTag);
                    if (!CancellationPending)
                    {
                        ClientEntities.WriteLogEntry(EventLogLevel.DEBUG, "The transaction UUID is '" + transactionUUID + "'");
                        ClientEntities.WriteLogEntry(EventLogLevel.TRACE, "Opening local file stream from '" + localPath + "'");
                        using (FileStream localStream = Win32.Kernel32.ConvenienceMethods.File_OpenRead(localPath))
                        {
                            string result = client.writeTransactionFromStream(file.DeviceUUID, transactionUUID, localStream, DeviceConstants.MAX_TRANSFER_BYTES, ref CancellationPending, CancellationPendingEvent);
                            if (result != null)
                            {
                                success = true;
                            }
                        }
                    }
                }
            }

            return success;
        }
    }
}
