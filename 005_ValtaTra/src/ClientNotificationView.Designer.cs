namespace ValtaTra {
  partial class ClientNotificationView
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
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			this.Browser = new System.Windows.Forms.WebBrowser();
			this.OpacityTimer = new System.Windows.Forms.Timer(this.components);
			this.DisplayTimer = new System.Windows.Forms.Timer(this.components);
			this.BlinkTimer = new System.Windows.Forms.Timer(this.components);
			this.SuspendLayout();
			// 
			// Browser
			// 
			this.Browser.Dock = System.Windows.Forms.DockStyle.Fill;
			this.Browser.Location = new System.Drawing.Point(0, 0);
			this.Browser.MinimumSize = new System.Drawing.Size(20, 20);
			this.Browser.Name = "Browser";
			this.Browser.ScrollBarsEnabled = false;
			this.Browser.Size = new System.Drawing.Size(292, 266);
			this.Browser.TabIndex = 0;
			this.Browser.Navigating += new System.Windows.Forms.WebBrowserNavigatingEventHandler(this.Browser_Navigating);
			// 
			// OpacityTimer
			// 
			this.OpacityTimer.Interval = 50;
			this.OpacityTimer.Tick += new System.EventHandler(this.OpacityTimer_Tick);
			// 
			// DisplayTimer
			// 
			this.DisplayTimer.Interval = 2000;
			this.DisplayTimer.Tick += new System.EventHandler(this.DisplayTimer_Tick);
			// 
			// BlinkTimer
			// 
			this.BlinkTimer.Interval = 200;
			this.BlinkTimer.Tick += new System.EventHandler(this.BlinkTimer_Tick);
			// 
			// ClientNotificationView
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(292, 266);
			this.ControlBox = false;
			this.Controls.Add(this.Browser);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.KeyPreview = true;
			this.Name = "ClientNotificationView";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "ClientNotificationView";
			this.TopMost = true;
			this.ResumeLayout(false);
		}

		private System.Windows.Forms.WebBrowser Browser;
		private System.Windows.Forms.Timer OpacityTimer;
		private System.Windows.Forms.Timer DisplayTimer;
		private System.Windows.Forms.Timer BlinkTimer;

		#endregion
	}
}
