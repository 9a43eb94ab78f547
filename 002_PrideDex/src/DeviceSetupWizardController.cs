/*
 * Runs a device setup wizard. It reacts to the view's buttons and edits, to drives being plugged
 * in and removed, to network availability and to backlog updates, and it keeps a shared list of
 * DeviceInfoArgs rows that the view renders. View_Next and View_Cancel switch on the current panel
 * to move between the welcome, device list, advanced rule, shuttle drive, billing, shipping and
 * closing panels. Row edits are staged as New, Update or Remove, and SaveBackupRulesChanges sends
 * them to the server and to the local disk controller. Server calls go through wrappers that show
 * a retry dialog after each failure and loop until the call succeeds or the user declines.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Net.NetworkInformation;
using System.ServiceModel;
using System.ComponentModel;
using System.Threading;
using System.IO;

using LantaZo;
using LantaZo.sms;
using LantaZo.io;
using BriroLix;
using ValtaTra;
using ValtaTra.ViewEventArgs;
using sms = LantaZo.sms;

namespace PrideDex
{
    /// <summary>
    /// Keeps the wizard's state between view events. The static backlog handler reaches the current
    /// instance through Controller.DeviceSetupWizardController and works on that instance's list
    /// and view.
    /// </summary>
    internal class DeviceSetupWizardController
    {
        /// <summary>
        /// Raised by RefreshSelectionSize after each recalculation of the total. ShowDeviceList
        /// also raises it just before it installs a freshly loaded list.
        /// </summary>
        public event EventHandler DataStatusChanged;
        /// <summary>
        /// Raised only from FinalizeBackupRulesChanges, when Next on a closing panel ends an
        /// initial setup.
        /// </summary>
        public event EventHandler SetupWizardFinished;
        /// <summary>
        /// Ties together the tracking events sent by SendWizardTracking_Async. The constructor
        /// draws a new value for each non-initial session, while an initial setup keeps the value
        /// created when the type was first used.
        /// </summary>
        internal static string WizardId = Guid.NewGuid().ToString();
        /// <summary>
        /// Outcome of the billing and shuttle wrappers. OK means the call succeeded. Retry means
        /// the server rejected the entered data and the user agreed to correct it. Cancel means the
        /// user gave up.
        /// </summary>
        private enum SetInfoResult
        {
            OK,
            Cancel,
            Retry
        }

        /// <summary>
        /// True until SetupComplete runs. It decides whether saves wait for Next on the device list
        /// and whether the closing panels end the setup or return to the list.
        /// </summary>
        private bool InitialSetup;
        /// <summary>
        /// Set by SetupComplete when the view was still in initial setup mode. It makes
        /// FinalizeBackupRulesChanges run the portal auto login.
        /// </summary>
        private bool AutoLoginOnFinish;
        /// <summary>
        /// True while the user is inside the shuttle drive offer, which starts when
        /// SaveBackupRulesChanges chooses PromptForShuttle. ExitWizard uses it to warn before
        /// leaving that flow, and ShowDeviceList(true) resets it.
        /// </summary>
        private bool ShuttleDriveSelection;
        private DeviceSetupWizard View;
        private BackupRuleSelectionController AdvancedRuleController;
        /// <summary>
        /// The user's answer on the shuttle prompt, taken from the CancelEventArgs and read when
        /// Next is pressed on that panel.
        /// </summary>
        private bool ShuttleDriveSelected;
        /// <summary>
        /// Fetched by InitializeDeviceList on every list reload. It is null when GetAccountInfo
        /// gives up, and SaveBackupRulesChanges then makes no shuttle offer.
        /// </summary>
        private sms.accountInfoType AccountInfo;
        /// <summary>
        /// Billing data read in the PromptForShuttle step or replaced by valid edits from the view,
        /// then sent by SetBillingInfo.
        /// </summary>
        private sms.billingInfoType BillingInfo;
        /// <summary>
        /// Shipping address loaded by InitializeShippingInfo or edited in the view, then sent by
        /// AddShuttleDrive together with the new device ids.
        /// </summary>
        private sms.addressType ShippingInfo;
        /// <summary>
        /// Static, so it serializes list access across every instance of this controller and also
        /// covers the static SynchronizationBacklogChanged.
        /// </summary>
        private static readonly Object DeviceListLock = new Object();
        /// <summary>
        /// Every device the wizard shows: devices known to the server plus unmonitored placeholders
        /// for local drives. ShowDeviceList replaces it as a whole, and the drive and server events
        /// edit it in place.
        /// </summary>
        private List<DeviceInfoArgs> _DeviceList = new List<DeviceInfoArgs>();
        /// <summary>
        /// Returns a snapshot copy taken under the lock, so callers can enumerate it without
        /// holding the lock. The DeviceInfoArgs objects inside are the same instances as in the
        /// live list, so changes made to a row through the snapshot show up everywhere.
        /// </summary>
        internal List<DeviceInfoArgs> DeviceList
        {
            get
            {
                lock (DeviceListLock)
                {
                    return _DeviceList.ToList();
                }
            }
        }
        /// <summary>
        /// Folder sizes per drive for the rule editor. They are rebuilt from the local model when
        /// the editor opens and invalidated when a drive leaves, when a writable device's backlog
        /// changes, or when a device is removed.
        /// </summary>
        private FolderSizeCache SizeCache;
        private RulesUpdateManager RulesUpdateManager;
        /// <summary>
        /// Ids of the devices fully created by the latest SaveBackupRulesChanges. AddShuttleDrive
        /// sends them with the shipping address.
        /// </summary>
        private List<string> NewDevices;
        /// <summary>
        /// The device row whose rules are open in the advanced panel. It is set when the panel
        /// opens and cleared by Next or Cancel on that panel.
        /// </summary>
        private DeviceInfoControl CurrentDevice;
        /// <summary>
        /// Copied when the advanced panel opens. VolumeRemoved compares the unplugged drive with
        /// this value, not with the row, and cancels the panel when they match.
        /// </summary>
        private char CurrentDeviceDriveLetter;
        /// <summary>
        /// True only while Next on the advanced rules panel is saving. ExitWizard skips its refusal
        /// prompt during that time.
        /// </summary>
        private bool Saving { get; set; }

        /// <summary>
        /// Subscribes to the view, the rule updates, the network and the drive events, then picks
        /// the first panel. Initial setup starts on Welcome; any other opening loads the device
        /// list at once. Any exception is logged as fatal and swallowed, which leaves only the
        /// subscriptions made before it.
        /// </summary>
        public DeviceSetupWizardController(DeviceSetupWizard view, bool initialSetup)
        {
            ClientEntities.WriteLogEntry(EventLogLevel.Trace);

            try
            {
                NetworkChange.NetworkAvailabilityChanged += new NetworkAvailabilityChangedEventHandler(NetworkChange_NetworkAvailabilityChanged);

                View = view;
                View.Error += new EventHandler<ValtaTra.ErrorEventArgs>(View_Error);

                View.Next += new EventHandler(View_Next);
                View.Cancel += new EventHandler(View_Cancel);
                View.Device_BackupSettings += new EventHandler(View_Device_BackupSettings);
                View.Device_AttemptRemove += new EventHandler<DialogEventArgs>(View_Device_AttemptRemove);
                View.Device_AdvancedBackupSettings += new EventHandler(View_Device_AdvancedBackupSettings);
                View.BillingInfo_Changed += new EventHandler<BillingInfoEventArgs>(View_BillingInfo_Changed);
                View.ShippingInfo_Changed += new EventHandler<ShippingInfoEventArgs>(View_ShippingInfo_Changed);
                View.pnl_AdvancedRuleSelection_Control.InputComplete += new EventHandler(pnl_AdvancedRuleSelection_Control_InputComplete);
                View.pnl_AdvancedRuleSelection_Control.InputIncomplete += new EventHandler(pnl_AdvancedRuleSelection_Control_InputIncomplete);
                View.ShuttleDriveSelected += new CancelEventHandler(View_ShuttleDriveSelected);
                View.UpgradeAccountSelected += new EventHandler(View_UpgradeAccountSelected);
                View.UncheckAllSelected += new EventHandler(View_UncheckAllSelected);

                InitialSetup = initialSetup;
                Saving = false;

                RulesUpdateManager = new RulesUpdateManager();
                RulesUpdateManager.TaskStarted += RulesUpdateManager_TaskStarted;
                RulesUpdateManager.TaskFinished += RulesUpdateManager_TaskFinished;

                // The drive monitor is a shared static object. It is created once, under its lock,
                // and fed window messages through the UI window procedure. Every controller
                // instance adds its own volume handlers to it.
                lock (DiskController.DiskDriveMonitorLock)
                {
                    if (DiskController.DiskDriveMonitor == null)
                    {
                        IntPtr WindowHandle = Controller.ui.GetWindowHandle();
                        DiskController.DiskDriveMonitor = new DiskDriveMonitor(WindowHandle);
                        Controller.ui.WindowProc += DiskController.DiskDriveMonitor.WndProc;
                    }

                    DiskController.DiskDriveMonitor.VolumeArrived += new DiskDriveMonitorEventHandler(DiskDriveMonitor_VolumeArrived);
                    DiskController.DiskDriveMonitor.VolumeRemoved += new DiskDriveMonitorEventHandler(DiskDriveMonitor_VolumeRemoved);
                    DiskController.DeviceRemovedFromServer += DiskController_DeviceRemovedFromServer;
                }

                // Initial setup waits on the welcome page with Next enabled. Any other opening
                // gets a new tracking id and loads the device list from the server immediately.
                if (InitialSetup)
                {
                    View.CurrentPanel = DeviceSetupWizard.Panels.Welcome;
                    Controller.ClientStatusController.ClientStatusView.HighlightActiveMenuItem = false;
                    View.CurrentState = DeviceSetupWizard.State.Idle;
                    View.NextEnabled = true;
                }
                else
                {
                    WizardId = Guid.NewGuid().ToString();
                    ShowDeviceList(true);
                }

                // The folder size cache starts empty. RefreshFolderSizeCacheForDevice fills it one
                // drive at a time, as each drive's rules are opened.
                SizeCache = new FolderSizeCache();

                // Reports the starting panel, which is Welcome or DeviceList, with the action
                // Initialized.
                SendWizardTracking_Async(View.CurrentPanel, "Initialized");
            }
            catch (Exception ue)
            {
                ClientEntities.WriteLogEntry(EventLogLevel.Fatal, "", ue);
            }
        }

        /// <summary>
        /// Marks the drive's row as saving while a RulesUpdateManager task runs for it.
        /// </summary>
        private void RulesUpdateManager_TaskStarted(object sender, RulesUpdateEventArgs e)
        {
            HandleRulesUpdateManagerEvent(e.DriveLetter, true);
        }

        /// <summary>
        /// Clears the saving mark once that drive's task ends.
        /// </summary>
        private void RulesUpdateManager_TaskFinished(object sender, RulesUpdateEventArgs e)
        {
            HandleRulesUpdateManagerEvent(e.DriveLetter, false);
        }

        /// <summary>
        /// Looks the drive up in a snapshot of the list. The row found is the live object, so the
        /// status set here shows in the list too. When a task ends, the status becomes NoChanges
        /// and the row is passed to ClientStatusController.RefreshDeviceInfo before the view
        /// repaints it. A drive with no row is ignored.
        /// </summary>
        private void HandleRulesUpdateManagerEvent(char driveLetter, bool updateInProgress)
        {
            var matchingDevice = DeviceList.FirstOrDefault(x => x.DriveLetter == driveLetter);
            if (matchingDevice != null)
            {
                if (updateInProgress)
                {
                    matchingDevice.NewDeviceStatus = PrivaTixDeviceStatus.SaveInProgress;
                }
                else
                {
                    matchingDevice.NewDeviceStatus = PrivaTixDeviceStatus.NoChanges;
                    ClientStatusController.RefreshDeviceInfo(matchingDevice);
                }

                View.RefreshDevice(matchingDevice);
            }
        }

        /// <summary>
        /// Retries the server load when the network comes back. This happens only if the last load
        /// ended in the Disconnected state while the device list panel was showing; other panels
        /// are left alone.
        /// </summary>
        private void NetworkChange_NetworkAvailabilityChanged(object sender, NetworkAvailabilityEventArgs e)
        {
            if (e.IsAvailable)
            {
                if (View.CurrentState == DeviceSetupWizard.State.Disconnected)
                {
                    switch (View.CurrentPanel)
                    {
                        case DeviceSetupWizard.Panels.DeviceList:
                            ShowDeviceList(true);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Runs the auto login with the UPGRADE target. Only when it returns true is the status
        /// view hidden and the list reloaded from the server.
        /// </summary>
        private void View_UpgradeAccountSelected(object sender, EventArgs e)
        {
            if (Controller.AutoLogin("UPGRADE"))
            {
                Controller.ClientStatusController.ClientStatusView.InvokeHide();
                ShowDeviceList(true);
            }
        }

        /// <summary>
        /// Shows a busy state while the rule controller clears every check, then returns to idle.
        /// AdvancedRuleController is created only when the advanced panel opens for the first time.
        /// </summary>
        private void View_UncheckAllSelected(object sender, EventArgs e)
        {
            View.CurrentState = DeviceSetupWizard.State.WaitingForResponse;
            AdvancedRuleController.UncheckAll();

            View.CurrentState = DeviceSetupWizard.State.Idle;
            View.CancelEnabled = true;
        }

        /// <summary>
        /// Handles a device deleted on the server. Its row is dropped and a fresh unmonitored
        /// placeholder for the same drive letter takes its place, so the drive can be set up again.
        /// Both the removal and the replacement happen under the list lock, and the total is
        /// recomputed afterwards.
        /// </summary>
        private void DiskController_DeviceRemovedFromServer(object sender, DiskDriveMonitorDeviceEventArgs e)
        {
            ClientEntities.WriteLogEntry(EventLogLevel.Trace, "Checking device '" + e.DeviceID + "'");

            // Update the Device List
            DeviceInfoArgs MatchingDevice = null;
            lock (DeviceListLock)
            {
                MatchingDevice = _DeviceList.FirstOrDefault(d => d.DeviceUUID == e.DeviceID);
                if (MatchingDevice != null)
                {
                    _DeviceList.Remove(MatchingDevice);
                    View.RemoveDevice(MatchingDevice);

                    // Add a new placeholder for the drive
                    MatchingDevice = GetDeviceInfo(MatchingDevice.DriveLetter + @":\", User.GetCurrent().AccountUUID);
                    _DeviceList.Add(MatchingDevice);
                    View.RefreshDevice(MatchingDevice);
                }
            }

            RefreshSelectionSize();
        }

        /// <summary>
        /// Handles an unplugged drive. An unmonitored row only stood for the drive, so it is
        /// removed. A monitored row stays because the server still knows the device, but it loses
        /// its drive letter and its live status.
        /// </summary>
        void DiskDriveMonitor_VolumeRemoved(object sender, DiskDriveMonitorEventArgs e)
        {
            ClientEntities.WriteLogEntry(EventLogLevel.Trace, "Checking drive '" + e.DriveLetter + "'");

            bool ToRefresh = false;
            DeviceInfoArgs MatchingDevice = null;

            // Update the Device List
            lock (DeviceListLock)
            {
                MatchingDevice = _DeviceList.FirstOrDefault(d => d.DriveLetter == e.DriveLetter);
                if (MatchingDevice != null)
                {
                    if (MatchingDevice.DeviceStatus == PrivaTixDeviceStatus.Unmonitored)
                    {
                        _DeviceList.Remove(MatchingDevice);

                        if (View.CurrentPanel == DeviceSetupWizard.Panels.DeviceList)
                        {
                            // Redraws the panel from the cached list after the removal. Passing
                            // false avoids another server load.
                            ShowDeviceList(false);
                        }
                    }
                    else
                    {
                        ToRefresh = true;
                    }
                }
            }

            // Update the View
            if (MatchingDevice != null)
            {
                // The row itself is the lock for per-device fields, just as in
                // SynchronizationBacklogChanged, so a backlog update can't interleave with this
                // reset.
                lock (MatchingDevice)
                {
                    if (!ToRefresh)
                    {
                        ClientEntities.WriteLogEntry(EventLogLevel.Info, "Removing unmonitored drive '" + e.DriveLetter + "' from device list");
                        View.RemoveDevice(MatchingDevice);
                    }
                    else
                    {
                        ClientEntities.WriteLogEntry(EventLogLevel.Info, "Refreshing device status for monitored drive '" + e.DriveLetter + "'");
                        // A DriveLetter of 0 marks the device as disconnected.
                        // View_Device_AdvancedBackupSettings shows a drive error for such a row,
                        // and RemoveDevice skips the local monitor and model steps for it.
                        MatchingDevice.DriveLetter = (char)0;
                        MatchingDevice.DeviceScanInProgress = false;
                        MatchingDevice.DeviceRealTimeMonitoring = false;
                        MatchingDevice.DeviceCurrentFileName = "";
                        MatchingDevice.NewDeviceBackupRules = null;
                        MatchingDevice.NewDeviceStatus = PrivaTixDeviceStatus.NoChanges;

                        ClientStatusController.RefreshDeviceInfo(MatchingDevice);

                        // Cached sizes for the departed drive are dropped, so they are rebuilt
                        // when its rules are next opened.
                        SizeCache.Invalidate(e.DriveLetter);
                        View.RefreshDevice(MatchingDevice);
                    }
                }
            }

            RefreshSelectionSize();

            // Special case: Cancel out of the advanced rule selection page if the drive is unplugged
            if (View.CurrentPanel == DeviceSetupWizard.Panels.AdvancedBackupRules &&
                CurrentDeviceDriveLetter == e.DriveLetter)
                View_Cancel(this, EventArgs.Empty);
        }

        /// <summary>
        /// Handles a plugged-in drive that may be monitored. It is matched first by the device id
        /// stored in its local model, then by drive letter, and a new unmonitored placeholder is
        /// added when neither matches. This lets a monitored device that returns under a different
        /// letter reuse its existing row.
        /// </summary>
        void DiskDriveMonitor_VolumeArrived(object sender, DiskDriveMonitorEventArgs e)
        {
            ClientEntities.WriteLogEntry(EventLogLevel.Trace, "Checking drive '" + e.DriveLetter + "'");

            // Update the Device List
            lock (DeviceListLock)
            {
                // Any exception in this block is logged as a warning and not rethrown.
                try
                {
                    if (DiskManager.OkToMonitorDrive(new DriveInfo(e.DriveLetter.ToString())))
                    {
                        DeviceInfoArgs MatchingDevice = null;
                        string accountUuid = User.GetCurrent().AccountUUID;

                        string deviceUuid = null;
                        // A drive whose model can't be read leaves deviceUuid null, and the
                        // failure is logged only at Info level.
                        try
                        {
                            using (DeviceEntities deviceEntities = DeviceEntities.ConnectToModel(e.DriveLetter, accountUuid))
                            {
                                deviceUuid = deviceEntities.device.First().device_id;
                            }
                        }
                        catch (Exception de)
                        {
                            ClientEntities.WriteLogEntry(EventLogLevel.Info, "", de);
                        }

                        // The null check stops a null deviceUuid from matching placeholders, whose
                        // DeviceUUID is also null.
                        MatchingDevice = _DeviceList.FirstOrDefault(d => d.DeviceUUID != null && d.DeviceUUID == deviceUuid);
                        if (MatchingDevice == null)
                            MatchingDevice = _DeviceList.FirstOrDefault(d => d.DriveLetter == e.DriveLetter);

                        if (MatchingDevice == null)
                        {
                            MatchingDevice = GetDeviceInfo(e.DriveLetter + @":\", accountUuid);
                            _DeviceList.Add(MatchingDevice);
                        }

                        // The row is passed to RefreshDeviceInfo and repainted, whether it was
                        // matched or just created.
                        ClientStatusController.RefreshDeviceInfo(MatchingDevice);
                        View.RefreshDevice(MatchingDevice);
                    }
                }
                catch (Exception ex)
                {
                    ClientEntities.WriteLogEntry(EventLogLevel.Warn, "", ex);
                }
            }

            RefreshSelectionSize();
        }

        /// <summary>
        /// Static hook for backlog progress. It does nothing while no wizard controller exists;
        /// otherwise it updates the matching row in that controller's list. Only the values the
        /// event carries (HasValue or non-null) overwrite the row, so a partial update leaves the
        /// other fields unchanged.
        /// </summary>
        internal static void SynchronizationBacklogChanged(object sender, BackupStatusChangedEventArgs e)
        {
            ClientEntities.WriteLogEntry(EventLogLevel.Trace);

            if (Controller.DeviceSetupWizardController == null)
                return;

            DeviceInfoArgs MatchingDevice = null;
            lock (DeviceListLock)
            {
                MatchingDevice = Controller.DeviceSetupWizardController._DeviceList.FirstOrDefault(d => d.DriveLetter == e.DriveLetter);
            }

            if (MatchingDevice != null)
            {
                lock (MatchingDevice)
                {
                    if (e.DeviceRealTimeMonitoring.HasValue)
                        MatchingDevice.DeviceRealTimeMonitoring = e.DeviceRealTimeMonitoring.Value;

                    if (e.DeviceScanInProgress.HasValue)
                        MatchingDevice.DeviceScanInProgress = e.DeviceScanInProgress.Value;

                    if (e.ReconciliationInProgress.HasValue)
                        MatchingDevice.DeviceReconciliationInProgress = e.ReconciliationInProgress.Value;

                    if (e.DeviceTotalFileCount.HasValue)
                        MatchingDevice.DeviceTotalFileCount = e.DeviceTotalFileCount;

                    if (e.DeviceTotalByteCount.HasValue)
                        MatchingDevice.DeviceTotalByteCount = e.DeviceTotalByteCount;

                    if (e.DeviceCurrentFileName != null)
                        MatchingDevice.DeviceCurrentFileName = e.DeviceCurrentFileName;

                    // Files on a writable device are changing, so its cached folder sizes are
                    // dropped.
                    if (MatchingDevice.DeviceStatus == PrivaTixDeviceStatus.ActiveCanWrite)
                        Controller.DeviceSetupWizardController.SizeCache.Invalidate(MatchingDevice.DriveLetter);

                    Controller.DeviceSetupWizardController.View.RefreshDevice(MatchingDevice);
                }
            }

            Controller.DeviceSetupWizardController.RefreshSelectionSize();
        }

        #region ShuttleDrive

        /// <summary>
        /// The view passes the choice as a CancelEventArgs, where Cancel false means the shuttle
        /// drive was chosen. Next is enabled either way, because declining is also a valid answer.
        /// </summary>
        private void View_ShuttleDriveSelected(object sender, CancelEventArgs e)
        {
            ClientEntities.WriteLogEntry(EventLogLevel.Trace);

            ShuttleDriveSelected = !e.Cancel;
            View.NextEnabled = true;
        }

        #endregion

        #region Advanced Backup Rules

        /// <summary>
        /// Next follows the rule panel's validity and is disabled as soon as the input becomes
        /// incomplete.
        /// </summary>
        private void pnl_AdvancedRuleSelection_Control_InputIncomplete(object sender, EventArgs e)
        {
            ClientEntities.WriteLogEntry(EventLogLevel.Trace);

            View.NextEnabled = false;
        }

        /// <summary>
        /// Next is re-enabled only when the wizard is idle, so input completed during a pending
        /// load or save doesn't enable it early.
        /// </summary>
        private void pnl_AdvancedRuleSelection_Control_InputComplete(object sender, EventArgs e)
        {
            ClientEntities.WriteLogEntry(EventLogLevel.Trace);

            if (View.CurrentState == DeviceSetupWizard.State.Idle)
                View.NextEnabled = true;
        }

        /// <summary>
        /// A null address from the view means the form is not valid. The last good address is kept,
        /// but Next stays disabled until a valid one arrives.
        /// </summary>
        private void View_ShippingInfo_Changed(object sender, ShippingInfoEventArgs e)
        {
            ClientEntities.WriteLogEntry(EventLogLevel.Trace);

            if (e.NewShippingInfo != null)
                ShippingInfo = e.NewShippingInfo;

            View.NextEnabled = (e.NewShippingInfo != null);
        }

        /// <summary>
        /// Same rule as for shipping: null keeps the earlier billing data and disables Next.
        /// </summary>
        private void View_BillingInfo_Changed(object sender, BillingInfoEventArgs e)
        {
            ClientEntities.WriteLogEntry(EventLogLevel.Trace);

            if (e.NewBillingInfo != null)
                BillingInfo = e.NewBillingInfo;

            View.NextEnabled = (e.NewBillingInfo != null);
        }

        private void View_RuleSelection_Changed(object sender, EventArgs e)
        {
            ClientEntities.WriteLogEntry(EventLogLevel.Trace);

            ShowDeviceList(false);
        }

        /// <summary>
        /// Called when a row's settings change on the list. A New row with no rules yet opens the
        /// advanced editor instead. A row marked Remove outside initial setup is saved at once,
        /// which removes it on the server. Any other change just redraws the list from the cached
        /// list.
        /// </summary>
        private void View_Device_BackupSettings(object sender, EventArgs e)
        {
            ClientEntities.WriteLogEntry(EventLogLevel.Trace);

            DeviceInfoControl DeviceView = sender as DeviceInfoControl;
            DeviceInfoArgs DeviceInfo = DeviceView.DeviceInfo;

            if (DeviceInfo.NewDeviceStatus == PrivaTixDeviceStatus.New &&
                DeviceInfo.NewDeviceBackupRules == null)
            {
                // The user selected "Backup Settings" on the device list instead of through
                // device-specific settings dialog, so look to see if the user wants to do so
                View_Device_AdvancedBackupSettings(sender, e);
                return;
            }

            if (!InitialSetup &&
                DeviceInfo.NewDeviceStatus == PrivaTixDeviceStatus.Remove)
            {
                // The user has removed the device from the list, so immidiately remove it from the server
                SaveBackupRulesChanges();
                return;
            }

            ShowDeviceList(false);
        }

        /// <summary>
        /// Asks the user to confirm and hands the dialog result back through the event args, for
        /// the view to act on.
        /// </summary>
        private void View_Device_AttemptRemove(object sender, DialogEventArgs e)
        {
            ClientEntities.WriteLogEntry(EventLogLevel.Trace, string.Empty);

            e.DialogResult = Controller.ui.ShowDialog(new RemoveDeviceDialogArgs());
        }

        /// <summary>
        /// Opens the rule editor for one row. A row with drive letter 0 is not connected, so only a
        /// drive error is shown and the row repainted. Otherwise the folder sizes are rebuilt
        /// first, because the editor is initialised from this drive's cache entry.
        /// </summary>
        private void View_Device_AdvancedBackupSettings(object sender, EventArgs e)
        {
            ClientEntities.WriteLogEntry(EventLogLevel.Trace);

            DeviceInfoControl DeviceView = sender as DeviceInfoControl;
            DeviceInfoArgs DeviceInfo = DeviceView.DeviceInfo;
            if (DeviceInfo.DriveLetter == 0)
            {
                var driveErrorDialogArgs = new PrivaTixDriveErrorDialogArgs { DriveName = DeviceInfo.DeviceName };
                Controller.ui.ShowDialog(driveErrorDialogArgs);
                DeviceView.RefreshDisplay();
            }
            else
            {
                RefreshFolderSizeCacheForDevice(DeviceInfo.DriveLetter);

                View.CurrentPanel = DeviceSetupWizard.Panels.AdvancedBackupRules;
                View.CurrentState = DeviceSetupWizard.State.WaitingForResponse;
                View.pnl_AdvancedRuleSelection_Control.Clear();

                View.InitializeAdvancedRuleSelection(DeviceView);
                CurrentDevice = DeviceView;
                CurrentDeviceDriveLetter = DeviceView.DeviceInfo.DriveLetter;

                // Rules edited earlier in this session win. Otherwise the rules stored on the
                // device are converted to the service type, and when neither exists, null goes to
                // the editor.
                sms.fscr[] dal_fscr = DeviceInfo.NewDeviceBackupRules;
                if (dal_fscr == null && DeviceInfo.DeviceBackupRules != null)
                {
                    dal_fscr = new sms.fscr[DeviceInfo.DeviceBackupRules.Length];
                    for (int i = 0; i < DeviceInfo.DeviceBackupRules.Length; i++)
                    {
                        var dbFscr = DeviceInfo.DeviceBackupRules[i];
                        // The nullable flags map to paired booleans. A null hidden gives hidden
                        // false and notHidden false; true gives true and false; false gives false
                        // and true. System works the same way. Missing sizes become 0, and sizes
                        // are cast to int.
                        dal_fscr[i] = new LantaZo.sms.fscr
                        {
                            backupRoot = dbFscr.root_folder,
                            contentType = "",
                            exclude = dbFscr.exclude,
                            fc = dbFscr.fc,
                            fscrId = dbFscr.fscr_id,
                            hasMaxSize = false,
                            hasMinSize = false,
                            hidden = dbFscr.hidden.GetValueOrDefault(false),
                            isFscr = dbFscr.is_fcr,
                            isSystem = dbFscr.is_system,
                            maxSize = (int)dbFscr.max_size.GetValueOrDefault(0),
                            minSize = (int)dbFscr.min_size.GetValueOrDefault(0),
                            notHidden = !dbFscr.hidden.GetValueOrDefault(true),
                            notSystem = !dbFscr.system.GetValueOrDefault(true),
                            order = (int)dbFscr.order,
                            pathFilter = dbFscr.path_filter,
                            system = dbFscr.system.GetValueOrDefault(false)
                        };
                    }
                }

                // The rule controller is built once per wizard and reused for every device, so its
                // events are subscribed only here.
                if (AdvancedRuleController == null)
                {
                    AdvancedRuleController = new BackupRuleSelectionController(View.pnl_AdvancedRuleSelection_Control);
                    AdvancedRuleController.BackupSelectionChanged += new EventHandler<BackupRuleSelectionController.BackupSelection>(AdvancedRuleController_BackupSelectionChanged);
                    AdvancedRuleController.BackupSelectionFinished += new EventHandler(AdvancedRuleController_BackupSelectionFinished);
                }

                AdvancedRuleController.Initialize(DeviceInfo.DriveLetter, dal_fscr, SizeCache[DeviceInfo.DriveLetter].Copy());
                AdvancedRuleController.BuildView();

                // Next stays off until the rules differ from the starting set and are not empty.
                View.CancelEnabled = true;
                View.NextEnabled = AdvancedRuleController.RulesChanged &&
                                    AdvancedRuleController.RulesNotEmpty;
            }
        }

        /// <summary>
        /// Rebuilds one drive's size cache from its local model, if a model exists for the current
        /// account. Each folder is group-joined with the files whose parent it is, which gives the
        /// folder the summed size of its direct children. ExpandEntries then turns the short names
        /// into full paths from the root.
        /// </summary>
        private void RefreshFolderSizeCacheForDevice(char driveLetter)
        {
            string accountUuid = User.GetCurrent().AccountUUID;
            if (DeviceEntities.ModelExists(driveLetter, accountUuid))
            {
                using (DeviceEntities deviceEntities = DeviceEntities.ConnectToModel(driveLetter, accountUuid))
                {
                    var rawEntries = deviceEntities.@file.Where(x => x.is_folder)
                        .GroupJoin(deviceEntities.@file, x => x.file_id, y => y.parent.file_id,
                            (x, y) => new RawCacheEntry
                            {
                                ParentId = x.parent.file_id,
                                Id = x.file_id,
                                Name = x.name_long,
                                Size = y.Sum(y1 => y1.size),
                                IsScanned = x.scanned.HasValue
                            }).ToList();
                    // The root folder is stored with the empty Guid as its id, and First throws if
                    // the model has no such entry. The root's name is replaced by the drive root,
                    // such as "E:\".
                    var root = rawEntries.First(x => x.Id == Guid.Empty.ToString());
                    root.Name = driveLetter + @":\";
                    ExpandEntries(rawEntries, root.Id, root.Name);
                    // Entries without a name are left out. Keys are full paths, so two entries
                    // with the same path would make ToDictionary throw.
                    SizeCache[driveLetter] = new CacheEntriesCollection(rawEntries.Where(x => x.Name != null).
                        ToDictionary(x => x.Name, x => x.Size));
                }
            }
        }

        /// <summary>
        /// Walks the tree depth first from currentId. Each named child's name becomes currentName
        /// joined with its own name: root "E:\" and child "Photos" give "E:\Photos", and its child
        /// "Trips" then becomes "E:\Photos\Trips". An unscanned folder's size is set to null, while
        /// a scanned folder with no summed size becomes 0. Children with a null name are not
        /// descended into, so their subtrees keep their short names.
        /// </summary>
        private void ExpandEntries(List<RawCacheEntry> entries, string currentId, string currentName)
        {
            foreach (var child in entries.Where(x => x.ParentId == currentId).ToList())
            {
                if (child.Name != null)
                {
                    child.Name = Path.Combine(currentName, child.Name);
                    if (!child.IsScanned)
                        child.Size = null;
                    else if (!child.Size.HasValue)
                        child.Size = 0;
                    ExpandEntries(entries, child.Id, child.Name);
                }
            }
        }

        /// <summary>
        /// Each change in the editor reports the new selected size. The size is staged on the
        /// current row as NewDeviceSelectedByteCount, and the overall total is recomputed, which
        /// raises DataStatusChanged.
        /// </summary>
        private void AdvancedRuleController_BackupSelectionChanged(object sender, BackupRuleSelectionController.BackupSelection e)
        {
            View.CurrentState = DeviceSetupWizard.State.WaitingForResponse_DisplayReady;
            CurrentDevice.DeviceInfo.NewDeviceSelectedByteCount = e.Size;
            RefreshSelectionSize();

            View.NextEnabled = AdvancedRuleController.RulesChanged && AdvancedRuleController.RulesNotEmpty;
        }

        /// <summary>
        /// Returns to idle once the editor finishes, which also lets InputComplete enable Next.
        /// </summary>
        private void AdvancedRuleController_BackupSelectionFinished(object sender, EventArgs e)
        {
            if (View.CurrentState != DeviceSetupWizard.State.Idle)
                View.CurrentState = DeviceSetupWizard.State.Idle;
        }

        /// <summary>
        /// Computes the total that would be backed up. Each row adds its staged size, else its
        /// saved selection, else its whole size, else 0. For example, rows with (null, 500, 900),
        /// (null, null, 2000) and (null, null, null) give 500 + 2000 + 0 = 2500.
        /// </summary>
        private void RefreshSelectionSize()
        {
            decimal SelectionSize;
            // Backlog changes call this on the backup engine's thread while the UI thread may
            // rebuild the list.
            lock (DeviceListLock)
            {
                SelectionSize = _DeviceList.Sum(d =>
                {
                    return d.NewDeviceSelectedByteCount ??
                            d.DeviceSelectedByteCount ??
                            d.DeviceTotalByteCount ??
                            0;
                });
            }

            View.BackupSelectionSize = SelectionSize;

            if (DataStatusChanged != null)
                DataStatusChanged(this, EventArgs.Empty);
        }

        #endregion

        /// <summary>
        /// Cancel means something different on each panel. The event is tracked before the panel
        /// changes, so the report names the panel the user left.
        /// </summary>
        private void View_Cancel(object sender, EventArgs e)
        {
            ClientEntities.WriteLogEntry(EventLogLevel.Trace);

            SendWizardTracking_Async(View.CurrentPanel, "Cancel");

            switch (View.CurrentPanel)
            {
                case DeviceSetupWizard.Panels.Welcome:
                    SkipInitialSetup();
                    break;

                case DeviceSetupWizard.Panels.DeviceList:
                    // During initial setup, Cancel on the list skips the setup. Otherwise the
                    // staged changes are reset in the view and the list is redrawn from the cached
                    // list.
                    if (View.InitialSetup)
                        SkipInitialSetup();
                    else
                    {
                        View.ResetDevices();
                        ShowDeviceList(false);
                    }
                    break;

                case DeviceSetupWizard.Panels.AdvancedBackupRules:
                    // Interupt the device size calculation, so that the wizard can quickly exit
                    AdvancedRuleController.StopFolderSizeCalculation();

                    // In this file DeviceSelectedByteCount gets a value only from Next on this
                    // panel. A New row without it has therefore never been confirmed in the
                    // editor.
                    if (CurrentDevice.DeviceInfo.NewDeviceStatus == PrivaTixDeviceStatus.New &&
                        !CurrentDevice.DeviceInfo.DeviceSelectedByteCount.HasValue)
                    {
                        // Special case: The device is new in this wizard session, and the user canceled from the initial save
                        // Reset the device to active but unmonitored
                        CurrentDevice.DeviceInfo.DeviceStatus = PrivaTixDeviceStatus.Unmonitored;
                        CurrentDevice.DeviceInfo.NewDeviceStatus = PrivaTixDeviceStatus.NoChanges;

                        if (InitialSetup)
                            SizeCache.Invalidate(CurrentDevice.DeviceInfo.DriveLetter);
                    }

                    // Discards the size staged by the editor in every case, so the list total
                    // falls back to the saved value.
                    CurrentDevice.DeviceInfo.NewDeviceSelectedByteCount = null;
                    CurrentDevice.RefreshDisplay();
                    CurrentDevice = null;

                    ShowDeviceList(false);
                    break;

                // Asks the user to confirm giving up the shuttle drive. On OK, initial setup jumps
                // to Finished and any other session reloads the list; declining keeps the prompt.
                case DeviceSetupWizard.Panels.PromptForShuttle:
                    ShuttleDriveCancelArgs cancelArgs = new ShuttleDriveCancelArgs();
                    if (Controller.ui.ShowDialog(cancelArgs) == DialogResult.OK)
                    {
                        if (InitialSetup)
                            View.CurrentPanel = DeviceSetupWizard.Panels.Finished;
                        else
                            ShowDeviceList(true);
                    }
                    break;

                // Going back from billing or shipping returns to the shuttle prompt.
                case DeviceSetupWizard.Panels.EnterShuttleInfo:
                case DeviceSetupWizard.Panels.EnterBillingInfo:
                    View.CurrentPanel = DeviceSetupWizard.Panels.PromptForShuttle;
                    View.CurrentState = DeviceSetupWizard.State.Idle;
                    View.CancelEnabled = true;
                    break;
            }
        }

        /// <summary>
        /// Shows the Canceled panel with Next enabled. Next there runs FinalizeBackupRulesChanges,
        /// as on any closing panel.
        /// </summary>
        private void SkipInitialSetup()
        {
            View.CurrentPanel = DeviceSetupWizard.Panels.Canceled;
            View.NextEnabled = true;
            View.CurrentState = DeviceSetupWizard.State.Idle;
        }

        /// <summary>
        /// Advances according to the current panel, after tracking the Next event.
        /// </summary>
        void View_Next(object sender, EventArgs e)
        {
            ClientEntities.WriteLogEntry(EventLogLevel.Trace);

            SendWizardTracking_Async(View.CurrentPanel, "Next");

            switch (View.CurrentPanel)
            {
                case DeviceSetupWizard.Panels.Welcome:
                    // Upon exiting the welcome, go to discovered devices list
                    Controller.ClientStatusController.ClientStatusView.HighlightActiveMenuItem = true;
                    ShowDeviceList(true);
                    break;

                // Only initial setup saves here. Outside it, SaveBackupRulesChanges runs from Next
                // in the editor or when a row is marked Remove.
                case DeviceSetupWizard.Panels.DeviceList:
                    // Upon exiting the discovered devices list, check to see if there were changes and update the server
                    if (InitialSetup)
                        SaveBackupRulesChanges();
                    break;

                // Saves the editor's result. Size calculation is stopped, the staged size becomes
                // the saved selection, and the editor's rules are staged with New for a device
                // that had no rules or Update otherwise.
                case DeviceSetupWizard.Panels.AdvancedBackupRules:
                    View.CurrentState = DeviceSetupWizard.State.WaitingForResponse;
                    AdvancedRuleController.StopFolderSizeCalculation();

                    Saving = true;

                    DeviceInfoArgs DeviceInfo = CurrentDevice.DeviceInfo;
                    DeviceInfo.DeviceSelectedByteCount = DeviceInfo.NewDeviceSelectedByteCount;
                    DeviceInfo.NewDeviceSelectedByteCount = null;

                    DeviceInfo.NewDeviceBackupRules = AdvancedRuleController.GetRules();

                    if (DeviceInfo.DeviceBackupRules == null)
                        DeviceInfo.NewDeviceStatus = PrivaTixDeviceStatus.New;
                    else
                        DeviceInfo.NewDeviceStatus = PrivaTixDeviceStatus.Update;

                    CurrentDevice.RefreshDisplay();
                    CurrentDevice = null;

                    // Initial setup defers the save until Next on the list. Any other session
                    // sends the change at once.
                    if (InitialSetup)
                        ShowDeviceList(false);
                    else
                        SaveBackupRulesChanges();

                    Saving = false;
                    break;

                // A chosen shuttle drive first needs billing data. When none is on file and the
                // account requires it, the billing panel opens; otherwise the wizard goes straight
                // to shipping. Declining clears both shuttle flags and then either reloads the
                // list or, in initial setup, ends on Finished, or on ShuttleDriveProhibited when
                // the account forbids shuttle drives.
                case DeviceSetupWizard.Panels.PromptForShuttle:
                    if (ShuttleDriveSelected)
                    {
                        View.CurrentState = DeviceSetupWizard.State.LoadingDialog;
                        BillingInfo = GetBillingInfo();
                        View.CurrentState = DeviceSetupWizard.State.WaitingForResponse;
                        if (AccountInfo.shuttleDriveBillingInfoRequired && BillingInfo == null)
                        {
                            View.CurrentPanel = DeviceSetupWizard.Panels.EnterBillingInfo;
                            View.CancelEnabled = true;
                        }
                        else
                        {
                            InitializeShippingInfo();
                        }
                    }
                    else
                    {
                        ShuttleDriveSelection = false;
                        ShuttleDriveSelected = false;
                        if (!InitialSetup)
                            ShowDeviceList(true);
                        else
                        {
                            if (AccountInfo != null &&
                                AccountInfo.shuttleDriveProhibited)
                                View.CurrentPanel = DeviceSetupWizard.Panels.ShuttleDriveProhibited;
                            else
                                View.CurrentPanel = DeviceSetupWizard.Panels.Finished;
                            View.NextEnabled = true;
                        }
                    }

                    // Both branches end idle, after any panel switch above.
                    View.CurrentState = DeviceSetupWizard.State.Idle;
                    break;

                // Sends the entered billing data. OK moves on to shipping, and Cancel asks whether
                // to drop the shuttle drive. Retry, returned when the server rejected the data,
                // matches no case and leaves the billing panel open for correction.
                case DeviceSetupWizard.Panels.EnterBillingInfo:
                    View.CurrentState = DeviceSetupWizard.State.LoadingDialog;

                    SetInfoResult Result = SetBillingInfo();
                    switch (Result)
                    {
                        case SetInfoResult.OK:
                            InitializeShippingInfo();
                            break;

                        case SetInfoResult.Cancel:
                            PrivaTixDialogArgs cancelDialogArgs = new PrivaTixDialogArgs
                            {
                                DialogType = PrivaTixViewType.AlertDialog,
                                DialogIcon = PrivaTixDialogIcons.Warning
                            };
                            if (Controller.ui.ShowDialog(cancelDialogArgs) == DialogResult.OK)
                            {
                                ShuttleDriveSelection = false;
                                if (InitialSetup)
                                    View.CurrentPanel = DeviceSetupWizard.Panels.Finished;
                                else
                                    ShowDeviceList(true);
                            }
                            break;
                    }

                    View.CurrentState = DeviceSetupWizard.State.Idle;
                    View.CancelEnabled = true;
                    break;

                // Orders the shuttle drive for the devices in NewDevices. OK shows
                // ShuttleDriveAdded, and Cancel offers to abandon the order. Retry, returned after
                // an invalid address, keeps the shipping panel.
                case DeviceSetupWizard.Panels.EnterShuttleInfo:
                    View.CurrentState = DeviceSetupWizard.State.LoadingDialog;
                    switch (AddShuttleDrive())
                    {
                        case SetInfoResult.OK:
                            ShuttleDriveSelection = false;
                            View.CurrentPanel = DeviceSetupWizard.Panels.ShuttleDriveAdded;
                            View.NextEnabled = true;
                            break;

                        case SetInfoResult.Cancel:
                            PrivaTixDialogArgs dialogArgs = new PrivaTixDialogArgs
                            {
                                DialogType = PrivaTixViewType.AlertDialog,
                                DialogIcon = PrivaTixDialogIcons.Warning
                            };
                            if (Controller.ui.ShowDialog(dialogArgs) == DialogResult.OK)
                            {
                                ShuttleDriveSelection = false;
                                if (InitialSetup)
                                {
                                    View.CurrentPanel = DeviceSetupWizard.Panels.Finished;
                                    View.NextEnabled = true;
                                }
                                else
                                    ShowDeviceList(true);
                            }
                            break;
                    }

                    View.CurrentState = DeviceSetupWizard.State.Idle;
                    break;

                // Every closing panel ends the same way, through FinalizeBackupRulesChanges.
                case DeviceSetupWizard.Panels.ShuttleDriveAdded:
                case DeviceSetupWizard.Panels.Finished:
                case DeviceSetupWizard.Panels.ShuttleDriveProhibited:
                case DeviceSetupWizard.Panels.Canceled:
                    FinalizeBackupRulesChanges();
                    break;
            }
        }

        /// <summary>
        /// Applies every staged row change and then chooses the next panel. New rows are created
        /// locally, get their rules on the server and then on disk; the &amp;&amp; chain stops at
        /// the first failure, and only fully created devices join NewDevices. Update rows run
        /// silently through RulesUpdateManager. Remove rows are deleted on the server, their sizes
        /// are invalidated, and they are dropped from the list except during initial setup.
        /// </summary>
        private void SaveBackupRulesChanges()
        {
            NewDevices = new List<string>();
            // The list lock is held through every server call and retry dialog in the loop, so the
            // drive and backlog handlers wait until it ends. Iterating a copy allows rows to be
            // removed from the live list inside the loop.
            lock (DeviceListLock)
            {
                foreach (DeviceInfoArgs DeviceInfo in _DeviceList.ToList())
                {
                    View.CurrentState = DeviceSetupWizard.State.LoadingDialog;
                    switch (DeviceInfo.NewDeviceStatus)
                    {
                        case PrivaTixDeviceStatus.New:
                            DeviceInfo.DeviceUUID = CreateDevice(DeviceInfo.DriveLetter);
                            if (DeviceInfo.DeviceUUID != null &&
                                SetDeviceRules(DeviceInfo.DeviceUUID, DeviceInfo.NewDeviceBackupRules, DeviceInfo.DeviceName) &&
                                UpdateDeviceRules(DeviceInfo.DriveLetter, DeviceInfo.DeviceUUID, DeviceInfo.NewDeviceBackupRules))
                            {
                                NewDevices.Add(DeviceInfo.DeviceUUID);
                            }

                            break;

                        case PrivaTixDeviceStatus.Update:
                            RulesUpdateManager.RunTask(DeviceInfo, d =>
                                {
                                    if (SetDeviceRules(d.DeviceUUID, d.NewDeviceBackupRules, d.DeviceName))
                                        UpdateDeviceRules(d.DriveLetter, d.DeviceUUID, d.NewDeviceBackupRules, true);
                                });
                            break;

                        case PrivaTixDeviceStatus.Remove:
                            RemoveDevice(DeviceInfo.DeviceUUID, DeviceInfo.DriveLetter, DeviceInfo.DeviceName);
                            SizeCache.Invalidate(DeviceInfo.DriveLetter);
                            if (!InitialSetup)
                                _DeviceList.Remove(DeviceInfo);
                            break;
                    }
                }
            }

            // The default is Finished for initial setup and the list otherwise. New devices plus
            // account data change that: an account that forbids shuttle drives gives
            // ShuttleDriveProhibited in initial setup or the list otherwise, and one that allows
            // them gives PromptForShuttle. For example, initial setup with one device created and
            // shuttle drives allowed gives PromptForShuttle, while a null AccountInfo still gives
            // Finished.
            DeviceSetupWizard.Panels NextPanel = (InitialSetup) ? DeviceSetupWizard.Panels.Finished : DeviceSetupWizard.Panels.DeviceList;
            if (NewDevices.Count() > 0)
            {
                View.CurrentState = DeviceSetupWizard.State.LoadingDialog;
                if (AccountInfo != null)
                {
                    View.SetShuttleDriveAllowed(!AccountInfo.shuttleDriveProhibited);
                    if (AccountInfo.shuttleDriveProhibited)
                    {
                        NextPanel = (InitialSetup) ? DeviceSetupWizard.Panels.ShuttleDriveProhibited : DeviceSetupWizard.Panels.DeviceList;
                    }
                    else
                    {
                        ShuttleDriveSelection = true;
                        NextPanel = DeviceSetupWizard.Panels.PromptForShuttle;
                    }
                }
            }

            // The list goes through ShowDeviceList so it is reloaded from the server. Other panels
            // are set directly, with Next enabled only on Finished.
            if (NextPanel == DeviceSetupWizard.Panels.DeviceList)
            {
                ShowDeviceList(true);
            }
            else
            {
                View.CurrentPanel = NextPanel;
                if (NextPanel == DeviceSetupWizard.Panels.Finished)
                {
                    View.NextEnabled = true;
                }
                View.CurrentState = DeviceSetupWizard.State.Idle;
            }
        }

        /// <summary>
        /// Closing action. An initial setup is marked complete and SetupWizardFinished is raised;
        /// otherwise the list is reloaded. The portal login follows if SetupComplete flagged it.
        /// </summary>
        private void FinalizeBackupRulesChanges()
        {
            if (InitialSetup)
            {
                SetupComplete();

                if (SetupWizardFinished != null)
                    SetupWizardFinished(this, EventArgs.Empty);
            }
            else
            {
                ShowDeviceList(true);
            }

            if (AutoLoginOnFinish)
                Controller.AutoLogin("PORTAL");
        }

        /// <summary>
        /// Saves SetupWizardComplete for the current user, tells the main controller that UI
        /// initialisation is done, and leaves initial setup mode. It is reached both from the
        /// closing panels and from ShowDeviceList once a monitored device exists. Because of the
        /// InitialSetup check, any later call only clears the view's flag.
        /// </summary>
        private void SetupComplete()
        {
            ClientEntities.WriteLogEntry(EventLogLevel.Trace);

            if (InitialSetup)
            {
                using (ClientEntities clientEntities = ClientEntities.ConnectToModel())
                {
                    User ExistingUser = User.GetCurrent(clientEntities, false);
                    ExistingUser.SetupWizardComplete = true;

                    clientEntities.SaveChanges();
                }

                Controller.Instance.UI_InitializationComplete(this, EventArgs.Empty);
                InitialSetup = false;

                // The portal login is queued only if the view itself was still in initial setup
                // mode.
                if (View.InitialSetup)
                    AutoLoginOnFinish = true;
            }

            View.InitialSetup = false;
        }

        /// <summary>
        /// Switches to the shipping panel and fills it with the server's default address, which is
        /// null when the server reports none.
        /// </summary>
        private void InitializeShippingInfo()
        {
            ClientEntities.WriteLogEntry(EventLogLevel.Trace);

            View.CurrentState = DeviceSetupWizard.State.LoadingDialog;
            View.CurrentPanel = DeviceSetupWizard.Panels.EnterShuttleInfo;
            ShippingInfo = GetShippingInfo();
            View.SetShippingInfo(ShippingInfo);
            View.CancelEnabled = true;
            View.CurrentState = DeviceSetupWizard.State.Idle;
        }

        /// <summary>
        /// Shows the device list. With initialize true, the shuttle flag is reset and the rows are
        /// reloaded from the server and the local drives; with false, the cached list is shown
        /// again. In both cases the Next and Cancel buttons and the selection total are recomputed
        /// from the list.
        /// </summary>
        private void ShowDeviceList(bool initialize)
        {
            ClientEntities.WriteLogEntry(EventLogLevel.Trace);

            View.CurrentPanel = DeviceSetupWizard.Panels.DeviceList;
            if (initialize)
            {
                // Reset 'ShuttleDriveSelection', since ShowDeviceList is used to leave some of the
                // shuttle pages when exitting to their parent
                ShuttleDriveSelection = false;

                View.CurrentState = DeviceSetupWizard.State.LoadingDialog;

                lock (DeviceListLock)
                {
                    View.RemoveAllDevices();
                    // A null result means the user declined the connection retry. The state stays
                    // Disconnected, which NetworkAvailabilityChanged uses to try again, and the
                    // buttons below are not updated.
                    sms.deviceInfoType[] DalDeviceList = GetDeviceInfo();

                    // If there is no network connection, there's nothing to do...
                    if (DalDeviceList == null)
                    {
                        View.CurrentState = DeviceSetupWizard.State.Disconnected;
                        return;
                    }

                    // Monitor locks are reentrant, so taking the same lock again on this thread
                    // doesn't block.
                    lock (DeviceListLock)
                    {
                        // The old list is dropped and DataStatusChanged is raised before the new
                        // list is built.
                        _DeviceList = null;
                        if (DataStatusChanged != null)
                            DataStatusChanged(this, EventArgs.Empty);

                        _DeviceList = InitializeDeviceList(DalDeviceList);
                        View.CurrentState = DeviceSetupWizard.State.WaitingForResponse;
                        View.SetDeviceList(_DeviceList);

                        // If devices are present, we're done - Finished this setup wizard...
                        if (_DeviceList.Count(x => x.DeviceStatus != PrivaTixDeviceStatus.Unmonitored && x.DeviceType != PrivaTixDeviceType.Other) > 0)
                            SetupComplete();
                    }
                }
            }

            // The view stays in initial setup mode only while setup is unfinished and no monitored
            // device of a type other than Other exists.
            View.InitialSetup = InitialSetup &&
                _DeviceList.Count(x => x.DeviceStatus != PrivaTixDeviceStatus.Unmonitored && x.DeviceType != PrivaTixDeviceType.Other) == 0;

            View.CurrentPanel = DeviceSetupWizard.Panels.DeviceList;

            // Cancel needs either staged changes to undo or an initial setup to skip. Next needs
            // staged changes and no New row still lacking rules; for example, a single row staged
            // as New with no rules keeps Next off.
            var hasChanges = _DeviceList.Count(d => (d.NewDeviceStatus != PrivaTixDeviceStatus.NoChanges)) > 0;
            View.CancelEnabled = hasChanges || View.InitialSetup;

            View.NextEnabled = hasChanges &&
                _DeviceList.Count(d => (d.NewDeviceStatus == PrivaTixDeviceStatus.New) && (d.NewDeviceBackupRules == null)) == 0;

            RefreshSelectionSize();

            View.CurrentState = DeviceSetupWizard.State.Idle;
        }

        /// <summary>
        /// Builds the UI rows. Each server device comes first, with its live status and, for
        /// ActiveCanWrite devices of types other than Other, its metrics. Then every ready local
        /// fixed, network or removable drive larger than MINIMUM_DRIVE_SIZE that has no local model
        /// for this account is added as an unmonitored placeholder. Returns null when there is no
        /// current user. Account info is fetched at the end, even after errors, to set the plan
        /// size.
        /// </summary>
        private List<DeviceInfoArgs> InitializeDeviceList(sms.deviceInfoType[] deviceInfoList)
        {
            ClientEntities.WriteLogEntry(EventLogLevel.Trace);

            List<DeviceInfoArgs> NewList = new List<DeviceInfoArgs>();
            User ClientUser = User.GetCurrent();
            if (ClientUser == null)
                return null;
            string accountUuid = ClientUser.AccountUUID;

            try
            {
                // Add the drives that we are already monitoring
                foreach (var deviceInfo in deviceInfoList)
                {
                    DeviceInfoArgs uiDevice = new DeviceInfoArgs();
                    uiDevice.DeviceUUID = deviceInfo.deviceId;
                    uiDevice.DeviceName = deviceInfo.deviceName;
                    uiDevice.DeviceType = TypeConversions.ConvertDalToUi(deviceInfo.deviceType);
                    uiDevice.ShowBackupRules = true;
                    uiDevice.DeviceTotalByteCount = deviceInfo.deviceSizeBytes;
                    uiDevice.DeviceTotalFileCount = deviceInfo.deviceFileCount;

                    // The checks below read DriveLetter and DeviceStatus, which this method never
                    // sets itself, after RefreshDeviceInfo has run on the row.
                    ClientStatusController.RefreshDeviceInfo(uiDevice);
                    // A rule update still running for this drive keeps the row marked as saving
                    // across the reload.
                    if (RulesUpdateManager.TaskIsExecutingFor(uiDevice.DriveLetter))
                    {
                        uiDevice.NewDeviceStatus = PrivaTixDeviceStatus.SaveInProgress;
                    }

                    if (Controller.DiskController != null)
                    {
                        FileSystemMonitor Monitor = Controller.DiskController.FileSystemMonitors.Values.FirstOrDefault(fs => fs.DriveLetter == uiDevice.DriveLetter);
                        if (Monitor != null)
                        {
                            uiDevice.DeviceRealTimeMonitoring = true;
                            uiDevice.DeviceScanInProgress = Monitor.DeviceScanInProgress;
                        }
                    }

                    // A failed metrics fetch is ignored, and the row is listed without metrics.
                    try
                    {
                        // If the device is connected, get/set the metrics for the device
                        if (uiDevice.DeviceStatus == PrivaTixDeviceStatus.ActiveCanWrite &&
                            uiDevice.DeviceType != PrivaTixDeviceType.Other &&
                            uiDevice.DeviceMetrics == null)
                        {
                            uiDevice.DeviceMetrics = sms.smsExternalServiceClient.getDeviceMeta(uiDevice.DeviceUUID);
                        }
                    }
                    catch
                    {
                    }

                    NewList.Add(uiDevice);
                }

                // Check the local system for any other new drives
                foreach (DriveInfo Drive in DriveInfo.GetDrives().Where(d => d.IsReady))
                {
                    // An IOException skips only that drive. Other exceptions reach the outer catch
                    // and end the scan with the rows built so far.
                    try
                    {
                        // If the device is a fixed, network or removable drive of non-trivial size - but not already listed - add it...
                        if (new DriveType[] { DriveType.Fixed, DriveType.Network, DriveType.Removable }.
                                Contains(Drive.DriveType) &&
                            Drive.TotalSize > DeviceConstants.MINIMUM_DRIVE_SIZE &&
                            !DeviceEntities.ModelExists(Drive.Name[0], accountUuid))
                        {
                            DeviceInfoArgs uiDevice = GetDeviceInfo(Drive.Name, accountUuid);
                            NewList.Add(uiDevice);
                        }
                    }
                    catch (IOException ioe)
                    {
                        ClientEntities.WriteLogEntry(EventLogLevel.Warn, "", ioe);
                    }
                }
            }
            catch (Exception e)
            {
                ClientEntities.WriteLogEntry(EventLogLevel.Error, "", e);
            }

            // Get the account info to check for shuttle drive status
            AccountInfo = GetAccountInfo();
            if (AccountInfo != null)
                View.PlanSize = AccountInfo.planSizeGB;

            return NewList;
        }

        /// <summary>
        /// Builds a placeholder row for a local drive. The letter is the first character of the
        /// name, so "F:\" gives the letter F and the name "F:\". The status is Unmonitored, and
        /// OkToAddDrive comes from DeviceEntities.OkToCreateNewDevice.
        /// </summary>
        private DeviceInfoArgs GetDeviceInfo(string DriveName, string accountUuid)
        {
            return new DeviceInfoArgs
            {
                DriveLetter = DriveName[0],
                DeviceName = DriveName,
                DeviceType = TypeConversions.ConvertDalToUi(DiskManager.DriveLetterToDeviceType(DriveName[0])),
                DeviceStatus = PrivaTixDeviceStatus.Unmonitored,
                ShowBackupRules = true,
                OkToAddDrive = DeviceEntities.OkToCreateNewDevice(accountUuid, DriveName[0])
            };
        }

        /// <summary>
        /// View errors are logged as fatal and reported to tracking under the current panel, with
        /// the action ERROR.
        /// </summary>
        private void View_Error(object sender, ValtaTra.ErrorEventArgs e)
        {
            ClientEntities.WriteLogEntry(EventLogLevel.Fatal, "", e.Error);
            SendWizardTracking_Async(View.CurrentPanel, "ERROR");
        }

        /// <summary>
        /// Sends one tracking event on a BackgroundWorker so the UI thread doesn't wait. The key is
        /// "DeviceSetupWizard." plus the panel plus the action, for example
        /// "DeviceSetupWizard.Welcome.Next". The panel is an enum value captured at call time, and
        /// a failure is only logged when the worker completes.
        /// </summary>
        private void SendWizardTracking_Async(DeviceSetupWizard.Panels panel, string action)
        {
            ClientEntities.WriteLogEntry(EventLogLevel.Trace);

            BackgroundWorker Worker = new BackgroundWorker();
            Worker.DoWork += new DoWorkEventHandler(delegate(object o, DoWorkEventArgs ea)
            {
                sms.smsExternalServiceClient.sendWizardTracking(User.GetCurrent(), WizardId, "DeviceSetupWizard." + panel.ToString() + "." + action);
            });
            Worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(delegate(object o, RunWorkerCompletedEventArgs ea)
            {
                if (ea.Error != null)
                {
                    ClientEntities.WriteLogEntry(EventLogLevel.Error, "Failed to dispatch Wizard Tracking event to server.", ea.Error);
                }
            });

            Worker.RunWorkerAsync();
        }

        #region Web Service Operation Wrappers

        /// <summary>
        /// The wrappers below share a retry loop: a call that throws is logged, a dialog follows,
        /// and the loop repeats while the user chooses OK. This one creates a new local device
        /// model for the drive and returns its id, or null once the user stops retrying.
        /// </summary>
        private string CreateDevice(char driveLetter)
        {
            ClientEntities.WriteLogEntry(EventLogLevel.Trace);

            bool IgnoreError = true;
            while (IgnoreError)
            {
                try
                {
                    sms.deviceType targetType = DiskManager.DriveLetterToDeviceType(driveLetter);
                    using (DeviceEntities deviceEntities = DeviceEntities.CreateNewDevice(User.GetCurrent().AccountUUID, driveLetter, targetType))
                    {
                        return deviceEntities.device.First().device_id;
                    }
                }
                catch (Exception e)
                {
                    ClientEntities.WriteLogEntry(EventLogLevel.Error,
                        "Device creation failed for drive '" + driveLetter + "' (prompting user to retry)",
                        e);
                }

                var driveErrorDialogArgs = new PrivaTixDriveErrorDialogArgs
                {
                    DialogType = PrivaTixViewType.RetryDialog,
                    DriveLetter = driveLetter
                };
                if (Controller.ui.ShowDialog(driveErrorDialogArgs) != DialogResult.OK)
                {
                    ClientEntities.WriteLogEntry(EventLogLevel.Error,
                        "User cancelled device creation for drive '" + driveLetter + "'");

                    IgnoreError = false;
                }
            }
            return null;
        }

        /// <summary>
        /// Orders a shuttle drive for NewDevices at ShippingInfo. An invalid address fault doesn't
        /// loop: the user is asked once, and Retry or Cancel is returned so the caller keeps the
        /// shipping panel. Other failures show a connection error with the fault details and repeat
        /// while the user agrees.
        /// </summary>
        private SetInfoResult AddShuttleDrive()
        {
            ClientEntities.WriteLogEntry(EventLogLevel.Trace);

            Exception LastException;
            PrivaTixDialogArgs dialogArgs;
            do
            {
                LastException = null;
                try
                {
                    using (sms.smsExternalServiceClient client = sms.smsExternalServiceClient.CreateHttps())
                    {
                        client.addShuttleDrive(ShippingInfo, NewDevices.ToArray());
                    }
                    return SetInfoResult.OK;
                }
                catch (Exception e)
                {
                    ClientEntities.WriteLogEntry(EventLogLevel.Error,
                        "addShuttleDrive() failed (prompting user to retry)",
                        e);

                    LastException = e;
                }

                if (LastException is FaultException<sms.smsFaultType> &&
                    ((FaultException<sms.smsFaultType>)LastException).Detail == smsFaultType.smsFaultType_invalidShippingAddressInfo)
                {
                    var shippingInfoInvalidArgs = new ShippingInfoInvalidArgs();
                    if (Controller.ui.ShowDialog(shippingInfoInvalidArgs) == DialogResult.OK)
                        return SetInfoResult.Retry;
                    else
                    {
                        ClientEntities.WriteLogEntry(EventLogLevel.Error, "User cancelled addShuttleDrive()");
                        return SetInfoResult.Cancel;
                    }
                }

                dialogArgs = new PrivaTixDialogArgs
                {
                    DialogType = PrivaTixViewType.ConnectionErrorDialog
                };
                // The dialog carries the service fault detail, the IO fault detail or the raw
                // exception, depending on what was thrown.
                if (LastException is FaultException<smsFaultType>)
                    dialogArgs.smsFault = ((FaultException<smsFaultType>)LastException).Detail;
                else if (LastException is FaultException<ioFaultType>)
                    dialogArgs.ioFault = ((FaultException<ioFaultType>)LastException).Detail;
                else
                    dialogArgs.Error = LastException;
            }
            while (Controller.ui.ShowDialog(dialogArgs) == DialogResult.OK);

            ClientEntities.WriteLogEntry(EventLogLevel.Error, "User cancelled addShuttleDrive()");
            return SetInfoResult.Cancel;
        }

        /// <summary>
        /// Returns the account info, or null once the user stops retrying after failures.
        /// </summary>
        private sms.accountInfoType GetAccountInfo()
        {
            ClientEntities.WriteLogEntry(EventLogLevel.Trace);

            Exception LastException;
            PrivaTixDialogArgs dialogArgs;
            do
            {
                LastException = null;
                try
                {
                    using (sms.smsExternalServiceClient client = sms.smsExternalServiceClient.CreateHttps())
                    {
                        return client.getAccountInfo(String.Empty);
                    }
                }
                catch (Exception e)
                {
                    ClientEntities.WriteLogEntry(EventLogLevel.Error,
                        "getAccountInfo() failed (prompting user to retry)",
                        e);

                    LastException = e;
                }

                dialogArgs = new PrivaTixDialogArgs
                {
                    DialogType = PrivaTixViewType.ConnectionErrorDialog
                };
                if (LastException is FaultException<sms.smsFaultType>)
                    dialogArgs.smsFault = ((FaultException<sms.smsFaultType>)LastException).Detail;
                else if (LastException is FaultException<ioFaultType>)
                    dialogArgs.ioFault = ((FaultException<ioFaultType>)LastException).Detail;
                else
                    dialogArgs.Error = LastException;
            }
            while (Controller.ui.ShowDialog(dialogArgs) == DialogResult.OK);

            ClientEntities.WriteLogEntry(EventLogLevel.Error, "User cancelled getAccountInfo()");
            return null;
        }

        /// <summary>
        /// Sends BillingInfo. An invalid billing fault ends after one prompt with Retry or Cancel;
        /// any other failure loops through the connection error dialog.
        /// </summary>
        private SetInfoResult SetBillingInfo()
        {
            ClientEntities.WriteLogEntry(EventLogLevel.Trace);

            Exception LastException;
            PrivaTixDialogArgs dialogArgs;
            do
            {
                LastException = null;
                try
                {
                    using (sms.smsExternalServiceClient client = sms.smsExternalServiceClient.CreateHttps())
                    {
                        client.setBillingInfo(BillingInfo);
                    }
                    return SetInfoResult.OK;
                }
                catch (Exception e)
                {
                    ClientEntities.WriteLogEntry(EventLogLevel.Error,
                        "setBillingInfo() failed (prompting user to retry)",
                        e);

                    LastException = e;
                }

                if (LastException is FaultException<sms.smsFaultType> &&
                    ((FaultException<sms.smsFaultType>)LastException).Detail == smsFaultType.smsFaultType_invalidBillingInfo)
                {
                    var billingInfoInvalidArgs = new BillingInfoInvalidArgs();
                    if (Controller.ui.ShowDialog(billingInfoInvalidArgs) == DialogResult.OK)
                        return SetInfoResult.Retry;
                    else
                    {
                        ClientEntities.WriteLogEntry(EventLogLevel.Error, "User cancelled setBillingInfo()");
                        return SetInfoResult.Cancel;
                    }
                }

                dialogArgs = new PrivaTixDialogArgs
                {
                    DialogType = PrivaTixViewType.ConnectionErrorDialog
                };
                if (LastException is FaultException<sms.smsFaultType>)
                    dialogArgs.smsFault = ((FaultException<sms.smsFaultType>)LastException).Detail;
                else if (LastException is FaultException<ioFaultType>)
                    dialogArgs.ioFault = ((FaultException<ioFaultType>)LastException).Detail;
                else
                    dialogArgs.Error = LastException;
            }
            while (Controller.ui.ShowDialog(dialogArgs) == DialogResult.OK);

            ClientEntities.WriteLogEntry(EventLogLevel.Error, "User cancelled getBillingInfo()");
            return SetInfoResult.Cancel;
        }

        /// <summary>
        /// Reads the billing data. The invalid billing fault here means no data is on file, so null
        /// is returned without a dialog. A null result therefore means either no data or that the
        /// user gave up retrying.
        /// </summary>
        private sms.billingInfoType GetBillingInfo()
        {
            ClientEntities.WriteLogEntry(EventLogLevel.Trace);

            Exception LastException;
            PrivaTixDialogArgs dialogArgs;
            do
            {
                LastException = null;
                try
                {
                    using (sms.smsExternalServiceClient client = sms.smsExternalServiceClient.CreateHttps())
                    {
                        return client.getBillingInfo(String.Empty);
                    }
                }
                catch (Exception e)
                {
                    LastException = e;
                    if (LastException is FaultException<sms.smsFaultType> &&
                        ((FaultException<sms.smsFaultType>)LastException).Detail == smsFaultType.smsFaultType_invalidBillingInfo)
                    {
                        ClientEntities.WriteLogEntry(EventLogLevel.Warn,
                            "Server reported no billing information on file",
                            e);
                        return null;
                    }
                    else
                        ClientEntities.WriteLogEntry(EventLogLevel.Error,
                            "getBillingInfo() failed (prompting user to retry)",
                            e);
                }

                dialogArgs = new PrivaTixDialogArgs
                {
                    DialogType = PrivaTixViewType.ConnectionErrorDialog
                };
                if (LastException is FaultException<sms.smsFaultType>)
                    dialogArgs.smsFault = ((FaultException<sms.smsFaultType>)LastException).Detail;
                else if (LastException is FaultException<ioFaultType>)
                    dialogArgs.ioFault = ((FaultException<ioFaultType>)LastException).Detail;
                else
                    dialogArgs.Error = LastException;
            }
            while (Controller.ui.ShowDialog(dialogArgs) == DialogResult.OK);

            ClientEntities.WriteLogEntry(EventLogLevel.Error, "User cancelled getBillingInfo()");
            return null;
        }

        /// <summary>
        /// Reads the default shipping address. An invalid address fault returns null without a
        /// dialog, which leaves the form empty for the user to fill in.
        /// </summary>
        private sms.addressType GetShippingInfo()
        {
            ClientEntities.WriteLogEntry(EventLogLevel.Trace);

            Exception LastException;
            PrivaTixDialogArgs dialogArgs;
            do
            {
                LastException = null;
                try
                {
                    using (sms.smsExternalServiceClient client = sms.smsExternalServiceClient.CreateHttps())
                    {
                        return client.getDefaultShippingAddress(String.Empty);
                    }
                }
                catch (Exception e)
                {
                    ClientEntities.WriteLogEntry(EventLogLevel.Error,
                        "getDefaultShippingAddress() failed (prompting user to retry)",
                        e);

                    LastException = e;
                }

                if (LastException is FaultException<sms.smsFaultType>)
                {
                    if (((FaultException<sms.smsFaultType>)LastException).Detail == smsFaultType.smsFaultType_invalidShippingAddressInfo)
                        return null;
                }

                dialogArgs = new PrivaTixDialogArgs
                {
                    DialogType = PrivaTixViewType.ConnectionErrorDialog
                };
                if (LastException is FaultException<sms.smsFaultType>)
                    dialogArgs.smsFault = ((FaultException<sms.smsFaultType>)LastException).Detail;
                else if (LastException is FaultException<ioFaultType>)
                    dialogArgs.ioFault = ((FaultException<ioFaultType>)LastException).Detail;
                else
                    dialogArgs.Error = LastException;
            }
            while (Controller.ui.ShowDialog(dialogArgs) == DialogResult.OK);

            ClientEntities.WriteLogEntry(EventLogLevel.Error, "User cancelled getDefaultShippingAddress()");
            return null;
        }

        /// <summary>
        /// Removes a device. Its file system monitor is stopped first, then the server is told,
        /// then the local model is deleted. A device with drive letter 0 has no local monitor or
        /// model, so the server's answer alone counts. A false answer from removeDevice leads to
        /// the retry dialog, just like an exception.
        /// </summary>
        private bool RemoveDevice(string deviceUuid, char driveLetter, string deviceName)
        {
            ClientEntities.WriteLogEntry(EventLogLevel.Trace);

            bool IgnoreError;
            do
            {
                IgnoreError = true;
                try
                {
                    if (Controller.DiskController != null && driveLetter != (char)0)
                    {
                        Controller.DiskController.RemoveFileSystemMonitor(driveLetter);
                    }
                    using (sms.smsExternalServiceClient client = sms.smsExternalServiceClient.CreateHttps())
                    {
                        if (client.removeDevice(deviceUuid))
                        {
                            if (driveLetter == (char)0)
                                return true;
                            return DeviceEntities.DeleteModel(driveLetter, User.GetCurrent().AccountUUID);
                        }
                    }
                }
                catch (Exception e)
                {
                    ClientEntities.WriteLogEntry(EventLogLevel.Error,
                        "removeDevice() failed for drive '" + deviceName + "' (prompting user to retry)",
                        e,
                        deviceUuid);
                }

                var driveErrorDialogArgs = new PrivaTixDriveErrorDialogArgs
                {
                    DialogType = PrivaTixViewType.RetryDialog,
                    DriveName = deviceName
                };
                if (Controller.ui.ShowDialog(driveErrorDialogArgs) != DialogResult.OK)
                {
                    ClientEntities.WriteLogEntry(EventLogLevel.Error,
                        "User cancelled device removal for device '" + deviceName + "'",
                        null,
                        deviceUuid);
                    IgnoreError = false;
                }
            } while (IgnoreError);

            return false;
        }

        /// <summary>
        /// Non-silent overload: the view shows WaitingForResponse while the rules are applied.
        /// </summary>
        private bool UpdateDeviceRules(char driveLetter, string deviceUuid, sms.fscr[] fscrList)
        {
            return UpdateDeviceRules(driveLetter, deviceUuid, fscrList, false);
        }
        /// <summary>
        /// Applies the rules to the drive through DiskController. With silent true, as used for
        /// Update rows, the view state is left alone. Exceptions are logged and offered for retry,
        /// and false is returned once the user declines.
        /// </summary>
        private bool UpdateDeviceRules(char driveLetter, string deviceUuid, sms.fscr[] fscrList, bool silent)
        {
            ClientEntities.WriteLogEntry(EventLogLevel.Trace);

            if (!silent)
                View.CurrentState = DeviceSetupWizard.State.WaitingForResponse;
            
            bool IgnoreError;
            do
            {
                IgnoreError = false;
                try
                {
                    return DiskController.UpdateDeviceRules(driveLetter, fscrList);
                }
                catch (Exception updateEx)
                {
                    ClientEntities.WriteLogEntry(EventLogLevel.Error,
                        "UpdateDeviceRules failed for device '" + deviceUuid + "' (prompting user to retry)",
                        updateEx,
                        deviceUuid);
                    IgnoreError = true;
                }

                var driveErrorDialogArgs = new PrivaTixDriveErrorDialogArgs
                {
                    DialogType = PrivaTixViewType.RetryDialog,
                    DriveName = driveLetter.ToString()
                };
                if (Controller.ui.ShowDialog(driveErrorDialogArgs) != DialogResult.OK)
                {
                    ClientEntities.WriteLogEntry(EventLogLevel.Error,
                        "User cancelled setBackupRules for device '" + deviceUuid + "'",
                        null,
                        deviceUuid);
                    IgnoreError = false;
                }
            }
            while (IgnoreError);

            return false;
        }

        /// <summary>
        /// Stores the rules on the server and returns its answer. A false answer is returned as it
        /// is; only exceptions lead to the retry dialog.
        /// </summary>
        private bool SetDeviceRules(string deviceUuid, sms.fscr[] backupRules, string deviceName)
        {
            ClientEntities.WriteLogEntry(EventLogLevel.Trace);

            bool IsError;
            do
            {
                IsError = false;
                try
                {
                    using (sms.smsExternalServiceClient client = sms.smsExternalServiceClient.CreateHttps())
                    {
                        return client.setDeviceBackupRules(deviceUuid, backupRules);
                    }
                }
                catch (Exception e)
                {
                    ClientEntities.WriteLogEntry(EventLogLevel.Error,
                        "setDeviceBackupRules failed for device '" + deviceUuid + "' (prompting user to retry)",
                        e,
                        deviceUuid);
                    IsError = true;
                }

                var dialogArgs = new PrivaTixDriveErrorDialogArgs
                {
                    DialogType = PrivaTixViewType.RetryDialog,
                    DriveName = deviceName
                };
                if (Controller.ui.ShowDialog(dialogArgs) != DialogResult.OK)
                {
                    ClientEntities.WriteLogEntry(EventLogLevel.Error,
                        "User cancelled setDeviceBackupRules for device '" + deviceUuid + "'",
                        null,
                        deviceUuid);
                    IsError = false;
                }
            }
            while (IsError);

            return false;
        }

        /// <summary>
        /// Retreives a list of all devices associated with the user that are currently configured for backup
        /// </summary>
        private sms.deviceInfoType[] GetDeviceInfo()
        {
            // A null result from this method is what ShowDeviceList turns into the Disconnected
            // state.
            ClientEntities.WriteLogEntry(EventLogLevel.Trace);

            Exception LastException;
            PrivaTixDialogArgs dialogArgs;
            do
            {
                LastException = null;
                try
                {
                    using (sms.smsExternalServiceClient client = sms.smsExternalServiceClient.CreateHttps())
                    {
                        return client.getDeviceList(String.Empty);
                    }
                }
                catch (Exception e)
                {
                    ClientEntities.WriteLogEntry(EventLogLevel.Error,
                        "getDeviceList() failed (prompting user to retry)",
                        e);

                    LastException = e;
                }

                dialogArgs = new PrivaTixDialogArgs
                {
                    DialogType = PrivaTixViewType.ConnectionErrorDialog
                };
                if (LastException is FaultException<sms.smsFaultType>)
                    dialogArgs.smsFault = ((FaultException<sms.smsFaultType>)LastException).Detail;
                else if (LastException is FaultException<ioFaultType>)
                    dialogArgs.ioFault = ((FaultException<ioFaultType>)LastException).Detail;
                else
                    dialogArgs.Error = LastException;
            }
            while (Controller.ui.ShowDialog(dialogArgs) == DialogResult.OK);

            ClientEntities.WriteLogEntry(EventLogLevel.Error, "User cancelled getDeviceList()");
            return null;
        }
        #endregion

        /// <summary>
        /// Answers whether the wizard window may close. In initial setup the user is asked whether
        /// to quit the application, and a refusal keeps the window open. Otherwise a pending
        /// shuttle order asks to be abandoned, the closing panels reset to the list, and the rule
        /// editor refuses to close unless a save is in progress. Any other case may close.
        /// </summary>
        internal bool ExitWizard()
        {
            ClientEntities.WriteLogEntry(EventLogLevel.Trace);

            if (InitialSetup)
            {
                // Give the user a chance to bail out of the wizard...
                if (Controller.ui.ShowDialog(new CancelSetupDialogArgs(InitialSetup)) == DialogResult.OK)
                {
                    // Application.Exit is requested and the method still goes on to return true.
                    Application.Exit();
                }
                else
                {
                    return false;
                }
            }
            else
            {
                // Give the user a chance to bail out of account upgrade...
                if (ShuttleDriveSelection)
                {
                    PrivaTixDialogArgs dialogArgs = new PrivaTixDialogArgs
                    {
                        DialogType = PrivaTixViewType.AlertDialog,
                        DialogIcon = PrivaTixDialogIcons.Warning
                    };
                    if (Controller.ui.ShowDialog(dialogArgs) == DialogResult.OK)
                        ShowDeviceList(true);
                    else
                        return false;
                }
                else if ((View.CurrentPanel == DeviceSetupWizard.Panels.ShuttleDriveAdded) ||
                         (View.CurrentPanel == DeviceSetupWizard.Panels.Finished) ||
                         (View.CurrentPanel == DeviceSetupWizard.Panels.ShuttleDriveProhibited) ||
                         (View.CurrentPanel == DeviceSetupWizard.Panels.Canceled))
                {
                    ShowDeviceList(true);
                }
                // Give the user a chance to bail out of backup rule update...
                else if ((View.CurrentPanel == DeviceSetupWizard.Panels.AdvancedBackupRules) && !Saving)
                {
                    Controller.ui.ShowDialog(new CancelSetupDialogArgs(false));
                    return false;
                }
            }

            return true;
        }
    }
}
