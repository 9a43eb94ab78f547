namespace ValtaTra
{
    partial class LoginDialog
    {
        private System.Windows.Forms.TextBox input_UserName;
        private System.Windows.Forms.TextBox input_Password;
        private System.Windows.Forms.LinkLabel lnk_ForgotPassword;
        private System.Windows.Forms.LinkLabel lnk_Signup;
        private System.Windows.Forms.Label lbl_Status;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.input_UserName = new System.Windows.Forms.TextBox();
            this.input_Password = new System.Windows.Forms.TextBox();
            this.lnk_ForgotPassword = new System.Windows.Forms.LinkLabel();
            this.lnk_Signup = new System.Windows.Forms.LinkLabel();
            this.lbl_Status = new System.Windows.Forms.Label();
            System.Windows.Forms.Label label1 = new System.Windows.Forms.Label();
            System.Windows.Forms.Label label2 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.PictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // lbl_HeaderText
            // 
            this.lbl_HeaderText.Text = "Log in to PrivaTix";
            // 
            // lbl_BodyText
            // 
            this.lbl_BodyText.Size = new System.Drawing.Size(424, 30);
            this.lbl_BodyText.Text = "Please enter the email address and password of your PrivaTix account.";
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.BackColor = System.Drawing.Color.Transparent;
            label1.ForeColor = System.Drawing.Color.White;
            label1.Location = new System.Drawing.Point(114, 90);
            label1.Name = "label1";
            label1.TabIndex = 5;
            label1.Text = "Email";
            // 
            // input_UserName
            // 
            this.input_UserName.Location = new System.Drawing.Point(200, 87);
            this.input_UserName.MaxLength = 128;
            this.input_UserName.Name = "input_UserName";
            this.input_UserName.Size = new System.Drawing.Size(240, 20);
            this.input_UserName.TabIndex = 0;
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.BackColor = System.Drawing.Color.Transparent;
            label2.ForeColor = System.Drawing.Color.White;
            label2.Location = new System.Drawing.Point(114, 116);
            label2.Name = "label2";
            label2.TabIndex = 6;
            label2.Text = "Password";
            // 
            // input_Password
            // 
            this.input_Password.Location = new System.Drawing.Point(200, 113);
            this.input_Password.MaxLength = 128;
            this.input_Password.Name = "input_Password";
            this.input_Password.Size = new System.Drawing.Size(240, 20);
            this.input_Password.TabIndex = 1;
            this.input_Password.UseSystemPasswordChar = true;
            // 
            // lnk_ForgotPassword
            // 
            this.lnk_ForgotPassword.AutoSize = true;
            this.lnk_ForgotPassword.BackColor = System.Drawing.Color.Transparent;
            this.lnk_ForgotPassword.LinkColor = System.Drawing.Color.White;
            this.lnk_ForgotPassword.Location = new System.Drawing.Point(200, 139);
            this.lnk_ForgotPassword.Name = "lnk_ForgotPassword";
            this.lnk_ForgotPassword.TabIndex = 7;
            this.lnk_ForgotPassword.TabStop = true;
            this.lnk_ForgotPassword.Text = "Forgot your password?";
            this.lnk_ForgotPassword.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnk_ForgotPassword_LinkClicked);
            // 
            // lnk_Signup
            // 
            this.lnk_Signup.AutoSize = true;
            this.lnk_Signup.BackColor = System.Drawing.Color.Transparent;
            this.lnk_Signup.LinkColor = System.Drawing.Color.White;
            this.lnk_Signup.Location = new System.Drawing.Point(340, 139);
            this.lnk_Signup.Name = "lnk_Signup";
            this.lnk_Signup.TabIndex = 8;
            this.lnk_Signup.TabStop = true;
            this.lnk_Signup.Text = "Sign up for an account";
            this.lnk_Signup.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnk_Signup_LinkClicked);
            // 
            // lbl_Status
            // 
            this.lbl_Status.BackColor = System.Drawing.Color.Transparent;
            this.lbl_Status.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(160)))), ((int)(((byte)(160)))));
            this.lbl_Status.Location = new System.Drawing.Point(114, 160);
            this.lbl_Status.Name = "lbl_Status";
            this.lbl_Status.Size = new System.Drawing.Size(424, 30);
            this.lbl_Status.TabIndex = 9;
            // 
            // btn_Cancel
            // 
            this.btn_Cancel.Location = new System.Drawing.Point(382, 195);
            this.btn_Cancel.TabIndex = 3;
            // 
            // btn_Ok
            // 
            this.btn_Ok.Location = new System.Drawing.Point(463, 195);
            this.btn_Ok.TabIndex = 2;
            this.btn_Ok.Text = "&Login";
            // 
            // LoginDialog
            // 
            this.AcceptButton = this.btn_Ok;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.CancelButton = this.btn_Cancel;
            this.ClientSize = new System.Drawing.Size(550, 230);
            this.Controls.Add(this.lbl_Status);
            this.Controls.Add(this.lnk_Signup);
            this.Controls.Add(this.lnk_ForgotPassword);
            this.Controls.Add(this.input_Password);
            this.Controls.Add(label2);
            this.Controls.Add(this.input_UserName);
            this.Controls.Add(label1);
            this.Name = "LoginDialog";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "PrivaTix - Login";
            ((System.ComponentModel.ISupportInitialize)(this.PictureBox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
