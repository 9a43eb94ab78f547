/*
 * Tracks removable drives for the current user and keeps exactly one file-system monitor and one
 * synchronization manager per drive letter. A single static DiskDriveMonitor is created once on
 * the UI window handle and receives that window's messages; it raises device and volume events to
 * the controller. A volume arrival adds a monitor pair when the current account has a stored model
 * for the drive. Volume removal, server-side device removal, rule updates and monitoring failures
 * tear pairs down. A status field guarded by LockObject requires Initialize before ShutDown, and
 * the two per-drive dictionaries exist only between those calls.
 */
#region Using Directives

using BriroLix;
using ValtaTra;
using LantaZo;
using LantaZo.sms;
using fscr = LantaZo.sms.fscr;

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;

#endregion

namespace PrideDex
{
    public class DiskController
    {
        #region Member Variables

        /// <summary>
        /// The lifecycle runs Idle, then Initializing, then Running, then ShuttingDown, and back to
        /// Idle. Initialize accepts only Idle. ShutDown proceeds only from Running, and waits while
        /// the controller is Initializing.
        /// </summary>
        private enum DiskControllerStatus
        {
            Idle,
            Initializing,
            Running,
            ShuttingDown
        };

        /// <summary>
        /// This static lock serializes creation of the shared DiskDriveMonitor and subscription to
        /// it. Controllers initializing at the same time therefore create at most one monitor.
        /// </summary>
        internal static readonly Object DiskDriveMonitorLock = new Object( );
        /// <summary>
        /// The monitor is created lazily in Initialize and is not set back to null anywhere here.
        /// Later Initialize calls reuse it and only subscribe their handlers again.
        /// </summary>
        internal static DiskDriveMonitor DiskDriveMonitor = null;
        /// <summary>
        /// This instance lock guards CurrentStatus, the per-drive dictionaries and most access to
        /// UnableToMonitorDriveList.
        /// </summary>
        private Object LockObject = new Object( );
        private DiskControllerStatus CurrentStatus = DiskControllerStatus.Idle;

        /// <summary>
        /// Holds the drive letters that reported a monitoring failure. The error dialog appears
        /// once per letter, and the tray's database error is cleared only when this list becomes
        /// empty.
        /// </summary>
        private List<Char> UnableToMonitorDriveList = new List<Char>( );

        /// <summary>
        /// This static event is raised after a synchronization manager reports that its device was
        /// removed and the local model for that drive has been deleted. It carries the device UUID.
        /// </summary>
        internal static EventHandler<DiskDriveMonitorDeviceEventArgs> DeviceRemovedFromServer = null;

        /// <summary>
        /// The handlers are kept in fields so that ShutDown can unsubscribe the same delegate
        /// instances that Initialize subscribed.
        /// </summary>
        DiskDriveMonitorDeviceEventHandler DeviceArrived;
        DiskDriveMonitorDeviceEventHandler DeviceRemoved;
        DiskDriveMonitorEventHandler VolumeArrived;
        DiskDriveMonitorEventHandler VolumeRemoved;

        /// <summary>
        /// This dictionary is keyed by drive letter and is null before Initialize and after
        /// ShutDown. Entries here and in FileSynchronizationManagers are added and removed together
        /// for the same letter.
        /// </summary>
        internal Dictionary<Char, FileSystemMonitor> FileSystemMonitors;

        internal Dictionary<Char, SynchronizationManager_Internet> FileSynchronizationManagers;

        #endregion

        #region Constructor

        public DiskController()
        {
            ClientEntities.WriteLogEntry(EventLogLevel.Trace);
            // This subscription is made in the constructor, so drive failures are recorded even
            // before Initialize is called.
            DeviceEntities.UnableToMonitorDrive += new EventHandler<UnableToMonitorDriveEventArgs>(UnableToMonitorDrive);
        }

        #endregion

        #region Public Methods

