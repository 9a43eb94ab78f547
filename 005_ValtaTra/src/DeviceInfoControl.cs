/*
 * A WinForms control that shows one device's icon, name and two status lines, all drawn from the
 * DeviceInfoArgs passed to its constructor. The constructor clears the designer's placeholder text
 * and stores the args. RefreshDisplay then moves to the UI thread if needed and rebuilds the
 * labels from the args' current values, setting DeviceType along the way, which loads the icon
 * from an embedded resource. Reset clears the args' pending New* values and redraws.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace ValtaTra
{
    public class DeviceInfoControl : UserControl
    {
        /// <summary>
        /// Holds designer components; Dispose releases it only when disposing managed resources.
        /// </summary>
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// The label fields are protected so subclasses overriding SetDeviceName or RefreshDisplay
        /// can reach them.
        /// </summary>
        protected Label lbl_DeviceName;
        protected Label lbl_DeviceStatus_Line1;
        protected Label lbl_DeviceStatus_Line2;
        protected PictureBox DevicePicture;

        /// <summary>
        /// Set only in the constructor, so the control tracks one args object for its life; each
        /// refresh re-reads that object's current values.
        /// </summary>
        public DeviceInfoArgs DeviceInfo { get; private set; }
        public Image DeviceImage { get; private set; }

        public PrivaTixDeviceType DeviceType
        {
            // Write-only: it resolves the enum to an embedded resource name, loads the image,
            // keeps it in DeviceImage and shows it in DevicePicture.
            set
            {
                string resourceStreamName = "ValtaTra.";
                switch (value)
                {
                    case PrivaTixDeviceType.IPHONE:
                        resourceStreamName += "BigIcon-iPhone.png";
                        break;
                    case PrivaTixDeviceType.ONLINE:
                        resourceStreamName += "mDrive70.png";
                        break;
                    case PrivaTixDeviceType.WINDOWS_FIXED:
                    case PrivaTixDeviceType.WINDOWS_REMOVABLE:
                    case PrivaTixDeviceType.SHUTTLE_DRIVE:
                        resourceStreamName += "BigIcon-ExternalDrive.png";
                        break;
                    case PrivaTixDeviceType.WINDOWS_SYSTEM:
                    case PrivaTixDeviceType.OSX:
                        resourceStreamName += "BigIcon-Computer.png";
                        break;
                }
                // Only the listed device types map to an icon file. Any other value leaves the
                // name as the bare "ValtaTra." prefix, which matches no image resource.
                DeviceImage = Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceStreamName));
                DevicePicture.Image = DeviceImage;
            }
        }

        /// <summary>
        /// Chains to the main constructor with null args, so RefreshDisplay leaves the labels blank
        /// until there is a DeviceInfo.
        /// </summary>
        public DeviceInfoControl()
            : this(null)
        {
        }

        public DeviceInfoControl(DeviceInfoArgs args)
        {
            InitializeComponent();

            // Clears the designer's placeholder texts such as "Device Name" before any refresh.
            lbl_DeviceName.Text = "";
            lbl_DeviceStatus_Line1.Text = "";
            lbl_DeviceStatus_Line2.Text = "";

            // Force the handle created so that invoke required functions will work
            IntPtr h = this.Handle;

            DeviceInfo = args;
        }

        public virtual void RefreshDisplay()
        {
            // Invoke runs the work synchronously on the thread that owns the handle, so background
            // callers may call this safely.
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(delegate() { RefreshDisplay_DoWork(); }));
            }
            else
            {
                RefreshDisplay_DoWork();
            }
        }

        /// <summary>
        /// Virtual hook for how the name is shown; it is called only after DeviceInfo has been
        /// checked for null.
        /// </summary>
        protected virtual void SetDeviceName()
        {
            lbl_DeviceName.Text = DeviceInfo.DeviceName;
        }

        private void RefreshDisplay_DoWork()
        {
            // Both status lines are cleared first so text from an earlier status never lingers.
            // When DeviceInfo is null, the name and image keep whatever they showed before.
            lbl_DeviceStatus_Line1.Text = "";
            lbl_DeviceStatus_Line2.Text = "";

            if (DeviceInfo != null)
            {
                SetDeviceName();
                DeviceType = DeviceInfo.DeviceType;

                string statusText = "";
                switch (DeviceInfo.DeviceStatus)
                {
                    case PrivaTixDeviceStatus.AlreadyUploadedViaBroadband:
                        statusText = "already uploaded via broadband";
                        break;
                    // These two have other names as well (Local, Idle, RemoteOnly...), so their
                    // enum name is not the word to show.
                    case PrivaTixDeviceStatus.Connected:
                        statusText = "connected";
                        break;
                    case PrivaTixDeviceStatus.Disconnected:
                        statusText = "disconnected";
                        break;
                    default:
                        // The enum name is lowercased, so Loaded shows as "The device is loaded".
                        // The multi-word statuses above get their own spaced wording.
                        statusText = DeviceInfo.DeviceStatus.ToString().ToLower();
                        break;
                }

                if (statusText != string.Empty)
                {
                    lbl_DeviceStatus_Line1.Text = "The device is " + statusText;
                }

                if (DeviceInfo.ShuttleDriveTrackingNumber != null && DeviceInfo.ShuttleDriveTrackingNumber.Length > 0)
                {
                    lbl_DeviceStatus_Line2.Text = "Tracking number: " + DeviceInfo.ShuttleDriveTrackingNumber;
                }

                if (DeviceInfo.DeviceStatus == PrivaTixDeviceStatus.Idle ||
                    DeviceInfo.DeviceStatus == PrivaTixDeviceStatus.Loaded)
                {
                    if (DeviceInfo.DeviceTotalByteCount != null && DeviceInfo.DeviceTotalByteCount.HasValue)
                    {
                        if (DeviceInfo.DeviceStatus == PrivaTixDeviceStatus.Idle)
                        {
                            lbl_DeviceStatus_Line2.Text = "Currently backing up ";
                        }
                        else
                        {
                            lbl_DeviceStatus_Line2.Text = "Shuttle Drive contains ";
                        }
                        // For example, Idle with 12345 files gives "Currently backing up <size>
                        // and 12,345 files.". N0 adds group separators for the current culture.
                        lbl_DeviceStatus_Line2.Text += ClientStatusView.FormatSizeHumanReadable(DeviceInfo.DeviceTotalByteCount.Value) + " and ";
                    }

                    if (DeviceInfo.DeviceTotalFileCount != null && DeviceInfo.DeviceTotalFileCount.HasValue)
                    {
                        lbl_DeviceStatus_Line2.Text += DeviceInfo.DeviceTotalFileCount.Value.ToString("N0") + " files.";
                    }
                }
            }
        }

        public void Reset()
        {
            // Dereferences DeviceInfo, so it needs a control built with non-null args. The redraw
            // reads DeviceStatus, not NewDeviceStatus.
            DeviceInfo.NewDeviceStatus = PrivaTixDeviceStatus.NoChange;
            DeviceInfo.NewDeviceBackupRules = null;
            DeviceInfo.NewDeviceSelectedByteCount = null;
            RefreshDisplay();
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Child controls are released by base.Dispose; this only disposes the designer
            // container.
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
            this.DevicePicture = new System.Windows.Forms.PictureBox();
            this.lbl_DeviceName = new System.Windows.Forms.Label();
            this.lbl_DeviceStatus_Line1 = new System.Windows.Forms.Label();
            this.lbl_DeviceStatus_Line2 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.DevicePicture)).BeginInit();
            this.SuspendLayout();
            // 
            // DevicePicture
            // 
            this.DevicePicture.Location = new System.Drawing.Point(3, 3);
            this.DevicePicture.Name = "DevicePicture";
            this.DevicePicture.Size = new System.Drawing.Size(70, 70);
            this.DevicePicture.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.DevicePicture.TabIndex = 0;
            this.DevicePicture.TabStop = false;
            // 
            // lbl_DeviceName
            // 
            this.lbl_DeviceName.AutoSize = true;
            this.lbl_DeviceName.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.lbl_DeviceName.ForeColor = System.Drawing.Color.FromArgb(201, 201, 201);
            this.lbl_DeviceName.Location = new System.Drawing.Point(79, 10);
            this.lbl_DeviceName.Name = "lbl_DeviceName";
            this.lbl_DeviceName.Size = new System.Drawing.Size(80, 13);
            this.lbl_DeviceName.TabIndex = 1;
            this.lbl_DeviceName.Text = "Device Name";
            // 
            // lbl_DeviceStatus_Line1
            // 
            this.lbl_DeviceStatus_Line1.AutoSize = true;
            this.lbl_DeviceStatus_Line1.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lbl_DeviceStatus_Line1.ForeColor = System.Drawing.Color.White;
            this.lbl_DeviceStatus_Line1.Location = new System.Drawing.Point(79, 26);
            this.lbl_DeviceStatus_Line1.Margin = new System.Windows.Forms.Padding(3, 3, 3, 0);
            this.lbl_DeviceStatus_Line1.Name = "lbl_DeviceStatus_Line1";
            this.lbl_DeviceStatus_Line1.Size = new System.Drawing.Size(69, 13);
            this.lbl_DeviceStatus_Line1.TabIndex = 2;
            this.lbl_DeviceStatus_Line1.Text = "Status Line 1";
            // 
            // lbl_DeviceStatus_Line2
            // 
            this.lbl_DeviceStatus_Line2.AutoSize = true;
            this.lbl_DeviceStatus_Line2.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lbl_DeviceStatus_Line2.ForeColor = System.Drawing.Color.White;
            this.lbl_DeviceStatus_Line2.Location = new System.Drawing.Point(79, 42);
            this.lbl_DeviceStatus_Line2.Margin = new System.Windows.Forms.Padding(3, 3, 3, 0);
            this.lbl_DeviceStatus_Line2.Name = "lbl_DeviceStatus_Line2";
            this.lbl_DeviceStatus_Line2.Size = new System.Drawing.Size(69, 13);
            this.lbl_DeviceStatus_Line2.TabIndex = 3;
            this.lbl_DeviceStatus_Line2.Text = "Status Line 2";
            // 
            // DeviceInfoControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.lbl_DeviceStatus_Line2);
            this.Controls.Add(this.lbl_DeviceStatus_Line1);
            this.Controls.Add(this.lbl_DeviceName);
            this.Controls.Add(this.DevicePicture);
            this.DoubleBuffered = true;
            this.Name = "DeviceInfoControl";
            this.Size = new System.Drawing.Size(450, 76);
            ((System.ComponentModel.ISupportInitialize)(this.DevicePicture)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
