namespace ValtaTra
{
    /// <summary>
    /// Shown when a connected Shuttle Drive cannot be opened without administrator rights; Ok
    /// starts the helper program that asks for them.
    /// </summary>
    public class ShuttleDriveElevationDialog : ShuttleDriveDialog
    {
        #region Constructors

        public ShuttleDriveElevationDialog()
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
            this.lbl_SubHeaderText.Text = "Administrator permission is required";
            // 
            // btn_Ok
            // 
            this.btn_Ok.Text = "&Continue";
            // 
            // lbl_BodyText
            // 
            this.lbl_BodyText.Text = "PrivaTix needs administrator permission to load your files onto this Shuttle Dri" +
                "ve.  Click Continue and allow the PrivaTix Shuttle Drive program to make changes" +
                " when Windows asks.";
            // 
            // ShuttleDriveElevationDialog
            // 
            this.Name = "ShuttleDriveElevationDialog";
            this.Text = "PrivaTix - Shuttle Drive Connected";
            ((System.ComponentModel.ISupportInitialize)(this.PictureBox)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