        internal void Initialize()
        {
            ClientEntities.WriteLogEntry(EventLogLevel.Trace);

            lock (LockObject)
            {
                // Only Idle may start. Calling Initialize again on a controller that is running
                // throws, rather than replacing its dictionaries while monitors still exist.
                if (CurrentStatus != DiskControllerStatus.Idle)
                    throw new InvalidOperationException("The DiskController is not in an idle state.");
                else
                    CurrentStatus = DiskControllerStatus.Initializing;
            }

            // New dictionaries are created on each run, so no drive entries carry over from an
            // earlier Initialize and ShutDown cycle.
            FileSystemMonitors = new Dictionary<Char, FileSystemMonitor>();
            FileSynchronizationManagers = new Dictionary<Char, SynchronizationManager_Internet>();

            lock (DiskDriveMonitorLock)
            {
                if (DiskDriveMonitor == null)
                {
                    // The monitor needs the UI window handle. The window's procedure forwards its
                    // messages to the monitor's WndProc, so it receives them.
                    IntPtr WindowHandle = Controller.ui.GetWindowHandle();

                    DiskDriveMonitor = new DiskDriveMonitor(WindowHandle);
                    Controller.ui.WindowProc += DiskDriveMonitor.WndProc;
                }

                DeviceArrived = DiskDriveMonitor_DeviceArrived;
                DeviceRemoved = DiskDriveMonitor_DeviceRemoved;
                VolumeArrived = DiskDriveMonitor_VolumeArrived;
                VolumeRemoved = DiskDriveMonitor_VolumeRemoved;

                // Handlers are added on every Initialize and removed in ShutDown, so repeated
                // cycles on one controller do not stack them.
                DiskDriveMonitor.DeviceArrived += DeviceArrived;
                DiskDriveMonitor.DeviceRemoved += DeviceRemoved;
                DiskDriveMonitor.VolumeArrived += VolumeArrived;
                DiskDriveMonitor.VolumeRemoved += VolumeRemoved;
            }

            // DiskDriveMonitor.Initialize runs on a background thread, so this method returns
            // without waiting. The status becomes Running without waiting for that work to finish.
            System.ComponentModel.BackgroundWorker backgroundWorker1 = new System.ComponentModel.BackgroundWorker();

            backgroundWorker1.DoWork +=
                new System.ComponentModel.DoWorkEventHandler((o, ea) =>
                {
                    DiskDriveMonitor.Initialize();
                });

            backgroundWorker1.RunWorkerAsync();

            lock (LockObject)
            {
                CurrentStatus = DiskControllerStatus.Running;
            }

            ClientEntities.WriteLogEntry(EventLogLevel.Debug, "Initialization completed successfully.");
        }

        /// <summary>
        /// The loop polls once a second while Initializing and moves Running to ShuttingDown. It
        /// throws for Idle or ShuttingDown, so a second concurrent ShutDown fails. Teardown then
        /// removes every drive pair, drops the dictionaries, unsubscribes from the shared monitor,
        /// and finally returns the status to Idle.
        /// </summary>
        internal void ShutDown()
        {
            ClientEntities.WriteLogEntry(EventLogLevel.Trace);
            Boolean ContinueLoop = true;

            while(ContinueLoop)
            {
                lock (LockObject)
                {
                    switch (CurrentStatus)
                    {
                        case DiskControllerStatus.Initializing:
                            ClientEntities.WriteLogEntry(EventLogLevel.Debug, "Waiting for pending initialization to complete.");
                            break;
                        case DiskControllerStatus.Running:
                            ClientEntities.WriteLogEntry(EventLogLevel.Debug, "Transitioning to 'ShuttingDown' state.");
                            CurrentStatus = DiskControllerStatus.ShuttingDown;
                            ContinueLoop = false;
                            break;
                        case DiskControllerStatus.Idle:
                        case DiskControllerStatus.ShuttingDown:
                            String MessageString = "The DiskController is currently in the '" + CurrentStatus + "' state.";
                            ClientEntities.WriteLogEntry(EventLogLevel.Critical, MessageString);
                            throw new InvalidOperationException(MessageString);
                    }
                }

                // The sleep happens outside the lock, so Initialize can take the lock to set
                // Running while this loop waits.
                if (ContinueLoop) //wait for a second and try again.
                    System.Threading.Thread.Sleep(1000);
            }

            lock (LockObject)
            {
                // The keys are copied with ToList because RemoveFileSystemMonitor removes entries
                // from this dictionary during the loop. Its nested lock on the same object is
                // re-entrant on this thread.
                foreach (Char DriveLetter in FileSystemMonitors.Keys.ToList())
                    RemoveFileSystemMonitor(DriveLetter);

                //clear drive-related member variables
                FileSystemMonitors = null;
                FileSynchronizationManagers = null;

                //clear Member Variables
                DiskDriveMonitor.DeviceArrived -= DeviceArrived;
                DiskDriveMonitor.DeviceRemoved -= DeviceRemoved;
                DiskDriveMonitor.VolumeArrived -= VolumeArrived;
                DiskDriveMonitor.VolumeRemoved -= VolumeRemoved;

                DeviceArrived = null;
                DeviceArrived = null;
                VolumeArrived = null;
                VolumeRemoved = null;
            }
            // Idle is set only after teardown. Until then Initialize still sees ShuttingDown and
            // refuses to start.
            lock (LockObject)
                CurrentStatus = DiskControllerStatus.Idle;

            ClientEntities.WriteLogEntry(EventLogLevel.Debug, "ShutDown operation completed successfully.");
        }

