namespace ValtaTra
{
    /// <summary>
    /// Tells the user that a drive cannot be added to the backup.
    /// </summary>
    public class UnableToAddDriveDialog : PrivaTixDialog
    {
        #region Constructors

        public UnableToAddDriveDialog() : this(null)
        {
        }

        public UnableToAddDriveDialog(PrivaTixDriveErrorDialogArgs args) : base(args)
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
            this.lbl_HeaderText.Text = "Unable to Add Drive";
            // 
            // btn_Cancel
            // 
            this.btn_Cancel.Visible = false;
            // 
            // lbl_BodyText
            // 
            this.lbl_BodyText.Text = "PrivaTix is unable to add drive{0} to your backup.  PrivaTix keeps a record of t" +
                "he drive's files on the drive itself, so the drive must be writable, and it must" +
                " not be backed up by another PrivaTix account already.";
            // 
            // UnableToAddDriveDialog
            // 
            this.ClientSize = new System.Drawing.Size(550, 172);
            this.Name = "UnableToAddDriveDialog";
            this.Text = "PrivaTix - Unable to Add Drive";
            ((System.ComponentModel.ISupportInitialize)(this.PictureBox)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
