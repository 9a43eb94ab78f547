namespace ValtaTra
{
    partial class AddressControl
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
            this.input_FirstName = new System.Windows.Forms.TextBox();
            this.input_LastName = new System.Windows.Forms.TextBox();
            this.input_Address1 = new System.Windows.Forms.TextBox();
            this.input_Address2 = new System.Windows.Forms.TextBox();
            this.input_City = new System.Windows.Forms.TextBox();
            this.input_State = new System.Windows.Forms.TextBox();
            this.input_Zip = new System.Windows.Forms.TextBox();
            this.input_Country = new System.Windows.Forms.TextBox();
            this.input_Phone = new System.Windows.Forms.TextBox();
            this.input_ErrorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.timer_InputValidation = new System.Windows.Forms.Timer(this.components);
            System.Windows.Forms.Label label1 = new System.Windows.Forms.Label();
            System.Windows.Forms.Label label2 = new System.Windows.Forms.Label();
            System.Windows.Forms.Label label3 = new System.Windows.Forms.Label();
            System.Windows.Forms.Label label4 = new System.Windows.Forms.Label();
            System.Windows.Forms.Label label5 = new System.Windows.Forms.Label();
            System.Windows.Forms.Label label6 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.input_ErrorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F);
            label1.ForeColor = System.Drawing.Color.White;
            label1.Location = new System.Drawing.Point(3, 6);
            label1.Margin = new System.Windows.Forms.Padding(3, 3, 3, 0);
            label1.Name = "label1";
            label1.TabIndex = 0;
            label1.Text = "Name";
            // 
            // input_FirstName
            // 
            this.input_FirstName.Location = new System.Drawing.Point(72, 3);
            this.input_FirstName.Margin = new System.Windows.Forms.Padding(1);
            this.input_FirstName.MaxLength = 128;
            this.input_FirstName.Name = "input_FirstName";
            this.input_FirstName.Size = new System.Drawing.Size(80, 20);
            this.input_FirstName.TabIndex = 1;
            this.input_FirstName.Tag = "first name";
            this.input_FirstName.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.input_KeyPress);
            this.input_FirstName.Validating += new System.ComponentModel.CancelEventHandler(this.input_Required_Validating);
            // 
            // input_LastName
            // 
            this.input_LastName.Location = new System.Drawing.Point(155, 3);
            this.input_LastName.Margin = new System.Windows.Forms.Padding(1);
            this.input_LastName.MaxLength = 128;
            this.input_LastName.Name = "input_LastName";
            this.input_LastName.Size = new System.Drawing.Size(80, 20);
            this.input_LastName.TabIndex = 2;
            this.input_LastName.Tag = "last name";
            this.input_LastName.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.input_KeyPress);
            this.input_LastName.Validating += new System.ComponentModel.CancelEventHandler(this.input_Required_Validating);
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F);
            label2.ForeColor = System.Drawing.Color.White;
            label2.Location = new System.Drawing.Point(3, 29);
            label2.Margin = new System.Windows.Forms.Padding(3, 3, 3, 0);
            label2.Name = "label2";
            label2.TabIndex = 3;
            label2.Text = "Address";
            // 
            // input_Address1
            // 
            this.input_Address1.Location = new System.Drawing.Point(72, 26);
            this.input_Address1.Margin = new System.Windows.Forms.Padding(1);
            this.input_Address1.MaxLength = 128;
            this.input_Address1.Name = "input_Address1";
            this.input_Address1.Size = new System.Drawing.Size(163, 20);
            this.input_Address1.TabIndex = 4;
            this.input_Address1.Tag = "address";
            this.input_Address1.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.input_KeyPress);
            this.input_Address1.Validating += new System.ComponentModel.CancelEventHandler(this.input_Required_Validating);
            // 
            // input_Address2
            // 
            this.input_Address2.Location = new System.Drawing.Point(72, 49);
            this.input_Address2.Margin = new System.Windows.Forms.Padding(1);
            this.input_Address2.MaxLength = 128;
            this.input_Address2.Name = "input_Address2";
            this.input_Address2.Size = new System.Drawing.Size(163, 20);
            this.input_Address2.TabIndex = 5;
            this.input_Address2.Tag = "";
            this.input_Address2.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.input_KeyPress);
            // 
            // label3
            // 
            label3.AutoSize = true;
            label3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F);
            label3.ForeColor = System.Drawing.Color.White;
            label3.Location = new System.Drawing.Point(3, 75);
            label3.Margin = new System.Windows.Forms.Padding(3, 3, 3, 0);
            label3.Name = "label3";
            label3.TabIndex = 6;
            label3.Text = "City";
            // 
            // input_City
            // 
            this.input_City.Location = new System.Drawing.Point(72, 72);
            this.input_City.Margin = new System.Windows.Forms.Padding(1);
            this.input_City.MaxLength = 128;
            this.input_City.Name = "input_City";
            this.input_City.Size = new System.Drawing.Size(163, 20);
            this.input_City.TabIndex = 7;
            this.input_City.Tag = "city";
            this.input_City.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.input_KeyPress);
            this.input_City.Validating += new System.ComponentModel.CancelEventHandler(this.input_Required_Validating);
            // 
            // label4
            // 
            label4.AutoSize = true;
            label4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F);
            label4.ForeColor = System.Drawing.Color.White;
            label4.Location = new System.Drawing.Point(3, 98);
            label4.Margin = new System.Windows.Forms.Padding(3, 3, 3, 0);
            label4.Name = "label4";
            label4.TabIndex = 8;
            label4.Text = "State / Zip";
            // 
            // input_State
            // 
            this.input_State.Location = new System.Drawing.Point(72, 95);
            this.input_State.Margin = new System.Windows.Forms.Padding(1);
            this.input_State.MaxLength = 128;
            this.input_State.Name = "input_State";
            this.input_State.Size = new System.Drawing.Size(36, 20);
            this.input_State.TabIndex = 9;
            this.input_State.Tag = "state";
            this.input_State.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.input_KeyPress);
            this.input_State.Validating += new System.ComponentModel.CancelEventHandler(this.input_Required_Validating);
            // 
            // input_Zip
            // 
            this.input_Zip.Location = new System.Drawing.Point(111, 95);
            this.input_Zip.Margin = new System.Windows.Forms.Padding(1);
            this.input_Zip.MaxLength = 128;
            this.input_Zip.Name = "input_Zip";
            this.input_Zip.Size = new System.Drawing.Size(124, 20);
            this.input_Zip.TabIndex = 10;
            this.input_Zip.Tag = "zip code";
            this.input_Zip.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.input_KeyPress);
            this.input_Zip.Validating += new System.ComponentModel.CancelEventHandler(this.input_Zip_Validating);
            // 
            // label5
            // 
            label5.AutoSize = true;
            label5.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F);
            label5.ForeColor = System.Drawing.Color.White;
            label5.Location = new System.Drawing.Point(3, 121);
            label5.Margin = new System.Windows.Forms.Padding(3, 3, 3, 0);
            label5.Name = "label5";
            label5.TabIndex = 11;
            label5.Text = "Country";
            // 
            // input_Country
            // 
            this.input_Country.Location = new System.Drawing.Point(72, 118);
            this.input_Country.Margin = new System.Windows.Forms.Padding(1);
            this.input_Country.MaxLength = 128;
            this.input_Country.Name = "input_Country";
            this.input_Country.Size = new System.Drawing.Size(163, 20);
            this.input_Country.TabIndex = 12;
            this.input_Country.Tag = "";
            this.input_Country.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.input_KeyPress);
            // 
            // label6
            // 
            label6.AutoSize = true;
            label6.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F);
            label6.ForeColor = System.Drawing.Color.White;
            label6.Location = new System.Drawing.Point(3, 144);
            label6.Margin = new System.Windows.Forms.Padding(3, 3, 3, 0);
            label6.Name = "label6";
            label6.TabIndex = 13;
            label6.Text = "Phone";
            // 
            // input_Phone
            // 
            this.input_Phone.Location = new System.Drawing.Point(72, 141);
            this.input_Phone.Margin = new System.Windows.Forms.Padding(1);
            this.input_Phone.MaxLength = 128;
            this.input_Phone.Name = "input_Phone";
            this.input_Phone.Size = new System.Drawing.Size(163, 20);
            this.input_Phone.TabIndex = 14;
            this.input_Phone.Tag = "";
            this.input_Phone.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.input_KeyPress);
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
            // AddressControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(label1);
            this.Controls.Add(this.input_FirstName);
            this.Controls.Add(this.input_LastName);
            this.Controls.Add(label2);
            this.Controls.Add(this.input_Address1);
            this.Controls.Add(this.input_Address2);
            this.Controls.Add(label3);
            this.Controls.Add(this.input_City);
            this.Controls.Add(label4);
            this.Controls.Add(this.input_State);
            this.Controls.Add(this.input_Zip);
            this.Controls.Add(label5);
            this.Controls.Add(this.input_Country);
            this.Controls.Add(label6);
            this.Controls.Add(this.input_Phone);
            this.ForeColor = System.Drawing.Color.White;
            this.Name = "AddressControl";
            this.Size = new System.Drawing.Size(253, 162);
            ((System.ComponentModel.ISupportInitialize)(this.input_ErrorProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.TextBox input_FirstName;
        private System.Windows.Forms.TextBox input_LastName;
        private System.Windows.Forms.TextBox input_Address1;
        private System.Windows.Forms.TextBox input_Address2;
        private System.Windows.Forms.TextBox input_City;
        private System.Windows.Forms.TextBox input_State;
        private System.Windows.Forms.TextBox input_Zip;
        private System.Windows.Forms.TextBox input_Country;
        private System.Windows.Forms.TextBox input_Phone;
        private System.Windows.Forms.ErrorProvider input_ErrorProvider;
        private System.Windows.Forms.Timer timer_InputValidation;
    }
}
