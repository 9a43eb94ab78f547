namespace ValtaTra
{
    /// <summary>
    /// Asks before the tray menu's Exit closes PrivaTix; Ok exits.
    /// </summary>
    public class ExitConfirmationDialog : PrivaTixDialog
    {
        #region Constructors

        public ExitConfirmationDialog() : base(null)
        {
            InitializeComponent();

            DialogIcon = PrivaTixDialogIcons.Question;
        }

        #endregion

        private void InitializeComponent()
        {
            ((System.ComponentModel.ISupportInitialize)(this.PictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // lbl_HeaderText
            // 
            this.lbl_HeaderText.Text = "Exit PrivaTix?";
            // 
            // lbl_BodyText
            // 
            this.lbl_BodyText.Text = "Your files are not backed up while PrivaTix is not running.  To exit PrivaTix, c" +
                "lick Ok.";
            // 
            // ExitConfirmationDialog
            // 
            this.ClientSize = new System.Drawing.Size(550, 172);
            this.Name = "ExitConfirmationDialog";
            this.Text = "PrivaTix - Exit PrivaTix?";
            ((System.ComponentModel.ISupportInitialize)(this.PictureBox)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
