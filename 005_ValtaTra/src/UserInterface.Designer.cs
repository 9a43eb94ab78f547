namespace ValtaTra
{
    partial class UserInterface
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.ContextMenuStrip notifyIconMenuStrip;
        private System.Windows.Forms.ToolStripMenuItem notifyIcon_Exit;
        private System.Windows.Forms.ToolStripMenuItem notifyIcon_Status;
        private System.Windows.Forms.NotifyIcon notifyIcon;
        private System.Windows.Forms.ToolStripMenuItem notifyIcon_PrivaTixOnline;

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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UserInterface));
            this.notifyIcon = new System.Windows.Forms.NotifyIcon(this.components);
            this.notifyIconMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.notifyIcon_Exit = new System.Windows.Forms.ToolStripMenuItem();
            this.notifyIcon_Status = new System.Windows.Forms.ToolStripMenuItem();
            this.notifyIcon_PrivaTixOnline = new System.Windows.Forms.ToolStripMenuItem();
            this.notifyIconMenuStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // notifyIcon
            // 
            this.notifyIcon.ContextMenuStrip = this.notifyIconMenuStrip;
            this.notifyIcon.Icon = ((System.Drawing.Icon)(resources.GetObject("notifyIcon.Icon")));
            this.notifyIcon.Text = "PrivaTix Client";
            this.notifyIcon.Visible = true;
            this.notifyIcon.DoubleClick += new System.EventHandler(this.notifyIcon_DoubleClick);
            // 
            // notifyIconMenuStrip
            // 
            this.notifyIconMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.notifyIcon_Exit,
            this.notifyIcon_Status,
            this.notifyIcon_PrivaTixOnline});
            this.notifyIconMenuStrip.Name = "notifyIconMenuStrip";
            this.notifyIconMenuStrip.Size = new System.Drawing.Size(157, 92);
            // 
            // notifyIcon_Exit
            // 
            this.notifyIcon_Exit.Name = "notifyIcon_Exit";
            this.notifyIcon_Exit.Size = new System.Drawing.Size(156, 22);
            this.notifyIcon_Exit.Text = "Exit";
            this.notifyIcon_Exit.Click += new System.EventHandler(this.notifyIcon_Exit_Click);
            // 
            // notifyIcon_Status
            // 
            this.notifyIcon_Status.Name = "notifyIcon_Status";
            this.notifyIcon_Status.Size = new System.Drawing.Size(156, 22);
            this.notifyIcon_Status.Text = "Status";
            this.notifyIcon_Status.Click += new System.EventHandler(this.notifyIcon_DoubleClick);
            // 
            // notifyIcon_PrivaTixOnline
            // 
            this.notifyIcon_PrivaTixOnline.Name = "notifyIcon_PrivaTixOnline";
            this.notifyIcon_PrivaTixOnline.Size = new System.Drawing.Size(156, 22);
            this.notifyIcon_PrivaTixOnline.Text = "PrivaTix Online";
            this.notifyIcon_PrivaTixOnline.Click += new System.EventHandler(this.notifyIcon_PrivaTixOnline_Click);
            // 
            // UserInterface
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(292, 266);
            this.ControlBox = false;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "UserInterface";
            this.ShowInTaskbar = false;
            this.Text = "PrivaTix Client";
            this.notifyIconMenuStrip.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
