using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using LantaZo;

namespace BriroLix
{
    /// <summary>
    /// Uploads what the FileSystemMonitor of one drive journals. A single worker thread takes the
    /// drive's eventjournal rows in the order they were recorded and hands each to the
    /// ServerManager; a row that went through is removed, one that failed stays for the next pass.
    /// </summary>
    public class SynchronizationManager_Internet : IDisposable
    {
        public char DriveLetter { get; private set; }
        public string DeviceUUID { get; private set; }
        private string AccountUUID;
        private Thread SynchronizationThread;
        private AutoResetEvent SynchronizationPendingEvent;
        private ManualResetEvent CancellationPendingEvent;
        /// <summary>
        /// Passed by reference to the ServerManager, which stops a running upload once it turns
        /// true; only ever set to true.
        /// </summary>
        private bool CancellationPending;
        /// <summary>
        /// After a failed row or a server that can't be reached, the journal is tried again after
        /// this many milliseconds, or sooner when the monitor journals new changes.
        /// </summary>
        private const int RETRY_INTERVAL = 10000;
        private bool SynchronizationActive;
        private bool UploadInProgress;
        private bool UploadPausedPending;
        private bool AccountDisabledPending;
        private bool CommunicationErrorPending;
        private string CurrentFileName = "";
        public event EventHandler CertificateInvalid;
        public event EventHandler DeviceRemoved;
        public event EventHandler UploadStarted;
        public event EventHandler UploadComplete;
        public event EventHandler UploadPaused;
        public event EventHandler Active;
        public event EventHandler Idle;
        public event EventHandler AccountDisabled;
        public event EventHandler CommunicationError;
        public event EventHandler CommunicationRestored;
        public event EventHandler<BackupStatusChangedEventArgs> BackupStatusChanged;
        public event EventHandler<DeviceStatusChangedEventArgs> DeviceScanRequired;

        /// <summary>
        /// Only records the drive; nothing runs until Initialize.
        /// </summary>
        public SynchronizationManager_Internet(char driveLetter)
        {
            ClientEntities.WriteLogEntry(EventLogLevel.Info);
            DriveLetter = driveLetter;
        }

        ~SynchronizationManager_Internet()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Closes the wait handles and drops the handler references only; ShutDown stops the
        /// worker. The finalizer path does nothing.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (CancellationPendingEvent != null)
                {
                    CancellationPendingEvent.Close();
                    CancellationPendingEvent = null;
                }

                if (SynchronizationPendingEvent != null)
                {
                    SynchronizationPendingEvent.Close();
                    SynchronizationPendingEvent = null;
                }

                SynchronizationThread = null;

