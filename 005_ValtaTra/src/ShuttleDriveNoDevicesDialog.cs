namespace ValtaTra
{
    /// <summary>
    /// Shown when a connected Shuttle Drive has no drives of this computer to load.
    /// </summary>
    public class ShuttleDriveNoDevicesDialog : ShuttleDriveDialog
    {
        #region Constructors

        public ShuttleDriveNoDevicesDialog()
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
            this.lbl_HeaderText.Text = "Shuttle Drive Connected";
            // 
            // lbl_SubHeaderText
            // 
            this.lbl_SubHeaderText.Text = "There are no drives to upload";
            // 
            // btn_Cancel
            // 
            this.btn_Cancel.Visible = false;
            // 
            // lbl_BodyText
            // 
            this.lbl_BodyText.Text = "None of the drives chosen for this Shuttle Drive are connected to this computer," +
                " or their files have been loaded already.  Please connect the Shuttle Drive to t" +
                "he computer where those drives are attached.";
            // 
            // ShuttleDriveNoDevicesDialog
            // 
            this.Name = "ShuttleDriveNoDevicesDialog";
            this.Text = "PrivaTix - Shuttle Drive Connected";
            ((System.ComponentModel.ISupportInitialize)(this.PictureBox)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
