namespace ValtaTra
{
    /// <summary>
    /// Tells the user that the changes on a drive can no longer be followed, so they are not backed
    /// up until PrivaTix restarts.
    /// </summary>
    public class UnableToMonitorDriveDialog : PrivaTixDialog
    {
        #region Constructors

        public UnableToMonitorDriveDialog() : this(null)
        {
        }

        public UnableToMonitorDriveDialog(PrivaTixDriveErrorDialogArgs args) : base(args)
        {
            InitializeComponent();

            // Fills the {0} placeholder set in InitializeComponent with the drive letter.
            this.lbl_BodyText.Text = string.Format(this.lbl_BodyText.Text, (args != null) ? " " + args.DriveLetter + ":" : "");
        }

        #endregion

        private void InitializeComponent()
        {
            ((System.ComponentModel.ISupportInitialize)(this.PictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // lbl_HeaderText
            // 
            this.lbl_HeaderText.Text = "Unable to Monitor Drive";
            // 
            // btn_Cancel
            // 
            this.btn_Cancel.Visible = false;
            // 
            // lbl_BodyText
            // 
            this.lbl_BodyText.Text = "PrivaTix is unable to monitor drive{0} for changes, so changes to its files will" +
                " not be backed up.  Please restart PrivaTix to try again.";
            // 
            // UnableToMonitorDriveDialog
            // 
            this.ClientSize = new System.Drawing.Size(550, 172);
            this.Name = "UnableToMonitorDriveDialog";
            this.Text = "PrivaTix - Unable to Monitor Drive";
            ((System.ComponentModel.ISupportInitialize)(this.PictureBox)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
