namespace ValtaTra
{
    partial class BillingInfoControl
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.input_CardNumber = new System.Windows.Forms.TextBox();
            this.input_CardType = new System.Windows.Forms.ComboBox();
            this.input_CardExpirationMonth = new System.Windows.Forms.ComboBox();
            this.input_CardExpirationYear = new System.Windows.Forms.ComboBox();
            this.input_CardCvv = new System.Windows.Forms.TextBox();
            this.input_ErrorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.timer_InputValidation = new System.Windows.Forms.Timer(this.components);
            this.pic_CardLogo = new System.Windows.Forms.PictureBox();
            this.pic_Padlock = new System.Windows.Forms.PictureBox();
            this.input_Address = new ValtaTra.AddressControl();
            System.Windows.Forms.Label label4 = new System.Windows.Forms.Label();
            System.Windows.Forms.Label label5 = new System.Windows.Forms.Label();
            System.Windows.Forms.Label label1 = new System.Windows.Forms.Label();
            System.Windows.Forms.Label label2 = new System.Windows.Forms.Label();
            System.Windows.Forms.Label label12 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.input_ErrorProvider)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pic_CardLogo)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pic_Padlock)).BeginInit();
            this.SuspendLayout();
            // 
            // label4
            // 
            label4.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            label4.AutoSize = true;
            label4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F);
            label4.ForeColor = System.Drawing.Color.White;
            label4.Location = new System.Drawing.Point(259, 30);
            label4.Margin = new System.Windows.Forms.Padding(3, 3, 3, 0);
            label4.Name = "label4";
            label4.Size = new System.Drawing.Size(69, 13);
            label4.TabIndex = 5;
            label4.Text = "Card Number";
            // 
            // label5
            // 
            label5.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            label5.AutoSize = true;
            label5.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F);
            label5.ForeColor = System.Drawing.Color.White;
            label5.Location = new System.Drawing.Point(259, 7);
            label5.Margin = new System.Windows.Forms.Padding(3, 3, 3, 0);
            label5.Name = "label5";
            label5.Size = new System.Drawing.Size(56, 13);
            label5.TabIndex = 3;
            label5.Text = "Card Type";
            // 
            // label1
            // 
            label1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            label1.AutoSize = true;
            label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F);
            label1.ForeColor = System.Drawing.Color.White;
            label1.Location = new System.Drawing.Point(259, 84);
            label1.Margin = new System.Windows.Forms.Padding(3, 3, 3, 0);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(51, 13);
            label1.TabIndex = 7;
            label1.Text = "Exp Date";
            // 
            // label2
            // 
            label2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            label2.AutoSize = true;
            label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F);
            label2.ForeColor = System.Drawing.Color.White;
            label2.Location = new System.Drawing.Point(259, 107);
            label2.Margin = new System.Windows.Forms.Padding(3, 3, 3, 0);
            label2.Name = "label2";
            label2.Size = new System.Drawing.Size(28, 13);
            label2.TabIndex = 10;
            label2.Text = "CVV";
            // 
            // label12
            // 
            label12.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Pixel);
            label12.ForeColor = System.Drawing.Color.White;
            label12.Location = new System.Drawing.Point(262, 125);
            label12.Margin = new System.Windows.Forms.Padding(1, 0, 1, 2);
            label12.Name = "label12";
            label12.Size = new System.Drawing.Size(250, 36);
            label12.TabIndex = 12;
            label12.Text = "This is the 3-digit code on the back of your card. For American Express this is the 4-digit code located above your account number.";
            // 
            // input_CardNumber
            // 
            this.input_CardNumber.Location = new System.Drawing.Point(332, 27);
            this.input_CardNumber.Margin = new System.Windows.Forms.Padding(1);
            this.input_CardNumber.MaxLength = 128;
            this.input_CardNumber.Name = "input_CardNumber";
            this.input_CardNumber.Size = new System.Drawing.Size(180, 20);
            this.input_CardNumber.TabIndex = 6;
            this.input_CardNumber.Tag = "";
            this.input_CardNumber.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.input_KeyPress);
            this.input_CardNumber.Validating += new System.ComponentModel.CancelEventHandler(this.input_CardNumber_Validating);
            // 
            // input_CardType
            // 
            this.input_CardType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.input_CardType.FormattingEnabled = true;
            this.input_CardType.Items.AddRange(new object[] {
            "Mastercard",
            "Visa",
            "Discover",
            "American Express"});
            this.input_CardType.Location = new System.Drawing.Point(332, 4);
            this.input_CardType.Margin = new System.Windows.Forms.Padding(1);
            this.input_CardType.Name = "input_CardType";
            this.input_CardType.Size = new System.Drawing.Size(180, 21);
            this.input_CardType.TabIndex = 4;
            this.input_CardType.Tag = "";
            this.input_CardType.Validating += new System.ComponentModel.CancelEventHandler(this.input_ComboBox_Validating);
            // 
            // input_CardExpirationMonth
            // 
            this.input_CardExpirationMonth.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.input_CardExpirationMonth.FormattingEnabled = true;
            this.input_CardExpirationMonth.Items.AddRange(new object[] {
            "1",
            "2",
            "3",
            "4",
            "5",
            "6",
            "7",
            "8",
            "9",
            "10",
            "11",
            "12"});
            this.input_CardExpirationMonth.Location = new System.Drawing.Point(332, 81);
            this.input_CardExpirationMonth.Margin = new System.Windows.Forms.Padding(1);
            this.input_CardExpirationMonth.Name = "input_CardExpirationMonth";
            this.input_CardExpirationMonth.Size = new System.Drawing.Size(64, 21);
            this.input_CardExpirationMonth.TabIndex = 8;
            this.input_CardExpirationMonth.Tag = "";
            this.input_CardExpirationMonth.Validating += new System.ComponentModel.CancelEventHandler(this.input_ComboBox_Validating);
            // 
            // input_CardExpirationYear
            // 
            this.input_CardExpirationYear.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.input_CardExpirationYear.FormattingEnabled = true;
            this.input_CardExpirationYear.Items.AddRange(new object[] {
            "2010",
            "2011",
            "2012",
            "2013",
            "2014",
            "2015",
            "2016",
            "2017",
            "2018",
            "2019"});
            this.input_CardExpirationYear.Location = new System.Drawing.Point(435, 81);
            this.input_CardExpirationYear.Margin = new System.Windows.Forms.Padding(1);
            this.input_CardExpirationYear.Name = "input_CardExpirationYear";
            this.input_CardExpirationYear.Size = new System.Drawing.Size(77, 21);
            this.input_CardExpirationYear.TabIndex = 9;
            this.input_CardExpirationYear.Tag = "";
            this.input_CardExpirationYear.Validating += new System.ComponentModel.CancelEventHandler(this.input_ComboBox_Validating);
            // 
            // input_CardCvv
            // 
            this.input_CardCvv.Location = new System.Drawing.Point(332, 104);
            this.input_CardCvv.Margin = new System.Windows.Forms.Padding(1);
            this.input_CardCvv.MaxLength = 128;
            this.input_CardCvv.Name = "input_CardCvv";
            this.input_CardCvv.Size = new System.Drawing.Size(64, 20);
            this.input_CardCvv.TabIndex = 11;
            this.input_CardCvv.Tag = "Password";
            this.input_CardCvv.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.input_KeyPress);
            this.input_CardCvv.Validating += new System.ComponentModel.CancelEventHandler(this.input_CardCvv_Validating);
            // 
            // input_ErrorProvider
            // 
            this.input_ErrorProvider.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
            this.input_ErrorProvider.ContainerControl = this;
            // 
            // timer_InputValidation
            // 
            this.timer_InputValidation.Interval = 200;
            this.timer_InputValidation.Tick += new System.EventHandler(this.timer_InputValidation_Tick);
            // 
            // pic_CardLogo
            // 
            this.pic_CardLogo.Location = new System.Drawing.Point(332, 51);
            this.pic_CardLogo.Name = "pic_CardLogo";
            this.pic_CardLogo.Size = new System.Drawing.Size(180, 24);
            this.pic_CardLogo.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pic_CardLogo.TabIndex = 13;
            this.pic_CardLogo.TabStop = false;
            // 
            // pic_Padlock
            // 
            this.pic_Padlock.Location = new System.Drawing.Point(529, 27);
            this.pic_Padlock.Name = "pic_Padlock";
            this.pic_Padlock.Size = new System.Drawing.Size(12, 20);
            this.pic_Padlock.TabIndex = 14;
            this.pic_Padlock.TabStop = false;
            // 
            // input_Address
            // 
            this.input_Address.AutoSize = true;
            this.input_Address.BackColor = System.Drawing.Color.Transparent;
            this.input_Address.Location = new System.Drawing.Point(0, 3);
            this.input_Address.Name = "input_Address";
            this.input_Address.RequireAddressCityState = false;
            this.input_Address.Size = new System.Drawing.Size(253, 162);
            this.input_Address.TabIndex = 2;
            this.input_Address.InputIncomplete += new System.EventHandler(this.input_Address_InputIncomplete);
            this.input_Address.InputComplete += new System.EventHandler(this.input_Address_InputComplete);
            // 
            // BillingInfoControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(50)))), ((int)(((byte)(50)))), ((int)(((byte)(50)))));
            this.Controls.Add(this.pic_Padlock);
            this.Controls.Add(this.pic_CardLogo);
            this.Controls.Add(label12);
            this.Controls.Add(this.input_CardCvv);
            this.Controls.Add(label2);
            this.Controls.Add(this.input_CardExpirationYear);
            this.Controls.Add(this.input_CardExpirationMonth);
            this.Controls.Add(label1);
            this.Controls.Add(this.input_CardType);
            this.Controls.Add(label5);
            this.Controls.Add(this.input_CardNumber);
            this.Controls.Add(label4);
            this.Controls.Add(this.input_Address);
            this.ForeColor = System.Drawing.Color.White;
            this.Name = "BillingInfoControl";
            this.Size = new System.Drawing.Size(548, 165);
            ((System.ComponentModel.ISupportInitialize)(this.input_ErrorProvider)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pic_CardLogo)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pic_Padlock)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private AddressControl input_Address;
        private System.Windows.Forms.TextBox input_CardNumber;
        private System.Windows.Forms.ComboBox input_CardType;
        private System.Windows.Forms.ComboBox input_CardExpirationMonth;
        private System.Windows.Forms.ComboBox input_CardExpirationYear;
        private System.Windows.Forms.TextBox input_CardCvv;
        private System.Windows.Forms.ErrorProvider input_ErrorProvider;
        private System.Windows.Forms.Timer timer_InputValidation;
        private System.Windows.Forms.PictureBox pic_Padlock;
        private System.Windows.Forms.PictureBox pic_CardLogo;
    }
}