        /// <summary>
        /// Stops monitoring the drive, writes the new rules into the drive's model for the current
        /// account, then starts monitoring again so the new monitor is built after the update. The
        /// method returns whatever UpdateFscr reported, or false if the callback never ran. If no
        /// controller exists, only the model is updated.
        /// </summary>
        internal static Boolean UpdateDeviceRules(Char driveLetter, fscr[] fscrList)
        {
            ClientEntities.WriteLogEntry(EventLogLevel.Trace);

            Boolean UpdateResult = false;

            if (Controller.DiskController != null)
                Controller.DiskController.RemoveFileSystemMonitor(driveLetter);

            DeviceEntities.UpdateModel(
                driveLetter,
                User.GetCurrent().AccountUUID,
                (DeviceEntities deviceContext) =>
                {
                    UpdateResult = deviceContext.UpdateFscr(fscrList);
                });

            if (Controller.DiskController != null)
                Controller.DiskController.AddFileSystemMonitor(driveLetter);

            return UpdateResult;
        }

        /// <summary>
        /// Does nothing if the letter already has a pair. Otherwise it builds a synchronization
        /// manager and a file-system monitor and wires their events to the tray, wizard and status
        /// controllers. If the monitor fails to initialize, the manager is shut down and disposed
        /// and the exception is rethrown, leaving both dictionaries unchanged. Initialize must have
        /// run first, because the dictionaries are created there.
        /// </summary>
        internal void AddFileSystemMonitor(Char driveLetter)
        {
            ClientEntities.WriteLogEntry(EventLogLevel.Trace, "Checking drive '" + driveLetter + "'");

            lock (LockObject)
            {
                if (FileSystemMonitors.ContainsKey(driveLetter))
                {
                    ClientEntities.WriteLogEntry(EventLogLevel.Debug, "Ignoring drive '" + driveLetter + "'");
                    return;
                }
                else
                    ClientEntities.WriteLogEntry(EventLogLevel.Debug, "Adding drive '" + driveLetter + "'");

                FileSystemMonitor NewFileSystemMonitor = new FileSystemMonitor(driveLetter);
                SynchronizationManager_Internet SyncManager = new SynchronizationManager_Internet(driveLetter);

                SyncManager.CertificateInvalid += Controller.CertificateInvalid;
                SyncManager.DeviceRemoved += SynchronizationManager_DeviceRemoved;

                SyncManager.UploadStarted += Controller.NotifyIconController.UploadStarted;
                SyncManager.UploadComplete += Controller.NotifyIconController.UploadComplete;
                SyncManager.UploadPaused += Controller.NotifyIconController.UploadPausedEvent;
                SyncManager.Active += Controller.NotifyIconController.SynchronizerActive;
                SyncManager.Idle += Controller.NotifyIconController.SynchronizerIdle;
                SyncManager.BackupStatusChanged += DeviceSetupWizardController.SynchronizationBacklogChanged;
                SyncManager.DeviceScanRequired += SynchronizationManager_DeviceScanRequired;
                SyncManager.AccountDisabled += Controller.NotifyIconController.AccountDisabledEvent;
                SyncManager.CommunicationError += Controller.NotifyIconController.CommunicationError;
                SyncManager.CommunicationRestored += Controller.NotifyIconController.CommunicationRestored;

                // Backlog changes from the monitor feed both the synchronization manager and the
                // setup wizard.
                NewFileSystemMonitor.SynchronizationBacklogChanged += SyncManager.FileSynchronizationBacklogChangedEventHandler;
                NewFileSystemMonitor.SynchronizationBacklogChanged += DeviceSetupWizardController.SynchronizationBacklogChanged;

                NewFileSystemMonitor.DeviceScanStarted += Controller.NotifyIconController.SynchronizerActive;
                NewFileSystemMonitor.DeviceScanCompleted += Controller.NotifyIconController.SynchronizerIdle;
                NewFileSystemMonitor.DeviceScanCompleted += Controller.ClientStatusController.ClientMetricsTimer_Reset;

                SyncManager.Initialize();
                try
                {
                    NewFileSystemMonitor.Initialize();
                }
                catch
                {
                    SyncManager.ShutDown();
                    SyncManager.Dispose();
                    throw;
                }

                // Both entries are stored only after both objects have initialized, still under
                // the lock.
                FileSystemMonitors[driveLetter] = NewFileSystemMonitor;
                FileSynchronizationManagers[driveLetter] = SyncManager;
            }
        }

