/*
 * Keeps one drive's device database in step with the files under its backup roots, writing event
 * journal rows for files that are created, changed, renamed or deleted. Initialize opens the
 * device model on a BackgroundWorker, records the device id, installs one FileSystemWatcher per
 * distinct included backup root and then starts two background threads. Watcher callbacks append
 * events to a locked linked list and signal an AutoResetEvent; the file event thread drains that
 * list in batches inside one database transaction, passing each event through
 * ProcessFileSystemEvent. The scan thread reconciles one due folder per pass through ScanDirectory
 * and otherwise sleeps until the oldest folder falls due or a scan is requested. Both threads stop
 * on a shared flag and event that ShutDown sets, and every status change reaches listeners through
 * TriggerSynchronizationBacklogChanged.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.Entity;
using System.Data.Entity.Core.Objects.DataClasses;
using System.ComponentModel;
using System.IO;
using System.ServiceModel;
using System.Management;
using Win32;
using Kernel32 = Win32.Kernel32;
using Shell32 = Win32.Shell32;
using LantaZo;
using System.Threading;
using BriroLix.Helpers;
using System.Windows.Forms;
namespace BriroLix
{
    /// <summary>
    /// Dispose only closes the three wait handles and drops subscribers; the watchers and the two
    /// threads are stopped by ShutDown, which closes the handles itself.
    /// </summary>
    public class FileSystemMonitor : IDisposable
    {
        /// <summary>
        /// Set once in the constructor; every local path starts with this letter plus a colon, and
        /// the thread names and log lines include it.
        /// </summary>
        public char DriveLetter { get; private set; }
        /// <summary>
        /// Assigned on the initialization worker from the first device row, so it stays null until
        /// that worker has connected; log entries and status args raised earlier carry null.
        /// </summary>
        public string DeviceUUID { get; private set; }
        /// <summary>
        /// Copied from the current user in Initialize before the worker starts; the threads and the
        /// statistics query use it to reopen the device model.
        /// </summary>
        public string AccountUUID { get; private set; }
        /// <summary>
        /// Keys are the live watchers and values their local root paths; ShutDown also locks on
        /// this dictionary while it disables and disposes them.
        /// </summary>
        private Dictionary<FileSystemWatcher, string> WatchLocations;
        /// <summary>
        /// Changed only inside SetDeviceScanInProgress, which compares old and new values so the
        /// Started and Completed events fire on transitions only.
        /// </summary>
        public bool DeviceScanInProgress { get; private set; }
        /// <summary>
        /// Auto-reset, so many Set calls between waits wake the file event thread once; that is
        /// enough because the thread keeps looping until the list is empty before it waits again.
        /// </summary>
        private AutoResetEvent FileEventsPendingEvent;
        /// <summary>
        /// FIFO queue shared by the watcher callback threads and the file event thread; adds and
        /// removals happen under a lock on the list, and events being retried go back at the head
        /// with AddFirst.
        /// </summary>
        private LinkedList<FileSystemEventArgs> FileEventList;
        private Thread FileEventThread;
        /// <summary>
        /// Manual-reset and created signalled, so the scan thread's first idle wait returns at
        /// once; StartDeviceScan and folder create or change events set it, and
        /// SetDeviceScanInProgress(false) resets it.
        /// </summary>
        private ManualResetEvent DeviceScanPendingEvent;
        private Thread DeviceScanThread;
        /// <summary>
        /// Manual-reset, so once ShutDown sets it every later wait on it, including the 10 second
        /// error pause, returns immediately.
        /// </summary>
        private ManualResetEvent CancellationPendingEvent;
        /// <summary>
        /// Polled by both thread loops and by ScanDirectory between steps; the matching event is
        /// only used to cut waits short.
        /// </summary>
        private bool CancellationPending;
        private const int MAX_FILES_PER_TRANSACTION = 500;
        /// <summary>
        /// Caps loop passes per transaction (each pass dequeues at most one event); whatever is
        /// left is picked up by the next pass of the outer loop in a new transaction.
        /// </summary>
        private const int MAX_EVENTS_PER_TRANSACTION = 200;
        /// <summary>
        /// A plain delegate field rather than an event; TriggerSynchronizationBacklogChanged copies
        /// it to a local and invokes the copy on a BackgroundWorker thread.
        /// </summary>
        public EventHandler<BackupStatusChangedEventArgs> SynchronizationBacklogChanged;
        /// <summary>
        /// Raised synchronously on the scan thread from SetDeviceScanInProgress, before the
        /// in-progress flag flips to true.
        /// </summary>
        public event EventHandler DeviceScanStarted;
        /// <summary>
        /// Raised synchronously on the scan thread, before the flag is cleared and the forced
        /// statistics refresh runs.
        /// </summary>
        public event EventHandler DeviceScanCompleted;

        /// <summary>
        /// Only sets up in-memory state; the wait handles stay null and no watcher or thread exists
        /// until Initialize runs.
        /// </summary>
        public FileSystemMonitor(char driveLetter)
        {
            ClientEntities.WriteLogEntry(EventLogLevel.Info);
            DriveLetter = driveLetter;
            DeviceScanInProgress = false;
            WatchLocations = new Dictionary<FileSystemWatcher, string>();
            FileEventList = new LinkedList<FileSystemEventArgs>();
        }

        /// <summary>
        /// Dispose(false) does no work, because all releasing happens on the disposing path.
        /// </summary>
        ~FileSystemMonitor()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            // Once the handles are released explicitly the finalizer has nothing left to do, so it
            // is suppressed.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Starts far in the past so the first read of NextEventJournalId always creates a fresh
        /// prefix and resets the counter.
        /// </summary>
        private DateTime EventJournalIdStartTime = new DateTime(1901, 01, 01);
        /// <summary>
        /// Guards the prefix, counter and start time together, since the scan thread and the file
        /// event thread both request ids.
        /// </summary>
        private readonly object EventJournalLockObject = new object();
        /// <summary>
        /// Builds ids of the form prefix.counter, where the prefix is a new GUID string that is
        /// replaced once it is more than four hours old, and the counter restarts at 0 with each
        /// new prefix.
        /// </summary>
        private string NextEventJournalId
        {
            get
            {
                string eventJournalId = null;

                lock (EventJournalLockObject)
                {
                    // True when the current prefix was created more than four hours ago; the new
                    // prefix and the counter reset are applied together under the lock.
                    if (DateTime.UtcNow - new TimeSpan(4, 0, 0) > EventJournalIdStartTime)
                    {
                        EventJournalId = Guid.NewGuid().ToString();
                        EventJournalCounter = 0;
                        EventJournalIdStartTime = DateTime.UtcNow;
                    }

                    // The counter is zero-padded to 20 digits, enough for any ulong, so ids under
                    // one prefix sort as text in issue order; counter 7 gives prefix +
                    // ".00000000000000000007".
                    eventJournalId = EventJournalId + "." + EventJournalCounter.ToString().PadLeft(20, '0');
                    EventJournalCounter = EventJournalCounter + 1;
                }

                return eventJournalId;
            }
        }
        private string EventJournalId;
        private ulong EventJournalCounter;

        /// <summary>
        /// Closes and nulls each wait handle that is still open, so it is harmless after ShutDown
        /// already closed them; the thread references are only dropped, not stopped or joined.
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

                if (DeviceScanPendingEvent != null)
                {
                    DeviceScanPendingEvent.Close();
                    DeviceScanPendingEvent = null;
                }

                if (FileEventsPendingEvent != null)
                {
                    FileEventsPendingEvent.Close();
                    FileEventsPendingEvent = null;
                }

                FileEventThread = null;
                DeviceScanThread = null;

                // Clearing the subscribers means nothing registered earlier is called from this
                // instance afterwards.
                SynchronizationBacklogChanged = null;
                DeviceScanStarted = null;
                DeviceScanCompleted = null;
            }
        }

        /// <summary>
        /// Shutdown order matters: set the flag, signal the event so sleeping threads wake, stop
        /// and dispose the watchers so no new events queue, join both threads, then close the
        /// handles and push a final status.
        /// </summary>
        public void ShutDown()
        {
            ClientEntities.WriteLogEntry(EventLogLevel.Info);
            // The flag is set before the event so a thread woken by the signal already sees
            // cancellation when it checks the flag.
            CancellationPending = true;

            try
            {
                CancellationPendingEvent.Set();
            }
            catch
            {
                // ignore - this may throw if called prior to
                // Initialize, when the event is null.
            }

            lock (WatchLocations)
            {
                foreach (FileSystemWatcher fsw in WatchLocations.Keys)
                {
                    lock (fsw)
                    {
                        // Raising is turned off before Dispose so the watcher stops queuing events
                        // before it is released.
                        fsw.EnableRaisingEvents = false;
                        fsw.Dispose();
                    }
                }

                // Emptying the map leaves nothing for a repeated call to touch.
                WatchLocations.Clear();
            }

            try
            {
                // Joining from the thread being joined would block forever, which can happen if
                // ShutDown is reached from a handler running on one of these threads; the catch
                // also absorbs a null thread when initialization never started them.
                if (Thread.CurrentThread != FileEventThread)
                {
                    FileEventThread.Join();
                }
            }
            catch
            {
                // skip
            }

            try
            {
                if (Thread.CurrentThread != DeviceScanThread)
                {
                    DeviceScanThread.Join();
                }
            }
            catch
            {
                // skip
            }

            // Closed only after both joins, so neither thread can still be waiting on these
            // handles.
            CancellationPendingEvent.Close();
            CancellationPendingEvent = null;

            FileEventsPendingEvent.Close();
            FileEventsPendingEvent = null;

            DeviceScanPendingEvent.Close();
            DeviceScanPendingEvent = null;

            // Final notification with no new changes, real-time monitoring reported as off, and no
            // forced statistics refresh.
            TriggerSynchronizationBacklogChanged(0, false, false);
        }

        /// <summary>
        /// Throws InvalidOperationException when no user is registered; the wait handles are
        /// created before returning, but the database work and the thread starts run on a
        /// BackgroundWorker, so they may not have happened when this returns.
        /// </summary>
        public void Initialize()
        {
            ClientEntities.WriteLogEntry(EventLogLevel.Info);
            User user = User.GetCurrent();

            if (user == null)
            {
                throw new InvalidOperationException("User must be registered with system prior to calling Initialize().");
            }

            CancellationPendingEvent = new ManualResetEvent(false);
            // Signalled from the start so the scan thread checks for due folders as soon as it
            // runs.
            DeviceScanPendingEvent = new ManualResetEvent(true);
            FileEventsPendingEvent = new AutoResetEvent(false);
            AccountUUID = user.AccountUUID;

            // Initialization failures do not propagate to the caller; they arrive in
            // RunWorkerCompleted as ea.Error and are only logged there.
            BackgroundWorker bw = new BackgroundWorker();
            bw.DoWork += (s, ea) =>
            {
                // 1. connect to the device database (that exists on the file system)
                ClientEntities.WriteLogEntry(EventLogLevel.Info, "Initializing, drive is '" + DriveLetter + "'");
                // This connection is disposed before the threads start; each thread opens its own
                // model as it needs one.
                using (var deviceContext = DeviceEntities.ConnectToModel(DriveLetter, user.AccountUUID))
                {
                    // 2. save the device uuid
                    DeviceUUID = deviceContext.device.First().device_id;

                    // 3. begin monitoring for file use changed events
                    AddWatchLocations(deviceContext);
                }

                // 4. start the device scan thread.
                DeviceScanThread = new Thread(ScanDevice_DoWork);
                // The drive letter in the thread name tells apart the threads of monitors on
                // different drives.
                DeviceScanThread.Name = "Device Scan " + DriveLetter + ":";
                // Background threads do not keep the process alive if ShutDown is never called.
                DeviceScanThread.IsBackground = true;
                // Only the scan thread runs at reduced priority; the file event thread keeps
                // normal priority.
                DeviceScanThread.Priority = ThreadPriority.BelowNormal;
                DeviceScanThread.Start();

                // 5. start the file event thread.
                FileEventThread = new Thread(FileEventThread_DoWork);
                FileEventThread.Name = "File Event " + DriveLetter + ":";
                FileEventThread.IsBackground = true;
                FileEventThread.Start();

                // - Finally, call status update to initialize ui.
                TriggerSynchronizationBacklogChanged(0, true, true);
            };
            // Runs after DoWork finishes whether or not it threw.
            bw.RunWorkerCompleted += (s, ea) =>
            {
                // Written on every completion, including failed ones; the exception entry below
                // follows when DoWork threw.
                ClientEntities.WriteLogEntry(EventLogLevel.Info, "Initialization complete, drive is '" + DriveLetter + "'");
                // ea.Error holds the exception thrown inside DoWork, for example from
                // ConnectToModel or from an empty device table.
                if (ea.Error != null)
                {
                    ClientEntities.WriteLogEntry(EventLogLevel.Exception, "Initialization failed, drive is '" + DriveLetter + "'", ea.Error);
                }
            };

            bw.RunWorkerAsync();
        }

        /// <summary>
        /// Switches the scan state, raising DeviceScanStarted or DeviceScanCompleted and a status
        /// update only when the value actually changes; repeated calls with the same value skip all
        /// of that.
        /// </summary>
        private void SetDeviceScanInProgress(bool inProgress)
        {
            ClientEntities.WriteLogEntry(EventLogLevel.Info);
            // The reset runs on every call with false, even when the state is already idle, so
            // each idle pass of the scan thread waits for a fresh signal or a timeout.
            if (inProgress == false)
            {
                DeviceScanPendingEvent.Reset();
            }

            // A completed scan forces a statistics refresh; starting one reports real-time
            // monitoring as active without forcing it.
            if (DeviceScanInProgress == true && inProgress == false)
            {
                // need to update status since the device scan is completed
                EventHandler temp = DeviceScanCompleted;
                if (temp != null)
                {
                    temp(this, EventArgs.Empty);
                }

                DeviceScanInProgress = false;

                TriggerSynchronizationBacklogChanged(0, true, true);
            }
            else if (DeviceScanInProgress == false && inProgress == true)
            {
                // need to update status since the device scan is starting
                EventHandler temp = DeviceScanStarted;
                if (temp != null)
                {
                    temp(this, EventArgs.Empty);
                }

                DeviceScanInProgress = true;

                // Not forced, so the statistics are only recomputed here if the change-count or
                // one-minute thresholds are met.
                TriggerSynchronizationBacklogChanged(0, true, false);
            }
        }

        /// <summary>
        /// Only wakes the scan thread from its idle wait; a signal set while a scan pass is running
        /// is cleared by SetDeviceScanInProgress(false) before the next idle wait.
        /// </summary>
        public void StartDeviceScan()
        {
            DeviceScanPendingEvent.Set();
        }

        /// <summary>
        /// Each loop pass either scans one due folder or waits. A folder is due when it was never
        /// scanned or was scanned more than 72 hours ago; if none is due, the wait lasts until the
        /// oldest scan time plus 72 hours, so a folder last scanned 70 hours ago gives a wait of
        /// about two hours.
        /// </summary>
        private void ScanDevice_DoWork()
        {
            ClientEntities.WriteLogEntry(EventLogLevel.Info);

            while (true)
            {
                // Checked at the top of every pass, so a wake-up from CancellationPendingEvent
                // ends the thread here on the next pass.
                if (CancellationPending)
                {
                    ClientEntities.WriteLogEntry(EventLogLevel.Warning, "Cancellation is pending, thread shutting down.");
                    SetDeviceScanInProgress(false);
                    return;
                }

                bool scanPending = false;
                DateTime? nextScheduledScan = null;

                try
                {
                    ClientEntities.WriteLogEntry(EventLogLevel.Verbose, "Checking for folders that have not been recently scanned.", null, DeviceUUID);

                    // Cutoff in UTC, matching the UTC times written to the scanned column.
                    DateTime maxScannedTime = DateTime.UtcNow - new TimeSpan(72, 0, 0);

                    using (DeviceEntities deviceContext = DeviceEntities.ConnectToModel(DriveLetter, User.GetCurrent().AccountUUID))
                    {
                        // This read-only query only decides whether to scan; the folder actually
                        // scanned is chosen again inside UpdateModel below.
                        var scanElement = deviceContext.file.Where(f => f.is_folder && (f.scanned == null ||
                            f.scanned < maxScannedTime)).FirstOrDefault();

                        if (scanElement != null)
                        {
                            scanPending = true;
                        }
                        else
                        {
                            // Min over a nullable column yields null when there are no folder
                            // rows, since a folder with a null scanned time would already have
                            // matched the query above; that case is treated as a pending scan.
                            nextScheduledScan = deviceContext.file.Where(f => f.is_folder).Min(f => f.scanned);

                            if (nextScheduledScan == null)
                            {
                                scanPending = true;
                            }
                            else
                            {
                                // The next due time is the oldest scan time plus the same 72 hour
                                // window.
                                nextScheduledScan = nextScheduledScan.Value.AddHours(72);
                            }
                        }
                    }

                    if (!scanPending)
                    {
                        SetDeviceScanInProgress(false);
                        // nextScheduledScan always has a value here, because every path that
                        // leaves scanPending false sets it.
                        TimeSpan waitUntilNextScan = nextScheduledScan.Value - DateTime.UtcNow;

                        // WaitAny rejects negative timeouts other than an infinite one, so a due
                        // time that has already passed becomes a one second wait.
                        if (waitUntilNextScan.TotalMilliseconds <= 1)
                        {
                            waitUntilNextScan = new TimeSpan(0, 0, 1);
                        }

                        ClientEntities.WriteLogEntry(EventLogLevel.Verbose, "Waiting '" + waitUntilNextScan + "' until next scheduled folder scan.", null, DeviceUUID);
                        // WaitAny returns the index of the signalled handle (0 for a scan request,
                        // 1 for cancellation) or WaitTimeout; when both are set, the lower index
                        // wins.
                        int result = WaitHandle.WaitAny(new WaitHandle[] { DeviceScanPendingEvent, CancellationPendingEvent }, waitUntilNextScan);
                        string message = "";

                        // The result only picks the log message; in each case the loop returns to
                        // the top, where the cancellation flag decides whether to stop.
                        switch (result)
                        {
                            case 0:
                                message = "DeviceScanPendingEvent signaled - starting next folder scan.";
                                break;
                            case 1:
                                message = "CancellationPendingEvent signaled - shutting down.";
                                break;
                            case WaitHandle.WaitTimeout:
                                message = "Wait time elapsed - starting next folder scan.";
                                break;
                        }

                        ClientEntities.WriteLogEntry(EventLogLevel.Verbose, message, null, DeviceUUID);
                    }
                    else
                    {
                        // Marks the scan as running before the update so listeners see the state
                        // change first.
                        SetDeviceScanInProgress(true);

                        string folderAbsolutePath = null;
                        int numChanges = 0;

                        LantaZo.ClientEntities.WriteLogEntry(EventLogLevel.Verbose, "Connecting to device model in update mode.", null, DeviceUUID);

                        // Both captured locals are written inside the callback and read after
                        // UpdateModel returns.
                        DeviceEntities.UpdateModel(DriveLetter, AccountUUID, (deviceContext) =>
                        {
                            // OrderBy(HasValue) puts never-scanned folders (false) first, then
                            // ThenBy takes the oldest scan time, so a folder with no scan time
                            // beats one scanned 100 hours ago.
                            var scanElement = deviceContext.file.Where(f => f.is_folder && (f.scanned == null ||
                                f.scanned < maxScannedTime)).OrderBy(f => f.scanned.HasValue).ThenBy(f => f.scanned).FirstOrDefault();
                            // n.b. these are file objects corresponding to a folder

                            if (scanElement != null)
                            {
                                folderAbsolutePath = scanElement.AbsolutePath;
                                ClientEntities.WriteLogEntry(EventLogLevel.Verbose, "Now scanning '" + folderAbsolutePath + "'", null, DeviceUUID);

                                // The scan time is stamped and saved only when ScanDirectory
                                // returns true, so a cancelled or failed scan leaves the folder
                                // due for the next pass.
                                if (ScanDirectory(deviceContext, folderAbsolutePath))
                                {
                                    scanElement.scanned = DateTime.UtcNow;
                                    // SaveChanges returns the number of entries written, which
                                    // feeds the change count for the status thresholds.
                                    numChanges = deviceContext.SaveChanges();
                                }
                            }
                        }
                        );

                        // Passes this folder's change count so the accumulated total can trigger a
                        // statistics refresh.
                        TriggerSynchronizationBacklogChanged(numChanges, true, false);
                        Shell32.ConvenienceMethods.SendChangeNotify_Folder(folderAbsolutePath);
                    }
                }
                catch (Exception ex)
                {
                    // Any failure is logged and the pass is retried after up to 10 seconds;
                    // waiting on the cancellation event lets ShutDown cut the pause short.
                    ClientEntities.WriteLogEntry(EventLogLevel.Exception, "", ex, DeviceUUID);

                    // wait a bit before starting again
                    CancellationPendingEvent.WaitOne(10000);
                }
            }
        }

        #region Private helper methods

        /// <summary>
        /// Reconciles one folder's database children with its current directory listing, staging
        /// changes in the context for the caller to save. It returns true when the folder may be
        /// marked scanned, which includes excluded, unknown or unreadable folders, and false on
        /// cancellation or an error in the three reconciliation passes.
        /// </summary>
        private bool ScanDirectory(DeviceEntities deviceContext, string currentPath)
        {
            bool retVal = false;
            ClientEntities.WriteLogEntry(EventLogLevel.Info, "currentPath is '" + currentPath + "'");
            // 1. ensure process should continue.
            if (CancellationPending)
            {
                ClientEntities.WriteLogEntry(EventLogLevel.Info, "Cancellation is pending, skipping folder '" + currentPath + "'");
                return false;
            }

            // Excluded folders return true so their scan time is stamped and they are not picked
            // again straight away.
            if (ExceptedDirectoryHelper.IsDirectoryExcluded(currentPath))
            {
                ClientEntities.WriteLogEntry(EventLogLevel.Verbose, "Skipping excluded folder '" + currentPath + "'");
                return true;
            }

            // Collapses "\.\" segments, so "E:\a\.\b" becomes "E:\a\b", before the database
            // lookup.
            currentPath = RemoveNotSupportedPathElement(currentPath);

            // 2. retrieve file object for path - contains file_id for new parent whose changes are to be scanned
            file parent = null;

            try
            {
                // A folder absent from the database raises FileNotFoundException, handled below by
                // skipping it as scanned.
                parent = file.GetFromAbsolutePath(currentPath, deviceContext, false);
            }
            catch (System.IO.FileNotFoundException ex)
            {
                ClientEntities.WriteLogEntry(EventLogLevel.Verbose, "Skipping folder '" + currentPath + "' because it cannot be located in the device database.", ex, DeviceUUID);
                return true;
            }

            // This check is outside the try further down, so the exception leaves ScanDirectory
            // and is logged by the scan loop, which then pauses for up to 10 seconds.
            if (parent.is_folder == false)
            {
                throw new InvalidOperationException("Cannot scan '" + parent.AbsolutePath + "' because it is not a folder.");
            }

            // 3. enumerate each file of the directory from the OS representing the current state of the device
            List<Kernel32.MMFileInfo> directoryContents = null;

            try
            {
                ClientEntities.WriteLogEntry(EventLogLevel.Verbose, "Retrieving contents of '" + currentPath + "'");
                // Entry names come back without their directory, so the passes below rebuild full
                // paths from currentPath.
                directoryContents = Kernel32.ConvenienceMethods.GetDirectoryInfo(currentPath);
            }
            catch (System.IO.FileNotFoundException ex)
            {
                ClientEntities.WriteLogEntry(EventLogLevel.Verbose, "Unable to retrieve contents of '" + currentPath + "'", ex);

                // bail - but return true - this is OK since when a folder moves, we'll receive a notify event and
                // the files will no longer be in this directory.
                return true;
            }
            catch (UnauthorizedAccessException ex)
            {
                ClientEntities.WriteLogEntry(EventLogLevel.Verbose, "Unable to retrieve contents of '" + currentPath + "'", ex);
                return true;
            }

            // 4. enumerate the files in the persistent database representing the desired state of the device
            //    Firstly, we need to cater for any files that have been deleted from the device and are no longer present
            try
            {
                ClientEntities.WriteLogEntry(EventLogLevel.Verbose, "Checking for files deleted from '" + currentPath + "'");

                // Children are loaded on demand so the deletion pass sees every database child of
                // this folder.
                if (!parent.children.IsLoaded)
                {
                    parent.children.Load();
                }

                EntityCollection<file> children = parent.children;
                // Deferred query, so each Contains call below re-enumerates the listing; matching
                // is exact, case-sensitive string equality against child.AbsolutePath.
                IEnumerable<string> currentPathFiles = directoryContents.Select(f => currentPath + "\\" + f.Name);

                foreach (file child in children)
                {
                    if (CancellationPending)
                    {
                        // here we can fail more safely - return false so that we'll rescan this time
                        ClientEntities.WriteLogEntry(EventLogLevel.Info, "Cancellation is pending, skipping folder '" + currentPath + "'");
                        return false;
                    }

                    // Check if this file object still exists on disk.
                    if (!currentPathFiles.Contains(child.AbsolutePath))
                    {
                        ClientEntities.WriteLogEntry(EventLogLevel.Verbose, "Adding 'Deleted' to eventjournal for file '" + child.AbsolutePath + "'", null, DeviceUUID);
                        // A Deleted journal row records the persistent device-relative path; the
                        // file row itself is kept and only its names are cleared.
                        eventjournal ej = eventjournal.Createeventjournal(NextEventJournalId, eventjournal.eventjournal_type.Deleted.ToString(), DateTime.UtcNow,
                            child.DeviceRelativePath_Persistent, 0);
                        ej.file = child;

                        child.name_long = null;
                        child.name_short = null;
                        deviceContext.AddToeventjournal(ej);
                    }
                }

                // Secondly, we need to determine if any file has been created or modified from the last scan.
                ClientEntities.WriteLogEntry(EventLogLevel.Verbose, "Checking for new / modified files in '" + currentPath + "'");

                // Files only; directories are handled in the subfolder pass at the end.
                foreach (var f in directoryContents.Where(f => (f.Attributes & System.IO.FileAttributes.Directory) == 0))
                {
                    if (CancellationPending)
                    {
                        // here we can fail more safely - return false so that we'll rescan this time
                        ClientEntities.WriteLogEntry(EventLogLevel.Info, "Cancellation is pending, skipping folder '" + currentPath + "'");
                        return false;
                    }

                    // Ensure we don't upload PrivaTix-Account-######.##, PrivaTix-Client.db
                    if (!f.Name.StartsWith("PrivaTix-Account-") && !f.Name.EndsWith("PrivaTix-Client.db") && !f.Name.EndsWith("PrivaTix-Client.db-journal"))
                    {
                        // note that MMFileInfo.Name does not include full path, merely the new filename
                        string fullPath = currentPath + "\\" + f.Name;
                        // Avoids a doubled separator when currentPath already ends in one: "E:\" +
                        // "\" + "a.txt" gives "E:\\a.txt", which becomes "E:\a.txt".
                        fullPath = RemoveDoubleSlashes(fullPath);

                        // Files with no matching rule, or a rule marked exclude, are skipped and
                        // get no row or journal entry.
                        fscr fsr = deviceContext.Fscr_Get(fullPath);

                        // the file may not be excluded.
                        if (fsr != null && fsr.exclude == false)
                        {
                            ClientEntities.WriteLogEntry(EventLogLevel.Verbose, "Checking file '" + fullPath + "'", null, DeviceUUID);
                            // Fetches the child row, or stages a new one built from the listing
                            // entry, which then reports EntityState.Added.
                            file child = file.GetFromParent(fullPath, deviceContext, parent, true, f);
                            // Every checked file gets its scan time stamped, changed or not.
                            child.scanned = DateTime.UtcNow;

                            // A journal row is written for new rows or when the modify time or
                            // size differs; for example, the same modify time but 10 bytes instead
                            // of 12 counts as modified.
                            if (child.EntityState == EntityState.Added || child.modify_date != f.ModifyTime || child.size != (long)f.Length)
                            {
                                ClientEntities.WriteLogEntry(EventLogLevel.Verbose, "Adding 'Scanned' to eventjournal for file '" + fullPath + "'", null, DeviceUUID);
                                child.modify_date = f.ModifyTime;
                                child.size = (long)f.Length;
                                // Clearing synchronized marks the file as needing to be
                                // synchronized again.
                                child.synchronized = null;

                                eventjournal ej = eventjournal.Createeventjournal(NextEventJournalId, eventjournal.eventjournal_type.Scanned.ToString(), DateTime.UtcNow,
                                    child.DeviceRelativePath_Persistent, 0);
                                ej.file = child;
                                deviceContext.AddToeventjournal(ej);
                            }
                            else
                            {
                                ClientEntities.WriteLogEntry(EventLogLevel.Verbose, "The file has not been modified.", null, DeviceUUID);
                            }
                        }
                    }
                }

                // Lastly, we need to add the subfolders so that they
                // get scanned later on
                ClientEntities.WriteLogEntry(EventLogLevel.Verbose, "Checking subfolders of '" + currentPath + "'");
                // The include rules are read once per scan, sorted by order and without root
                // entries, then reused for each subfolder check.
                var fscrs = deviceContext.fscr.OrderBy(fscr => fscr.order).Where(fscr => !fscr.is_fcr).ToList();

                foreach (var f in directoryContents.Where(f => (f.Attributes & System.IO.FileAttributes.Directory) == System.IO.FileAttributes.Directory))
                {
                    string fullPath = currentPath + "\\" + f.Name;
                    fullPath = RemoveDoubleSlashes(fullPath);

                    // excepted folder check here improves performance
                    if (!ExceptedDirectoryHelper.IsDirectoryExcluded(fullPath) && deviceContext.IsFolderIncluded(fullPath, fscrs))
                    {
                        // Only makes sure a row exists for the subfolder; the scan thread's
                        // due-folder query later picks it up according to its scanned value.
                        file.GetFromParent(fullPath, deviceContext, parent, true, f);
                    }
                }

                retVal = true;
            }
            catch (Exception ex)
            {
                ClientEntities.WriteLogEntry(EventLogLevel.Exception, "While scanning '" + currentPath + "'", ex, DeviceUUID);
            }

            return retVal;
        }

        /// <summary>
        /// Installs one watcher per distinct backupRootExpanded among the non-root, non-excluded
        /// rules, since each watcher covers its whole subtree.
        /// </summary>
        private void AddWatchLocations(DeviceEntities deviceContext)
        {
            ClientEntities.WriteLogEntry(EventLogLevel.Info);

            // Only need location roots - i.e. a wildcard B:\* will cover all files.
            List<string> uniqueBackupRoots = new List<string>();

            foreach (LantaZo.fscr fsr in deviceContext.fscr.ToList())
            {
                // skip root ('is_fcr') entries
                if (fsr.is_fcr == false && fsr.exclude == false)
                {
                    // Duplicates are detected by exact, case-sensitive string equality on the
                    // expanded root.
                    if (!uniqueBackupRoots.Contains(fsr.backupRootExpanded))
                    {
                        AddWatchLocation(fsr);
                        uniqueBackupRoots.Add(fsr.backupRootExpanded);
                    }
                }
            }
        }

        private void AddWatchLocation(fscr fsr)
        {
            // Combines the drive letter with the local form of the root; drive E with root "\Docs"
            // gives "E:\Docs".
            string localPath = DriveLetter + ":" + fsr.backupRootExpanded_Local;
            ClientEntities.WriteLogEntry(EventLogLevel.Info, "The local path is '" + localPath + "'");

            // Excluded roots get no watcher, so changes under them are found only if a folder scan
            // reaches them.
            if (ExceptedDirectoryHelper.IsDirectoryExcluded(localPath))
            {
                ClientEntities.WriteLogEntry(EventLogLevel.Verbose, "A FileSystemWatcher will not be created for '" + localPath + "'");
                return;
            }

            try
            {
                // On Windows the separator is already a backslash, so the Replace leaves the path
                // as it is.
                FileSystemWatcher fsw = new System.IO.FileSystemWatcher(localPath.Replace('\\', Path.DirectorySeparatorChar));
                // Name changes and last-write updates are reported; changes to attributes, size or
                // security alone are not included in this filter.
                fsw.NotifyFilter = NotifyFilters.FileName | NotifyFilters.DirectoryName | NotifyFilters.LastWrite;
                // Subdirectories are included, so a single watcher at the root reports the whole
                // tree.
                fsw.IncludeSubdirectories = true;

                // Install event handlers
                fsw.Changed += new FileSystemEventHandler(FSW_OnChanged);
                // Created and Deleted share the Changed handler; ChangeType on the event args
                // tells them apart later.
                fsw.Created += new FileSystemEventHandler(FSW_OnChanged);
                fsw.Deleted += new FileSystemEventHandler(FSW_OnChanged);
                fsw.Renamed += new RenamedEventHandler(FSW_OnRenamed);

                // The watcher is registered before raising is enabled, so a callback never fires
                // for a watcher that ShutDown cannot find.
                WatchLocations[fsw] = localPath;
                fsw.EnableRaisingEvents = true;
            }
            catch (Exception ex)
            {
                ClientEntities.WriteLogEntry(EventLogLevel.Error, "Unable to monitor '" + localPath + "'", ex);
            }
        }

        /// <summary>
        /// Runs on watcher callback threads. Events for files named PrivaTix-Account-* and for
        /// anything under the application folder are dropped before queuing.
        /// </summary>
        private void FSW_OnChanged(object sender, FileSystemEventArgs e)
        {
            // skip events for the PrivaTix-Account-#.###### file - it creates a feedback loop!
            if (Path.GetFileName(e.FullPath).StartsWith("PrivaTix-Account-") == false && e.FullPath.StartsWith(Application.StartupPath) == false)
            {
                // The lock covers only the append; the event is signalled after the lock is
                // released.
                lock (FileEventList)
                {
                    FileEventList.AddLast(e);
                }

                FileEventsPendingEvent.Set();
            }
        }

        /// <summary>
        /// RenamedEventArgs derives from FileSystemEventArgs, so renames share the queue;
        /// ProcessFileSystemEvent casts back to read the old path.
        /// </summary>
        private void FSW_OnRenamed(object sender, RenamedEventArgs e)
        {
            FSW_OnChanged(sender, e);
        }

        /// <summary>
        /// Each outer pass reports the queue length; if events are waiting, it opens the model,
        /// starts one transaction, dequeues up to MAX_EVENTS_PER_TRANSACTION events, processes and
        /// saves each one, then commits once. Listeners and the shell are notified after the
        /// commit, and the thread waits only when the queue is empty.
        /// </summary>
        private void FileEventThread_DoWork()
        {
            ClientEntities.WriteLogEntry(EventLogLevel.Info);
            while (!CancellationPending)
            {
                LinkedListNode<FileSystemEventArgs> currentFileEvent = null;
                string currentFilePath = null;

                try
                {
                    DeviceMetrics.FileQueueLength_Changed(DeviceUUID, (ulong)FileEventList.Count);

                    if (FileEventList.Count > 0 && !CancellationPending)
                    {
                        ClientEntities.WriteLogEntry(EventLogLevel.Verbose, "Beginning to process events, 'FileEventList.Count' is '" + FileEventList.Count + "'");

                        // Report progress every minute
                        DateTime FileEventReportProgressTime = DateTime.Now.AddMinutes(1);

                        int numChanges = 0;
                        int numEventsProcessed = 0;

                        DeviceEntities.UpdateModel(DriveLetter, AccountUUID, (deviceContext) =>
                        {
                            using (var dbTransaction = deviceContext.Connection.BeginTransaction())
                            {
                                // numEventsProcessed counts loop passes, including ones where
                                // another path had already emptied the list.
                                while (FileEventList.Count > 0 && !CancellationPending && numEventsProcessed < MAX_EVENTS_PER_TRANSACTION)
                                {
                                    lock (FileEventList)
                                    {
                                        if (FileEventList.Count > 0)
                                        {
                                            // The detached node is kept so the catch block can put
                                            // the same node back at the head with AddFirst.
                                            currentFileEvent = FileEventList.First;
                                            FileEventList.RemoveFirst();
                                        }
                                    }

                                    if (currentFileEvent != null)
                                    {
                                        // ProcessFileSystemEvent may already save on its own, for
                                        // a rename target it deletes, and returns that count.
                                        numChanges += ProcessFileSystemEvent(deviceContext, currentFileEvent.Value);

                                        if (DateTime.Now > FileEventReportProgressTime)
                                        {
                                            ClientEntities.WriteLogEntry(EventLogLevel.Warning, "Drive is '" + DriveLetter + "', 'FileEventList.Count' is '" + FileEventList.Count + "'");
                                            FileEventReportProgressTime = DateTime.Now.AddMinutes(1);
                                        }

                                        ClientEntities.WriteLogEntry(EventLogLevel.Verbose, "Saving changes to database for drive '" + DriveLetter + "'.  'FileEventList.Count' is '" + FileEventList.Count + "'");
                                        // Saving after each event inside the open transaction
                                        // means an exception points to the event that caused it;
                                        // nothing is committed until the loop ends.
                                        numChanges += deviceContext.SaveChanges();
                                        // Clearing currentFileEvent after a successful save keeps
                                        // a later exception from requeuing an event that is
                                        // already stored.
                                        currentFilePath = currentFileEvent.Value.FullPath;
                                        currentFileEvent = null;
                                    }

                                    numEventsProcessed++;
                                }

                                dbTransaction.Commit();
                            }
                        }
                        );

                        // Only the path of the last saved event in the batch is sent to the shell.
                        if (numChanges > 0)
                        {
                            // n.b. file system notifications also need to be sent for the new / changed file events
                            if (currentFilePath != null)
                            {
                                // Passes a file path (the last saved event's FullPath) to the
                                // folder-change notification.
                                Shell32.ConvenienceMethods.SendChangeNotify_Folder(currentFilePath);
                            }

                            // refresh client applications of the new # of backup entries: there has been 1 or more added
                            TriggerSynchronizationBacklogChanged(numChanges, true, true);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Retries happen only for optimistic concurrency failures and for SQLite Busy
                    // wrapped in an EntityException or UpdateException; SQLite constraint failures
                    // are skipped and logged at Error level, and anything else is skipped and
                    // logged as an exception.
                    bool retryEvent = false;
                    string msg = "";

                    if (currentFileEvent != null)
                    {
                        msg = "'" + currentFileEvent.Value.ChangeType + "' event for file '" + currentFileEvent.Value.FullPath + "'; ";
                    }

                    msg += "FileEventList.Count is '" + FileEventList.Count + "', Drive is '" + DriveLetter + "'";

                    // retry the event if we encounter a locking exception
                    if (ex is System.Data.Entity.Core.OptimisticConcurrencyException)
                    {
                        ClientEntities.WriteLogEntry(EventLogLevel.Error, "Retrying " + msg, ex, DeviceUUID);
                        retryEvent = true;
                    }
                    else if (ex is System.Data.Entity.Core.EntityException || ex is System.Data.Entity.Core.UpdateException)
                    {
                        if (ex.InnerException != null && ex.InnerException is System.Data.SQLite.SQLiteException)
                        {
                            var sqliteException = ex.InnerException as System.Data.SQLite.SQLiteException;

                            if (sqliteException.ResultCode == System.Data.SQLite.SQLiteErrorCode.Busy)
                            {
                                ClientEntities.WriteLogEntry(EventLogLevel.Error, "Retrying " + msg, ex, DeviceUUID);
                                retryEvent = true;
                            }
                            else if (sqliteException.ResultCode == System.Data.SQLite.SQLiteErrorCode.Constraint)
                            {
                                ClientEntities.WriteLogEntry(EventLogLevel.Error, "Skipping " + msg, ex, DeviceUUID);
                            }
                            else
                            {
                                ClientEntities.WriteLogEntry(EventLogLevel.Exception, "Skipping " + msg, ex, DeviceUUID);
                            }
                        }
                        else
                        {
                            ClientEntities.WriteLogEntry(EventLogLevel.Exception, "Skipping " + msg, ex, DeviceUUID);
                        }
                    }
                    else
                    {
                        ClientEntities.WriteLogEntry(EventLogLevel.Exception, "Skipping " + msg, ex, DeviceUUID);
                    }

                    // Requeuing needs the node still in hand, which is the case only when the
                    // failure happened after dequeue and before that event's save finished.
                    if (retryEvent == true && currentFileEvent != null)
                    {
                        lock (FileEventList)
                        {
                            FileEventList.AddFirst(currentFileEvent);
                        }
                    }
                }
                finally
                {
                    currentFileEvent = null;
                    currentFilePath = null;
                }

                // With events still queued the loop continues immediately; only an empty queue
                // waits, with no timeout, for new events or cancellation.
                if (FileEventList.Count == 0)
                {
                    try
                    {
                        WaitHandle.WaitAny(new WaitHandle[] { FileEventsPendingEvent, CancellationPendingEvent });
                    }
                    catch (Exception ex)
                    {
                        ClientEntities.WriteLogEntry(EventLogLevel.Exception, "", ex);
                    }
                }
            }

            ClientEntities.WriteLogEntry(EventLogLevel.Warning, "Cancellation pending, shutting down on drive '" + DriveLetter + "'");
        }

        /// <summary>
        /// Turns one watcher event into at most one staged journal row, adjusting the matching file
        /// row. The returned count covers only rows saved here, from deleting a rename target;
        /// everything else is left for the caller's SaveChanges.
        /// </summary>
        private int ProcessFileSystemEvent(DeviceEntities deviceContext, FileSystemEventArgs fileEvent)
        {
            ClientEntities.WriteLogEntry(EventLogLevel.Info);
            ClientEntities.WriteLogEntry(EventLogLevel.Verbose, "Path is '" + fileEvent.FullPath + "'");
            ClientEntities.WriteLogEntry(EventLogLevel.Verbose, "Event type is '" + fileEvent.ChangeType + "'");

            // Keeps the drive and colon and turns forward slashes into backslashes, so
            // "E:/a/b.txt" becomes "E:\a\b.txt".
            string path = fileEvent.FullPath.Substring(0, 2) + fileEvent.FullPath.Substring(2).Replace('/', '\\');
            int numChanges = 0;

            // Excluded paths return 0 with nothing staged or requeued.
            if (ExceptedDirectoryHelper.IsDirectoryExcluded(path))
            {
                ClientEntities.WriteLogEntry(EventLogLevel.Verbose, "Not processing file system event for excluded file / folder '" + path + "'", null, DeviceUUID);
                return numChanges;
            }

            path = RemoveNotSupportedPathElement(path);
            fscr fsr = null;

            try
            {
                // If the rule lookup fails, the event goes back to the head of the queue and 0 is
                // returned; the batch loop dequeues it again while its pass limit allows.
                fsr = deviceContext.Fscr_Get(path);
            }
            catch (Exception ex)
            {
                // Reinsert the item in the list so that it is retried.
                EventLogLevel msgType = EventLogLevel.Exception;

                if (ex is System.IO.IOException)
                {
                    // IO errors during the lookup are logged only at Verbose level; any other
                    // exception is logged as an exception.
                    msgType = EventLogLevel.Verbose;
                }

                ClientEntities.WriteLogEntry(msgType, "Unable to determine fsr for '" + path + "' - will retry.", ex, DeviceUUID);
                lock (FileEventList)
                {
                    FileEventList.AddFirst(fileEvent);
                }

                return numChanges;
            }

            ClientEntities.WriteLogEntry(EventLogLevel.Verbose, "fsr is '" + (fsr == null ? "null" : fsr.fscr_id) + "'");

            // for deleted files, we can't tell that the file was a folder; accordingly we still need to journal folder events
            if (fileEvent.ChangeType == WatcherChangeTypes.Deleted || (fsr != null && fsr.exclude == false))
            {
                ClientEntities.WriteLogEntry(EventLogLevel.Verbose, "Processing file system event for '" + path + "'");

                // The journal path drops the drive prefix and uses forward slashes, so
                // "E:\Docs\a.txt" is stored as "/Docs/a.txt"; the initial type is the watcher's
                // change type name.
                eventjournal ej = eventjournal.Createeventjournal(NextEventJournalId, fileEvent.ChangeType.ToString(), DateTime.UtcNow, path.Substring(2).Replace('\\', '/'), 0);
                file deviceFile = null;

                // tricky - a rename event still has the 'new' full path event - also the destination may or may not
                // exist in our database, as might the source.
                if (fileEvent.ChangeType == WatcherChangeTypes.Renamed)
                {
                    // The old path is normalized the same way as the new one.
                    string oldPath = ((RenamedEventArgs)fileEvent).OldFullPath.Substring(0, 2) + ((RenamedEventArgs)fileEvent).OldFullPath.Substring(2).Replace('/', '\\');
                    ClientEntities.WriteLogEntry(EventLogLevel.Verbose, "The event type is 'Renamed'; original path is '" + oldPath + "'", null, DeviceUUID);

                    // The old path's parent always needs to equal the new path's directory name.
                    if (!oldPath.StartsWith(path.Substring(0, path.LastIndexOf('\\')), StringComparison.OrdinalIgnoreCase))
                    {
                        ClientEntities.WriteLogEntry(EventLogLevel.Verbose, "Converting 'Renamed' event to 'Created' event because the event data contains invalid parent folder information.", null, DeviceUUID);
                        ej.EventType = eventjournal.eventjournal_type.Created;
                    }
                    else
                    {
                        try
                        {
                            // delete any pre-existing file object in the database to ensure no database conflict occurs.
                            ClientEntities.WriteLogEntry(EventLogLevel.Verbose, "Deleting target path from the database.", null, DeviceUUID);
                            // The target row is removed and saved at once so the source row can
                            // take its name without clashing with it.
                            var target = file.GetFromAbsolutePath(path, deviceContext, false);

                            if (!target.eventjournal.IsLoaded)
                            {
                                // The target's journal rows are loaded so the context tracks them
                                // when the target is deleted.
                                target.eventjournal.Load();
                            }

                            deviceContext.DeleteObject(target);
                            numChanges += deviceContext.SaveChanges();
                        }
                        catch (System.IO.FileNotFoundException)
                        {
                            ClientEntities.WriteLogEntry(EventLogLevel.Verbose, "Target path does not exist in the database (OK).", null, DeviceUUID);
                            // OK, the file did not exist in the database
                        }

                        // now, rename the original path to the new path - but ensure the journal has
                        // both the original path AND the new path.
                        try
                        {
                            ClientEntities.WriteLogEntry(EventLogLevel.Verbose, "Renaming file object in the database.", null, DeviceUUID);
                            // A missing source row raises FileNotFoundException, which turns the
                            // event into Created below.
                            deviceFile = LantaZo.file.GetFromAbsolutePath(oldPath, deviceContext, false);
                            ej.original_path = oldPath.Substring(2).Replace('\\', '/');

                            // The new names come from the file now on disk; if it is already gone,
                            // the same catch turns the event into Created.
                            Kernel32.MMFileInfo target = Kernel32.ConvenienceMethods.GetFileInfo(path);
                            deviceFile.name_long = target.Name;
                            deviceFile.name_short = target.ShortName;
                            // The renamed row needs synchronizing again.
                            deviceFile.synchronized = null;
                        }
                        catch (System.IO.FileNotFoundException ex)
                        {
                            // OK, the file did not exist in the database
                            ClientEntities.WriteLogEntry(EventLogLevel.Verbose, "Converting 'Renamed' event to 'Created' event because the original path is not present in the device database.", ex, DeviceUUID);
                            ej.EventType = eventjournal.eventjournal_type.Created;
                        }
                    }
                }

                // Deletions need an existing row: its names are cleared and the journal row kept;
                // otherwise the event is dropped.
                if (fileEvent.ChangeType == WatcherChangeTypes.Deleted)
                {
                    ClientEntities.WriteLogEntry(EventLogLevel.Verbose, "The event type is 'Deleted'.", null, DeviceUUID);

                    try
                    {
                        deviceFile = file.GetFromAbsolutePath(path, deviceContext, false);
                        deviceFile.name_long = null;
                        deviceFile.name_short = null;
                    }
                    catch (System.IO.FileNotFoundException ex)
                    {
                        ClientEntities.WriteLogEntry(EventLogLevel.Verbose, "Ignoring 'Deleted' event because the file is not present in the device database.", ex, DeviceUUID);
                        ej = null;
                    }
                }

                if (ej != null)
                {
                    try
                    {
                        // Created and Changed events, including renames that were turned into
                        // Created, look the file up with the flag set to true; a
                        // FileNotFoundException means the file no longer exists and the event is
                        // dropped.
                        if (ej.EventType != eventjournal.eventjournal_type.Deleted && ej.EventType != eventjournal.eventjournal_type.Renamed)
                        {
                            deviceFile = file.GetFromAbsolutePath(path, deviceContext, true);
                        }
                    }
                    catch (System.IO.FileNotFoundException ex)
                    {
                        ClientEntities.WriteLogEntry(EventLogLevel.Verbose, "Ignoring '" + ej.EventType + "' event for '" + path + "' because the file does not exist.", ex, DeviceUUID);
                        ej = null;
                    }
                }

                if (ej != null)
                {
                    // Only Created and Changed need further checks; Deleted and Renamed entries go
                    // straight to journaling.
                    switch (ej.EventType)
                    {
                        case eventjournal.eventjournal_type.Created:
                            ClientEntities.WriteLogEntry(EventLogLevel.Verbose, "The event type is 'Created'.", null, DeviceUUID);
                            // Folder creations are not journaled; the scan thread is woken instead
                            // so it can reconcile the folder contents.
                            if (deviceFile.is_folder)
                            {
                                // do not journal folder creation events!
                                ClientEntities.WriteLogEntry(EventLogLevel.Verbose, "Not journaling 'Created' event for folder object.", null, DeviceUUID);
                                ej = null;

                                // don't forget to kick the device scan thread!
                                DeviceScanPendingEvent.Set();
                            }
                            break;
                        case eventjournal.eventjournal_type.Changed:
                            ClientEntities.WriteLogEntry(EventLogLevel.Verbose, "The event type is 'Changed'.", null, DeviceUUID);

                            if (deviceFile.is_folder)
                            {
                                // do not journal folder change events!
                                ClientEntities.WriteLogEntry(EventLogLevel.Verbose, "Not journaling 'Changed' event for folder object.", null, DeviceUUID);
                                ej = null;

                                // don't forget to kick the device scan thread!
                                DeviceScanPendingEvent.Set();
                            }
                            else if (deviceFile.EntityState != EntityState.Added)
                            {
                                try
                                {
                                    var fileInfo = Kernel32.ConvenienceMethods.GetFileInfo(path);

                                    // An unchanged modify time and size means the event is treated
                                    // as noise and dropped, for example a watcher event raised
                                    // twice for one write.
                                    if (deviceFile.modify_date == fileInfo.ModifyTime && deviceFile.size == (long)fileInfo.Length)
                                    {
                                        ClientEntities.WriteLogEntry(EventLogLevel.Verbose, "Not journaling 'Changed' event because the modify_date and size are unchanged.", null, DeviceUUID);
                                        ej = null;
                                    }
                                    else
                                    {
                                        deviceFile.modify_date = fileInfo.ModifyTime;
                                        deviceFile.size = (long)fileInfo.Length;
                                        deviceFile.synchronized = null;
                                    }
                                }
                                catch (System.IO.FileNotFoundException ex)
                                {
                                    ClientEntities.WriteLogEntry(EventLogLevel.Verbose, "Not journaling 'Changed' event because the file does not exist on disk.", ex, DeviceUUID);
                                    ej = null;
                                }
                            }
                            break;
                    }
                }

                if (ej != null)
                {
                    ClientEntities.WriteLogEntry(EventLogLevel.Verbose, "Journaling file system event for '" + path + "'");
                    // The journal row is tied to whichever file row the branch above resolved.
                    ej.file = deviceFile;
                    deviceContext.AddToeventjournal(ej);
                }
            }

            return numChanges;
        }

        /// <summary>
        /// Changes reported since the last statistics refresh; reset to 0 after each successful
        /// refresh.
        /// </summary>
        private int FullUpdateChangeCount;
        /// <summary>
        /// Starts far in the past so the first notification with a subscriber refreshes the
        /// statistics.
        /// </summary>
        private DateTime FullUpdateTime = new DateTime(1901, 1, 1);
        private TimeSpan FullUpdateMaxInterval = new TimeSpan(0, 1, 0);
        /// <summary>
        /// A refresh happens once the accumulated count goes above this value, or after the
        /// one-minute interval above.
        /// </summary>
        private int FullUpdateMaxChanges = 100;

        /// <summary>
        /// Does nothing when nobody subscribes, not even counting changes. Otherwise it builds the
        /// status args, refreshes file totals on the calling thread when forced, when over 100
        /// changes have accumulated, or when the last refresh is over a minute old, then invokes
        /// the subscriber on a BackgroundWorker. For example, three calls of 40 changes give 40, 80
        /// and 120, and the third one refreshes.
        /// </summary>
        private void TriggerSynchronizationBacklogChanged(int numChanges, bool realTimeActive, bool forceFullUpdate)
        {
            ClientEntities.WriteLogEntry(EventLogLevel.Info);

            // kick BackupStatus changed - this will be raised per file system change
            BackupStatusChangedEventArgs args = null;
            EventHandler<BackupStatusChangedEventArgs> temp = SynchronizationBacklogChanged;
            if (temp != null)
            {
                args = new BackupStatusChangedEventArgs();
                args.DriveLetter = DriveLetter;
                args.DeviceUuid = DeviceUUID;
                args.DeviceScanInProgress = DeviceScanInProgress;
                args.DeviceRealTimeMonitoring = realTimeActive;

                // Don't update device statistics for every event.
                FullUpdateChangeCount += numChanges;

                // In addition to forced full updates, we also detect intervals between
                // notifications.
                if (forceFullUpdate || FullUpdateChangeCount > FullUpdateMaxChanges || DateTime.Now - FullUpdateMaxInterval > FullUpdateTime)
                {
                    // n.b. - there may be transient/locking exceptions here, just skip
                    // this status update.
                    try
                    {
                        // Opens its own short-lived connection, independent of any context the
                        // calling thread is using.
                        using (var deviceContext = DeviceEntities.ConnectToModel(DriveLetter, AccountUUID))
                        {
                            // only sum the byte count if there are files.
                            args.DeviceTotalFileCount = deviceContext.file.Count(f => f.is_folder == false);

                            // Sum over an empty set of a non-nullable column fails in LINQ to
                            // Entities because the result is null, so the byte total is only
                            // summed when files exist.
                            if (args.DeviceTotalFileCount > 0)
                            {
                                args.DeviceTotalByteCount = deviceContext.file.Where(f => f.is_folder == false).Sum(f => f.size);
                            }
                            else
                            {
                                args.DeviceTotalByteCount = 0;
                            }
                        }

                        // Local time is used here and in the interval test, so the two stay
                        // comparable.
                        FullUpdateTime = DateTime.Now;
                        FullUpdateChangeCount = 0;
                    }
                    catch (Exception ex)
                    {
                        // InvalidOperationException and FileNotFoundException only skip this
                        // refresh; other errors propagate to the calling thread's own handler,
                        // such as the error handling in the scan or file event loops.
                        if (ex is System.InvalidOperationException || ex is System.IO.FileNotFoundException)
                        {
                            ClientEntities.WriteLogEntry(EventLogLevel.Error, "Unable to calculate device statistics for drive '" + DriveLetter + "', deviceId '" + DeviceUUID + "'", ex);
                        }
                        else
                        {
                            throw;
                        }
                    }
                }

                // Each notification runs on its own BackgroundWorker, so listeners are called off
                // the monitor threads and separate notifications may arrive concurrently or out of
                // order.
                BackgroundWorker bw = new BackgroundWorker();
                bw.DoWork += (s, ea) =>
                {
                    try
                    {
                        temp(this, args);
                    }
                    catch (Exception ex)
                    {
                        // Exceptions thrown by listeners are logged at Verbose level and do not
                        // reach the monitor.
                        ClientEntities.WriteLogEntry(EventLogLevel.Verbose, "Error while raising event", ex);
                    }
                };
                bw.RunWorkerAsync();
            }
        }

        /// <summary>
        /// Replaces each "\.\" with a single separator, so "E:\a\.\b" becomes "E:\a\b".
        /// </summary>
        private string RemoveNotSupportedPathElement(string path)
        {
            return path.Replace(@"\.\", @"\");
        }

        private string RemoveDoubleSlashes(string path)
        {
            // Collapses each pair of backslashes into one, so "E:\\a.txt" becomes "E:\a.txt".
            return path.Replace(@"\\", @"\");
        }
        #endregion
    }
}
