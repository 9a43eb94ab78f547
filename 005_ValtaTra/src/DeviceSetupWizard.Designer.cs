namespace ValtaTra
{
    partial class DeviceSetupWizard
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
            this.pnl_Pages = new System.Windows.Forms.Panel();
            this.pnl_Welcome = new System.Windows.Forms.Panel();
            this.pnl_DeviceList = new System.Windows.Forms.Panel();
            this.deviceInfoList = new ValtaTra.DeviceInfoListControl();
            this.pnl_AdvancedBackupRules = new System.Windows.Forms.Panel();
            this.lbl_AdvancedBackupRules_Header = new System.Windows.Forms.Label();
            this.pic_AdvancedBackupRules_Device = new System.Windows.Forms.PictureBox();
            this.lnk_AdvancedBackupRules_UncheckAll = new System.Windows.Forms.LinkLabel();
            this.pnl_AdvancedRuleSelection_Control = new ValtaTra.BackupRuleSelectionControl();
            this.pnl_PromptForShuttle = new System.Windows.Forms.Panel();
            this.rb_PromptForShuttle_Yes = new System.Windows.Forms.RadioButton();
            this.rb_PromptForShuttle_No = new System.Windows.Forms.RadioButton();
            this.pnl_EnterBillingInfo = new System.Windows.Forms.Panel();
            this.ctl_EnterBillingInfo_BillingInfo = new ValtaTra.BillingInfoControl();
            this.pnl_EnterShuttleInfo = new System.Windows.Forms.Panel();
            this.ctl_EnterShuttleInfo_Address = new ValtaTra.AddressControl();
            this.pnl_ShuttleDriveAdded = new System.Windows.Forms.Panel();
            this.pnl_Finished = new System.Windows.Forms.Panel();
            this.pnl_ShuttleDriveProhibited = new System.Windows.Forms.Panel();
            this.pnl_Canceled = new System.Windows.Forms.Panel();
            this.lbl_SelectionSize = new System.Windows.Forms.Label();
            this.lnk_UpgradeAccount = new System.Windows.Forms.LinkLabel();
            this.lbl_Status = new System.Windows.Forms.Label();
            this.btn_Cancel = new CustomButton();
            this.btn_Next = new CustomButton();
            System.Windows.Forms.Label lbl_Welcome_Header = new System.Windows.Forms.Label();
            System.Windows.Forms.Label lbl_Welcome_Body = new System.Windows.Forms.Label();
            System.Windows.Forms.Label lbl_DeviceList_Header = new System.Windows.Forms.Label();
            System.Windows.Forms.Label lbl_DeviceList_Body = new System.Windows.Forms.Label();
            System.Windows.Forms.Label lbl_AdvancedBackupRules_Body = new System.Windows.Forms.Label();
            System.Windows.Forms.Label lbl_PromptForShuttle_Header = new System.Windows.Forms.Label();
            System.Windows.Forms.Label lbl_PromptForShuttle_Body = new System.Windows.Forms.Label();
            System.Windows.Forms.Label lbl_EnterBillingInfo_Header = new System.Windows.Forms.Label();
            System.Windows.Forms.Label lbl_EnterBillingInfo_Body = new System.Windows.Forms.Label();
            System.Windows.Forms.Label lbl_EnterShuttleInfo_Header = new System.Windows.Forms.Label();
            System.Windows.Forms.Label lbl_EnterShuttleInfo_Body = new System.Windows.Forms.Label();
            System.Windows.Forms.Label lbl_ShuttleDriveAdded_Header = new System.Windows.Forms.Label();
            System.Windows.Forms.Label lbl_ShuttleDriveAdded_Body = new System.Windows.Forms.Label();
            System.Windows.Forms.Label lbl_Finished_Header = new System.Windows.Forms.Label();
            System.Windows.Forms.Label lbl_Finished_Body = new System.Windows.Forms.Label();
            System.Windows.Forms.Label lbl_ShuttleDriveProhibited_Header = new System.Windows.Forms.Label();
            System.Windows.Forms.Label lbl_ShuttleDriveProhibited_Body = new System.Windows.Forms.Label();
            System.Windows.Forms.Label lbl_Canceled_Header = new System.Windows.Forms.Label();
            System.Windows.Forms.Label lbl_Canceled_Body = new System.Windows.Forms.Label();
            System.Drawing.Font headerFont = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.pnl_Pages.SuspendLayout();
            this.pnl_Welcome.SuspendLayout();
            this.pnl_DeviceList.SuspendLayout();
            this.pnl_AdvancedBackupRules.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pic_AdvancedBackupRules_Device)).BeginInit();
            this.pnl_PromptForShuttle.SuspendLayout();
            this.pnl_EnterBillingInfo.SuspendLayout();
            this.pnl_EnterShuttleInfo.SuspendLayout();
            this.pnl_ShuttleDriveAdded.SuspendLayout();
            this.pnl_Finished.SuspendLayout();
            this.pnl_ShuttleDriveProhibited.SuspendLayout();
            this.pnl_Canceled.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnl_Pages
            // 
            this.pnl_Pages.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnl_Pages.Controls.Add(this.pnl_Welcome);
            this.pnl_Pages.Controls.Add(this.pnl_DeviceList);
            this.pnl_Pages.Controls.Add(this.pnl_AdvancedBackupRules);
            this.pnl_Pages.Controls.Add(this.pnl_PromptForShuttle);
            this.pnl_Pages.Controls.Add(this.pnl_EnterBillingInfo);
            this.pnl_Pages.Controls.Add(this.pnl_EnterShuttleInfo);
            this.pnl_Pages.Controls.Add(this.pnl_ShuttleDriveAdded);
            this.pnl_Pages.Controls.Add(this.pnl_Finished);
            this.pnl_Pages.Controls.Add(this.pnl_ShuttleDriveProhibited);
            this.pnl_Pages.Controls.Add(this.pnl_Canceled);
            this.pnl_Pages.Location = new System.Drawing.Point(0, 0);
            this.pnl_Pages.Name = "pnl_Pages";
            this.pnl_Pages.Size = new System.Drawing.Size(570, 400);
            this.pnl_Pages.TabIndex = 0;
            // 
            // pnl_Welcome
            // 
            this.pnl_Welcome.Controls.Add(lbl_Welcome_Header);
            this.pnl_Welcome.Controls.Add(lbl_Welcome_Body);
            this.pnl_Welcome.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnl_Welcome.Name = "pnl_Welcome";
            this.pnl_Welcome.TabIndex = 0;
            // 
            // lbl_Welcome_Header
            // 
            lbl_Welcome_Header.AutoSize = true;
            lbl_Welcome_Header.Font = headerFont;
            lbl_Welcome_Header.Location = new System.Drawing.Point(3, 3);
            lbl_Welcome_Header.Name = "lbl_Welcome_Header";
            lbl_Welcome_Header.Text = "Welcome to PrivaTix";
            // 
            // lbl_Welcome_Body
            // 
            lbl_Welcome_Body.Location = new System.Drawing.Point(3, 28);
            lbl_Welcome_Body.Name = "lbl_Welcome_Body";
            lbl_Welcome_Body.Size = new System.Drawing.Size(564, 80);
            lbl_Welcome_Body.Text = "This wizard helps you choose the drives and folders to back up.\r\n\r\n" +
                "Click Next to see the drives of this computer and the devices already in your account.";
            // 
            // pnl_DeviceList
            // 
            this.pnl_DeviceList.Controls.Add(lbl_DeviceList_Header);
            this.pnl_DeviceList.Controls.Add(lbl_DeviceList_Body);
            this.pnl_DeviceList.Controls.Add(this.deviceInfoList);
            this.pnl_DeviceList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnl_DeviceList.Name = "pnl_DeviceList";
            this.pnl_DeviceList.Size = new System.Drawing.Size(570, 400);
            this.pnl_DeviceList.TabIndex = 1;
            // 
            // lbl_DeviceList_Header
            // 
            lbl_DeviceList_Header.AutoSize = true;
            lbl_DeviceList_Header.Font = headerFont;
            lbl_DeviceList_Header.Location = new System.Drawing.Point(3, 3);
            lbl_DeviceList_Header.Name = "lbl_DeviceList_Header";
            lbl_DeviceList_Header.Text = "Your Devices";
            // 
            // lbl_DeviceList_Body
            // 
            lbl_DeviceList_Body.Location = new System.Drawing.Point(3, 28);
            lbl_DeviceList_Body.Name = "lbl_DeviceList_Body";
            lbl_DeviceList_Body.Size = new System.Drawing.Size(564, 40);
            lbl_DeviceList_Body.Text = "Click Setup beside a drive to back it up and choose its folders, or Change Settings to change " +
                "the folders of a device already backed up. Click Next to save your changes.";
            // 
            // deviceInfoList
            // 
            this.deviceInfoList.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.deviceInfoList.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.deviceInfoList.Location = new System.Drawing.Point(0, 72);
            this.deviceInfoList.Name = "deviceInfoList";
            this.deviceInfoList.Size = new System.Drawing.Size(570, 328);
            this.deviceInfoList.TabIndex = 2;
            this.deviceInfoList.Device_RulesChanged += new System.EventHandler(this.deviceInfoList_Device_RulesChanged);
            this.deviceInfoList.Device_AdvancedClicked += new System.EventHandler(this.deviceInfoList_Device_AdvancedClicked);
            this.deviceInfoList.Device_RemoveClicked += new System.EventHandler<ValtaTra.ViewEventArgs.DialogEventArgs>(this.deviceInfoList_Device_RemoveClicked);
            // 
            // pnl_AdvancedBackupRules
            // 
            this.pnl_AdvancedBackupRules.Controls.Add(this.lbl_AdvancedBackupRules_Header);
            this.pnl_AdvancedBackupRules.Controls.Add(lbl_AdvancedBackupRules_Body);
            this.pnl_AdvancedBackupRules.Controls.Add(this.pic_AdvancedBackupRules_Device);
            this.pnl_AdvancedBackupRules.Controls.Add(this.lnk_AdvancedBackupRules_UncheckAll);
            this.pnl_AdvancedBackupRules.Controls.Add(this.pnl_AdvancedRuleSelection_Control);
            this.pnl_AdvancedBackupRules.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnl_AdvancedBackupRules.Name = "pnl_AdvancedBackupRules";
            this.pnl_AdvancedBackupRules.Size = new System.Drawing.Size(570, 400);
            this.pnl_AdvancedBackupRules.TabIndex = 2;
            // 
            // lbl_AdvancedBackupRules_Header
            // 
            this.lbl_AdvancedBackupRules_Header.AutoSize = true;
            this.lbl_AdvancedBackupRules_Header.Font = headerFont;
            this.lbl_AdvancedBackupRules_Header.Location = new System.Drawing.Point(3, 3);
            this.lbl_AdvancedBackupRules_Header.Name = "lbl_AdvancedBackupRules_Header";
            this.lbl_AdvancedBackupRules_Header.Text = "Backup Settings";
            // 
            // lbl_AdvancedBackupRules_Body
            // 
            lbl_AdvancedBackupRules_Body.Location = new System.Drawing.Point(3, 28);
            lbl_AdvancedBackupRules_Body.Name = "lbl_AdvancedBackupRules_Body";
            lbl_AdvancedBackupRules_Body.Size = new System.Drawing.Size(510, 40);
            lbl_AdvancedBackupRules_Body.Text = "Check the folders to back up; click a checked folder again to leave it out. " +
                "Click Next to save these settings, or Cancel to keep the previous ones.";
            // 
            // pic_AdvancedBackupRules_Device
            // 
            this.pic_AdvancedBackupRules_Device.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.pic_AdvancedBackupRules_Device.Location = new System.Drawing.Point(522, 3);
            this.pic_AdvancedBackupRules_Device.Name = "pic_AdvancedBackupRules_Device";
            this.pic_AdvancedBackupRules_Device.Size = new System.Drawing.Size(45, 45);
            this.pic_AdvancedBackupRules_Device.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pic_AdvancedBackupRules_Device.TabStop = false;
            // 
            // lnk_AdvancedBackupRules_UncheckAll
            // 
            this.lnk_AdvancedBackupRules_UncheckAll.AutoSize = true;
            this.lnk_AdvancedBackupRules_UncheckAll.LinkColor = System.Drawing.Color.DarkGray;
            this.lnk_AdvancedBackupRules_UncheckAll.Location = new System.Drawing.Point(3, 72);
            this.lnk_AdvancedBackupRules_UncheckAll.Name = "lnk_AdvancedBackupRules_UncheckAll";
            this.lnk_AdvancedBackupRules_UncheckAll.TabIndex = 0;
            this.lnk_AdvancedBackupRules_UncheckAll.TabStop = true;
            this.lnk_AdvancedBackupRules_UncheckAll.Text = "Uncheck all";
            this.lnk_AdvancedBackupRules_UncheckAll.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnk_AdvancedBackupRules_UncheckAll_LinkClicked);
            // 
            // pnl_AdvancedRuleSelection_Control
            // 
            this.pnl_AdvancedRuleSelection_Control.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnl_AdvancedRuleSelection_Control.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.pnl_AdvancedRuleSelection_Control.Location = new System.Drawing.Point(0, 92);
            this.pnl_AdvancedRuleSelection_Control.Name = "pnl_AdvancedRuleSelection_Control";
            this.pnl_AdvancedRuleSelection_Control.Size = new System.Drawing.Size(570, 308);
            this.pnl_AdvancedRuleSelection_Control.TabIndex = 1;
            // 
            // pnl_PromptForShuttle
            // 
            this.pnl_PromptForShuttle.Controls.Add(lbl_PromptForShuttle_Header);
            this.pnl_PromptForShuttle.Controls.Add(lbl_PromptForShuttle_Body);
            this.pnl_PromptForShuttle.Controls.Add(this.rb_PromptForShuttle_Yes);
            this.pnl_PromptForShuttle.Controls.Add(this.rb_PromptForShuttle_No);
            this.pnl_PromptForShuttle.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnl_PromptForShuttle.Name = "pnl_PromptForShuttle";
            this.pnl_PromptForShuttle.TabIndex = 3;
            // 
            // lbl_PromptForShuttle_Header
            // 
            lbl_PromptForShuttle_Header.AutoSize = true;
            lbl_PromptForShuttle_Header.Font = headerFont;
            lbl_PromptForShuttle_Header.Location = new System.Drawing.Point(3, 3);
            lbl_PromptForShuttle_Header.Name = "lbl_PromptForShuttle_Header";
            lbl_PromptForShuttle_Header.Text = "Send Your First Backup on a ShuttleDrive?";
            // 
            // lbl_PromptForShuttle_Body
            // 
            lbl_PromptForShuttle_Body.Location = new System.Drawing.Point(3, 28);
            lbl_PromptForShuttle_Body.Name = "lbl_PromptForShuttle_Body";
            lbl_PromptForShuttle_Body.Size = new System.Drawing.Size(564, 60);
            lbl_PromptForShuttle_Body.Text = "Uploading a large first backup over the Internet can take days. We can ship you a ShuttleDrive " +
                "instead: plug it in, PrivaTix copies the selected files onto it, and you send it back for us to load " +
                "into your account.";
            // 
            // rb_PromptForShuttle_Yes
            // 
            this.rb_PromptForShuttle_Yes.AutoSize = true;
            this.rb_PromptForShuttle_Yes.Location = new System.Drawing.Point(6, 95);
            this.rb_PromptForShuttle_Yes.Name = "rb_PromptForShuttle_Yes";
            this.rb_PromptForShuttle_Yes.TabIndex = 0;
            this.rb_PromptForShuttle_Yes.Text = "Yes, send me a ShuttleDrive";
            this.rb_PromptForShuttle_Yes.CheckedChanged += new System.EventHandler(this.rb_PromptForShuttle_CheckedChanged);
            // 
            // rb_PromptForShuttle_No
            // 
            this.rb_PromptForShuttle_No.AutoSize = true;
            this.rb_PromptForShuttle_No.Location = new System.Drawing.Point(6, 120);
            this.rb_PromptForShuttle_No.Name = "rb_PromptForShuttle_No";
            this.rb_PromptForShuttle_No.TabIndex = 1;
            this.rb_PromptForShuttle_No.Text = "No, upload everything over the Internet";
            this.rb_PromptForShuttle_No.CheckedChanged += new System.EventHandler(this.rb_PromptForShuttle_CheckedChanged);
            // 
            // pnl_EnterBillingInfo
            // 
            this.pnl_EnterBillingInfo.Controls.Add(lbl_EnterBillingInfo_Header);
            this.pnl_EnterBillingInfo.Controls.Add(lbl_EnterBillingInfo_Body);
            this.pnl_EnterBillingInfo.Controls.Add(this.ctl_EnterBillingInfo_BillingInfo);
            this.pnl_EnterBillingInfo.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnl_EnterBillingInfo.Name = "pnl_EnterBillingInfo";
            this.pnl_EnterBillingInfo.TabIndex = 4;
            // 
            // lbl_EnterBillingInfo_Header
            // 
            lbl_EnterBillingInfo_Header.AutoSize = true;
            lbl_EnterBillingInfo_Header.Font = headerFont;
            lbl_EnterBillingInfo_Header.Location = new System.Drawing.Point(3, 3);
            lbl_EnterBillingInfo_Header.Name = "lbl_EnterBillingInfo_Header";
            lbl_EnterBillingInfo_Header.Text = "Billing Information";
            // 
            // lbl_EnterBillingInfo_Body
            // 
            lbl_EnterBillingInfo_Body.Location = new System.Drawing.Point(3, 28);
            lbl_EnterBillingInfo_Body.Name = "lbl_EnterBillingInfo_Body";
            lbl_EnterBillingInfo_Body.Size = new System.Drawing.Size(564, 40);
            lbl_EnterBillingInfo_Body.Text = "Enter the credit card to be charged for the ShuttleDrive and its billing address, then click Next.";
            // 
            // ctl_EnterBillingInfo_BillingInfo
            // 
            this.ctl_EnterBillingInfo_BillingInfo.AutoSize = true;
            this.ctl_EnterBillingInfo_BillingInfo.Location = new System.Drawing.Point(3, 72);
            this.ctl_EnterBillingInfo_BillingInfo.Name = "ctl_EnterBillingInfo_BillingInfo";
            this.ctl_EnterBillingInfo_BillingInfo.Size = new System.Drawing.Size(548, 165);
            this.ctl_EnterBillingInfo_BillingInfo.TabIndex = 0;
            this.ctl_EnterBillingInfo_BillingInfo.InputComplete += new System.EventHandler(this.ctl_EnterBillingInfo_BillingInfo_InputComplete);
            this.ctl_EnterBillingInfo_BillingInfo.InputIncomplete += new System.EventHandler(this.ctl_EnterBillingInfo_BillingInfo_InputIncomplete);
            // 
            // pnl_EnterShuttleInfo
            // 
            this.pnl_EnterShuttleInfo.Controls.Add(lbl_EnterShuttleInfo_Header);
            this.pnl_EnterShuttleInfo.Controls.Add(lbl_EnterShuttleInfo_Body);
            this.pnl_EnterShuttleInfo.Controls.Add(this.ctl_EnterShuttleInfo_Address);
            this.pnl_EnterShuttleInfo.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnl_EnterShuttleInfo.Name = "pnl_EnterShuttleInfo";
            this.pnl_EnterShuttleInfo.TabIndex = 5;
            // 
            // lbl_EnterShuttleInfo_Header
            // 
            lbl_EnterShuttleInfo_Header.AutoSize = true;
            lbl_EnterShuttleInfo_Header.Font = headerFont;
            lbl_EnterShuttleInfo_Header.Location = new System.Drawing.Point(3, 3);
            lbl_EnterShuttleInfo_Header.Name = "lbl_EnterShuttleInfo_Header";
            lbl_EnterShuttleInfo_Header.Text = "Shipping Address";
            // 
            // lbl_EnterShuttleInfo_Body
            // 
            lbl_EnterShuttleInfo_Body.Location = new System.Drawing.Point(3, 28);
            lbl_EnterShuttleInfo_Body.Name = "lbl_EnterShuttleInfo_Body";
            lbl_EnterShuttleInfo_Body.Size = new System.Drawing.Size(564, 40);
            lbl_EnterShuttleInfo_Body.Text = "Enter the address the ShuttleDrive should be shipped to, then click Next to order it.";
            // 
            // ctl_EnterShuttleInfo_Address
            // 
            this.ctl_EnterShuttleInfo_Address.AutoSize = true;
            this.ctl_EnterShuttleInfo_Address.BackColor = System.Drawing.Color.Transparent;
            this.ctl_EnterShuttleInfo_Address.Location = new System.Drawing.Point(3, 72);
            this.ctl_EnterShuttleInfo_Address.Name = "ctl_EnterShuttleInfo_Address";
            this.ctl_EnterShuttleInfo_Address.RequireAddressCityState = true;
            this.ctl_EnterShuttleInfo_Address.Size = new System.Drawing.Size(253, 162);
            this.ctl_EnterShuttleInfo_Address.TabIndex = 0;
            this.ctl_EnterShuttleInfo_Address.InputComplete += new System.EventHandler(this.ctl_EnterShuttleInfo_Address_InputComplete);
            this.ctl_EnterShuttleInfo_Address.InputIncomplete += new System.EventHandler(this.ctl_EnterShuttleInfo_Address_InputIncomplete);
            // 
            // pnl_ShuttleDriveAdded
            // 
            this.pnl_ShuttleDriveAdded.Controls.Add(lbl_ShuttleDriveAdded_Header);
            this.pnl_ShuttleDriveAdded.Controls.Add(lbl_ShuttleDriveAdded_Body);
            this.pnl_ShuttleDriveAdded.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnl_ShuttleDriveAdded.Name = "pnl_ShuttleDriveAdded";
            this.pnl_ShuttleDriveAdded.TabIndex = 6;
            // 
            // lbl_ShuttleDriveAdded_Header
            // 
            lbl_ShuttleDriveAdded_Header.AutoSize = true;
            lbl_ShuttleDriveAdded_Header.Font = headerFont;
            lbl_ShuttleDriveAdded_Header.Location = new System.Drawing.Point(3, 3);
            lbl_ShuttleDriveAdded_Header.Name = "lbl_ShuttleDriveAdded_Header";
            lbl_ShuttleDriveAdded_Header.Text = "Your ShuttleDrive Is on Its Way";
            // 
            // lbl_ShuttleDriveAdded_Body
            // 
            lbl_ShuttleDriveAdded_Body.Location = new System.Drawing.Point(3, 28);
            lbl_ShuttleDriveAdded_Body.Name = "lbl_ShuttleDriveAdded_Body";
            lbl_ShuttleDriveAdded_Body.Size = new System.Drawing.Size(564, 80);
            lbl_ShuttleDriveAdded_Body.Text = "When the ShuttleDrive arrives, plug it into this computer: PrivaTix copies your selected files " +
                "onto it. Then send it back to us.\r\n\r\nClick Finish to close the wizard.";
            // 
            // pnl_Finished
            // 
            this.pnl_Finished.Controls.Add(lbl_Finished_Header);
            this.pnl_Finished.Controls.Add(lbl_Finished_Body);
            this.pnl_Finished.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnl_Finished.Name = "pnl_Finished";
            this.pnl_Finished.TabIndex = 7;
            // 
            // lbl_Finished_Header
            // 
            lbl_Finished_Header.AutoSize = true;
            lbl_Finished_Header.Font = headerFont;
            lbl_Finished_Header.Location = new System.Drawing.Point(3, 3);
            lbl_Finished_Header.Name = "lbl_Finished_Header";
            lbl_Finished_Header.Text = "Setup Complete";
            // 
            // lbl_Finished_Body
            // 
            lbl_Finished_Body.Location = new System.Drawing.Point(3, 28);
            lbl_Finished_Body.Name = "lbl_Finished_Body";
            lbl_Finished_Body.Size = new System.Drawing.Size(564, 80);
            lbl_Finished_Body.Text = "PrivaTix now backs up the drives you selected. You can change these settings at any time " +
                "from Backup Settings in the status window.\r\n\r\nClick Finish to close the wizard.";
            // 
            // pnl_ShuttleDriveProhibited
            // 
            this.pnl_ShuttleDriveProhibited.Controls.Add(lbl_ShuttleDriveProhibited_Header);
            this.pnl_ShuttleDriveProhibited.Controls.Add(lbl_ShuttleDriveProhibited_Body);
            this.pnl_ShuttleDriveProhibited.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnl_ShuttleDriveProhibited.Name = "pnl_ShuttleDriveProhibited";
            this.pnl_ShuttleDriveProhibited.TabIndex = 8;
            // 
            // lbl_ShuttleDriveProhibited_Header
            // 
            lbl_ShuttleDriveProhibited_Header.AutoSize = true;
            lbl_ShuttleDriveProhibited_Header.Font = headerFont;
            lbl_ShuttleDriveProhibited_Header.Location = new System.Drawing.Point(3, 3);
            lbl_ShuttleDriveProhibited_Header.Name = "lbl_ShuttleDriveProhibited_Header";
            lbl_ShuttleDriveProhibited_Header.Text = "Setup Complete";
            // 
            // lbl_ShuttleDriveProhibited_Body
            // 
            lbl_ShuttleDriveProhibited_Body.Location = new System.Drawing.Point(3, 28);
            lbl_ShuttleDriveProhibited_Body.Name = "lbl_ShuttleDriveProhibited_Body";
            lbl_ShuttleDriveProhibited_Body.Size = new System.Drawing.Size(564, 80);
            lbl_ShuttleDriveProhibited_Body.Text = "PrivaTix now backs up the drives you selected. A ShuttleDrive is not available for your " +
                "account, so your files are uploaded over the Internet.\r\n\r\nClick Finish to close the wizard.";
            // 
            // pnl_Canceled
            // 
            this.pnl_Canceled.Controls.Add(lbl_Canceled_Header);
            this.pnl_Canceled.Controls.Add(lbl_Canceled_Body);
            this.pnl_Canceled.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnl_Canceled.Name = "pnl_Canceled";
            this.pnl_Canceled.TabIndex = 9;
            // 
            // lbl_Canceled_Header
            // 
            lbl_Canceled_Header.AutoSize = true;
            lbl_Canceled_Header.Font = headerFont;
            lbl_Canceled_Header.Location = new System.Drawing.Point(3, 3);
            lbl_Canceled_Header.Name = "lbl_Canceled_Header";
            lbl_Canceled_Header.Text = "Setup Skipped";
            // 
            // lbl_Canceled_Body
            // 
            lbl_Canceled_Body.Location = new System.Drawing.Point(3, 28);
            lbl_Canceled_Body.Name = "lbl_Canceled_Body";
            lbl_Canceled_Body.Size = new System.Drawing.Size(564, 80);
            lbl_Canceled_Body.Text = "No drive has been set up for backup. You can set up your drives at any time from Backup " +
                "Settings in the status window.\r\n\r\nClick Finish to close the wizard.";
            // 
            // lbl_SelectionSize
            // 
            this.lbl_SelectionSize.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lbl_SelectionSize.AutoSize = true;
            this.lbl_SelectionSize.Location = new System.Drawing.Point(3, 408);
            this.lbl_SelectionSize.Name = "lbl_SelectionSize";
            this.lbl_SelectionSize.Text = "Selected for backup:";
            // 
            // lnk_UpgradeAccount
            // 
            this.lnk_UpgradeAccount.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lnk_UpgradeAccount.AutoSize = true;
            this.lnk_UpgradeAccount.LinkColor = System.Drawing.Color.DarkGray;
            this.lnk_UpgradeAccount.Location = new System.Drawing.Point(3, 427);
            this.lnk_UpgradeAccount.Name = "lnk_UpgradeAccount";
            this.lnk_UpgradeAccount.TabIndex = 1;
            this.lnk_UpgradeAccount.TabStop = true;
            this.lnk_UpgradeAccount.Text = "Need more space? Upgrade your plan";
            this.lnk_UpgradeAccount.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnk_UpgradeAccount_LinkClicked);
            // 
            // lbl_Status
            // 
            this.lbl_Status.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.lbl_Status.Location = new System.Drawing.Point(230, 403);
            this.lbl_Status.Name = "lbl_Status";
            this.lbl_Status.Size = new System.Drawing.Size(335, 13);
            this.lbl_Status.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // btn_Cancel
            // 
            this.btn_Cancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btn_Cancel.BackColor = System.Drawing.Color.Transparent;
            this.btn_Cancel.Enabled = false;
            this.btn_Cancel.FlatAppearance.BorderSize = 0;
            this.btn_Cancel.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.btn_Cancel.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.btn_Cancel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btn_Cancel.ForeColor = System.Drawing.Color.Black;
            this.btn_Cancel.ImageDisabled = "Button-75_23-Disabled.png";
            this.btn_Cancel.ImageEnabled = "Button-75_23-Enabled.png";
            this.btn_Cancel.ImageHighlighted = "Button-75_23-Highlighted.png";
            this.btn_Cancel.ImagePressed = "Button-75_23-Pressed.png";
            this.btn_Cancel.Location = new System.Drawing.Point(405, 421);
            this.btn_Cancel.Name = "btn_Cancel";
            this.btn_Cancel.Size = new System.Drawing.Size(75, 23);
            this.btn_Cancel.TabIndex = 3;
            this.btn_Cancel.Text = "&Cancel";
            this.btn_Cancel.UseVisualStyleBackColor = false;
            this.btn_Cancel.Click += new System.EventHandler(this.btn_Cancel_Click);
            // 
            // btn_Next
            // 
            this.btn_Next.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btn_Next.BackColor = System.Drawing.Color.Transparent;
            this.btn_Next.Enabled = false;
            this.btn_Next.FlatAppearance.BorderSize = 0;
            this.btn_Next.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.btn_Next.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.btn_Next.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btn_Next.ForeColor = System.Drawing.Color.Black;
            this.btn_Next.ImageDisabled = "Button-75_23-Disabled.png";
            this.btn_Next.ImageEnabled = "Button-75_23-Enabled.png";
            this.btn_Next.ImageHighlighted = "Button-75_23-Highlighted.png";
            this.btn_Next.ImagePressed = "Button-75_23-Pressed.png";
            this.btn_Next.Location = new System.Drawing.Point(490, 421);
            this.btn_Next.Name = "btn_Next";
            this.btn_Next.Size = new System.Drawing.Size(75, 23);
            this.btn_Next.TabIndex = 2;
            this.btn_Next.Text = "&Next";
            this.btn_Next.UseVisualStyleBackColor = false;
            this.btn_Next.Click += new System.EventHandler(this.btn_Next_Click);
            // 
            // DeviceSetupWizard
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.pnl_Pages);
            this.Controls.Add(this.lbl_SelectionSize);
            this.Controls.Add(this.lnk_UpgradeAccount);
            this.Controls.Add(this.lbl_Status);
            this.Controls.Add(this.btn_Cancel);
            this.Controls.Add(this.btn_Next);
            this.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.ForeColor = System.Drawing.Color.White;
            this.Name = "DeviceSetupWizard";
            this.Size = new System.Drawing.Size(570, 450);
            this.pnl_Pages.ResumeLayout(false);
            this.pnl_Welcome.ResumeLayout(false);
            this.pnl_Welcome.PerformLayout();
            this.pnl_DeviceList.ResumeLayout(false);
            this.pnl_DeviceList.PerformLayout();
            this.pnl_AdvancedBackupRules.ResumeLayout(false);
            this.pnl_AdvancedBackupRules.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pic_AdvancedBackupRules_Device)).EndInit();
            this.pnl_PromptForShuttle.ResumeLayout(false);
            this.pnl_PromptForShuttle.PerformLayout();
            this.pnl_EnterBillingInfo.ResumeLayout(false);
            this.pnl_EnterBillingInfo.PerformLayout();
            this.pnl_EnterShuttleInfo.ResumeLayout(false);
            this.pnl_EnterShuttleInfo.PerformLayout();
            this.pnl_ShuttleDriveAdded.ResumeLayout(false);
            this.pnl_ShuttleDriveAdded.PerformLayout();
            this.pnl_Finished.ResumeLayout(false);
            this.pnl_Finished.PerformLayout();
            this.pnl_ShuttleDriveProhibited.ResumeLayout(false);
            this.pnl_ShuttleDriveProhibited.PerformLayout();
            this.pnl_Canceled.ResumeLayout(false);
            this.pnl_Canceled.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Panel pnl_Pages;
        private System.Windows.Forms.Panel pnl_Welcome;
        private System.Windows.Forms.Panel pnl_DeviceList;
        private DeviceInfoListControl deviceInfoList;
        private System.Windows.Forms.Panel pnl_AdvancedBackupRules;
        private System.Windows.Forms.Label lbl_AdvancedBackupRules_Header;
        private System.Windows.Forms.PictureBox pic_AdvancedBackupRules_Device;
        private System.Windows.Forms.LinkLabel lnk_AdvancedBackupRules_UncheckAll;
        public BackupRuleSelectionControl pnl_AdvancedRuleSelection_Control;
        private System.Windows.Forms.Panel pnl_PromptForShuttle;
        private System.Windows.Forms.RadioButton rb_PromptForShuttle_Yes;
        private System.Windows.Forms.RadioButton rb_PromptForShuttle_No;
        private System.Windows.Forms.Panel pnl_EnterBillingInfo;
        private BillingInfoControl ctl_EnterBillingInfo_BillingInfo;
        private System.Windows.Forms.Panel pnl_EnterShuttleInfo;
        private AddressControl ctl_EnterShuttleInfo_Address;
        private System.Windows.Forms.Panel pnl_ShuttleDriveAdded;
        private System.Windows.Forms.Panel pnl_Finished;
        private System.Windows.Forms.Panel pnl_ShuttleDriveProhibited;
        private System.Windows.Forms.Panel pnl_Canceled;
        private System.Windows.Forms.Label lbl_SelectionSize;
        private System.Windows.Forms.LinkLabel lnk_UpgradeAccount;
        private System.Windows.Forms.Label lbl_Status;
        private CustomButton btn_Cancel;
        private CustomButton btn_Next;
    }
}