        /// <summary>
        /// Iterates the manager values without taking LockObject.
        /// </summary>
        public void DisplayCurrentStateOfSyncManagers()
        {
            foreach (var SynchronizationManager in FileSynchronizationManagers.Values)
                SynchronizationManager.DisplayCurrentState();
        }
        #endregion

        #region Helper Methods

        /// <summary>
        /// A rescan request from a synchronization manager is ignored if its drive is no longer
        /// monitored.
        /// </summary>
        private void SynchronizationManager_DeviceScanRequired(object sender, DeviceStatusChangedEventArgs e)
        {
            ClientEntities.WriteLogEntry(EventLogLevel.Trace);

            lock (LockObject)
            {
                if (FileSystemMonitors.ContainsKey(e.DriveLetter))
                    FileSystemMonitors[e.DriveLetter].StartDeviceScan();
            }
        }

        /// <summary>
        /// The sender must be a SynchronizationManager_Internet. The drive letter and UUID are read
        /// before RemoveFileSystemMonitor shuts down and disposes that manager. The handler then
        /// deletes the drive's model for the current account and finally notifies listeners.
        /// </summary>
        private void SynchronizationManager_DeviceRemoved(Object sender, EventArgs e)
        {
            ClientEntities.WriteLogEntry(EventLogLevel.Trace);

            SynchronizationManager_Internet SyncManager = (sender as SynchronizationManager_Internet);

            Char DriveLetter = SyncManager.DriveLetter;
            String DeviceUUID = SyncManager.DeviceUUID;

            RemoveFileSystemMonitor(DriveLetter);

            DeviceEntities.DeleteModel( 
                DriveLetter, 
                User.GetCurrent().AccountUUID 
                );

            // The delegate is copied to a local so that an unsubscription between the null check
            // and the call cannot leave it null.
            EventHandler<DiskDriveMonitorDeviceEventArgs> TempEvent = DeviceRemovedFromServer;

            if (TempEvent != null)
                TempEvent(this, new DiskDriveMonitorDeviceEventArgs(DeviceUUID));
        }

        /// <summary>
        /// Does nothing if the letter is absent. Both objects are shut down before either is
        /// disposed, and then both entries are removed. The method relies on both dictionaries
        /// holding the letter together.
        /// </summary>
        internal void RemoveFileSystemMonitor(Char driveLetter)
        {
            ClientEntities.WriteLogEntry(EventLogLevel.Debug, "Checking drive '" + driveLetter + "'");

            lock (LockObject)
            {
                if (FileSystemMonitors.ContainsKey(driveLetter))
                {
                    ClientEntities.WriteLogEntry(EventLogLevel.Debug, "Removing drive '" + driveLetter + "'");

                    FileSystemMonitors[driveLetter].ShutDown();
                    FileSynchronizationManagers[driveLetter].ShutDown();

                    FileSystemMonitors[driveLetter].Dispose();
                    FileSynchronizationManagers[driveLetter].Dispose();

                    FileSystemMonitors.Remove(driveLetter);
                    FileSynchronizationManagers.Remove(driveLetter);
                }
            }
        }

