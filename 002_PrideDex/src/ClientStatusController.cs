/*
 * Ties a client status window to local settings, per-device databases and a remote service. The
 * constructor applies the stored bandwidth and sleep settings. Initialize then starts two one-shot
 * timers: one sends client metrics on a slowly growing interval, and the other sends a backup
 * status log for each device every few hours. The window is created the first time it is
 * displayed, and its events go to handlers that load account, data and settings information on
 * BackgroundWorker threads and pass the results to the view's Invoke methods. Static helpers build
 * device information from three sources: the server's device list, each device's local database
 * and the ready local drives.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Windows.Forms;
using System.Timers;
using Timer = System.Timers.Timer;

using BriroLix;
using LantaZo;
using LantaZo.io;
using LantaZo.sms;
using ValtaTra;

namespace PrideDex {
    /// <summary>
    /// Encapsulates the <see cref="ClientStatusView"/> and link it to a <see cref="Controller"/> and the DAL
    /// </summary>
    internal class ClientStatusController {
        /// <summary>
        /// The <see cref="ClientStatusView"/> to which this controller is providing services.
        /// </summary>
        internal ClientStatusView ClientStatusView;

        /// <summary>
        /// This value is passed to the <see cref="DeviceSetupWizardController" /> when the wizard is first displayed.
        /// </summary>
        bool InitialSetup;

        /// <summary>
        /// A <see cref="Timer"/> that is used to create properly-spaced "metrics" submissions to the SMS.
        /// </summary>
        private Timer ClientMetricsTimer;

        /// <summary>
        /// A counter for the number of times <see cref="ClientMetricsTimer_Tick(object, System.EventArgs)"/> is called.
        /// </summary>
        private int ClientMetricsSubmissionCounter;

        /// <summary>
        /// A <see cref="Timer"/> that is used to create properly-spaced "detailed log" submissions to the SMS.
        /// </summary>
        private Timer SmsLogTimer;

        /// <summary>
        /// Should only be true while the timer is waiting to reset.
        /// </summary>
        private bool GatheringClientMetrics = false;

        /// <summary>
        /// Becomes true when the data status refresh background thread is active.
        /// </summary>
        private bool RefreshInProgress = false;

        /// <summary>
        /// A locally cached copy of account information.  This data is not modified outside of an explicit program upgrade.
        /// </summary>
        private AccountInfoArgs AccountInfo;

        /// <summary>
        /// Initializes this controller to an idle state.
        /// </summary>
        public ClientStatusController() {
            ClientEntities.WriteLogEntry();

            // Loading settings - that is here and not in Initialize() because it would be better to do it earlier
            using (ClientEntities entities = ClientEntities.ConnectToModel()) {
                // First() throws if the SystemSetting table has no row, so construction needs at
                // least one settings row. The same row is read again by
                // ClientStatusView_RefreshSettingInfo and written by
                // ClientStatusView_SaveSettingInfo_DoWork, and a null DisableSleep is treated as
                // false in both this place and the settings view.
                SystemSetting settings = entities.SystemSetting.First();
                ioServiceClient.UpdateBandwidthSettings(settings.BandwidthUtilization_Active, settings.BandwidthUtilization_Idle, settings.IdleTimeout);
                ioServiceClient.SuppressSleepMode = settings.DisableSleep ?? false;
            }

            // Both timers exist after construction, but neither is configured or started here.
            // Initialize replaces SmsLogTimer with a new instance and reuses ClientMetricsTimer.
            this.ClientMetricsTimer = new Timer();
            SmsLogTimer = new Timer();
        }

        /// <summary>
        /// Starts periodic notification of the SMS server.
        /// </summary>
        public void Initialize() {
            // Both timers are one-shot (AutoReset false), and each Elapsed handler restarts its
            // own timer when it finishes. The first status log therefore goes out after 10 minutes
            // and later ones every 4 hours, while metrics start after 1 second.
            ClientEntities.WriteLogEntry();

            // Starting metric submissions
            this.SmsLogTimer = new Timer();
            this.SmsLogTimer.Interval = 10 * 60 * 1000; // 10 minutes
            this.SmsLogTimer.AutoReset = false;
            SmsLogTimer.Elapsed += this.SmsLogTimer_Tick;

            // This 1-second first interval is below the 2-minute floor in ClientMetricsTimer_Tick,
            // so the first tick raises it to 2 minutes before computing the next wait.
            this.ClientMetricsTimer.Interval = 1 * 1000;  // 1 second
            this.ClientMetricsTimer.AutoReset = false;
            this.ClientMetricsTimer.Elapsed += this.ClientMetricsTimer_Tick;

            this.SmsLogTimer.Start();
            this.ClientMetricsTimer.Start();
        }

        /// <summary>
        /// Sends a detailed report to the SMS server containing the results of calling
        /// <see cref="ClientMetrics.CurrentMetrics(int)"/> on the client.
        /// </summary>
        /// <remarks>
        /// <para>The first submission occurs one second after startup.  Thereafter the interval starts at
        /// 2 minutes and grows with each submission by <c>Math.Log10(x) * x * 1000</c> milliseconds, where <c>x</c>
        /// is the number of submissions so far, until it reaches 4 hours.</para>
        /// </remarks>
        private void ClientMetricsTimer_Tick(object sender, System.EventArgs e) {
            ClientEntities.WriteLogEntry();

            const string Message = "Error while submitting detailed client metrics to SMS server";

            // The GatheringClientMetrics flag is tested and set under a lock on the timer object,
            // so two ticks cannot submit at once. For example, a tick started by
            // ClientMetricsTimer_Reset during a running submission returns without sending and
            // without restarting the timer.
            lock (ClientMetricsTimer) {
                if (GatheringClientMetrics) {
                    return;
                }

                GatheringClientMetrics = true;
            }

            try {
                // Growth stops once the interval reaches 4 hours (14,400,000 ms). From then on the
                // counter no longer increases and every tick keeps the same interval.
                if (ClientMetricsTimer.Interval < 4 * 60 * 60 * 1000) {
                    #region Determining next timer interval
                    int newInterval = (int) ClientMetricsTimer.Interval;

                    // Worked values: the first tick sees the initial 1,000 ms, raises it to
                    // 120,000 and adds Log10(1)*1*1000 = 0, giving 120,000. The second tick adds
                    // (int)(0.30103*2*1000) = 602 for 120,602, the third adds 1,431 for 122,033,
                    // and the tenth adds 10,000.
                    if (newInterval < 2 * 60 * 1000) {
                        newInterval = 2 * 60 * 1000;
                    }

                    ClientMetricsSubmissionCounter++;
                    ClientMetricsTimer.Interval = ((int)(Math.Log10(ClientMetricsSubmissionCounter) * ClientMetricsSubmissionCounter * 1000)) + newInterval;
                    #endregion
                }

                // The interval is updated before this call, so the metrics receive the length of
                // the coming wait in whole seconds, for example 120 after the first tick.
                ClientMetrics metrics = ClientMetrics.CurrentMetrics((int)(ClientMetricsTimer.Interval / 1000));

                // A false return is only logged; the timer is still restarted below, the same as
                // after a successful send.
                if (!smsExternalServiceClient.sendClientMetrics(metrics)) {
                    ClientEntities.WriteLogEntry(EventLogLevel.Error, "sendClientMetrics() returned 'false'");
                }
            } catch (System.ServiceModel.CommunicationException ce) {
                // Every exception is logged and swallowed so the restart below is always reached.
                // Communication, timeout and web failures are logged as Error, and any other type
                // as Abort.
                ClientEntities.WriteLogEntry(EventLogLevel.Error, Message, ce);
            } catch (TimeoutException te) {
                ClientEntities.WriteLogEntry(EventLogLevel.Error, Message, te);
            } catch (WebException we) {
                // WebException help found at http://msdn.microsoft.com/en-us/library/system.net.webexception.status.aspx
                ClientEntities.WriteLogEntry(EventLogLevel.Error, Message, we);
            } catch (Exception ex) {
                ClientEntities.WriteLogEntry(EventLogLevel.Abort, Message, ex);
            }

            // Restarting only after the submission measures the next interval from the end of this
            // one. AutoReset goes back to false afterwards so the timer stays one-shot and the
            // next tick can set the following interval.
            ClientMetricsTimer.AutoReset = true;
            ClientMetricsTimer.Start();
            ClientMetricsTimer.AutoReset = false;

            // The flag is cleared only after the restart has been issued.
            lock (ClientMetricsTimer) {
                GatheringClientMetrics = false;
            }
        }

        /// <summary>
        /// This method is called to restart gathering of detailed metrics to the SMS from scratch.  This is most often caused
        /// by connecting to a new <see cref="ClientEntities">local metrics database</see>.
        /// </summary>
        internal void ClientMetricsTimer_Reset(object sender, System.EventArgs e) {
            // Stopping first drops any pending tick. With the interval at 2 minutes and the
            // counter at 0, the next tick computes 120,000 + 0 and growth starts over, even if the
            // 4-hour cap had already been reached.
            ClientEntities.WriteLogEntry();

            this.ClientMetricsTimer.Stop();
            this.ClientMetricsTimer.Interval = 2 * 60 * 1000;  // 2 minutes
            this.ClientMetricsSubmissionCounter = 0;
            // This is the same one-shot restart sequence used at the end of
            // ClientMetricsTimer_Tick.
            this.ClientMetricsTimer.AutoReset = true;
            this.ClientMetricsTimer.Start();
            this.ClientMetricsTimer.AutoReset = false;
        }

        /// <summary>
        /// Displays the client status view with its default tab.
        /// </summary>
        internal void DisplayClientStatusView(object sender, System.ComponentModel.CancelEventArgs e) {
            // A null tab leaves the view on whichever tab it already shows, and false marks this
            // display as not being the initial setup.
            DisplayClientStatusView(sender, e, null, false);
        }

        /// <summary>
        /// Displays the client status view, and sets the given tab too.
        /// </summary>
        internal void DisplayClientStatusView(object sender, System.ComponentModel.CancelEventArgs e, ClientStatusView.ClientStatusTab? tab, bool initialSetup) {
            ClientEntities.WriteLogEntry();

            User currentUser = User.GetCurrent();

            // A user whose SetupWizardComplete is null is treated as not logged in. Setting
            // e.Cancel reports back to the caller that the view was not shown.
            if (currentUser == null || currentUser.SetupWizardComplete == null) {
                ClientEntities.WriteLogEntry(EventLogLevel.Info, "Refusing to display client status view because the user is not logged in.");
                e.Cancel = true;
            } else {
                // The view is built only once and is hidden rather than closed by
                // ClientStatusView_FormClosing. Its event handlers are therefore attached exactly
                // once, and settings are loaded only when it is first created.
                if (ClientStatusView == null) {
                    var args = new ClientStatusViewArgs();
                    this.ClientStatusView = Controller.ui.CreateView(args) as ClientStatusView;

                    this.ClientStatusView.FormClosing += ClientStatusView_FormClosing;
                    this.ClientStatusView.RefreshAccountInfo += ClientStatusView_RefreshAccountInfo;
                    this.ClientStatusView.RefreshDataInfo += ClientStatusView_RefreshDataInfo;
                    this.ClientStatusView.DeviceSetupWizardCreated += ClientStatusView_DeviceSetupWizardCreated;
                    this.ClientStatusView.PrivaTixOnlineRequested += PrivaTixOnlineRequested;
                    this.ClientStatusView.UpgradeAccountRequested += ClientStatusView_UpgradeAccountRequested;
                    this.ClientStatusView.ChangeTabRequested += ClientStatusView_ChangeTabRequested;
                    this.ClientStatusView.SaveSettingInfo += ClientStatusView_SaveSettingInfo;

                    // This runs on a worker thread and fills the settings tab as soon as the new
                    // view exists.
                    ClientStatusView_RefreshSettingInfo();
                }

                // ClientStatusView_DeviceSetupWizardCreated reads this value when the view raises
                // its wizard event. A wizard controller that already exists keeps the value it was
                // built with.
                InitialSetup = initialSetup;
                ClientStatusView.InvokeShow();
                ClientStatusView.Initialize();

                if (tab != null) {
                    // BeginInvoke queues the tab change on the view's UI thread instead of setting
                    // it from the calling thread. The null check above guarantees tab.Value has a
                    // value.
                    this.ClientStatusView.BeginInvoke((MethodInvoker)(() => ClientStatusView.CurrentTab = tab.Value));
                }
            }
        }

        private void ClientStatusView_ChangeTabRequested(object sender, CancelEventArgs e) {
            ClientEntities.WriteLogEntry();

            // While a device setup wizard controller exists, leaving the tab needs ExitWizard to
            // agree, and a false result cancels the tab change. Without a wizard controller the
            // change always goes ahead.
            if (Controller.DeviceSetupWizardController != null) {
                e.Cancel = !Controller.DeviceSetupWizardController.ExitWizard();
            }
        }

        internal void ClientStatusView_FormClosing(object sender, FormClosingEventArgs e) {
            ClientEntities.WriteLogEntry();

            // Only a close started by the user is intercepted, and it is always cancelled. The
            // window is hidden unless the wizard refuses to exit, in which case it stays visible.
            // Closes for other reasons, such as a system shutdown, proceed normally.
            if (ClientStatusView != null && e.CloseReason == CloseReason.UserClosing) {
                if (Controller.DeviceSetupWizardController != null && !Controller.DeviceSetupWizardController.ExitWizard()) {
                    e.Cancel = true;
                } else {
                    e.Cancel = true;
                    ClientStatusView.InvokeHide();
                }
            }
        }

        /// <summary>
        /// Sets up the wizard controller and wizard
        /// </summary>
        private void ClientStatusView_DeviceSetupWizardCreated(object sender, ClientStatusView.DeviceSetupWizardCreatedEventArgs e) {
            // Only the first DeviceSetupWizardCreated event creates a controller; later ones are
            // ignored while Controller.DeviceSetupWizardController is set. The InitialSetup value
            // at that moment is passed into the new controller.
            if (Controller.DeviceSetupWizardController == null) {
                Controller.DeviceSetupWizardController = new DeviceSetupWizardController(e.deviceSetupWizard, InitialSetup);
                // Device configuration changes in the wizard go through the same one-at-a-time
                // data refresh the view uses, and finishing the wizard moves the view to the
                // account tab.
                Controller.DeviceSetupWizardController.DataStatusChanged += new EventHandler(ClientStatusView_RefreshDataInfo);
                Controller.DeviceSetupWizardController.SetupWizardFinished += new EventHandler(DeviceSetupWizardController_SetupWizardFinished);
									
                if (!InitialSetup) {
                    Controller.DiskController.DisplayCurrentStateOfSyncManagers();
                }
            }
        }

        /// <summary>
        /// Switch the tab back after the wizard finishes
        /// </summary>
        private void DeviceSetupWizardController_SetupWizardFinished(object sender, EventArgs e) {
            // InvokeIfRequired lets this handler be raised on any thread while the tab change
            // itself runs on the view's thread.
            ClientStatusView.InvokeIfRequired(() => {
                ClientStatusView.CurrentTab = ClientStatusView.ClientStatusTab.AccountInformation;
            });
        }

        /// <summary>
        /// This method handles any request by the <see cref="ClientStatusView"/> to take the user to PrivaTix online.
        /// </summary>
        internal void PrivaTixOnlineRequested(object sender, CancelEventArgs e) {
            // AutoLogin receives a destination key, and a false result is reported back to the
            // view through e.Cancel.
            e.Cancel = !Controller.AutoLogin("PORTAL");
        }

        /// <summary>
        /// This method handles any request by the <see cref="ClientStatusView"/> to take the user to the account upgrade page.
        /// </summary>
        private void ClientStatusView_UpgradeAccountRequested(object sender, CancelEventArgs e) {
            // This follows the same pattern as PrivaTixOnlineRequested with a different
            // destination key.
            e.Cancel = !Controller.AutoLogin("UPGRADE");
        }

        #region Data Status View

        /// <summary>
        /// This method handles any request by the <see cref="ClientStatusView"/> to refresh the data statistics (<see cref="DataStatusArgs"/>).
        /// It is sometimes called by the <see cref="DeviceSetupWizardController"/> to update the client status view after changes to device configuration.
        /// </summary>
        private void ClientStatusView_RefreshDataInfo(object sender, EventArgs e) {
            ClientEntities.WriteLogEntry();

            // RefreshInProgress is tested and set under lock(this), so only one refresh runs at a
            // time. Requests that arrive while a worker runs are dropped, not queued, and the flag
            // is cleared in ClientStatusView_RefreshDataInfo_RunWorkerCompleted.
            lock (this) {
                if (RefreshInProgress) {
                    return;
                }

                RefreshInProgress = true;
            }

            // Device databases and the server are queried on this worker, so the caller is not
            // held up. The caller can be the view or the wizard controller's DataStatusChanged
            // event.
            BackgroundWorker loader = new BackgroundWorker();

            loader.DoWork += this.ClientStatusView_RefreshDataInfo_DoWork;
            loader.RunWorkerCompleted += this.ClientStatusView_RefreshDataInfo_RunWorkerCompleted;

            loader.RunWorkerAsync();
        }

        /// <summary>
        /// This method handles any request by the <see cref="ClientStatusView"/> to refresh the account information (<see cref="AccountInfoArgs"/>).
        /// </summary>
        private void ClientStatusView_RefreshAccountInfo(object sender, AccountInfoArgs e) {
            // Unlike the data refresh, this has no in-progress guard, so every request starts its
            // own worker. Once account information is cached, those workers just return the cached
            // object.
            ClientEntities.WriteLogEntry();

            BackgroundWorker loader = new BackgroundWorker();

            loader.DoWork += this.ClientStatusView_RefreshAccountInfo_DoWork;
            loader.RunWorkerCompleted += this.ClientStatusView_RefreshAccountInfo_RunWorkerCompleted;

            loader.RunWorkerAsync();
        }
        #endregion

        #region Settings View

        /// <summary>
        /// Reads the first SystemSetting row on a worker thread and copies it into a
        /// SettingStatusArgs, showing a null DisableSleep as false. The result is handed to the
        /// view's InvokeUpdateSettings from that worker thread. This is called once, when the view
        /// is created.
        /// </summary>
        internal void ClientStatusView_RefreshSettingInfo() {
            ClientEntities.WriteLogEntry();

            BackgroundWorker loader = new BackgroundWorker();

            loader.DoWork += (o, dwe) => {
                SettingStatusArgs data = null;
                using (ClientEntities entity = ClientEntities.ConnectToModel()) {
                    var settings = entity.SystemSetting.First();

                    data = new SettingStatusArgs() {
                        BandwidthUtilization_Active = settings.BandwidthUtilization_Active,
                        BandwidthUtilization_Idle = settings.BandwidthUtilization_Idle,
                        IdleTimeout = settings.IdleTimeout,
                        DisableSleep = settings.DisableSleep ?? false
                    };
                }

                ClientStatusView.InvokeUpdateSettings(data);
            };

            loader.RunWorkerAsync();
        }

        /// <summary>
        /// This method handles any request by the <see cref="ClientStatusView"/> to save the settings (<see cref="SettingStatusArgs"/>).
        /// </summary>
        private void ClientStatusView_SaveSettingInfo(object sender, SettingStatusArgs args) {

            // The settings are saved on a worker thread. No completion handler is attached, so the
            // view gets no result back from the save.
            ClientEntities.WriteLogEntry();

            BackgroundWorker worker = new BackgroundWorker();

            worker.DoWork += (o, e) => ClientStatusView_SaveSettingInfo_DoWork(args);

            worker.RunWorkerAsync();
        }

        /// <summary>
        /// This method handles any request by the <see cref="ClientStatusView"/> to save the settings (<see cref="SettingStatusArgs"/>).
        /// </summary>
        internal void ClientStatusView_SaveSettingInfo_DoWork(SettingStatusArgs args) {
            // The database is written before the live settings are applied, so if SaveChanges
            // throws, ioServiceClient keeps its previous values. The apply step repeats what the
            // constructor does at startup, so a change takes effect without a restart.
            using (ClientEntities entity = ClientEntities.ConnectToModel()) {
                var settings = entity.SystemSetting.First();

                settings.BandwidthUtilization_Active = args.BandwidthUtilization_Active;
                settings.BandwidthUtilization_Idle = args.BandwidthUtilization_Idle;
                settings.IdleTimeout = args.IdleTimeout;
                settings.DisableSleep = args.DisableSleep;

                entity.SaveChanges();
            }

            ioServiceClient.UpdateBandwidthSettings(args.BandwidthUtilization_Active, args.BandwidthUtilization_Idle, args.IdleTimeout);
            ioServiceClient.SuppressSleepMode = args.DisableSleep;
        }
        #endregion

        #region BackgroundWorker Methods
        private void ClientStatusView_RefreshDataInfo_DoWork(object sender, DoWorkEventArgs e) {
            ClientEntities.WriteLogEntry();

            // Builds one DataStatusArgs by summing the metrics of every device in the wizard
            // controller's DeviceList. Without a wizard controller the totals stay at their
            // defaults and only PlanSize may be set.
            DataStatusArgs data = new DataStatusArgs();
            User user = User.GetCurrent();

            // With no current user, e.Result stays null and the completed handler skips the view
            // update.
            if (user == null) { return; }

            string currentAccountUUID = user.AccountUUID;

            if (Controller.DeviceSetupWizardController != null) {
                foreach (DeviceInfoArgs deviceInfo in Controller.DeviceSetupWizardController.DeviceList) {
                    try {
                        DeviceMetrics deviceMetrics = null;

                        // Local devices are measured from their own database, opened by drive
                        // letter on every refresh. RemoteOnly devices use metrics cached on their
                        // DeviceInfoArgs, fetched from the server only when missing and never for
                        // MDrive devices. Any other status leaves deviceMetrics null.
                        switch (deviceInfo.DeviceStatus) {
                        case PrivaTixDeviceStatus.Local:
                            using (DeviceEntities entities = DeviceEntities.ConnectToModel(deviceInfo.DriveLetter, currentAccountUUID)) {
                                deviceMetrics = DeviceMetrics.CurrentMetrics(entities);
                            }
                            break;
                        case PrivaTixDeviceStatus.RemoteOnly:
                            // Only fetch the metrics if necessary
                            if (deviceInfo.DeviceMetrics == null && deviceInfo.DeviceType != ValtaTra.PrivaTixDeviceType.MDrive) {
                                try {
                                    // A failed fetch is logged and leaves DeviceMetrics null, so
                                    // the next refresh tries the server again.
                                    deviceInfo.DeviceMetrics = smsExternalServiceClient.getDeviceMeta(deviceInfo.DeviceUUID);
                                } catch (Exception ex) {
                                    ClientEntities.WriteLogEntry(EventLogLevel.Error, "", ex);
                                }
                            }
                            deviceMetrics = deviceInfo.DeviceMetrics;
                            break;
                        }

                        if (deviceMetrics != null) {
                            #region Merging DeviceMetrics into DataStatusArgs
                            // Example: a device with backup_size 100 and pending_size 50, plus one
                            // with 200 and 0, gives DataTotal 350, DataBackedUp 300 and
                            // DataPendingBackup 50. Pending deletions and shuttle drive amounts
                            // are kept in their own totals and are not part of DataTotal.
                            data.DataTotal += deviceMetrics.backup_size + deviceMetrics.pending_size;
                            data.CountTotal += deviceMetrics.backup_count + deviceMetrics.pending_count;

                            data.DataBackedUp += deviceMetrics.backup_size;
                            data.CountBackedUp += deviceMetrics.backup_count;

                            data.DataPendingBackup += deviceMetrics.pending_size;
                            data.CountPendingBackup += deviceMetrics.pending_count;

                            data.DataPendingDelete += deviceMetrics.deletion_size;
                            data.CountPendingDelete += deviceMetrics.deletion_count;

                            data.DataOnShuttleDrive += deviceMetrics.sd_size;
                            data.CountOnShuttleDrive += deviceMetrics.sd_count;
                            #endregion
                        } else if (deviceInfo.DeviceType == ValtaTra.PrivaTixDeviceType.MDrive) {
                            // MDrive values are assigned rather than added, so with several such
                            // devices the last one in the list wins. The ?? 0 covers an MDrive
                            // whose counts were never computed.
                            data.DataOnMDrive = deviceInfo.DeviceTotalByteCount ?? 0;
                            data.CountOnMDrive = deviceInfo.DeviceTotalFileCount ?? 0;
                        }

                        // DeviceScanInProgress acts as a three-state value. It is null before any
                        // device is checked, becomes false when the first checked device is idle,
                        // and once any device is scanning it stays true.
                        if (deviceInfo.DeviceScanInProgress) {
                            data.DeviceScanInProgress = true;
                        } else if (data.DeviceScanInProgress == null) {
                            data.DeviceScanInProgress = false;
                        }
                    } catch (Exception ex) {
                        // Each device has its own try block, so a failure on one device does not
                        // stop the loop over the others.
                        ClientEntities.WriteLogEntry(EventLogLevel.Error, "", ex);
                    }
                }
            }

            if (AccountInfo != null) {
                // The cast to decimal comes before the multiplications, so the gigabytes are
                // converted to bytes in decimal: 5 GB becomes 5,368,709,120. PlanSize keeps its
                // default until ClientStatusView_RefreshAccountInfo_DoWork has cached account
                // information.
                data.PlanSize = (decimal)AccountInfo.PlanSizeGB * 1024 * 1024 * 1024;
            }

            e.Result = data;
        }

        /// <summary>
        /// Internal recursive method used to enumerate all <see cref="file">files</see> registered to the database,
        /// returning the list in the given <paramref name="fileList"/> provided for the results.
        /// </summary>
        /// <param name="currentFolder">The top-level (or current) folder to enumerate.</param>
        /// <param name="fileList">The list which will contain the results of this method.</param>
        private void EnumerateChildren(file currentFolder, List<file> fileList) {
            // Depth-first walk over the folder tree. A folder's children collection is loaded from
            // the database on its first visit, folders are descended into but never added, and
            // files already in fileList are skipped. The same list can therefore gather files from
            // several folders without duplicates.
            ClientEntities.WriteLogEntry();

            if (!currentFolder.children.IsLoaded) {
                currentFolder.children.Load();
            }

            foreach (file childFile in currentFolder.children) {
                if (childFile.is_folder) {
                    EnumerateChildren(childFile, fileList);
                } else if (!fileList.Contains(childFile)) {
                    fileList.Add(childFile);
                }
            }
        }

        /// <summary>
        /// Fills a DeviceInfoArgs in place from the device's local database and sets its
        /// DeviceStatus. The status is Local when the database opens and is read; otherwise the
        /// catch block chooses RemoteOnly or Unmonitored.
        /// </summary>
        internal static void RefreshDeviceInfo(DeviceInfoArgs deviceInfo) {
            ClientEntities.WriteLogEntry();

            try {
                DeviceEntities entities = null;

                // A drive letter of '\0' means no letter is known yet, so the device database is
                // located by DeviceUUID instead.
                if (deviceInfo.DriveLetter != '\0') {
                    entities = DeviceEntities.ConnectToModel(deviceInfo.DriveLetter, User.GetCurrent().AccountUUID);
                } else {
                    entities = DeviceEntities.ConnectToModel(deviceInfo.DeviceUUID, User.GetCurrent().AccountUUID);
                }

                using (entities) {
                    device dev = entities.device.First();

                    // The drive letter and UUID are overwritten from the stored device row, so a
                    // device found by UUID gains its drive letter here. The type is recomputed
                    // from that letter except for MDrive devices, which keep their type.
                    deviceInfo.DriveLetter = dev.mount_point[0];

                    if (deviceInfo.DeviceType != ValtaTra.PrivaTixDeviceType.MDrive) {
                        deviceInfo.DeviceType = DiskManager.DriveLetterToDeviceType(deviceInfo.DriveLetter).ConvertDalToUi();
                    }

                    deviceInfo.DeviceUUID = dev.device_id;

                    deviceInfo.DeviceBackupRules = entities.fscr.ToArray();

                    deviceInfo.DeviceTotalFileCount = entities.@file.Where(f => !f.is_folder).Count();

                    // Bytes are summed only when at least one file exists, so for a device with no
                    // files DeviceTotalByteCount keeps its previous value.
                    if (deviceInfo.DeviceTotalFileCount > 0 && deviceInfo.DeviceTotalFileCount != null) {
                        deviceInfo.DeviceTotalByteCount = entities.@file.Where(f => !f.is_folder).Sum(f => f.size);
                    }

                    try {
                        // A file counts as pending when it is not a folder and is either not yet
                        // synchronized or currently on a shuttle drive. This query and the shuttle
                        // drive sum below each have their own guard, so a failure leaves that
                        // value as it was and does not change the device status.
                        var queryF = entities.@file.Where(f => (!f.is_folder && (f.synchronized == null || f.shuttle_drive_id != null)));
                        deviceInfo.DevicePendingFileCount = queryF.Count();
                        deviceInfo.DevicePendingByteCount = queryF.Sum(f => f.size);
                    } catch { }

                    try {
                        deviceInfo.DeviceShuttleDriveByteCount = entities.@file.Where(f => f.shuttle_drive_id != null).Sum(f => f.size);
                    } catch { }
                }

                // This line is reached only when opening and reading the device row and the totals
                // succeeded.
                deviceInfo.DeviceStatus = PrivaTixDeviceStatus.Local;
            } catch (Exception ex) {
                // Any failure to open or read the local database ends up here.
                ClientEntities.WriteLogEntry(EventLogLevel.Abort, "", ex);

                // If a device is not in the local database, but does have a UUID then we know it can be retrived from the Cloud
                if (deviceInfo.DeviceUUID != null) {
                    deviceInfo.DeviceStatus = PrivaTixDeviceStatus.RemoteOnly;
                } else if (deviceInfo.DeviceType != ValtaTra.PrivaTixDeviceType.MDrive) {
                    // For unmonitored devices we'll need to get updated info below

                    deviceInfo.DeviceType = DiskManager.DriveLetterToDeviceType(deviceInfo.DriveLetter).ConvertDalToUi();
                    // For an unmonitored drive the name becomes its root path, so drive letter E
                    // gives E:\.
                    deviceInfo.DeviceName = deviceInfo.DriveLetter + ":\\";
                    deviceInfo.DeviceStatus = PrivaTixDeviceStatus.Unmonitored;
                }
            }

            // LastUpdate is set with local time on every path, including failures. An MDrive with
            // no UUID that fails to load keeps its earlier status.
            deviceInfo.LastUpdate = System.DateTime.Now;
        }

        #region Device Info Methods
        /// <summary>
        /// Gets the list of <see cref="DeviceInfoArgs">device information</see> from the local database.
        /// </summary>
        /// <param name="promptForRetry">
        /// Set true to prompt with a retry dialog if the server fails to respond, false to simply log the error.
        /// </param>
        internal static List<DeviceInfoArgs> GetDeviceInfo(bool localDevicesOnly, bool includeUnmonitoredDevices, bool promptForRetry) {
            // Returns null only when no user is logged in. Otherwise it returns a list, which may
            // be partial or empty, because errors are logged rather than thrown.
            ClientEntities.WriteLogEntry();

            List<DeviceInfoArgs> deviceInfoArgs = new List<DeviceInfoArgs>();
            User user = User.GetCurrent();

            if (user == null) { return null; }

            string currentAccountUUID = user.AccountUUID;

            try {
                deviceInfoType[] deviceList = GetSmsDeviceInfo(promptForRetry);

                // MDrive entries from the server are skipped. Every other device is refreshed from
                // its local database, which decides whether it counts as Local or RemoteOnly, and
                // with localDevicesOnly the RemoteOnly ones are left out.
                foreach (deviceInfoType deviceInfo in deviceList.Where(d => d.deviceType != deviceType.MDRIVE)) {
                    DeviceInfoArgs args = new DeviceInfoArgs();
                    args.DeviceUUID = deviceInfo.deviceId;
                    args.DeviceName = deviceInfo.deviceName;
                    args.DeviceType = deviceInfo.deviceType.ConvertDalToUi();

                    RefreshDeviceInfo(args);

                    if (!localDevicesOnly || args.DeviceStatus != PrivaTixDeviceStatus.RemoteOnly) {
                        deviceInfoArgs.Add(args);
                    }
                }

                if (includeUnmonitoredDevices) {
                    #region Adding Unmonitored Devices
                    // Only ready drives are checked, since DriveType and TotalSize are read from
                    // each. Drives of the three listed types that exceed the minimum size and have
                    // no local model for this account are added as Unmonitored, and an IOException
                    // skips just that drive.
                    foreach (DriveInfo drive in DriveInfo.GetDrives().Where(d => d.IsReady)) {
                        try {
                            if (new DriveType[] { System.IO.DriveType.Fixed, System.IO.DriveType.Network, System.IO.DriveType.Removable }.Contains(drive.DriveType) && drive.TotalSize > DeviceConstants.MINIMUM_DRIVE_SIZE /* Setting minimum size to 16MB to avoid listing tiny but useless partitions like the "System Partition" often created by Microsoft Windows */ && !DeviceEntities.ModelExists(drive.Name[0], currentAccountUUID) /* We should skip Local devices */) {
                                var args = new DeviceInfoArgs();
                                // The drive letter is the first character of the root name, so D:\
                                // gives D, and the full root name becomes the display name.
                                args.DriveLetter = drive.Name[0];
                                args.DeviceName = drive.Name;

                                args.DeviceType = DiskManager.DriveLetterToDeviceType(drive.Name[0]).ConvertDalToUi();
                                args.DeviceStatus = PrivaTixDeviceStatus.Unmonitored;

                                deviceInfoArgs.Add(args);
                            }
                        } catch (IOException ex) {
                            ClientEntities.WriteLogEntry(EventLogLevel.Error, "", ex);
                        }
                    }
                    #endregion
                }
            } catch (System.ServiceModel.CommunicationException ce) {
                // GetSmsDeviceInfo catches its own exceptions, so these catches handle failures
                // raised later in this method. Devices collected before the failure are still
                // returned.
                ClientEntities.WriteLogEntry(EventLogLevel.Error, "", ce);
            } catch (Exception ex) {
                ClientEntities.WriteLogEntry(EventLogLevel.Abort, "", ex);
            }

            return deviceInfoArgs;
        }

        /// <summary>
        /// The message tells the log reader whether a retry prompt follows. The caller picks the
        /// level: Error for communication and timeout failures, Abort for anything else.
        /// </summary>
        private static void GetSmsDeviceInfo_LogException(Exception ex, bool promptForRetry, EventLogLevel logLevel) {
            if (promptForRetry) {
                ClientEntities.WriteLogEntry(logLevel, "getDeviceList() failed (prompting user to retry)", ex);
            } else {
                ClientEntities.WriteLogEntry(logLevel, "getDeviceList() failed", ex);
            }
        }

        /// <summary>
        /// Calls getDeviceList through a new HTTPS client on each attempt and returns the server's
        /// array on success. On failure it returns an empty array at once if promptForRetry is
        /// false. Otherwise it shows a cannot-contact-server dialog and retries for as long as the
        /// user answers OK, then returns an empty array. Callers see the same empty result for a
        /// failure as for an account with no devices.
        /// </summary>
        private static deviceInfoType[] GetSmsDeviceInfo(bool promptForRetry) {
            ClientEntities.WriteLogEntry();

            Exception ex;
            PrivaTixDialogArgs retryArgs;

            do {
                ex = null;

                try {
                    using (var service = smsExternalServiceClient.CreateHttps()) {
                        // Returning inside the using block still disposes the client before the
                        // result reaches the caller.
                        return service.getDeviceList("");
                    }
                } catch (System.ServiceModel.CommunicationException ce) {
                    GetSmsDeviceInfo_LogException(ce, promptForRetry, EventLogLevel.Error);
                    ex = ce;
                } catch (TimeoutException te) {
                    GetSmsDeviceInfo_LogException(te, promptForRetry, EventLogLevel.Error);
                    ex = te;
                } catch (Exception ex_) {
                    GetSmsDeviceInfo_LogException(ex_, promptForRetry, EventLogLevel.Abort);
                    ex = ex_;
                }

                if (!promptForRetry) {
                    return new deviceInfoType[0];
                }

                retryArgs = new PrivaTixDialogArgs();
                retryArgs.DialogType = PrivaTixViewType.CannotContactServerDialog;

                // FaultException<T> derives from CommunicationException, so typed server faults
                // are caught by the first catch. Their Detail is unpacked here so the dialog gets
                // the server's fault rather than the bare exception.
                if (ex is System.ServiceModel.FaultException<smsFaultType>) {
                    retryArgs.smsFault = ((System.ServiceModel.FaultException<smsFaultType>)ex).Detail;
                } else if (ex is System.ServiceModel.FaultException<ioFaultType>) {
                    retryArgs.ioFault = ((System.ServiceModel.FaultException<ioFaultType>)ex).Detail;
                } else {
                    retryArgs.Error = ex;
                }
            } while (Controller.ui.ShowDialog(retryArgs) == DialogResult.OK);

            ClientEntities.WriteLogEntry(EventLogLevel.Abort, "User cancelled getDeviceList()");
            return new deviceInfoType[0];
        }
        #endregion

        private void ClientStatusView_RefreshAccountInfo_DoWork(object sender, DoWorkEventArgs e) {
            ClientEntities.WriteLogEntry();

            // Returns the cached AccountInfoArgs when one exists. Otherwise it fills the locally
            // known fields and asks the server for the rest. After a server failure the view gets
            // an object with only the versions and UUID set, and the next request contacts the
            // server again.
            AccountInfoArgs info = null;

            if (AccountInfo != null) {
                info = AccountInfo;
            } else {
                info = new AccountInfoArgs();
                info.ClientVersion = Controller.Instance.GetClientVersion();
                info.DotNetRuntimeVersion = System.Environment.Version.ToString();
                info.OSVersion = System.Environment.OSVersion.ToString();
                info.UUID = User.GetCurrent().AccountUUID;

                // Retrieving data from the server
                #region Contacting the SMS
                try {
                    using (var service = smsExternalServiceClient.CreateHttps()) {
                        accountInfoType accountInfo = service.getAccountInfo("");

                        info.Email = accountInfo.email;
                        info.FirstName = accountInfo.firstName;
                        info.LastName = accountInfo.lastName;
                        info.SignupDate = accountInfo.signupDate;
                        info.PlanSizeGB = accountInfo.planSizeGB;

                        // We only cache when the communication with the server works.
                        this.AccountInfo = info;
                    }
                } catch (Exception ex) {
                    ClientEntities.WriteLogEntry(EventLogLevel.Error, "Unable to access 'getAccountInfo()' on server.", ex);
                }
                #endregion
            }

            e.Result = info;
        }

        private void ClientStatusView_RefreshDataInfo_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e) {
            ClientEntities.WriteLogEntry();

            // Clearing RefreshInProgress here, after the view update, lets
            // ClientStatusView_RefreshDataInfo accept new requests. A run that produced no result,
            // such as one with no current user, also clears it.
            if (e.Result != null) {
                DataStatusArgs info = e.Result as DataStatusArgs;
                ClientStatusView.InvokeUpdateDataStatus(info);
            }

            RefreshInProgress = false;
        }

        private void ClientStatusView_RefreshDeviceInfo_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e) {
            ClientEntities.WriteLogEntry();

            if (e.Result != null) {
                var deviceInfo = e.Result as DeviceInfoArgs;
            }
        }

        private void ClientStatusView_RefreshAccountInfo_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e) {
            ClientEntities.WriteLogEntry();

            // The view receives whatever the worker produced: the cached object, a freshly loaded
            // one or one with only local fields. A null result leaves the view unchanged.
            if (e.Result != null) {
                AccountInfoArgs info = e.Result as AccountInfoArgs;
                ClientStatusView.InvokeUpdateAccount(info);
            }
        }
        #endregion

        /// <summary>
        /// Handles the <see cref="Timer.Elapsed">elapsed</see> event of the <see cref="SmsLogTimer"/>.
        /// </summary>
        private void SmsLogTimer_Tick(object sender, EventArgs e) {
            // Sends one INFO log entry per device to the server, then schedules the next report.
            // Because GetDeviceInfo runs without retry prompts, a server failure gives an empty
            // list and nothing is sent this round. A null result (no user) is treated as an empty
            // list.
            ClientEntities.WriteLogEntry();
            ClientEntities.WriteLogEntry(EventLogLevel.Info, "Notifying SMS server of current data backup status.");

            List<DeviceInfoArgs> deviceInfo = GetDeviceInfo(false, false, false);

            foreach (DeviceInfoArgs device in (deviceInfo ?? new List<DeviceInfoArgs>()).Where(d => d.DeviceType != ValtaTra.PrivaTixDeviceType.MDrive).ToArray()) {
                try {
                    string logMessage = "Backup Status for '" + device.DeviceName + "' - the device is '" + device.DeviceStatus + "'";

                    // Pending and shuttle drive figures are included only for devices whose local
                    // database was read. A RemoteOnly device has none, so its report contains just
                    // its name, status and the bandwidth lines.
                    if (device.DeviceStatus != PrivaTixDeviceStatus.RemoteOnly) {
                        if (device.DevicePendingFileCount != null) {
                            logMessage += "\r\nFiles pending backup: " + device.DevicePendingFileCount;
                        }

                        if (device.DevicePendingByteCount != null) {
                            logMessage += "\r\nBytes pending backup: " + device.DevicePendingByteCount;
                        }

                        if (device.DeviceShuttleDriveByteCount != null) {
                            logMessage += "\r\nBytes on Shuttle Drive: " + device.DeviceShuttleDriveByteCount;
                        }
                    }

                    logMessage += "\r\nCurrent Available Bandwidth: " + ioServiceClient.GetCurrentAvailableBandwidthBps();
                    // The utilization values are multiplied by 100 before the % sign, so 0.25 is
                    // written as 25%.
                    logMessage += "\r\nActive Utilization: " + (ioServiceClient.BandwidthPercentUtilization_Active * 100) + "%";
                    logMessage += "\r\nIdle Utilization: " + (ioServiceClient.BandwidthPercentUtilization_Idle * 100) + "%";
                    logMessage += "\r\nCurrent Bandwidth Utilization: " + (ioServiceClient.Idle ? "Idle" : "Active");

                    using (var service = smsExternalServiceClient.CreateHttps()) {
                        // Each device's report is sent over its own HTTPS client with the UTC time
                        // and the entry assembly's version. A failure is logged for that device
                        // and the loop moves on to the next.
                        service.sendLog(device.DeviceUUID, "INFO", logMessage, System.DateTime.UtcNow, System.Reflection.Assembly.GetEntryAssembly().GetName().Version.ToString());
                    }
                } catch (Exception ex) {
                    ClientEntities.WriteLogEntry(EventLogLevel.Error, "Error notifying SMS server of current data backup status for device '" + device.DeviceUUID + "'", ex);
                }
            }

            // From the second report on, the interval is 4 hours instead of the first 10 minutes.
            // The timer is restarted only after every device has been reported, so the gap is
            // measured from the end of this run, and it stays one-shot.
            SmsLogTimer.AutoReset = true;
            SmsLogTimer.Interval = 4 * 60 * 60 * 1000;  // 4 Hours
            SmsLogTimer.AutoReset = false;
            SmsLogTimer.Start();
        }
    }
}
