using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using LantaZo.sms;
using ValtaTra.ViewEventArgs;

namespace ValtaTra
{
    /// <summary>
    /// The device setup wizard hosted by the status window: one page per <see cref="Panels"/> value,
    /// with Next and Cancel below. DeviceSetupWizardController drives it from worker threads, so
    /// every member marshals to the thread that owns the control.
    /// </summary>
    public partial class DeviceSetupWizard : UserControl
    {
        #region Enumerations

        /// <summary>
        /// The pages in the order of the page panels; the names go into the wizard tracking
        /// strings.
        /// </summary>
        public enum Panels
        {
            Welcome,
            DeviceList,
            AdvancedBackupRules,
            PromptForShuttle,
            EnterBillingInfo,
            EnterShuttleInfo,
            ShuttleDriveAdded,
            Finished,
            ShuttleDriveProhibited,
            Canceled
        }

        public enum State
        {
            Idle,
            WaitingForResponse,
            WaitingForResponse_DisplayReady,
            LoadingDialog,
            Disconnected
        }

        #endregion

        #region View Events

        public event EventHandler<ErrorEventArgs> Error;
        public event EventHandler Next;
        public event EventHandler Cancel;
        /// <summary>
        /// Raised with the device row (a <see cref="DeviceInfoControl"/>) as sender after its Setup
        /// or removal changed the device's pending status.
        /// </summary>
        public event EventHandler Device_BackupSettings;
        /// <summary>
        /// Raised with the device row as sender when its settings button is clicked.
        /// </summary>
        public event EventHandler Device_AdvancedBackupSettings;
        /// <summary>
        /// Raised with the device row as sender; the row removes the device only if a handler
        /// sets DialogResult to OK.
        /// </summary>
        public event EventHandler<DialogEventArgs> Device_AttemptRemove;
        public event EventHandler<BillingInfoEventArgs> BillingInfo_Changed;
        public event EventHandler<ShippingInfoEventArgs> ShippingInfo_Changed;
        /// <summary>
        /// Cancel is set when the user declines the ShuttleDrive.
        /// </summary>
        public event CancelEventHandler ShuttleDriveSelected;
        public event EventHandler UpgradeAccountSelected;
        public event EventHandler UncheckAllSelected;

        #endregion

        #region Members

        /// <summary>
        /// The page panels, indexed by <see cref="Panels"/>.
        /// </summary>
        private Panel[] PagePanels;
        private Panels _CurrentPanel = Panels.Welcome;
        private State _CurrentState = State.Idle;
        private bool _NextEnabled;
        private bool _CancelEnabled;
        private decimal _BackupSelectionSize;
        private decimal _PlanSize;

        #endregion

        #region Construction

        public DeviceSetupWizard()
        {
            InitializeComponent();

            PagePanels = new Panel[] { pnl_Welcome, pnl_DeviceList, pnl_AdvancedBackupRules, pnl_PromptForShuttle, pnl_EnterBillingInfo,
                pnl_EnterShuttleInfo, pnl_ShuttleDriveAdded, pnl_Finished, pnl_ShuttleDriveProhibited, pnl_Canceled };

            // Force the handle created so that invoke required functions will work
            IntPtr h = this.Handle;

            ShowPanel(Panels.Welcome);
            ShowState(State.Idle);
            ShowSelectionSize();
        }

        #endregion

        #region Properties

        public Panels CurrentPanel
        {
            get { return _CurrentPanel; }
            set
            {
                this.InvokeIfRequired(() =>
                {
                    _CurrentPanel = value;
                    ShowPanel(value);
                });
            }
        }

        /// <summary>
        /// While waiting for a response or loading, the pages take no input (Next and Cancel keep
        /// their own enabled state, so a long task can still be cancelled).
        /// </summary>
        public State CurrentState
        {
            get { return _CurrentState; }
            set
            {
                this.InvokeIfRequired(() =>
                {
                    _CurrentState = value;
                    ShowState(value);
                });
            }
        }

        public bool NextEnabled
        {
            get { return _NextEnabled; }
            set
            {
                this.InvokeIfRequired(() =>
                {
                    _NextEnabled = value;
                    btn_Next.Enabled = value;
                });
            }
        }

