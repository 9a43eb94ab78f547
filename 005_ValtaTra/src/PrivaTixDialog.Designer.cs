namespace ValtaTra {
	partial class PrivaTixDialog
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		protected System.Windows.Forms.PictureBox PictureBox;
		protected System.Windows.Forms.Label lbl_HeaderText;
		protected ValtaTra.CustomButton btn_Cancel;
		protected ValtaTra.CustomButton btn_Ok;
		protected System.Windows.Forms.Label lbl_BodyText;

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PrivaTixDialog));
			this.btn_Cancel = new CustomButton();
			this.btn_Ok = new CustomButton();
			this.PictureBox = new System.Windows.Forms.PictureBox();
			this.lbl_HeaderText = new System.Windows.Forms.Label();
			this.lbl_BodyText = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.PictureBox)).BeginInit();
			this.SuspendLayout();
			// 
			// btn_Cancel
			// 
			resources.ApplyResources(this.btn_Cancel, "btn_Cancel");
			this.btn_Cancel.BackColor = System.Drawing.Color.Transparent;
			this.btn_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btn_Cancel.FlatAppearance.BorderSize = 0;
			this.btn_Cancel.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
			this.btn_Cancel.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
			this.btn_Cancel.ImageDisabled = "Button-75_23-Disabled.png";
			this.btn_Cancel.ImageEnabled = "Button-75_23-Enabled.png";
			this.btn_Cancel.ImageHighlighted = "Button-75_23-Highlighted.png";
			this.btn_Cancel.ImagePressed = "Button-75_23-Pressed.png";
			this.btn_Cancel.Name = "btn_Cancel";
			this.btn_Cancel.UseVisualStyleBackColor = true;
			this.btn_Cancel.Click += new System.EventHandler(this.btn_Cancel_Click);
			// 
			// btn_Ok
			// 
			resources.ApplyResources(this.btn_Ok, "btn_Ok");
			this.btn_Ok.BackColor = System.Drawing.Color.Transparent;
			this.btn_Ok.FlatAppearance.BorderSize = 0;
			this.btn_Ok.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
			this.btn_Ok.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
			this.btn_Ok.ImageDisabled = "Button-75_23-Disabled.png";
			this.btn_Ok.ImageEnabled = "Button-75_23-Enabled.png";
			this.btn_Ok.ImageHighlighted = "Button-75_23-Highlighted.png";
			this.btn_Ok.ImagePressed = "Button-75_23-Pressed.png";
			this.btn_Ok.Name = "btn_Ok";
			this.btn_Ok.UseVisualStyleBackColor = true;
			this.btn_Ok.Click += new System.EventHandler(this.btn_Ok_Click);
			// 
			// PictureBox
			// 
			this.PictureBox.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources(this.PictureBox, "PictureBox");
			this.PictureBox.Name = "PictureBox";
			this.PictureBox.TabStop = false;
			// 
			// lbl_HeaderText
			// 
			resources.ApplyResources(this.lbl_HeaderText, "lbl_HeaderText");
			this.lbl_HeaderText.BackColor = System.Drawing.Color.Transparent;
			this.lbl_HeaderText.ForeColor = System.Drawing.Color.White;
			this.lbl_HeaderText.Name = "lbl_HeaderText";
			// 
			// lbl_BodyText
			// 
			resources.ApplyResources(this.lbl_BodyText, "lbl_BodyText");
			this.lbl_BodyText.BackColor = System.Drawing.Color.Transparent;
			this.lbl_BodyText.ForeColor = System.Drawing.Color.White;
			this.lbl_BodyText.Name = "lbl_BodyText";
			// 
			// $this
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.lbl_BodyText);
			this.Controls.Add(this.lbl_HeaderText);
			this.Controls.Add(this.PictureBox);
			this.Controls.Add(this.btn_Cancel);
			this.Controls.Add(this.btn_Ok);
			this.DoubleBuffered = true;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.Name = "PrivaTixDialog";
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.TopMost = true;
			((System.ComponentModel.ISupportInitialize)(this.PictureBox)).EndInit();
			this.ResumeLayout(false);
		}
	}
}
