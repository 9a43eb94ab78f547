namespace ValtaTra
{
    /// <summary>
    /// Reports that the changes to a device could not be saved; the Ok button is relabelled Retry so
    /// its result means the caller should try again.
    /// </summary>
    public class DeviceUsageUploadFailedDialog : PrivaTixDialog
    {
        #region Constructors

        public DeviceUsageUploadFailedDialog() : this(null)
        {
        }

        /// <summary>
        /// Callers name the device by DriveName or, failing that, by DriveLetter.
        /// </summary>
        public DeviceUsageUploadFailedDialog(PrivaTixDriveErrorDialogArgs args) : base(args)
        {
            InitializeComponent();

            string device = "";
            if (args != null)
            {
                device = " " + (string.IsNullOrEmpty(args.DriveName) ? args.DriveLetter + ":" : args.DriveName);
            }

            // Fills the {0} placeholder set in InitializeComponent.
            this.lbl_BodyText.Text = string.Format(this.lbl_BodyText.Text, device);
        }

        #endregion

        private void InitializeComponent()
        {
            ((System.ComponentModel.ISupportInitialize)(this.PictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // lbl_HeaderText
            // 
            this.lbl_HeaderText.Text = "Device Update Failed";
            // 
            // btn_Ok
            // 
            this.btn_Ok.Text = "&Retry";
            // 
            // lbl_BodyText
            // 
            this.lbl_BodyText.Text = "PrivaTix was unable to save the changes to device{0}.  Please check your Interne" +
                "t connection and click Retry to try again.  If problems persist, please contact " +
                "customer support for assistance.";
            // 
            // DeviceUsageUploadFailedDialog
            // 
            this.ClientSize = new System.Drawing.Size(550, 172);
            this.Name = "DeviceUsageUploadFailedDialog";
            this.Text = "PrivaTix - Device Update Failed";
            ((System.ComponentModel.ISupportInitialize)(this.PictureBox)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
