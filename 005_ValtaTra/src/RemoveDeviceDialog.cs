/*
 * Defines a confirmation dialog asking whether to remove a device's backup, and the args type that
 * identifies it. The dialog passes null args to PrivaTixDialog, lays out its own text, and then
 * sets the question icon.
 */
using System.Drawing;
using System.Resources;
using System.Windows.Forms;

namespace ValtaTra
{
    public class RemoveDeviceDialog : PrivaTixDialog
    {
        private System.ComponentModel.IContainer components;

        #region Constructors

        /// <summary>
        /// The icon is set after InitializeComponent has built the layout.
        /// </summary>
        public RemoveDeviceDialog() : base(null)
        {
            InitializeComponent();

            DialogIcon = PrivaTixDialogIcons.Question;
        }

        #endregion

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RemoveDeviceDialog));
            ((System.ComponentModel.ISupportInitialize)(this.PictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // lbl_HeaderText
            // 
            this.lbl_HeaderText.Text = "Remove Device Backup?";
            // 
            // lbl_BodyText
            // 
            this.lbl_BodyText.Size = new System.Drawing.Size(404, 58);
            this.lbl_BodyText.Text = "To permanently remove this device and its contents from your backups, click Ok.";
            // 
            // btn_Cancel
            // 
            this.btn_Cancel.FlatAppearance.BorderSize = 0;
            this.btn_Cancel.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.btn_Cancel.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            // 
            // btn_Ok
            // 
            this.btn_Ok.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btn_Ok.BackgroundImage")));
            this.btn_Ok.FlatAppearance.BorderSize = 0;
            this.btn_Ok.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.btn_Ok.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            // 
            // RemoveDeviceDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.ClientSize = new System.Drawing.Size(550, 172);
            this.Name = "RemoveDeviceDialog";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "PrivaTix - Remove Device Backup?";
            ((System.ComponentModel.ISupportInitialize)(this.PictureBox)).EndInit();
            this.ResumeLayout(false);
        }
    }

    public class RemoveDeviceDialogArgs : PrivaTixDialogArgs
    {
        public RemoveDeviceDialogArgs()
        {
            // Marks these args as belonging to the remove-device dialog.
            this.DialogType = PrivaTixViewType.RemoveDeviceDialog;
        }
    }
}
