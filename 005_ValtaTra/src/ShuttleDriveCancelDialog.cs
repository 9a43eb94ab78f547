namespace ValtaTra
{
    /// <summary>
    /// Asks before giving up a Shuttle Drive order; Ok gives it up.
    /// </summary>
    public class ShuttleDriveCancelDialog : ShuttleDriveDialog
    {
        #region Constructors

        public ShuttleDriveCancelDialog()
        {
            InitializeComponent();
        }

        #endregion

        private void InitializeComponent()
        {
            ((System.ComponentModel.ISupportInitialize)(this.PictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // lbl_HeaderText
            // 
            this.lbl_HeaderText.Text = "Cancel Shuttle Drive?";
            // 
            // lbl_SubHeaderText
            // 
            this.lbl_SubHeaderText.Text = "Your Shuttle Drive order is not complete";
            // 
            // lbl_BodyText
            // 
            this.lbl_BodyText.Text = "If you cancel now, no Shuttle Drive will be sent to you, and your files will be " +
                "uploaded over the Internet instead.  To cancel the Shuttle Drive, click Ok.";
            // 
            // ShuttleDriveCancelDialog
            // 
            this.Name = "ShuttleDriveCancelDialog";
            this.Text = "PrivaTix - Cancel Shuttle Drive?";
            ((System.ComponentModel.ISupportInitialize)(this.PictureBox)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
