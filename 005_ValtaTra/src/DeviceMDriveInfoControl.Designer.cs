namespace ValtaTra
{
    partial class DeviceMDriveInfoControl
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            this.lbl_Description = new System.Windows.Forms.Label();
            this.lbl_OnlineStatus = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.DevicePicture)).BeginInit();
            this.SuspendLayout();
            // 
            // lbl_DeviceName
            // 
            this.lbl_DeviceName.ForeColor = System.Drawing.Color.White;
            this.lbl_DeviceName.Location = new System.Drawing.Point(158, 19);
            this.lbl_DeviceName.Size = new System.Drawing.Size(77, 13);
            this.lbl_DeviceName.Text = "DeviceName";
            // 
            // lbl_DeviceStatus_Line1
            // 
            this.lbl_DeviceStatus_Line1.Location = new System.Drawing.Point(158, 35);
            this.lbl_DeviceStatus_Line1.Size = new System.Drawing.Size(49, 13);
            this.lbl_DeviceStatus_Line1.Text = "Storage:";
            // 
            // lbl_DeviceStatus_Line2
            // 
            this.lbl_DeviceStatus_Line2.Location = new System.Drawing.Point(158, 51);
            this.lbl_DeviceStatus_Line2.Size = new System.Drawing.Size(32, 13);
            this.lbl_DeviceStatus_Line2.Text = "Files:";
            // 
            // DevicePicture
            // 
            this.DevicePicture.Location = new System.Drawing.Point(80, 11);
            // 
            // lbl_Description
            // 
            this.lbl_Description.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lbl_Description.AutoSize = true;
            this.lbl_Description.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lbl_Description.ForeColor = System.Drawing.Color.White;
            this.lbl_Description.Location = new System.Drawing.Point(260, 19);
            this.lbl_Description.Margin = new System.Windows.Forms.Padding(3, 0, 24, 0);
            this.lbl_Description.Name = "lbl_Description";
            this.lbl_Description.Size = new System.Drawing.Size(253, 52);
            this.lbl_Description.TabIndex = 4;
            this.lbl_Description.Text = "The (m:) Drive is an online drive that follows you\r\neverywhere. Save files to your (m:) Drive from any\r\nlocal application. Add new files from anywhere with\r\nour web-based uploader.";
            // 
            // lbl_OnlineStatus
            // 
            this.lbl_OnlineStatus.AutoSize = true;
            this.lbl_OnlineStatus.BackColor = System.Drawing.Color.Transparent;
            this.lbl_OnlineStatus.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.lbl_OnlineStatus.ForeColor = System.Drawing.Color.FromArgb(56, 216, 138);
            this.lbl_OnlineStatus.Location = new System.Drawing.Point(14, 41);
            this.lbl_OnlineStatus.Name = "lbl_OnlineStatus";
            this.lbl_OnlineStatus.Size = new System.Drawing.Size(42, 13);
            this.lbl_OnlineStatus.TabIndex = 5;
            this.lbl_OnlineStatus.Text = "Online";
            // 
            // panel1
            // 
            this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.panel1.BackColor = System.Drawing.Color.FromArgb(130, 137, 140);
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(530, 2);
            this.panel1.TabIndex = 6;
            // 
            // DeviceMDriveInfoControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.BackColor = System.Drawing.Color.FromArgb(76, 86, 90);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.lbl_OnlineStatus);
            this.Controls.Add(this.lbl_Description);
            this.Name = "DeviceMDriveInfoControl";
            this.Size = new System.Drawing.Size(530, 96);
            this.Controls.SetChildIndex(this.lbl_Description, 0);
            this.Controls.SetChildIndex(this.lbl_DeviceStatus_Line2, 0);
            this.Controls.SetChildIndex(this.lbl_DeviceStatus_Line1, 0);
            this.Controls.SetChildIndex(this.lbl_DeviceName, 0);
            this.Controls.SetChildIndex(this.DevicePicture, 0);
            this.Controls.SetChildIndex(this.lbl_OnlineStatus, 0);
            this.Controls.SetChildIndex(this.panel1, 0);
            ((System.ComponentModel.ISupportInitialize)(this.DevicePicture)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label lbl_Description;
        private System.Windows.Forms.Label lbl_OnlineStatus;
        private System.Windows.Forms.Panel panel1;
    }
}
