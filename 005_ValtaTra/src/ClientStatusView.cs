using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace ValtaTra
{
    /// <summary>
    /// The client's main window: a menu of tabs on the left (account, data, backup settings with
    /// the device setup wizard, bandwidth) and the page of the current tab beside it.
    /// ClientStatusController drives it, partly from worker threads, so every member marshals to
    /// the thread that owns the window.
    /// </summary>
    public partial class ClientStatusView : PrivaTixDialog
    {
        #region Nested Types

        /// <summary>
        /// The tabs in the order of the pages; AccountInformation and STATUS are the names some
        /// callers use for Account and for Settings, the page of the setup wizard.
        /// </summary>
        public enum ClientStatusTab
        {
            Account,
            Data,
            Settings,
            Bandwidth,
            AccountInformation = Account,
            STATUS = Settings
        }

        public class DeviceSetupWizardCreatedEventArgs : EventArgs
        {
            public DeviceSetupWizard deviceSetupWizard;

            public DeviceSetupWizardCreatedEventArgs(DeviceSetupWizard wizard)
            {
                deviceSetupWizard = wizard;
            }
        }

        #endregion

        #region View Events

        public event EventHandler<AccountInfoArgs> RefreshAccountInfo;
        public event EventHandler RefreshDataInfo;
        public event EventHandler<DeviceSetupWizardCreatedEventArgs> DeviceSetupWizardCreated;
        /// <summary>
        /// A handler sets Cancel when PrivaTix Online could not be opened.
        /// </summary>
        public event CancelEventHandler PrivaTixOnlineRequested;
        /// <summary>
        /// A handler sets Cancel when the upgrade page could not be opened.
        /// </summary>
        public event CancelEventHandler UpgradeAccountRequested;
        /// <summary>
        /// Raised when the user picks another tab; a handler sets Cancel to stay on the current one.
        /// </summary>
        public event CancelEventHandler ChangeTabRequested;
        public event EventHandler<SettingStatusArgs> SaveSettingInfo;

        #endregion

        #region Members

        /// <summary>
        /// The pages and the menu items, both indexed by <see cref="ClientStatusTab"/>.
        /// </summary>
        private Panel[] Pages;
        private Button[] MenuItems;
        private ClientStatusTab _CurrentTab = ClientStatusTab.Account;
        private bool _HighlightActiveMenuItem = true;
        private DeviceSetupWizard deviceSetupWizard;

        #endregion

        #region Construction

        public ClientStatusView()
            : this(null)
        {
        }

        public ClientStatusView(ClientStatusViewArgs args)
            : base(args)
        {
            InitializeComponent();

            Pages = new Panel[] { pnl_Account, pnl_Data, pnl_Settings, pnl_Bandwidth };
            MenuItems = new Button[] { btn_Menu_Account, btn_Menu_Data, btn_Menu_Settings, btn_Menu_Bandwidth };

            ShowTab(_CurrentTab);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Setting it shows that tab's page without asking (ChangeTabRequested is for the user's
        /// choice) and asks for fresh account or data figures.
        /// </summary>
        public ClientStatusTab CurrentTab
        {
            get { return _CurrentTab; }
            set
            {
                this.InvokeIfRequired(() =>
                {
                    _CurrentTab = value;
                    ShowTab(value);
                    RequestTabInfo();
                });
            }
        }

        /// <summary>
        /// False while the wizard shows its welcome page, so no menu item looks selected.
        /// </summary>
        public bool HighlightActiveMenuItem
        {
            get { return _HighlightActiveMenuItem; }
            set
            {
                this.InvokeIfRequired(() =>
                {
                    _HighlightActiveMenuItem = value;
                    ShowTab(_CurrentTab);
                });
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Creates the device setup wizard on the settings page the first time it is called and
        /// raises DeviceSetupWizardCreated for it, on the caller's thread; every call asks for
        /// fresh figures for the current tab.
        /// </summary>
        public void Initialize()
        {
            DeviceSetupWizard createdWizard = null;

            this.InvokeIfRequired(() =>
            {
                if (deviceSetupWizard == null)
                {
                    deviceSetupWizard = new DeviceSetupWizard();
                    deviceSetupWizard.Dock = DockStyle.Fill;
                    pnl_Settings.Controls.Add(deviceSetupWizard);
                    createdWizard = deviceSetupWizard;
                }

                RequestTabInfo();
            });

            EventHandler<DeviceSetupWizardCreatedEventArgs> handler = DeviceSetupWizardCreated;
            if (createdWizard != null && handler != null)
            {
                handler(this, new DeviceSetupWizardCreatedEventArgs(createdWizard));
            }
        }

        public void InvokeUpdateAccount(AccountInfoArgs info)
        {
            this.InvokeIfRequired(() =>
            {
                lbl_Account_Values.Text = string.Join("\r\n", new string[]
                {
                    info.FirstName + " " + info.LastName,
                    info.Email,
                    info.SignupDate.ToShortDateString(),
                    info.PlanSizeGB + " GB",
                    info.UUID,
                    info.ClientVersion,
                    info.DotNetRuntimeVersion,
                    info.OSVersion
                });
            });
        }

        public void InvokeUpdateDataStatus(DataStatusArgs info)
        {
            this.InvokeIfRequired(() =>
            {
                lbl_Data_Sizes.Text = string.Join("\r\n", new string[]
                {
                    FormatSizeHumanReadable(info.DataTotal),
                    FormatSizeHumanReadable(info.DataBackedUp),
                    FormatSizeHumanReadable(info.DataPendingBackup),
                    FormatSizeHumanReadable(info.DataPendingDelete),
                    FormatSizeHumanReadable(info.DataOnShuttleDrive),
                    FormatSizeHumanReadable(info.DataOnMDrive),
                    FormatSizeHumanReadable(info.PlanSize)
                });
                lbl_Data_Counts.Text = string.Join("\r\n", new string[]
                {
                    FormatCountHumanReadable(info.CountTotal) + " files",
                    FormatCountHumanReadable(info.CountBackedUp) + " files",
                    FormatCountHumanReadable(info.CountPendingBackup) + " files",
                    FormatCountHumanReadable(info.CountPendingDelete) + " files",
                    FormatCountHumanReadable(info.CountOnShuttleDrive) + " files",
                    FormatCountHumanReadable(info.CountOnMDrive) + " files"
                });
                // Unknown (null) scan state shows nothing, as does a finished scan.
                lbl_Data_ScanInProgress.Visible = (info.DeviceScanInProgress == true);
            });
        }

        public void InvokeUpdateSettings(SettingStatusArgs settings)
        {
            this.InvokeIfRequired(() =>
            {
                num_Bandwidth_Active.Value = settings.BandwidthUtilization_Active;
                num_Bandwidth_Idle.Value = settings.BandwidthUtilization_Idle;
                num_Bandwidth_IdleTimeout.Value = settings.IdleTimeout;
                chk_Bandwidth_DisableSleep.Checked = settings.DisableSleep;
            });
        }

        #endregion

        #region Formatting

        /// <summary>
        /// Bytes in binary units: 1023 gives "1,023 bytes", 1024 "1.0 KB", 1536 "1.5 KB", up to TB.
        /// </summary>
        public static string FormatSizeHumanReadable(decimal size)
        {
            string[] units = { "bytes", "KB", "MB", "GB", "TB" };
            int unit = 0;
            while (size >= 1024 && unit < units.Length - 1)
            {
                size /= 1024;
                unit++;
            }

            return size.ToString(unit == 0 ? "N0" : "N1") + " " + units[unit];
        }

        /// <summary>
        /// Counts in thousands: 999 gives "999", 1000 "1.0 thousand", 2500000 "2.5 million".
        /// </summary>
        public static string FormatCountHumanReadable(decimal count)
        {
            string[] units = { "", " thousand", " million", " billion" };
            int unit = 0;
            while (count >= 1000 && unit < units.Length - 1)
            {
                count /= 1000;
                unit++;
            }

            return count.ToString(unit == 0 ? "N0" : "N1") + units[unit];
        }

        #endregion

        #region Helpers

        private void ShowTab(ClientStatusTab tab)
        {
            for (int i = 0; i < Pages.Length; i++)
            {
                bool active = (i == (int)tab);
                Pages[i].Visible = active;
                MenuItems[i].ForeColor = (active && _HighlightActiveMenuItem) ? System.Drawing.Color.White : System.Drawing.Color.DarkGray;
            }
        }

        /// <summary>
        /// The account and data pages ask the controller for their figures each time they show.
        /// </summary>
        private void RequestTabInfo()
        {
            if (_CurrentTab == ClientStatusTab.Account)
            {
                EventHandler<AccountInfoArgs> handler = RefreshAccountInfo;
                if (handler != null)
                {
                    handler(this, new AccountInfoArgs());
                }
            }
            else if (_CurrentTab == ClientStatusTab.Data)
            {
                EventHandler handler = RefreshDataInfo;
                if (handler != null)
                {
                    handler(this, EventArgs.Empty);
                }
            }
        }

        #endregion

        #region Event Handlers

        private void btn_Menu_Click(object sender, EventArgs e)
        {
            ClientStatusTab tab = (ClientStatusTab)Array.IndexOf(MenuItems, sender);
            if (tab == _CurrentTab)
                return;

            CancelEventArgs cea = new CancelEventArgs();
            CancelEventHandler handler = ChangeTabRequested;
            if (handler != null)
            {
                handler(this, cea);
            }

            if (!cea.Cancel)
            {
                CurrentTab = tab;
            }
        }

        private void btn_Account_PrivaTixOnline_Click(object sender, EventArgs e)
        {
            RequestPage(PrivaTixOnlineRequested);
        }

        private void btn_Account_Upgrade_Click(object sender, EventArgs e)
        {
            RequestPage(UpgradeAccountRequested);
        }

        /// <summary>
        /// As the tray menu does, a refused request is reported to the user.
        /// </summary>
        private void RequestPage(CancelEventHandler handler)
        {
            if (handler != null)
            {
                CancelEventArgs cea = new CancelEventArgs();
                handler(this, cea);
                if (cea.Cancel)
                {
                    MessageBox.Show(this, "PrivaTix Online could not be opened. Please try again later.");
                }
            }
        }

        private void btn_Bandwidth_Save_Click(object sender, EventArgs e)
        {
            EventHandler<SettingStatusArgs> handler = SaveSettingInfo;
            if (handler != null)
            {
                handler(this, new SettingStatusArgs
                {
                    BandwidthUtilization_Active = (int)num_Bandwidth_Active.Value,
                    BandwidthUtilization_Idle = (int)num_Bandwidth_Idle.Value,
                    IdleTimeout = (int)num_Bandwidth_IdleTimeout.Value,
                    DisableSleep = chk_Bandwidth_DisableSleep.Checked
                });
            }
        }

        #endregion
    }
}
