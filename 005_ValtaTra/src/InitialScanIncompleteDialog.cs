namespace ValtaTra
{
    /// <summary>
    /// Tells the user that the first scan of the drives has not finished, so the figures shown are
    /// still growing.
    /// </summary>
    public class InitialScanIncompleteDialog : PrivaTixDialog
    {
        #region Constructors

        public InitialScanIncompleteDialog() : base(null)
        {
            InitializeComponent();

            DialogIcon = PrivaTixDialogIcons.Alert;
        }

        #endregion

        private void InitializeComponent()
        {
            ((System.ComponentModel.ISupportInitialize)(this.PictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // lbl_HeaderText
            // 
            this.lbl_HeaderText.Text = "Initial Scan Incomplete";
            // 
            // btn_Cancel
            // 
            this.btn_Cancel.Visible = false;
            // 
            // lbl_BodyText
            // 
            this.lbl_BodyText.Text = "PrivaTix has not finished scanning your drives.  Until the scan is complete, the" +
                " sizes and file counts shown may be lower than those of your backup.";
            // 
            // InitialScanIncompleteDialog
            // 
            this.ClientSize = new System.Drawing.Size(550, 172);
            this.Name = "InitialScanIncompleteDialog";
            this.Text = "PrivaTix - Initial Scan Incomplete";
            ((System.ComponentModel.ISupportInitialize)(this.PictureBox)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