        public bool CancelEnabled
        {
            get { return _CancelEnabled; }
            set
            {
                this.InvokeIfRequired(() =>
                {
                    _CancelEnabled = value;
                    btn_Cancel.Enabled = value;
                });
            }
        }

        /// <summary>
        /// Set by the controller while no device is backed up yet; the controller reads it back to
        /// choose between skipping and resetting on Cancel.
        /// </summary>
        public bool InitialSetup { get; set; }

        /// <summary>
        /// The bytes selected for backup over all devices.
        /// </summary>
        public decimal BackupSelectionSize
        {
            get { return _BackupSelectionSize; }
            set
            {
                this.InvokeIfRequired(() =>
                {
                    _BackupSelectionSize = value;
                    ShowSelectionSize();
                });
            }
        }

        /// <summary>
        /// The account's plan size in GB.
        /// </summary>
        public decimal PlanSize
        {
            get { return _PlanSize; }
            set
            {
                this.InvokeIfRequired(() =>
                {
                    _PlanSize = value;
                    ShowSelectionSize();
                });
            }
        }

        #endregion

        #region Device List

        public void SetDeviceList(List<DeviceInfoArgs> deviceList)
        {
            this.InvokeIfRequired(() => deviceInfoList.SetDeviceList(deviceList));
        }

        /// <summary>
        /// Redraws the device's row, adding one if the device has none yet.
        /// </summary>
        public void RefreshDevice(DeviceInfoArgs deviceInfo)
        {
            this.InvokeIfRequired(() => deviceInfoList.RefreshDeviceList(deviceInfo));
        }

        public void RemoveDevice(DeviceInfoArgs deviceInfo)
        {
            this.InvokeIfRequired(() => deviceInfoList.RemoveFromDeviceList(deviceInfo));
        }

        public void RemoveAllDevices()
        {
            this.InvokeIfRequired(() => deviceInfoList.SetDeviceList(new List<DeviceInfoArgs>()));
        }

        /// <summary>
        /// Drops every row's pending change.
        /// </summary>
        public void ResetDevices()
        {
            this.InvokeIfRequired(() => deviceInfoList.Reset());
        }

        #endregion

        #region Pages

        /// <summary>
        /// Shows the device's name and picture above the folder tree.
        /// </summary>
        public void InitializeAdvancedRuleSelection(DeviceInfoControl device)
        {
            this.InvokeIfRequired(() =>
            {
                pic_AdvancedBackupRules_Device.Image = device.DeviceImage;
                lbl_AdvancedBackupRules_Header.Text = "Backup Settings for " + device.DeviceInfo.DeviceName;
            });
        }

        public void SetShuttleDriveAllowed(bool allowed)
        {
            this.InvokeIfRequired(() =>
            {
                rb_PromptForShuttle_Yes.Enabled = allowed;
            });
        }

        /// <summary>
        /// Fills the shipping page with the given address (null clears it).
        /// </summary>
        public void SetShippingInfo(addressType shippingInfo)
        {
            this.InvokeIfRequired(() =>
            {
                ctl_EnterShuttleInfo_Address.SetAddressInfo(shippingInfo);
            });
        }

        private void ShowPanel(Panels panel)
        {
            for (int i = 0; i < PagePanels.Length; i++)
            {
                PagePanels[i].Visible = (i == (int)panel);
            }

            // The selection total and the upgrade link belong to the device pages; the last pages
            // end the wizard, so their Next reads Finish.
            bool devicePage = (panel == Panels.DeviceList || panel == Panels.AdvancedBackupRules);
            lbl_SelectionSize.Visible = devicePage;
            lnk_UpgradeAccount.Visible = devicePage;
            btn_Next.Text = (panel >= Panels.ShuttleDriveAdded) ? "&Finish" : "&Next";
        }

        private void ShowState(State state)
        {
            bool busy = (state == State.WaitingForResponse || state == State.LoadingDialog);
            pnl_Pages.Enabled = !busy;
            UseWaitCursor = busy;

            switch (state)
            {
                case State.WaitingForResponse:
                    lbl_Status.Text = "Please wait...";
                    break;
                case State.WaitingForResponse_DisplayReady:
                    lbl_Status.Text = "Calculating sizes...";
                    break;
                case State.LoadingDialog:
                    lbl_Status.Text = "Loading...";
                    break;
                case State.Disconnected:
                    lbl_Status.Text = "Unable to contact the server. The list will reload when the network is available.";
                    break;
                default:
                    lbl_Status.Text = "";
                    break;
            }
        }

