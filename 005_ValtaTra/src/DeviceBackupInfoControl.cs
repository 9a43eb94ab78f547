/*
 * Shows one device's backup state as four status lines plus buttons, and turns user clicks into a
 * requested status on the DeviceInfo object held by the base class. RefreshDisplay moves to the UI
 * thread, then derives the status text and which controls are visible from DeviceStatus (current)
 * and NewDeviceStatus (requested), and fills in totals and the current file name. Setup and a
 * confirmed Remove Device both go through OnIncludedChangedTo, which sets NewDeviceStatus, redraws
 * and then raises Rules_Changed. Change Settings only raises Rules_AdvancedClicked.
 */
using System;
using System.Windows.Forms;
using LantaZo;
using ValtaTra.ViewEventArgs;

namespace ValtaTra
{
    public partial class DeviceBackupInfoControl : DeviceInfoControl
    {
        public event EventHandler Rules_Changed;
        public event EventHandler Rules_AdvancedClicked;
        public event EventHandler<DialogEventArgs> RemoveDeviceClicked;
        /// <summary>
        /// Appended after "Status: " while NewDeviceStatus is UploadingRules.
        /// </summary>
        private static readonly string rulesUpdateInProgressMsg =
            "Updating Rules";
        public DeviceBackupInfoControl()
            : this(null)
        {
        }

        public DeviceBackupInfoControl(DeviceInfoArgs args)
            : base(args)
        {
            InitializeComponent();
        }