                CertificateInvalid = null;
                DeviceRemoved = null;
                UploadStarted = null;
                UploadComplete = null;
                UploadPaused = null;
                Active = null;
                Idle = null;
                AccountDisabled = null;
                CommunicationError = null;
                CommunicationRestored = null;
                BackupStatusChanged = null;
                DeviceScanRequired = null;
            }
        }

        public void Initialize()
        {
            ClientEntities.WriteLogEntry(EventLogLevel.Info);
            User user = User.GetCurrent();

            if (user == null)
            {
                throw new InvalidOperationException("User must be registered with system prior to calling Initialize().");
            }

            AccountUUID = user.AccountUUID;
            CancellationPendingEvent = new ManualResetEvent(false);
            SynchronizationPendingEvent = new AutoResetEvent(false);

            // The first pass sends whatever is left in the journal from before.
            SynchronizationThread = new Thread(Synchronization_DoWork);
            SynchronizationThread.Name = "Synchronization " + DriveLetter + ":";
            SynchronizationThread.IsBackground = true;
            SynchronizationThread.Priority = ThreadPriority.BelowNormal;
            SynchronizationThread.Start();
        }

        public void ShutDown()
        {
            ClientEntities.WriteLogEntry(EventLogLevel.Info);
            CancellationPending = true;

            try
            {
                // Wakes the worker from its wait and an upload from its throttling wait.
                CancellationPendingEvent.Set();
            }
            catch
            {
                // ignore - the event is null prior to Initialize.
            }

            try
            {
                // A handler running on the worker thread may call ShutDown; joining it would never
                // return.
                if (Thread.CurrentThread != SynchronizationThread)
                {
                    SynchronizationThread.Join();
                }
            }
            catch
            {
                // skip
            }
        }

        /// <summary>
        /// Raises the current state again, e.g. for a tray icon or device list that has just been
        /// created.
        /// </summary>
        public void DisplayCurrentState()
        {
            ClientEntities.WriteLogEntry(EventLogLevel.Info);
            TriggerEvent(SynchronizationActive ? Active : Idle);

            if (UploadInProgress)
            {
                TriggerEvent(UploadStarted);
            }

            if (UploadPausedPending)
            {
                TriggerEvent(UploadPaused);
            }

            if (AccountDisabledPending)
            {
                TriggerEvent(AccountDisabled);
            }

            if (CommunicationErrorPending)
            {
                TriggerEvent(CommunicationError);
            }

            TriggerBackupStatusChanged();
        }

        /// <summary>
        /// Subscribed to FileSystemMonitor.SynchronizationBacklogChanged: the monitor journaled
        /// changes, so the worker takes the journal again.
        /// </summary>
        public void FileSynchronizationBacklogChangedEventHandler(object sender, BackupStatusChangedEventArgs e)
        {
            ClientEntities.WriteLogEntry(EventLogLevel.Info);

            try
            {
                SynchronizationPendingEvent.Set();
            }
            catch
            {
                // ignore - the monitor reports its own shut down after this manager may be gone.
            }
        }

        private void Synchronization_DoWork()
        {
            ClientEntities.WriteLogEntry(EventLogLevel.Info);

            while (!CancellationPending)
            {
                bool retryPending = false;

                try
                {
                    if (DeviceUUID == null)
                    {
                        using (var deviceContext = DeviceEntities.ConnectToModel(DriveLetter, AccountUUID))
                        {
                            DeviceUUID = deviceContext.device.First().device_id;
                        }
                    }

                    // A pass that sent every row is followed by another, which takes the rows
                    // journaled meanwhile; an empty journal ends the passes.
                    while (!CancellationPending && SynchronizeEventJournal(ref retryPending) && !retryPending)
                    {
                    }

                    if (!retryPending && !CancellationPending)
                    {
                        ClientEntities.WriteLogEntry(EventLogLevel.Verbose, "The event journal is empty.", null, DeviceUUID);
                        CurrentFileName = "";
                        TriggerBackupStatusChanged();

                        if (UploadInProgress)
                        {
                            UploadInProgress = false;
                            TriggerEvent(UploadComplete);
                        }
                    }
                }
                catch (Exception ex)
                {
                    retryPending = true;

                    if (!HandleSynchronizationException(ex))
                    {
                        ClientEntities.WriteLogEntry(EventLogLevel.Warning, "Synchronization stopped on drive '" + DriveLetter + "'");
                        return;
                    }
                }

                if (SynchronizationActive)
                {
                    SynchronizationActive = false;
                    TriggerEvent(Idle);
                }

                try
                {
                    // 0 is new journal rows, 1 is shutdown; failed rows are retried when the wait
                    // times out.
                    WaitHandle.WaitAny(new WaitHandle[] { SynchronizationPendingEvent, CancellationPendingEvent }, retryPending ? RETRY_INTERVAL : Timeout.Infinite);
                }
                catch (Exception ex)
                {
                    ClientEntities.WriteLogEntry(EventLogLevel.Exception, "", ex);
                    return;
                }
            }

            ClientEntities.WriteLogEntry(EventLogLevel.Warning, "Cancellation pending, shutting down on drive '" + DriveLetter + "'");
        }

        /// <summary>
        /// Hands every row of the journal to the server once. Returns false when the journal is
        /// empty; retryPending is set when a row stays for a later pass.
        /// </summary>
        private bool SynchronizeEventJournal(ref bool retryPending)
        {
            ClientEntities.WriteLogEntry(EventLogLevel.Info);
            List<string> eventIds = null;

            // Rows are taken in the order they were journaled: by time, then by id, whose counter
            // orders the rows of one time stamp.
            using (var deviceContext = DeviceEntities.ConnectToModel(DriveLetter, AccountUUID))
            {
                eventIds = deviceContext.eventjournal.OrderBy(ej => ej.event_date).ThenBy(ej => ej.eventjournal_id).Select(ej => ej.eventjournal_id).ToList();
            }

            if (eventIds.Count == 0)
            {
                return false;
            }

            ClientEntities.WriteLogEntry(EventLogLevel.Verbose, "Synchronizing '" + eventIds.Count + "' journal entries of drive '" + DriveLetter + "'", null, DeviceUUID);

            if (!SynchronizationActive)
            {
                SynchronizationActive = true;
                TriggerEvent(Active);
            }

            if (!UploadInProgress)
            {
                UploadInProgress = true;
                TriggerEvent(UploadStarted);
            }

            // Once a row of a file fails, the file's later rows wait for the next pass too, so its
            // changes reach the server in the order they were made.
            List<string> failedFiles = new List<string>();

            foreach (string eventId in eventIds)
            {
                if (CancellationPending)
                {
                    retryPending = true;
                    break;
                }

                if (!SynchronizeEvent(eventId, failedFiles))
                {
                    retryPending = true;
                }
            }

            return true;
        }

        /// <summary>
        /// Sends one journal row to the server and records the outcome. Returns false when the row
        /// stays for a retry. Faults that stop the whole journal (the server can't be reached, the
        /// certificate, account or device is refused, or no space is left) are thrown.
        /// </summary>
        private bool SynchronizeEvent(string eventId, List<string> failedFiles)
        {
            ClientEntities.WriteLogEntry(EventLogLevel.Info, "The event id is '" + eventId + "'");
            bool succeeded = false;
            bool scanRequired = false;
            string fileId = null;

            using (var deviceContext = DeviceEntities.ConnectToModel(DriveLetter, AccountUUID))
            {
                eventjournal currentEvent = deviceContext.eventjournal.Include("file").FirstOrDefault(ej => ej.eventjournal_id == eventId);

                // The monitor deletes a file's rows together with the file, e.g. when a rename
                // replaces it.
                if (currentEvent == null)
                {
                    return true;
                }

                file currentFile = currentEvent.file;
                fileId = currentFile.file_id;

                if (failedFiles.Contains(fileId))
                {
                    return false;
                }

                // The journal path is drive-less with forward slashes: "/Docs/a.txt" is
                // "E:\Docs\a.txt" on drive E.
                CurrentFileName = DriveLetter + ":" + currentEvent.path.Replace('/', '\\');
                TriggerBackupStatusChanged();

                try
                {
                    switch (currentEvent.EventType)
                    {
                        case eventjournal.eventjournal_type.Deleted:
                            succeeded = ServerManager.FileDelete_Internet(currentFile, currentEvent);
                            break;
                        case eventjournal.eventjournal_type.Renamed:
                            // false means the server had nothing at the original path, so what
                            // was moved has to be sent again: the monitor's next scan journals it.
                            scanRequired = !ServerManager.FileMove_Internet(currentFile, currentEvent);
                            succeeded = true;
                            break;
                        default:
                            // A file deleted since keeps its row without names until its Deleted
                            // row has been sent; there is nothing left to upload.
                            succeeded = currentFile.name_long == null || ServerManager.FileSynchronize_Internet(currentFile, currentEvent, ref CancellationPending, CancellationPendingEvent);
                            break;
                    }

                    ServerResponded();
                }
                catch (FaultException<LantaZo.io.ioFaultType> fe)
                {
                    switch (fe.Detail)
                    {
                        case LantaZo.io.ioFaultType.CertificateInvalid:
                        case LantaZo.io.ioFaultType.AccountDisabled:
                        case LantaZo.io.ioFaultType.DeviceRemoved:
                        case LantaZo.io.ioFaultType.DeviceDoesNotExist:
                        case LantaZo.io.ioFaultType.InsufficientSpace:
                        case LantaZo.io.ioFaultType.AccountReadOnly:
                        case LantaZo.io.ioFaultType.DeviceReadOnly:
                            throw;
                    }

                    ClientEntities.WriteLogEntry(EventLogLevel.Warning, "Keeping '" + currentEvent.EventType + "' event for '" + CurrentFileName + "' for a retry.", fe, DeviceUUID);
                    ServerResponded();
                }
                catch (FaultException ex)
                {
                    ClientEntities.WriteLogEntry(EventLogLevel.Warning, "Keeping '" + currentEvent.EventType + "' event for '" + CurrentFileName + "' for a retry.", ex, DeviceUUID);
                    ServerResponded();
                }
                catch (CommunicationException)
                {
                    throw;
                }
                catch (TimeoutException)
                {
                    throw;
                }
                catch (System.Net.WebException)
                {
                    throw;
                }
                catch (System.IO.FileNotFoundException ex)
                {
                    // Gone from the disk since it was journaled; the Deleted or Renamed row that
                    // follows takes care of the server.
                    ClientEntities.WriteLogEntry(EventLogLevel.Verbose, "Skipping '" + currentEvent.EventType + "' event for '" + CurrentFileName + "' because the file does not exist.", ex, DeviceUUID);
                    succeeded = true;
                }
                catch (Exception ex)
                {
                    ClientEntities.WriteLogEntry(EventLogLevel.Exception, "Keeping '" + currentEvent.EventType + "' event for '" + CurrentFileName + "' for a retry.", ex, DeviceUUID);
                }
            }

            // An upload stopped by ShutDown is neither done nor failed.
            if (!succeeded && CancellationPending)
            {
                return false;
            }

            if (!succeeded)
            {
                failedFiles.Add(fileId);
            }

            MarkEvent(eventId, succeeded, scanRequired);

            if (scanRequired)
            {
                TriggerDeviceScanRequired();
            }

            return succeeded;
        }

        /// <summary>
        /// A row that went through is deleted and its file marked synchronized once no other row
        /// of it is waiting; a Deleted row takes the file's row, and those below a folder, with it.
        /// A failed row stays, and its and its file's retry counts go up.
        /// </summary>
        private void MarkEvent(string eventId, bool succeeded, bool scanRequired)
        {
            ClientEntities.WriteLogEntry(EventLogLevel.Info, "The event id is '" + eventId + "'");

            DeviceEntities.UpdateModel(DriveLetter, AccountUUID, (deviceContext) =>
            {
                eventjournal currentEvent = deviceContext.eventjournal.Include("file").FirstOrDefault(ej => ej.eventjournal_id == eventId);

                if (currentEvent == null)
                {
                    return;
                }

                file currentFile = currentEvent.file;
                string fileId = currentFile.file_id;

                if (!succeeded)
                {
                    currentEvent.retry_count = currentEvent.retry_count + 1;
                    currentFile.retry_count = currentFile.retry_count + 1;
                }
                else if (currentEvent.EventType == eventjournal.eventjournal_type.Deleted && currentFile.name_long == null)
                {
                    // The model deletes the file's rows, and everything below a folder, with it.
                    deviceContext.DeleteObject(currentFile);
                }
                else
                {
                    deviceContext.DeleteObject(currentEvent);

                    if (scanRequired)
                    {
                        ResetScan(currentFile);
                    }
                    else if (!deviceContext.eventjournal.Any(ej => ej.file.file_id == fileId && ej.eventjournal_id != eventId))
                    {
                        currentFile.synchronized = DateTime.UtcNow;
                        currentFile.retry_count = 0;
                    }
                }

                deviceContext.SaveChanges();
            });
        }

        /// <summary>
        /// Makes the monitor's next scan journal a file, or everything below a folder, again: its
        /// folder is marked as never scanned, and its files lose their modify time.
        /// </summary>
        private void ResetScan(file deviceFile)
        {
            if (deviceFile.is_folder)
            {
                deviceFile.scanned = null;

                if (!deviceFile.children.IsLoaded)
                {
                    deviceFile.children.Load();
                }

                foreach (file child in deviceFile.children)
                {
                    ResetScan(child);
                }
            }
            else
            {
                deviceFile.modify_date = null;
                deviceFile.synchronized = null;

                if (deviceFile.parent != null)
                {
                    deviceFile.parent.scanned = null;
                }
            }
        }

        /// <summary>
        /// The server answered, so a communication error is over, and a paused upload goes on.
        /// </summary>
        private void ServerResponded()
        {
            AccountDisabledPending = false;

            if (CommunicationErrorPending)
            {
                CommunicationErrorPending = false;
                TriggerEvent(CommunicationRestored);
            }

            if (UploadPausedPending)
            {
                UploadPausedPending = false;
                TriggerEvent(UploadStarted);
            }
        }

        /// <summary>
        /// Raises the event that matches a failure of the whole journal. Returns false when the
        /// worker has to stop: the client's certificate was refused, or the device was removed from
        /// the account.
        /// </summary>
        private bool HandleSynchronizationException(Exception ex)
        {
            FaultException<LantaZo.io.ioFaultType> fault = ex as FaultException<LantaZo.io.ioFaultType>;

            if (fault != null)
            {
                ClientEntities.WriteLogEntry(EventLogLevel.Warning, "The server refused the synchronization of drive '" + DriveLetter + "'", ex, DeviceUUID);

                switch (fault.Detail)
                {
                    case LantaZo.io.ioFaultType.CertificateInvalid:
                        TriggerEventInBackground(CertificateInvalid);
                        return false;
                    case LantaZo.io.ioFaultType.DeviceRemoved:
                    case LantaZo.io.ioFaultType.DeviceDoesNotExist:
                        TriggerEventInBackground(DeviceRemoved);
                        return false;
                    case LantaZo.io.ioFaultType.AccountDisabled:
                        if (!AccountDisabledPending)
                        {
                            AccountDisabledPending = true;
                            TriggerEvent(AccountDisabled);
                        }
                        break;
                    default:
                        // No space left, or the account or device may only be read.
                        if (!UploadPausedPending)
                        {
                            UploadPausedPending = true;
                            TriggerEvent(UploadPaused);
                        }
                        break;
                }
            }
            else if (ex is CommunicationException || ex is TimeoutException || ex is System.Net.WebException)
            {
                ClientEntities.WriteLogEntry(EventLogLevel.Warning, "Unable to contact the server for drive '" + DriveLetter + "'", ex, DeviceUUID);

                if (!CommunicationErrorPending)
                {
                    CommunicationErrorPending = true;
                    TriggerEvent(CommunicationError);
                }
            }
            else
            {
                ClientEntities.WriteLogEntry(EventLogLevel.Exception, "", ex, DeviceUUID);
            }

            return true;
        }

        /// <summary>
        /// The tray handlers only queue their update on the UI thread, so they are raised here in
        /// order. Handler exceptions are only logged.
        /// </summary>
        private void TriggerEvent(EventHandler handler)
        {
            if (handler != null)
            {
                try
                {
                    handler(this, EventArgs.Empty);
                }
                catch (Exception ex)
                {
                    ClientEntities.WriteLogEntry(EventLogLevel.Verbose, "Error while raising event", ex);
                }
            }
        }

        /// <summary>
        /// For handlers that wait on the UI thread or shut this manager down: raised on a worker
        /// thread so the synchronization thread never waits on them.
        /// </summary>
        private void TriggerEventInBackground(EventHandler handler)
        {
            if (handler != null)
            {
                BackgroundWorker bw = new BackgroundWorker();
                bw.DoWork += (s, ea) => TriggerEvent(handler);
                bw.RunWorkerAsync();
            }
        }

        private void TriggerBackupStatusChanged()
        {
            EventHandler<BackupStatusChangedEventArgs> temp = BackupStatusChanged;

            if (temp != null)
            {
                BackupStatusChangedEventArgs args = new BackupStatusChangedEventArgs();
                args.DriveLetter = DriveLetter;
                args.DeviceUuid = DeviceUUID;
                // The file being sent, or "" once the journal is empty.
                args.DeviceCurrentFileName = CurrentFileName;

                BackgroundWorker bw = new BackgroundWorker();
                bw.DoWork += (s, ea) =>
                {
                    try
                    {
                        temp(this, args);
                    }
                    catch (Exception ex)
                    {
                        ClientEntities.WriteLogEntry(EventLogLevel.Verbose, "Error while raising event", ex);
                    }
                };
                bw.RunWorkerAsync();
            }
        }

        private void TriggerDeviceScanRequired()
        {
            EventHandler<DeviceStatusChangedEventArgs> temp = DeviceScanRequired;

            if (temp != null)
            {
                DeviceStatusChangedEventArgs args = new DeviceStatusChangedEventArgs();
                args.DriveLetter = DriveLetter;
                args.DeviceUuid = DeviceUUID;

                BackgroundWorker bw = new BackgroundWorker();
                bw.DoWork += (s, ea) =>
                {
                    try
                    {
                        temp(this, args);
                    }
                    catch (Exception ex)
                    {
                        ClientEntities.WriteLogEntry(EventLogLevel.Verbose, "Error while raising event", ex);
                    }
                };
                bw.RunWorkerAsync();
            }
        }
    }
}