        private void ShowSelectionSize()
        {
            lbl_SelectionSize.Text = "Selected for backup: " + ClientStatusView.FormatSizeHumanReadable(_BackupSelectionSize) +
                " of your " + _PlanSize.ToString("N0") + " GB plan";
        }

        #endregion

        #region Event Raising

        /// <summary>
        /// Raises the event on a background worker, as its handlers call the server and wait on
        /// threads that set this view's members; an exception from a handler comes back through
        /// Error.
        /// </summary>
        private void RaiseInBackground(EventHandler handler, object sender)
        {
            if (handler == null)
                return;

            BackgroundWorker worker = new BackgroundWorker();
            worker.DoWork += (o, ea) => handler(sender, EventArgs.Empty);
            worker.RunWorkerCompleted += (o, ea) =>
            {
                EventHandler<ErrorEventArgs> errorHandler = Error;
                if (ea.Error != null && errorHandler != null)
                {
                    errorHandler(this, new ErrorEventArgs(ea.Error));
                }
            };
            worker.RunWorkerAsync();
        }

        private void btn_Next_Click(object sender, EventArgs e)
        {
            if (NextEnabled)
                RaiseInBackground(Next, this);
        }

        private void btn_Cancel_Click(object sender, EventArgs e)
        {
            if (CancelEnabled)
                RaiseInBackground(Cancel, this);
        }

        private void lnk_UpgradeAccount_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            RaiseInBackground(UpgradeAccountSelected, this);
        }

        private void lnk_AdvancedBackupRules_UncheckAll_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            RaiseInBackground(UncheckAllSelected, this);
        }

        private void deviceInfoList_Device_RulesChanged(object sender, EventArgs e)
        {
            RaiseInBackground(Device_BackupSettings, sender);
        }

        private void deviceInfoList_Device_AdvancedClicked(object sender, EventArgs e)
        {
            RaiseInBackground(Device_AdvancedBackupSettings, sender);
        }

        /// <summary>
        /// Raised at once, as the row reads the handler's answer when this returns.
        /// </summary>
        private void deviceInfoList_Device_RemoveClicked(object sender, DialogEventArgs e)
        {
            EventHandler<DialogEventArgs> handler = Device_AttemptRemove;
            if (handler != null)
            {
                handler(sender, e);
            }
        }

        /// <summary>
        /// Only the option being checked reports, so each choice raises the event once.
        /// </summary>
        private void rb_PromptForShuttle_CheckedChanged(object sender, EventArgs e)
        {
            CancelEventHandler handler = ShuttleDriveSelected;
            if (((RadioButton)sender).Checked && handler != null)
            {
                handler(this, new CancelEventArgs(sender == rb_PromptForShuttle_No));
            }
        }

        private void ctl_EnterBillingInfo_BillingInfo_InputComplete(object sender, EventArgs e)
        {
            OnBillingInfoChanged(ctl_EnterBillingInfo_BillingInfo.GetBillingInfo());
        }

        private void ctl_EnterBillingInfo_BillingInfo_InputIncomplete(object sender, EventArgs e)
        {
            OnBillingInfoChanged(null);
        }

        private void OnBillingInfoChanged(billingInfoType billingInfo)
        {
            EventHandler<BillingInfoEventArgs> handler = BillingInfo_Changed;
            if (handler != null)
            {
                handler(this, new BillingInfoEventArgs { NewBillingInfo = billingInfo });
            }
        }

        private void ctl_EnterShuttleInfo_Address_InputComplete(object sender, EventArgs e)
        {
            OnShippingInfoChanged(ctl_EnterShuttleInfo_Address.GetAddressInfo());
        }

        private void ctl_EnterShuttleInfo_Address_InputIncomplete(object sender, EventArgs e)
        {
            OnShippingInfoChanged(null);
        }

        private void OnShippingInfoChanged(addressType shippingInfo)
        {
            EventHandler<ShippingInfoEventArgs> handler = ShippingInfo_Changed;
            if (handler != null)
            {
                handler(this, new ShippingInfoEventArgs { NewShippingInfo = shippingInfo });
            }
        }

        #endregion
    }
}
