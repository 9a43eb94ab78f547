namespace ValtaTra
{
    partial class DeviceBackupInfoControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources =
                new System.ComponentModel.ComponentResourceManager(
                typeof(DeviceBackupInfoControl));
            this.lbl_DeviceStatus_Line4 = new System.Windows.Forms.Label();
            this.lbl_DeviceStatus_Line3 = new System.Windows.Forms.Label();
            this.pnl_Highlight = new System.Windows.Forms.Panel();
            this.btn_ChangeSettings = new CustomButton();
            this.btn_Setup = new CustomButton();
            this.lbl_RemoveDevice = new System.Windows.Forms.LinkLabel();
            this.lbl_OnlineStatus = new System.Windows.Forms.Label();
            this.fileNameToolTip = new System.Windows.Forms.ToolTip(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.DevicePicture))
                .BeginInit();
            this.SuspendLayout();
            // 
            // lbl_DeviceName
            // 
            this.lbl_DeviceName.ForeColor = System.Drawing.Color.White;
            this.lbl_DeviceName.Location = new System.Drawing.Point(158, 10);
            this.lbl_DeviceName.Margin = new System.Windows.Forms.Padding(3, 3, 3, 0);
            this.lbl_DeviceName.Size = new System.Drawing.Size(80, 13);
            this.lbl_DeviceName.Text = "Device Name";
            // 
            // lbl_DeviceStatus_Line1
            // 
            this.lbl_DeviceStatus_Line1.Location = new System.Drawing.Point(158, 25);
            this.lbl_DeviceStatus_Line1.Size = new System.Drawing.Size(69, 13);
            this.lbl_DeviceStatus_Line1.Text = "Status Line 1";
            // 
            // lbl_DeviceStatus_Line2
            // 
            this.lbl_DeviceStatus_Line2.Location = new System.Drawing.Point(158, 39);
            this.lbl_DeviceStatus_Line2.Size = new System.Drawing.Size(69, 13);
            this.lbl_DeviceStatus_Line2.Text = "Status Line 2";
            // 
            // DevicePicture
            // 
            this.DevicePicture.Location = new System.Drawing.Point(80, 10);
            this.DevicePicture.Margin = new System.Windows.Forms.Padding(7, 7, 11, 7);
            // 
            // lbl_DeviceStatus_Line4
            // 
            this.lbl_DeviceStatus_Line4.AutoSize = true;
            this.lbl_DeviceStatus_Line4.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lbl_DeviceStatus_Line4.Font = new System.Drawing.Font(
                "Tahoma", 11F, System.Drawing.FontStyle.Regular,
                System.Drawing.GraphicsUnit.Pixel);
            this.lbl_DeviceStatus_Line4.ForeColor = System.Drawing.Color.White;
            this.lbl_DeviceStatus_Line4.Location = new System.Drawing.Point(158, 67);
            this.lbl_DeviceStatus_Line4.Margin = new System.Windows.Forms.Padding(3);
            this.lbl_DeviceStatus_Line4.Name = "lbl_DeviceStatus_Line4";
            this.lbl_DeviceStatus_Line4.Size = new System.Drawing.Size(394, 13);
            this.lbl_DeviceStatus_Line4.TabIndex = 11;
            this.lbl_DeviceStatus_Line4.Text =
                "Status Line 4 Status Line 4 Status Line 4 Status Line 4 Status Line 4 Status Line 4" +
                "\r\n";
            this.lbl_DeviceStatus_Line4.Click += new System.EventHandler(
                this.lbl_DeviceStatus_Line4_Click);
            // 
            // lbl_DeviceStatus_Line3
            // 
            this.lbl_DeviceStatus_Line3.AutoSize = true;
            this.lbl_DeviceStatus_Line3.Font = new System.Drawing.Font(
                "Tahoma", 11F, System.Drawing.FontStyle.Regular,
                System.Drawing.GraphicsUnit.Pixel);
            this.lbl_DeviceStatus_Line3.ForeColor = System.Drawing.Color.White;
            this.lbl_DeviceStatus_Line3.Location = new System.Drawing.Point(158, 53);
            this.lbl_DeviceStatus_Line3.Margin = new System.Windows.Forms.Padding(3, 3, 3, 0);
            this.lbl_DeviceStatus_Line3.Name = "lbl_DeviceStatus_Line3";
            this.lbl_DeviceStatus_Line3.Size = new System.Drawing.Size(394, 13);
            this.lbl_DeviceStatus_Line3.TabIndex = 6;
            this.lbl_DeviceStatus_Line3.Text =
                "Status Line 3 Status Line 3 Status Line 3 Status Line 3 Status Line 3 Status Line 3" +
                "\r\n";
            // 
            // pnl_Highlight
            // 
            this.pnl_Highlight.Anchor = (
                (System.Windows.Forms.AnchorStyles)(
                    ((System.Windows.Forms.AnchorStyles.Top
                        | System.Windows.Forms.AnchorStyles.Left)
                            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnl_Highlight.BackColor = System.Drawing.Color.FromArgb(
                ((int)(((byte)(130)))),
                ((int)(((byte)(137)))),
                ((int)(((byte)(140)))));
            this.pnl_Highlight.Location = new System.Drawing.Point(0, 0);
            this.pnl_Highlight.Name = "pnl_Highlight";
            this.pnl_Highlight.Size = new System.Drawing.Size(530, 2);
            this.pnl_Highlight.TabIndex = 13;
            // 
            // btn_ChangeSettings
            // 
            this.btn_ChangeSettings.Anchor = ((System.Windows.Forms.AnchorStyles)(
                (System.Windows.Forms.AnchorStyles.Top
                    | System.Windows.Forms.AnchorStyles.Right)));
            this.btn_ChangeSettings.BackColor = System.Drawing.Color.Transparent;
            this.btn_ChangeSettings.BackgroundImage = ((
                System.Drawing.Image)(resources.GetObject(
                "btn_ChangeSettings.BackgroundImage")));
            this.btn_ChangeSettings.BackgroundImageLayout =
                System.Windows.Forms.ImageLayout.Stretch;
            this.btn_ChangeSettings.FlatAppearance.BorderSize = 0;
            this.btn_ChangeSettings.FlatAppearance.MouseDownBackColor =
                System.Drawing.Color.Transparent;
            this.btn_ChangeSettings.FlatAppearance.MouseOverBackColor =
                System.Drawing.Color.Transparent;
            this.btn_ChangeSettings.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btn_ChangeSettings.Font = new System.Drawing.Font(
                "Tahoma", 11F, System.Drawing.FontStyle.Bold,
                System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.btn_ChangeSettings.ForeColor = System.Drawing.Color.Black;
            this.btn_ChangeSettings.ImageDisabled = "Button-116_25-Disabled.png";
            this.btn_ChangeSettings.ImageEnabled = "Button-116_25-Enabled.png";
            this.btn_ChangeSettings.ImageHighlighted = "Button-116_25-Highlighted.png";
            this.btn_ChangeSettings.ImagePressed = "Button-116_25-Pressed.png";
            this.btn_ChangeSettings.Location = new System.Drawing.Point(390, 27);
            this.btn_ChangeSettings.Name = "btn_ChangeSettings";
            this.btn_ChangeSettings.Size = new System.Drawing.Size(116, 25);
            this.btn_ChangeSettings.TabIndex = 14;
            this.btn_ChangeSettings.Text = "Change Settings";
            this.btn_ChangeSettings.UseVisualStyleBackColor = false;
            this.btn_ChangeSettings.Click += new System.EventHandler(
                this.btn_ChangeSettings_Click);
            // 
            // btn_Setup
            // 
            this.btn_Setup.BackColor = System.Drawing.Color.Transparent;
            this.btn_Setup.BackgroundImage = ((
                System.Drawing.Image)(resources.GetObject(
                "btn_Setup.BackgroundImage")));
            this.btn_Setup.BackgroundImageLayout =
                System.Windows.Forms.ImageLayout.Stretch;
            this.btn_Setup.FlatAppearance.BorderSize = 0;
            this.btn_Setup.FlatAppearance.MouseDownBackColor =
                System.Drawing.Color.Transparent;
            this.btn_Setup.FlatAppearance.MouseOverBackColor =
                System.Drawing.Color.Transparent;
            this.btn_Setup.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btn_Setup.Font = new System.Drawing.Font(
                "Tahoma", 11F, System.Drawing.FontStyle.Bold,
                System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.btn_Setup.ForeColor = System.Drawing.Color.Black;
            this.btn_Setup.ImageDisabled = "Button-55_25-Disabled.png";
            this.btn_Setup.ImageEnabled = "Button-55_25-Enabled.png";
            this.btn_Setup.ImageHighlighted = "Button-55_25-Highlighted.png";
            this.btn_Setup.ImagePressed = "Button-55_25-Pressed.png";
            this.btn_Setup.Location = new System.Drawing.Point(8, 33);
            this.btn_Setup.Name = "btn_Setup";
            this.btn_Setup.Size = new System.Drawing.Size(55, 25);
            this.btn_Setup.TabIndex = 15;
            this.btn_Setup.Text = "Setup";
            this.btn_Setup.UseVisualStyleBackColor = false;
            this.btn_Setup.Click += new System.EventHandler(this.btn_Setup_Click);
            // 
            // lbl_RemoveDevice
            // 
            this.lbl_RemoveDevice.ActiveLinkColor =
                System.Drawing.Color.DarkGray;
            this.lbl_RemoveDevice.Anchor = (
                (System.Windows.Forms.AnchorStyles)(
                    (
                        System.Windows.Forms.AnchorStyles.Top
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lbl_RemoveDevice.AutoSize = true;
            this.lbl_RemoveDevice.BackColor = System.Drawing.Color.Transparent;
            this.lbl_RemoveDevice.DisabledLinkColor =
                System.Drawing.Color.DarkGray;
            this.lbl_RemoveDevice.Font = new System.Drawing.Font(
                "Microsoft Sans Serif", 7F, System.Drawing.FontStyle.Underline);
            this.lbl_RemoveDevice.ForeColor = System.Drawing.Color.DarkGray;
            this.lbl_RemoveDevice.LinkColor = System.Drawing.Color.DarkGray;
            this.lbl_RemoveDevice.Location = new System.Drawing.Point(407, 51);
            this.lbl_RemoveDevice.Name = "lbl_RemoveDevice";
            this.lbl_RemoveDevice.Size = new System.Drawing.Size(82, 13);
            this.lbl_RemoveDevice.TabIndex = 16;
            this.lbl_RemoveDevice.TabStop = true;
            this.lbl_RemoveDevice.Text = "Remove Device";
            this.lbl_RemoveDevice.VisitedLinkColor = System.Drawing.Color.DarkGray;
            this.lbl_RemoveDevice.Click += new System.EventHandler(
                this.lbl_RemoveDevice_Click);
            // 
            // lbl_OnlineStatus
            // 
            this.lbl_OnlineStatus.AutoSize = true;
            this.lbl_OnlineStatus.BackColor = System.Drawing.Color.Transparent;
            this.lbl_OnlineStatus.Font = new System.Drawing.Font(
                "Tahoma", 11F, System.Drawing.FontStyle.Bold,
                System.Drawing.GraphicsUnit.Pixel);
            this.lbl_OnlineStatus.ForeColor = System.Drawing.Color.FromArgb(
                ((int)(((byte)(56)))),
                ((int)(((byte)(216)))),
                ((int)(((byte)(138)))));
            this.lbl_OnlineStatus.Location = new System.Drawing.Point(14, 41);
            this.lbl_OnlineStatus.Name = "lbl_OnlineStatus";
            this.lbl_OnlineStatus.Size = new System.Drawing.Size(42, 13);
            this.lbl_OnlineStatus.TabIndex = 17;
            this.lbl_OnlineStatus.Text = "Online";
            // 
            // DeviceBackupInfoControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.BackColor = System.Drawing.Color.FromArgb(
                ((int)(((byte)(76)))),
                ((int)(((byte)(86)))),
                ((int)(((byte)(90)))));
            this.Controls.Add(this.lbl_OnlineStatus);
            this.Controls.Add(this.btn_ChangeSettings);
            this.Controls.Add(this.lbl_RemoveDevice);
            this.Controls.Add(this.pnl_Highlight);
            this.Controls.Add(this.lbl_DeviceStatus_Line3);
            this.Controls.Add(this.lbl_DeviceStatus_Line4);
            this.Controls.Add(this.btn_Setup);
            this.DoubleBuffered = false;
            this.Name = "DeviceBackupInfoControl";
            this.Size = new System.Drawing.Size(530, 96);
            this.Controls.SetChildIndex(this.btn_Setup, 0);
            this.Controls.SetChildIndex(this.lbl_DeviceStatus_Line4, 0);
            this.Controls.SetChildIndex(this.lbl_DeviceStatus_Line3, 0);
            this.Controls.SetChildIndex(this.pnl_Highlight, 0);
            this.Controls.SetChildIndex(this.lbl_RemoveDevice, 0);
            this.Controls.SetChildIndex(this.btn_ChangeSettings, 0);
            this.Controls.SetChildIndex(this.lbl_OnlineStatus, 0);
            this.Controls.SetChildIndex(this.lbl_DeviceStatus_Line2, 0);
            this.Controls.SetChildIndex(this.DevicePicture, 0);
            this.Controls.SetChildIndex(this.lbl_DeviceStatus_Line1, 0);
            this.Controls.SetChildIndex(this.lbl_DeviceName, 0);
            ((System.ComponentModel.ISupportInitialize)(
                this.DevicePicture)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        protected System.Windows.Forms.Label lbl_DeviceStatus_Line4;
        protected System.Windows.Forms.Label lbl_DeviceStatus_Line3;
        private System.Windows.Forms.Panel pnl_Highlight;
        private CustomButton btn_ChangeSettings;
        private CustomButton btn_Setup;
        private System.Windows.Forms.LinkLabel lbl_RemoveDevice;
        private System.Windows.Forms.Label lbl_OnlineStatus;
        private System.Windows.Forms.ToolTip fileNameToolTip;
    }
}
