/*
 * A scrolling panel that shows one row control per device, each row placed at its index times its
 * height plus 2 pixels. SetDeviceList disposes every existing row, reorders the incoming entries
 * into connected, then other non-online, then online, and passes each to RefreshDeviceList.
 * RefreshDeviceList creates a row only when no existing row's DeviceInfo matches the entry. Backup
 * rows have their rule, advanced and remove events re-raised through this control's own events.
 * OnLayout repositions rows from their list index, so DeviceList order is the visual order.
 */
using LantaZo;
using ValtaTra.ViewEventArgs;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace ValtaTra
{
    public class DeviceInfoListControl : UserControl
    {
        /// <summary>
        /// Rows in display order. Both OnLayout and RefreshDeviceList derive each row's position
        /// from its index here, so a row removed from Controls must also be removed from this list.
        /// </summary>
        private List<DeviceInfoControl> DeviceList = new List<DeviceInfoControl>();

        #region View Events

        /// <summary>
        /// Only backup rows are wired to these events; MDRIVE and plain rows never raise them
        /// through this control.
        /// </summary>
        public event EventHandler Device_RulesChanged;

        public event EventHandler Device_AdvancedClicked;

        public event EventHandler<DialogEventArgs> Device_RemoveClicked;

        #endregion View Events

        #region Construction

        public DeviceInfoListControl() : this(null)
        {
        }

        public DeviceInfoListControl(DeviceInfoListArgs args)
        {
            InitializeComponent();

            //Set items to auto scroll with a nice smooth scroll a-la-chromium
            this.AutoScroll = true;
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            // Reading Handle forces the native window handle to be created now, before any rows
            // are added.
            var forcePop = Handle;

            if (args != null && args.DeviceList != null)
            {
                SetDeviceList(args.DeviceList);
            }
        }

        #endregion Construction

        #region Helpers

        private DeviceInfoControl CreateDevice(DeviceInfoArgs deviceInfo)
        {
            DeviceInfoControl device = null;

            // MDRIVE wins over ShowBackupRules, so such a device never gets backup events wired.
            if (deviceInfo.DeviceType == PrivaTixDeviceType.MDRIVE)
            {
                device = new DeviceMDriveInfoControl(deviceInfo);
            }
            else
            {
                if (deviceInfo.ShowBackupRules)
                {
                    DeviceBackupInfoControl backupDevice = new DeviceBackupInfoControl(deviceInfo);
                    backupDevice.Rules_Changed += new EventHandler(device_Rules_Changed);
                    backupDevice.Rules_AdvancedClicked += new EventHandler(device_Rules_AdvancedClicked);
                    backupDevice.RemoveDeviceClicked += new EventHandler<DialogEventArgs>(device_RemoveDeviceClicked);
                    device = backupDevice;
                }
                else
                {
                    device = new DeviceInfoControl(deviceInfo);
                }
            }

            device.RefreshDisplay();

            return device;
        }

        #endregion Helpers

        public void SetDeviceList(List<DeviceInfoArgs> newDeviceInfoList)
        {
            //Order list so connected, then backup, then online items get added in order
            this.InvokeIfRequired(() =>
            {
                // Every old row is removed and disposed here, so each entry in the new list gets a
                // freshly created control.
                foreach (var device in DeviceList)
                {
                    this.Controls.Remove(device);
                    device.Dispose();
                };

                DeviceList.Clear();
                
                // Passing a null list throws from Where. The three filters can overlap: a
                // connected ONLINE entry passes the first and third filters, but its second pass
                // through RefreshDeviceList finds the row already made and only refreshes it.
                var orderedDeviceList = newDeviceInfoList.Where(d => d.DeviceStatus == PrivaTixDeviceStatus.Connected).ToList();
                orderedDeviceList.AddRange(newDeviceInfoList.Where(d => d.DeviceStatus != PrivaTixDeviceStatus.Connected && d.DeviceType != PrivaTixDeviceType.ONLINE).ToList());
                orderedDeviceList.AddRange(newDeviceInfoList.Where(d => d.DeviceType == PrivaTixDeviceType.ONLINE).ToList());

                // Layout is suspended while rows are added, then PerformLayout runs OnLayout once
                // to place them all.
                this.SuspendLayout();
                //Look through all connected devices. First try to find a matching device in the 
                //current list. If not found, create a new status control and add to list of devices
                foreach (DeviceInfoArgs newDeviceInfo in orderedDeviceList)
                {
                    //Or try to update the device, or create a new device
                    RefreshDeviceList(newDeviceInfo);
                }

                this.ResumeLayout();
                this.PerformLayout();
            });
        }

        public void RefreshDeviceList(DeviceInfoArgs deviceInfo)
        {
            // An entry matches a row only when == holds against that row's DeviceInfo.
            DeviceInfoControl deviceControl = DeviceList.FirstOrDefault(d => d.DeviceInfo == deviceInfo);
            //Add new PrivaTix Device
            if (deviceControl == null)
            {
                deviceControl = CreateDevice(deviceInfo);
                DeviceList.Add(deviceControl);
                int rowIndex = DeviceList.Count - 1;
                deviceControl.Anchor = AnchorStyles.Top | AnchorStyles.Left;
                // For the third row (rowIndex 2) with height 40, y is 2*40 + 2*2 = 84 plus
                // AutoScrollPosition.Y. That term is zero or negative once scrolled, so the row
                // lands in content coordinates.
                deviceControl.Location = new Point(0, rowIndex * deviceControl.Height + rowIndex * 2 + this.AutoScrollPosition.Y);
                deviceControl.Width = this.Width - 20;
                this.Controls.Add(deviceControl);
            }

            deviceControl.RefreshDisplay();
        }

        /// <summary>
        /// Returning the current display location keeps the scroll position unchanged when a child
        /// row gets focus.
        /// </summary>
        protected override Point ScrollToControl(Control activeControl)
        {
            //Stop Automatic Scrolling
            return this.DisplayRectangle.Location;
        }

        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);
            for (int i = 0; i < DeviceList.Count; i++)
            {
                // Same formula as in RefreshDeviceList. Rerunning it on every layout closes the
                // gap a removed row leaves.
                DeviceList[i].Location = new Point(0, i * DeviceList[i].Height + i * 2 + this.AutoScrollPosition.Y);
            }
        }

        public void RemoveFromDeviceList(DeviceInfoArgs deviceInfo)
        {
            //Find any existing device controls and remove them
            DeviceInfoControl deviceControl = DeviceList.Where(d => d.DeviceInfo == deviceInfo).FirstOrDefault();

            if (deviceControl != null)
            {
                this.SuspendLayout();
                DeviceList.Remove(deviceControl);
                this.Controls.Remove(deviceControl);
                deviceControl.Dispose();
                // ResumeLayout lets the pending layout from the removal run, where OnLayout moves
                // later rows up.
                this.ResumeLayout();
            }
        }

        /// <summary>
        /// Rows are reset in place; none are removed or recreated.
        /// </summary>
        internal void Reset()
        {
            foreach (var item in DeviceList)
            {
                item.Reset();
            }
        }

        #region Drapper Events

        /// <summary>
        /// The original sender is passed on, so subscribers receive the row control rather than
        /// this list.
        /// </summary>
        private void device_Rules_Changed(object sender, EventArgs e)
        {
            Device_RulesChanged?.Invoke(sender, e);
        }

        private void device_Rules_AdvancedClicked(object sender, EventArgs e)
        {
            Device_AdvancedClicked?.Invoke(sender, e);
        }

        private void device_RemoveDeviceClicked(object sender, DialogEventArgs e)
        {
            Device_RemoveClicked?.Invoke(sender, e);
        }

        #endregion Drapper Events

        #region Windows Generated Methods

        #region Private Members

        private IContainer components;

        #endregion Private Members

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // InitializeComponent never assigns components, so this guard skips it unless
            // something else sets it.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // DeviceInfoListControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.BackColor = System.Drawing.Color.Transparent;
            this.DoubleBuffered = true;
            this.Name = "DeviceInfoListControl";
            this.Size = new System.Drawing.Size(570, 226);
            this.ResumeLayout(false);
        }

        #endregion Component Designer generated code

        #endregion Windows Generated Methods
    }
}
