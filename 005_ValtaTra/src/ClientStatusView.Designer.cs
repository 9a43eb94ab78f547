namespace ValtaTra
{
    partial class ClientStatusView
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.btn_Menu_Account = new System.Windows.Forms.Button();
            this.btn_Menu_Data = new System.Windows.Forms.Button();
            this.btn_Menu_Settings = new System.Windows.Forms.Button();
            this.btn_Menu_Bandwidth = new System.Windows.Forms.Button();
            this.pnl_Account = new System.Windows.Forms.Panel();
            this.lbl_Account_Values = new System.Windows.Forms.Label();
            this.btn_Account_PrivaTixOnline = new CustomButton();
            this.btn_Account_Upgrade = new CustomButton();
            this.pnl_Data = new System.Windows.Forms.Panel();
            this.lbl_Data_Sizes = new System.Windows.Forms.Label();
            this.lbl_Data_Counts = new System.Windows.Forms.Label();
            this.lbl_Data_ScanInProgress = new System.Windows.Forms.Label();
            this.pnl_Settings = new System.Windows.Forms.Panel();
            this.pnl_Bandwidth = new System.Windows.Forms.Panel();
            this.num_Bandwidth_Active = new System.Windows.Forms.NumericUpDown();
            this.num_Bandwidth_Idle = new System.Windows.Forms.NumericUpDown();
            this.num_Bandwidth_IdleTimeout = new System.Windows.Forms.NumericUpDown();
            this.chk_Bandwidth_DisableSleep = new System.Windows.Forms.CheckBox();
            this.btn_Bandwidth_Save = new CustomButton();
            System.Windows.Forms.Label lbl_Account_Header = new System.Windows.Forms.Label();
            System.Windows.Forms.Label lbl_Account_Captions = new System.Windows.Forms.Label();
            System.Windows.Forms.Label lbl_Data_Header = new System.Windows.Forms.Label();
            System.Windows.Forms.Label lbl_Data_Captions = new System.Windows.Forms.Label();
            System.Windows.Forms.Label lbl_Bandwidth_Header = new System.Windows.Forms.Label();
            System.Windows.Forms.Label lbl_Bandwidth_Active = new System.Windows.Forms.Label();
            System.Windows.Forms.Label lbl_Bandwidth_Idle = new System.Windows.Forms.Label();
            System.Windows.Forms.Label lbl_Bandwidth_IdleTimeout = new System.Windows.Forms.Label();
            System.Drawing.Font headerFont = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            System.Drawing.Font menuFont = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            ((System.ComponentModel.ISupportInitialize)(this.PictureBox)).BeginInit();
            this.pnl_Account.SuspendLayout();
            this.pnl_Data.SuspendLayout();
            this.pnl_Bandwidth.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.num_Bandwidth_Active)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.num_Bandwidth_Idle)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.num_Bandwidth_IdleTimeout)).BeginInit();
            this.SuspendLayout();
            // 
            // PictureBox
            // 
            this.PictureBox.Location = new System.Drawing.Point(10, 10);
            // 
            // lbl_HeaderText
            // 
            this.lbl_HeaderText.Visible = false;
            // 
            // lbl_BodyText
            // 
            this.lbl_BodyText.Visible = false;
            // 
            // btn_Cancel
            // 
            this.btn_Cancel.Visible = false;
            // 
            // btn_Ok
            // 
            this.btn_Ok.Visible = false;
            // 
            // btn_Menu_Account
            // 
            this.btn_Menu_Account.BackColor = System.Drawing.Color.Transparent;
            this.btn_Menu_Account.FlatAppearance.BorderSize = 0;
            this.btn_Menu_Account.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btn_Menu_Account.Font = menuFont;
            this.btn_Menu_Account.Location = new System.Drawing.Point(10, 90);
            this.btn_Menu_Account.Name = "btn_Menu_Account";
            this.btn_Menu_Account.Size = new System.Drawing.Size(160, 28);
            this.btn_Menu_Account.TabIndex = 0;
            this.btn_Menu_Account.Text = "Account";
            this.btn_Menu_Account.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btn_Menu_Account.UseVisualStyleBackColor = false;
            this.btn_Menu_Account.Click += new System.EventHandler(this.btn_Menu_Click);
            // 
            // btn_Menu_Data
            // 
            this.btn_Menu_Data.BackColor = System.Drawing.Color.Transparent;
            this.btn_Menu_Data.FlatAppearance.BorderSize = 0;
            this.btn_Menu_Data.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btn_Menu_Data.Font = menuFont;
            this.btn_Menu_Data.Location = new System.Drawing.Point(10, 120);
            this.btn_Menu_Data.Name = "btn_Menu_Data";
            this.btn_Menu_Data.Size = new System.Drawing.Size(160, 28);
            this.btn_Menu_Data.TabIndex = 1;
            this.btn_Menu_Data.Text = "Data Status";
            this.btn_Menu_Data.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btn_Menu_Data.UseVisualStyleBackColor = false;
            this.btn_Menu_Data.Click += new System.EventHandler(this.btn_Menu_Click);
            // 
            // btn_Menu_Settings
            // 
            this.btn_Menu_Settings.BackColor = System.Drawing.Color.Transparent;
            this.btn_Menu_Settings.FlatAppearance.BorderSize = 0;
            this.btn_Menu_Settings.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btn_Menu_Settings.Font = menuFont;
            this.btn_Menu_Settings.Location = new System.Drawing.Point(10, 150);
            this.btn_Menu_Settings.Name = "btn_Menu_Settings";
            this.btn_Menu_Settings.Size = new System.Drawing.Size(160, 28);
            this.btn_Menu_Settings.TabIndex = 2;
            this.btn_Menu_Settings.Text = "Backup Settings";
            this.btn_Menu_Settings.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btn_Menu_Settings.UseVisualStyleBackColor = false;
            this.btn_Menu_Settings.Click += new System.EventHandler(this.btn_Menu_Click);
            // 
            // btn_Menu_Bandwidth
            // 
            this.btn_Menu_Bandwidth.BackColor = System.Drawing.Color.Transparent;
            this.btn_Menu_Bandwidth.FlatAppearance.BorderSize = 0;
            this.btn_Menu_Bandwidth.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btn_Menu_Bandwidth.Font = menuFont;
            this.btn_Menu_Bandwidth.Location = new System.Drawing.Point(10, 180);
            this.btn_Menu_Bandwidth.Name = "btn_Menu_Bandwidth";
            this.btn_Menu_Bandwidth.Size = new System.Drawing.Size(160, 28);
            this.btn_Menu_Bandwidth.TabIndex = 3;
            this.btn_Menu_Bandwidth.Text = "Bandwidth";
            this.btn_Menu_Bandwidth.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btn_Menu_Bandwidth.UseVisualStyleBackColor = false;
            this.btn_Menu_Bandwidth.Click += new System.EventHandler(this.btn_Menu_Click);
            // 
            // pnl_Account
            // 
            this.pnl_Account.BackColor = System.Drawing.Color.Transparent;
            this.pnl_Account.Controls.Add(lbl_Account_Header);
            this.pnl_Account.Controls.Add(lbl_Account_Captions);
            this.pnl_Account.Controls.Add(this.lbl_Account_Values);
            this.pnl_Account.Controls.Add(this.btn_Account_PrivaTixOnline);
            this.pnl_Account.Controls.Add(this.btn_Account_Upgrade);
            this.pnl_Account.Location = new System.Drawing.Point(180, 10);
            this.pnl_Account.Name = "pnl_Account";
            this.pnl_Account.Size = new System.Drawing.Size(570, 460);
            this.pnl_Account.TabIndex = 4;
            // 
            // lbl_Account_Header
            // 
            lbl_Account_Header.AutoSize = true;
            lbl_Account_Header.Font = headerFont;
            lbl_Account_Header.Location = new System.Drawing.Point(3, 3);
            lbl_Account_Header.Name = "lbl_Account_Header";
            lbl_Account_Header.Text = "Account Information";
            // 
            // lbl_Account_Captions
            // 
            lbl_Account_Captions.Location = new System.Drawing.Point(3, 35);
            lbl_Account_Captions.Name = "lbl_Account_Captions";
            lbl_Account_Captions.Size = new System.Drawing.Size(120, 120);
            lbl_Account_Captions.Text = "Name:\r\nEmail:\r\nMember since:\r\nPlan size:\r\nAccount ID:\r\nClient version:\r\n.NET version:\r\nOperating system:";
            // 
            // lbl_Account_Values
            // 
            this.lbl_Account_Values.Location = new System.Drawing.Point(130, 35);
            this.lbl_Account_Values.Name = "lbl_Account_Values";
            this.lbl_Account_Values.Size = new System.Drawing.Size(437, 120);
            // 
            // btn_Account_PrivaTixOnline
            // 
            this.btn_Account_PrivaTixOnline.BackColor = System.Drawing.Color.Transparent;
            this.btn_Account_PrivaTixOnline.FlatAppearance.BorderSize = 0;
            this.btn_Account_PrivaTixOnline.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btn_Account_PrivaTixOnline.ForeColor = System.Drawing.Color.Black;
            this.btn_Account_PrivaTixOnline.ImageDisabled = "Button-116_25-Disabled.png";
            this.btn_Account_PrivaTixOnline.ImageEnabled = "Button-116_25-Enabled.png";
            this.btn_Account_PrivaTixOnline.ImageHighlighted = "Button-116_25-Highlighted.png";
            this.btn_Account_PrivaTixOnline.ImagePressed = "Button-116_25-Pressed.png";
            this.btn_Account_PrivaTixOnline.Location = new System.Drawing.Point(3, 170);
            this.btn_Account_PrivaTixOnline.Name = "btn_Account_PrivaTixOnline";
            this.btn_Account_PrivaTixOnline.Size = new System.Drawing.Size(116, 25);
            this.btn_Account_PrivaTixOnline.TabIndex = 0;
            this.btn_Account_PrivaTixOnline.Text = "PrivaTix Online";
            this.btn_Account_PrivaTixOnline.UseVisualStyleBackColor = false;
            this.btn_Account_PrivaTixOnline.Click += new System.EventHandler(this.btn_Account_PrivaTixOnline_Click);
            // 
            // btn_Account_Upgrade
            // 
            this.btn_Account_Upgrade.BackColor = System.Drawing.Color.Transparent;
            this.btn_Account_Upgrade.FlatAppearance.BorderSize = 0;
            this.btn_Account_Upgrade.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btn_Account_Upgrade.ForeColor = System.Drawing.Color.Black;
            this.btn_Account_Upgrade.ImageDisabled = "Button-116_25-Disabled.png";
            this.btn_Account_Upgrade.ImageEnabled = "Button-116_25-Enabled.png";
            this.btn_Account_Upgrade.ImageHighlighted = "Button-116_25-Highlighted.png";
            this.btn_Account_Upgrade.ImagePressed = "Button-116_25-Pressed.png";
            this.btn_Account_Upgrade.Location = new System.Drawing.Point(125, 170);
            this.btn_Account_Upgrade.Name = "btn_Account_Upgrade";
            this.btn_Account_Upgrade.Size = new System.Drawing.Size(116, 25);
            this.btn_Account_Upgrade.TabIndex = 1;
            this.btn_Account_Upgrade.Text = "Upgrade Account";
            this.btn_Account_Upgrade.UseVisualStyleBackColor = false;
            this.btn_Account_Upgrade.Click += new System.EventHandler(this.btn_Account_Upgrade_Click);
            // 
            // pnl_Data
            // 
            this.pnl_Data.BackColor = System.Drawing.Color.Transparent;
            this.pnl_Data.Controls.Add(lbl_Data_Header);
            this.pnl_Data.Controls.Add(lbl_Data_Captions);
            this.pnl_Data.Controls.Add(this.lbl_Data_Sizes);
            this.pnl_Data.Controls.Add(this.lbl_Data_Counts);
            this.pnl_Data.Controls.Add(this.lbl_Data_ScanInProgress);
            this.pnl_Data.Location = new System.Drawing.Point(180, 10);
            this.pnl_Data.Name = "pnl_Data";
            this.pnl_Data.Size = new System.Drawing.Size(570, 460);
            this.pnl_Data.TabIndex = 5;
            // 
            // lbl_Data_Header
            // 
            lbl_Data_Header.AutoSize = true;
            lbl_Data_Header.Font = headerFont;
            lbl_Data_Header.Location = new System.Drawing.Point(3, 3);
            lbl_Data_Header.Name = "lbl_Data_Header";
            lbl_Data_Header.Text = "Data Status";
            // 
            // lbl_Data_Captions
            // 
            lbl_Data_Captions.Location = new System.Drawing.Point(3, 35);
            lbl_Data_Captions.Name = "lbl_Data_Captions";
            lbl_Data_Captions.Size = new System.Drawing.Size(150, 105);
            lbl_Data_Captions.Text = "Total:\r\nBacked up:\r\nPending backup:\r\nPending deletion:\r\nOn ShuttleDrive:\r\nOn online drive:\r\nPlan size:";
            // 
            // lbl_Data_Sizes
            // 
            this.lbl_Data_Sizes.Location = new System.Drawing.Point(160, 35);
            this.lbl_Data_Sizes.Name = "lbl_Data_Sizes";
            this.lbl_Data_Sizes.Size = new System.Drawing.Size(120, 105);
            // 
            // lbl_Data_Counts
            // 
            this.lbl_Data_Counts.Location = new System.Drawing.Point(290, 35);
            this.lbl_Data_Counts.Name = "lbl_Data_Counts";
            this.lbl_Data_Counts.Size = new System.Drawing.Size(150, 105);
            // 
            // lbl_Data_ScanInProgress
            // 
            this.lbl_Data_ScanInProgress.AutoSize = true;
            this.lbl_Data_ScanInProgress.Location = new System.Drawing.Point(3, 150);
            this.lbl_Data_ScanInProgress.Name = "lbl_Data_ScanInProgress";
            this.lbl_Data_ScanInProgress.Text = "Your drives are still being scanned, so these figures may still grow.";
            this.lbl_Data_ScanInProgress.Visible = false;
            // 
            // pnl_Settings
            // 
            this.pnl_Settings.BackColor = System.Drawing.Color.Transparent;
            this.pnl_Settings.Location = new System.Drawing.Point(180, 10);
            this.pnl_Settings.Name = "pnl_Settings";
            this.pnl_Settings.Size = new System.Drawing.Size(570, 460);
            this.pnl_Settings.TabIndex = 6;
            // 
            // pnl_Bandwidth
            // 
            this.pnl_Bandwidth.BackColor = System.Drawing.Color.Transparent;
            this.pnl_Bandwidth.Controls.Add(lbl_Bandwidth_Header);
            this.pnl_Bandwidth.Controls.Add(lbl_Bandwidth_Active);
            this.pnl_Bandwidth.Controls.Add(this.num_Bandwidth_Active);
            this.pnl_Bandwidth.Controls.Add(lbl_Bandwidth_Idle);
            this.pnl_Bandwidth.Controls.Add(this.num_Bandwidth_Idle);
            this.pnl_Bandwidth.Controls.Add(lbl_Bandwidth_IdleTimeout);
            this.pnl_Bandwidth.Controls.Add(this.num_Bandwidth_IdleTimeout);
            this.pnl_Bandwidth.Controls.Add(this.chk_Bandwidth_DisableSleep);
            this.pnl_Bandwidth.Controls.Add(this.btn_Bandwidth_Save);
            this.pnl_Bandwidth.Location = new System.Drawing.Point(180, 10);
            this.pnl_Bandwidth.Name = "pnl_Bandwidth";
            this.pnl_Bandwidth.Size = new System.Drawing.Size(570, 460);
            this.pnl_Bandwidth.TabIndex = 7;
            // 
            // lbl_Bandwidth_Header
            // 
            lbl_Bandwidth_Header.AutoSize = true;
            lbl_Bandwidth_Header.Font = headerFont;
            lbl_Bandwidth_Header.Location = new System.Drawing.Point(3, 3);
            lbl_Bandwidth_Header.Name = "lbl_Bandwidth_Header";
            lbl_Bandwidth_Header.Text = "Bandwidth";
            // 
            // lbl_Bandwidth_Active
            // 
            lbl_Bandwidth_Active.AutoSize = true;
            lbl_Bandwidth_Active.Location = new System.Drawing.Point(3, 38);
            lbl_Bandwidth_Active.Name = "lbl_Bandwidth_Active";
            lbl_Bandwidth_Active.Text = "Share of the bandwidth to use while you work (%):";
            // 
            // num_Bandwidth_Active
            // 
            this.num_Bandwidth_Active.Location = new System.Drawing.Point(330, 35);
            this.num_Bandwidth_Active.Name = "num_Bandwidth_Active";
            this.num_Bandwidth_Active.Size = new System.Drawing.Size(60, 20);
            this.num_Bandwidth_Active.TabIndex = 0;
            // 
            // lbl_Bandwidth_Idle
            // 
            lbl_Bandwidth_Idle.AutoSize = true;
            lbl_Bandwidth_Idle.Location = new System.Drawing.Point(3, 68);
            lbl_Bandwidth_Idle.Name = "lbl_Bandwidth_Idle";
            lbl_Bandwidth_Idle.Text = "Share of the bandwidth to use while the computer is idle (%):";
            // 
            // num_Bandwidth_Idle
            // 
            this.num_Bandwidth_Idle.Location = new System.Drawing.Point(330, 65);
            this.num_Bandwidth_Idle.Name = "num_Bandwidth_Idle";
            this.num_Bandwidth_Idle.Size = new System.Drawing.Size(60, 20);
            this.num_Bandwidth_Idle.TabIndex = 1;
            // 
            // lbl_Bandwidth_IdleTimeout
            // 
            lbl_Bandwidth_IdleTimeout.AutoSize = true;
            lbl_Bandwidth_IdleTimeout.Location = new System.Drawing.Point(3, 98);
            lbl_Bandwidth_IdleTimeout.Name = "lbl_Bandwidth_IdleTimeout";
            lbl_Bandwidth_IdleTimeout.Text = "Minutes without input before the computer counts as idle:";
            // 
            // num_Bandwidth_IdleTimeout
            // 
            this.num_Bandwidth_IdleTimeout.Location = new System.Drawing.Point(330, 95);
            this.num_Bandwidth_IdleTimeout.Maximum = new decimal(new int[] { 1440, 0, 0, 0 });
            this.num_Bandwidth_IdleTimeout.Name = "num_Bandwidth_IdleTimeout";
            this.num_Bandwidth_IdleTimeout.Size = new System.Drawing.Size(60, 20);
            this.num_Bandwidth_IdleTimeout.TabIndex = 2;
            // 
            // chk_Bandwidth_DisableSleep
            // 
            this.chk_Bandwidth_DisableSleep.AutoSize = true;
            this.chk_Bandwidth_DisableSleep.Location = new System.Drawing.Point(6, 128);
            this.chk_Bandwidth_DisableSleep.Name = "chk_Bandwidth_DisableSleep";
            this.chk_Bandwidth_DisableSleep.TabIndex = 3;
            this.chk_Bandwidth_DisableSleep.Text = "Keep the computer from going to sleep while backing up";
            // 
            // btn_Bandwidth_Save
            // 
            this.btn_Bandwidth_Save.BackColor = System.Drawing.Color.Transparent;
            this.btn_Bandwidth_Save.FlatAppearance.BorderSize = 0;
            this.btn_Bandwidth_Save.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btn_Bandwidth_Save.ForeColor = System.Drawing.Color.Black;
            this.btn_Bandwidth_Save.ImageDisabled = "Button-75_23-Disabled.png";
            this.btn_Bandwidth_Save.ImageEnabled = "Button-75_23-Enabled.png";
            this.btn_Bandwidth_Save.ImageHighlighted = "Button-75_23-Highlighted.png";
            this.btn_Bandwidth_Save.ImagePressed = "Button-75_23-Pressed.png";
            this.btn_Bandwidth_Save.Location = new System.Drawing.Point(3, 165);
            this.btn_Bandwidth_Save.Name = "btn_Bandwidth_Save";
            this.btn_Bandwidth_Save.Size = new System.Drawing.Size(75, 23);
            this.btn_Bandwidth_Save.TabIndex = 4;
            this.btn_Bandwidth_Save.Text = "&Save";
            this.btn_Bandwidth_Save.UseVisualStyleBackColor = false;
            this.btn_Bandwidth_Save.Click += new System.EventHandler(this.btn_Bandwidth_Save_Click);
            // 
            // ClientStatusView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.ClientSize = new System.Drawing.Size(760, 480);
            this.Controls.Add(this.btn_Menu_Account);
            this.Controls.Add(this.btn_Menu_Data);
            this.Controls.Add(this.btn_Menu_Settings);
            this.Controls.Add(this.btn_Menu_Bandwidth);
            this.Controls.Add(this.pnl_Account);
            this.Controls.Add(this.pnl_Data);
            this.Controls.Add(this.pnl_Settings);
            this.Controls.Add(this.pnl_Bandwidth);
            this.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.ForeColor = System.Drawing.Color.White;
            this.Name = "ClientStatusView";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "PrivaTix";
            ((System.ComponentModel.ISupportInitialize)(this.PictureBox)).EndInit();
            this.pnl_Account.ResumeLayout(false);
            this.pnl_Account.PerformLayout();
            this.pnl_Data.ResumeLayout(false);
            this.pnl_Data.PerformLayout();
            this.pnl_Bandwidth.ResumeLayout(false);
            this.pnl_Bandwidth.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.num_Bandwidth_Active)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.num_Bandwidth_Idle)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.num_Bandwidth_IdleTimeout)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.Button btn_Menu_Account;
        private System.Windows.Forms.Button btn_Menu_Data;
        private System.Windows.Forms.Button btn_Menu_Settings;
        private System.Windows.Forms.Button btn_Menu_Bandwidth;
        private System.Windows.Forms.Panel pnl_Account;
        private System.Windows.Forms.Label lbl_Account_Values;
        private CustomButton btn_Account_PrivaTixOnline;
        private CustomButton btn_Account_Upgrade;
        private System.Windows.Forms.Panel pnl_Data;
        private System.Windows.Forms.Label lbl_Data_Sizes;
        private System.Windows.Forms.Label lbl_Data_Counts;
        private System.Windows.Forms.Label lbl_Data_ScanInProgress;
        private System.Windows.Forms.Panel pnl_Settings;
        private System.Windows.Forms.Panel pnl_Bandwidth;
        private System.Windows.Forms.NumericUpDown num_Bandwidth_Active;
        private System.Windows.Forms.NumericUpDown num_Bandwidth_Idle;
        private System.Windows.Forms.NumericUpDown num_Bandwidth_IdleTimeout;
        private System.Windows.Forms.CheckBox chk_Bandwidth_DisableSleep;
        private CustomButton btn_Bandwidth_Save;
    }
}
