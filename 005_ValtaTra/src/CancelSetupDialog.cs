namespace ValtaTra
{
    /// <summary>
    /// Asks before leaving setup. In the initial setup Ok exits PrivaTix; otherwise it only tells
    /// that the backup settings being edited are not saved yet, and offers Ok alone.
    /// </summary>
    public class CancelSetupDialog : PrivaTixDialog
    {
        #region Constructors

        public CancelSetupDialog(PrivaTixDialogArgs args) : base(args)
        {
            InitializeComponent();

            CancelSetupDialogArgs cancelSetupArgs = args as CancelSetupDialogArgs;
            if (cancelSetupArgs == null || !cancelSetupArgs.InitialSetup)
            {
                this.lbl_HeaderText.Text = "Backup Settings Not Saved";
                this.lbl_BodyText.Text = "Your changes to the backup settings of this device have not been saved.  Click " +
                    "Next to save them, or Cancel to discard them, before closing the window.";
                this.btn_Cancel.Visible = false;
            }
        }

        #endregion

        private void InitializeComponent()
        {
            ((System.ComponentModel.ISupportInitialize)(this.PictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // lbl_HeaderText
            // 
            this.lbl_HeaderText.Text = "Cancel Setup?";
            // 
            // lbl_BodyText
            // 
            this.lbl_BodyText.Text = "PrivaTix setup is not complete, and none of your files will be backed up until i" +
                "t is.  To exit PrivaTix now, click Ok.";
            // 
            // CancelSetupDialog
            // 
            this.ClientSize = new System.Drawing.Size(550, 172);
            this.Name = "CancelSetupDialog";
            this.Text = "PrivaTix - Cancel Setup?";
            ((System.ComponentModel.ISupportInitialize)(this.PictureBox)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