        /// <summary>
        /// Monitoring is added only when a user is signed in and a model exists for this drive and
        /// account. Any exception is logged and not rethrown out of the event handler.
        /// </summary>
        private void DiskDriveMonitor_VolumeArrived(Object sender, DiskDriveMonitorEventArgs e)
        {
            Char DriveLetter = e.DriveLetter;

            ClientEntities.WriteLogEntry(EventLogLevel.Trace, "Checking drive '" + DriveLetter + "'");

            try
            {
                User CurrentUser = User.GetCurrent();

                if (CurrentUser != null)
                {
                    if (DeviceEntities.ModelExists(DriveLetter, CurrentUser.AccountUUID))
                        AddFileSystemMonitor(DriveLetter);
                }
            }
            catch (Exception Ex)
            {
                ClientEntities.WriteLogEntry(EventLogLevel.Critical, "", Ex);
            }

        }

        /// <summary>
        /// After teardown the letter leaves the failure list. For example, with failures on E and
        /// F, removing E leaves one entry and the error stays; removing F empties the list and
        /// clears the tray error.
        /// </summary>
        private void DiskDriveMonitor_VolumeRemoved(Object sender, DiskDriveMonitorEventArgs e)
        {
            ClientEntities.WriteLogEntry(EventLogLevel.Trace);

            RemoveFileSystemMonitor(e.DriveLetter);

            lock (LockObject)
            {
                UnableToMonitorDriveList.Remove(e.DriveLetter);

                if (UnableToMonitorDriveList.Count == 0)
                    Controller.NotifyIconController.ClearLocalDatabaseError(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Only devices that have partitions but no drive letters are handled. An accessible device
        /// is handed to ShuttleDriveController when it is a shuttle drive. An inaccessible one
        /// prompts the user, and on OK the helper executable is launched with the device ID and the
        /// quoted OS user name.
        /// </summary>
        private void DiskDriveMonitor_DeviceArrived(Object sender, DiskDriveMonitorDeviceEventArgs e)
        {
            ClientEntities.WriteLogEntry(EventLogLevel.Trace, "Checking device '" + e.DeviceID + "'");

            if (DiskManager.DeviceHasPartitions(e.DeviceID))
            {
                if (DiskManager.DevicePathToDriveLetters(e.DeviceID).Count() <= 0)
                {
                    if (DiskManager.DeviceIsAccessible(e.DeviceID))
                    {
                        if (ShuttleDrive.IsShuttleDrive(e.DeviceID))
                        {
                            ShuttleDriveController ShuttleDriveController = new ShuttleDriveController(e.DeviceID, User.GetCurrent());
                            ShuttleDriveController.HandleDevice();
                        }
                    }
                    else
                    {
                        PrivaTixDialogArgs DriveErrorDialogArgs = new PrivaTixDialogArgs { DialogType = PrivaTixViewType.InitFailure };

                        if (Controller.ui.ShowDialog(DriveErrorDialogArgs) == DialogResult.OK)
                        {
                            ClientEntities.WriteLogEntry(EventLogLevel.Debug, "Launching external process to perform low-level device access.");

                            ProcessStartInfo procInfo = new ProcessStartInfo();
                            // The runas verb needs UseShellExecute to request elevation. If the
                            // user declines, Process.Start throws a Win32Exception, which is
                            // caught and logged, and started stays false.
                            procInfo.Verb = "runas";
                            procInfo.CreateNoWindow = true;
                            procInfo.FileName = Application.StartupPath + @"\PrideDex_ShuttleDrive.exe";
                            procInfo.Arguments = e.DeviceID + " \"" + User.GetCurrent().UserName_OS + "\"";
                            procInfo.UseShellExecute = true;

                            ClientEntities.WriteLogEntry(EventLogLevel.Verbose, "procInfo.FileName is '" + procInfo.FileName + "'");
                            ClientEntities.WriteLogEntry(EventLogLevel.Verbose, "procInfo.Arguments is '" + procInfo.Arguments + "'");

                            Process myProcess = new Process();
                            myProcess.StartInfo = procInfo;

                            bool started = false;
                            try
                            {
                                started = myProcess.Start();
                            }
                            catch (System.ComponentModel.Win32Exception ex)
                            {
                                ClientEntities.WriteLogEntry(EventLogLevel.Warning, "The external process was not started.", ex);
                            }

                            if (started)
                            {
                                Controller.NotifyIconController.SynchronizerActive(this, EventArgs.Empty);
                                Controller.NotifyIconController.UploadStarted(this, EventArgs.Empty);

                                // This blocks the handler's thread until the helper exits. The
                                // tray shows active and uploading for the whole run.
                                myProcess.WaitForExit();

                                Controller.NotifyIconController.UploadComplete(this, EventArgs.Empty);
                                Controller.NotifyIconController.SynchronizerIdle(this, EventArgs.Empty);
                            }
                            else
                                ClientEntities.WriteLogEntry(EventLogLevel.Critical, "Unable to launch external process to perform low-level device access.");
                            myProcess.Dispose();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Shows a notification only when the current user's NotifyHotSwapEvents is true; a null
        /// value counts as false.
        /// </summary>
        private void DiskDriveMonitor_DeviceRemoved(Object sender, DiskDriveMonitorDeviceEventArgs e)
        {
            ClientEntities.WriteLogEntry(EventLogLevel.Trace, "Device '" + e.DeviceID + "'");
            User CurrentUser = User.GetCurrent();

            if(CurrentUser != null)
            {
                if(CurrentUser.NotifyHotSwapEvents ?? false)
                    Controller.ui.Notify("Device Removed", "Device " + e.DeviceID + " has been removed from the system.");
            }
        }
        /// <summary>
        /// Removes the drive's pair, then adds a new one. The add runs even if no pair existed, and
        /// no model check is made here, unlike the volume-arrival path.
        /// </summary>
        public void Reset(Char DriveLetter)
        {
            RemoveFileSystemMonitor(DriveLetter);
            AddFileSystemMonitor(DriveLetter);
        }

        /// <summary>
        /// The first failure for a letter records it, notifies the tray and shows a drive-error
        /// dialog. Every call, repeats included, removes that drive's monitor on a background
        /// thread, so the handler returns without waiting for teardown.
        /// </summary>
        private void UnableToMonitorDrive(Object sender, UnableToMonitorDriveEventArgs args)
        {
            if (!UnableToMonitorDriveList.Contains(args.DriveLetter))
            {
                UnableToMonitorDriveList.Add(args.DriveLetter);

                if (Controller.NotifyIconController != null)
                    Controller.NotifyIconController.UnableToMonitorDevice(null, EventArgs.Empty);

                PrivaTixDriveErrorDialogArgs DriveErrorDialogArgs = new PrivaTixDriveErrorDialogArgs();
                DriveErrorDialogArgs.DriveLetter = args.DriveLetter;

                Controller.ui.CreateView(DriveErrorDialogArgs);
                ((PrivaTixDialog)DriveErrorDialogArgs.Dialog).InvokeShow();
            }

            System.ComponentModel.BackgroundWorker backgroundWorker1 = new System.ComponentModel.BackgroundWorker();

            backgroundWorker1.DoWork +=
                new System.ComponentModel.DoWorkEventHandler((o, ea) =>
                {
                    RemoveFileSystemMonitor(args.DriveLetter);
                });

            backgroundWorker1.RunWorkerAsync();
        }
        #endregion
    }

    /// <summary>
    /// A property bag describing one cached entry: its id, parent id, name, an optional size, and
    /// whether it has been scanned.
    /// </summary>
    internal class RawCacheEntry
    {
        public String Id { get; set; }
        public String ParentId { get; set; }
        public String Name { get; set; }
        public Decimal? Size { get; set; }
        public Boolean IsScanned { get; set; }
    }
}