        public override void RefreshDisplay()
        {
            // Invoke blocks the caller until the work has run on the UI thread; the return keeps
            // it from running a second time on the calling thread.
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(RefreshDisplay_DoWork));
                return;
            }
            else
            {
                RefreshDisplay_DoWork();
            }
        }

        private void RefreshDisplay_DoWork()
        {

            base.RefreshDisplay();
            lbl_DeviceStatus_Line3.Text = string.Empty;
            bool included;
            string strStatus = "Status: ";
            // While rules upload, both actions stay visible but disabled, and the ", Settings
            // Changed" suffix below is not applied.
            if (DeviceInfo.NewDeviceStatus == PrivaTixDeviceStatus.UploadingRules)
            {
                strStatus += rulesUpdateInProgressMsg;
                btn_ChangeSettings.Visible = true;
                btn_Setup.Visible = false;
                lbl_OnlineStatus.Visible = true;
                lbl_RemoveDevice.Visible = true;
                btn_ChangeSettings.Enabled = false;
                lbl_RemoveDevice.Enabled = false;
            }
            else
            {
                btn_ChangeSettings.Enabled = true;
                lbl_RemoveDevice.Enabled = true;
                // Example: Unmonitored with NewDeviceStatus Added gives "Status: Added" and shows
                // Change Settings, the online label and Remove Device; any other request gives
                // "Status: Connected" and shows only Setup.
                PrivaTixDeviceStatus deviceStatus = DeviceInfo.DeviceStatus;
                if (deviceStatus == PrivaTixDeviceStatus.Unmonitored)
                {
                    included = DeviceInfo.NewDeviceStatus ==
                                    PrivaTixDeviceStatus.Added;
                    if (included)
                    {
                        strStatus += "Added";
                    }
                    else
                    {
                        strStatus += "Connected";
                    }
                    btn_ChangeSettings.Visible = included;
                    btn_Setup.Visible = !included;
                    lbl_OnlineStatus.Visible = included;
                    lbl_RemoveDevice.Visible = included;
                }
                else if (deviceStatus == PrivaTixDeviceStatus.Disconnected)
                {
                    // A disconnected device keeps only the online label visible; the text switches
                    // to "Removal Pending" once removal has been requested.
                    included = DeviceInfo.NewDeviceStatus !=
                                    PrivaTixDeviceStatus.Removed;
                    if (included)
                    {
                        strStatus += "Disconnected";
                    }
                    else
                    {
                        strStatus += "Removal Pending";
                    }
                    btn_ChangeSettings.Visible = false;
                    btn_Setup.Visible = false;
                    lbl_OnlineStatus.Visible = true;
                    lbl_RemoveDevice.Visible = false;
                }
                else
                {
                    // Each flag adds a trailing ", " that TrimEnd strips. Scanning plus monitoring
                    // gives "Status: Searching, Active"; with no flag and no removal the text
                    // trims down to "Status:".
                    included = DeviceInfo.NewDeviceStatus !=
                                    PrivaTixDeviceStatus.Removed;
                    if (DeviceInfo.DeviceScanInProgress)
                    {
                        strStatus += "Searching, ";
                    }
                    if (DeviceInfo.DeviceRealTimeMonitoring)
                    {
                        strStatus += "Active, ";
                    }
                    if (!included)
                    {
                        strStatus += "Removal Pending";
                    }
                    strStatus = strStatus.TrimEnd(new char[] { ',', ' ' });
                    btn_ChangeSettings.Visible = included;
                    btn_Setup.Visible = !included;
                    lbl_OnlineStatus.Visible = included;
                    lbl_RemoveDevice.Visible = included;
                }
                // Applies after whichever of the three branches ran, e.g. "Status: Disconnected,
                // Settings Changed".
                if (DeviceInfo.NewDeviceStatus ==
                    PrivaTixDeviceStatus.Changed)
                {
                    strStatus += ", Settings Changed";
                }
            }
            lbl_DeviceStatus_Line1.Text = strStatus;

            // When metrics are present, the totals are rewritten as backup plus pending and kept
            // on DeviceInfo; otherwise the last stored totals are shown, with null shown as 0.
            if(DeviceInfo.DeviceMetrics != null)
            {
                DeviceInfo.DeviceTotalByteCount =
                    DeviceInfo.DeviceMetrics.backup_size +
                    DeviceInfo.DeviceMetrics.pending_size;
                DeviceInfo.DeviceTotalFileCount =
                    DeviceInfo.DeviceMetrics.backup_count +
                    DeviceInfo.DeviceMetrics.pending_count;
            }

            lbl_DeviceStatus_Line2.Text = "Total Backup: " +
                ClientStatusView.FormatSizeHumanReadable(
                    DeviceInfo.DeviceTotalByteCount ?? 0);
            lbl_DeviceStatus_Line3.Text = "Files: " +
                ClientStatusView.FormatCountHumanReadable(
                    DeviceInfo.DeviceTotalFileCount ?? 0);

            string lblCurrentFileName = "";
            if (!string.IsNullOrEmpty(DeviceInfo.DeviceCurrentFileName))
            {
                string rightBit = DeviceInfo.DeviceCurrentFileName;
                // Long names are cut to 60 characters: the first 10, "...", then the last 47. A
                // 100-character path keeps characters 0–9 and 53–99.
                if (rightBit.Length > 60)
                {
                    rightBit = rightBit.Substring(0, 10) + "..." +
                        rightBit.Substring(rightBit.Length - 47);
                }
                if (DeviceInfo.DeviceReconciliationInProgress)
                {
                    lblCurrentFileName += "Reconciling: " + rightBit;
                }
                else
                {
                    lblCurrentFileName += "Backing up: " + rightBit;
                }
                // The tooltip carries the untruncated name.
                fileNameToolTip.SetToolTip(lbl_DeviceStatus_Line4, DeviceInfo.DeviceCurrentFileName);
            }
            lbl_DeviceStatus_Line4.Text = lblCurrentFileName;
        }

        private void btn_Setup_Click(object sender, EventArgs e)
        {
            OnIncludedChangedTo(true);
        }

        /// <summary>
        /// Removal goes ahead only if a RemoveDeviceClicked subscriber sets DialogResult to OK.
        /// </summary>
        private void lbl_RemoveDevice_Click(object sender, EventArgs e)
        {
            DialogEventArgs args = new DialogEventArgs();
            OnRemoveDeviceClicked(args);
            if (args.DialogResult == DialogResult.OK)
            {
                OnIncludedChangedTo(false);
            }
        }

        private void OnRemoveDeviceClicked(DialogEventArgs args)
        {
            // Copying to a local keeps an unsubscribe between the null check and the call from
            // causing a null call.
            EventHandler<DialogEventArgs> handler = RemoveDeviceClicked;
            if (handler != null)
            {
                handler(this, args);
            }
        }
        /// <summary>
        /// Maps the include/exclude choice onto NewDeviceStatus. Including an unmonitored device
        /// requests Added. Including a monitored one gives Changed if new rules are pending, else
        /// NoChange, which also cancels a pending removal. Excluding gives NoChange for an
        /// unmonitored device and Removed otherwise, and drops any pending rules.
        /// </summary>
        private void OnIncludedChangedTo(bool included)
        {
            if (included)
            {
                if (DeviceInfo.DeviceStatus == PrivaTixDeviceStatus.Unmonitored)
                {
                    if (!DeviceInfo.OkToAddDrive)
                    {
                        PrivaTixDriveErrorDialogArgs de =
                            new PrivaTixDriveErrorDialogArgs();
                        // DeviceName must be non-empty here; its first character is used as the
                        // drive letter.
                        de.DriveLetter = DeviceInfo.DeviceName[0];
                        de.DialogType =
                            PrivaTixViewType.UnableToAddDriveDialog;
                        UnableToAddDriveDialog dialog =
                            new UnableToAddDriveDialog(de);
                        // The dialog is modal and owned by the active form; the return below skips
                        // both the redraw and Rules_Changed.
                        dialog.ShowDialog(Form.ActiveForm);
                        dialog.Dispose();
                        return;
                    }
                    else
                    {
                        DeviceInfo.NewDeviceStatus =
                            PrivaTixDeviceStatus.Added;
                    }
                }
                else
                {
                    if (DeviceInfo.NewDeviceBackupRules == null)
                    {
                        DeviceInfo.NewDeviceStatus =
                            PrivaTixDeviceStatus.NoChange;
                    }
                    else
                    {
                        DeviceInfo.NewDeviceStatus =
                            PrivaTixDeviceStatus.Changed;
                    }
                }
            }
            else
            {
                if (DeviceInfo.DeviceStatus == PrivaTixDeviceStatus.Unmonitored)
                {
                    DeviceInfo.NewDeviceStatus =
                        PrivaTixDeviceStatus.NoChange;
                }
                else
                {
                    DeviceInfo.NewDeviceStatus =
                        PrivaTixDeviceStatus.Removed;
                }
                DeviceInfo.NewDeviceBackupRules = null;
            }
            // The redraw happens before Rules_Changed, so subscribers see the updated status text.
            RefreshDisplay();
            EventHandler handler = Rules_Changed;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
        /// <summary>
        /// Changes no state itself; handling is left to Rules_AdvancedClicked subscribers.
        /// </summary>
        private void btn_ChangeSettings_Click(object sender, EventArgs e)
        {
            EventHandler handler = Rules_AdvancedClicked;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            System.Drawing.Pen marching_ants = new System.Drawing.Pen(
                System.Drawing.Color.FromArgb(0xB1, 0xB1, 0xB1));
            for (int y = DevicePicture.Top; y < DevicePicture.Bottom; y += 4)
            {
                e.Graphics.DrawLine(marching_ants,
                                    DevicePicture.Left - 9,
                                    y,
                                    DevicePicture.Left - 9,
                                    y + 1);
            }
            marching_ants.Dispose();
        }

        private void lbl_DeviceStatus_Line4_Click(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(DeviceInfo.DeviceCurrentFileName))
            {
                // The quotes keep a path that contains spaces as one /select argument.
                System.Diagnostics.Process.Start("explorer.exe", string.Format("/select,\"{0}\"", DeviceInfo.DeviceCurrentFileName));
            }
        }
    }
}
