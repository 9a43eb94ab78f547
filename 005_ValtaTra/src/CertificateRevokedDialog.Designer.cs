namespace ValtaTra {
	partial class CertificateRevokedDialog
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

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CertificateRevokedDialog));
			((System.ComponentModel.ISupportInitialize)(this.PictureBox)).BeginInit();
			this.SuspendLayout();
			// 
			// lbl_HeaderText
			// 
			this.lbl_HeaderText.Text = "Certificate Invalid";
			// 
			// lbl_BodyText
			// 
			this.lbl_BodyText.Text = "The security token used to associate this computer with your PrivaTix account is invalid.  Please restart PrivaTix and enter your username and password to create a new certificate.";
			// 
			// btn_Cancel
			// 
			this.btn_Cancel.FlatAppearance.BorderSize = 0;
			this.btn_Cancel.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
			this.btn_Cancel.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
			this.btn_Cancel.Visible = false;
			// 
			// btn_Ok
			// 
			this.btn_Ok.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btn_Ok.BackgroundImage")));
			this.btn_Ok.FlatAppearance.BorderSize = 0;
			this.btn_Ok.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
			this.btn_Ok.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
			// 
			// CertificateRevokedDialog
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.ClientSize = new System.Drawing.Size(550, 172);
			this.Name = "CertificateRevokedDialog";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "PrivaTix - Certificate Invalid";
			((System.ComponentModel.ISupportInitialize)(this.PictureBox)).EndInit();
			this.ResumeLayout(false);

		}
	}
}
