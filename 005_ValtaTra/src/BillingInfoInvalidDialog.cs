namespace ValtaTra
{
    /// <summary>
    /// Alert dialog telling the user the server rejected the billing details; Ok returns to the
    /// billing page to correct them.
    /// </summary>
    public class BillingInfoInvalidDialog : PrivaTixDialog
    {
        #region Constructors

        /// <summary>
        /// Expects arguments such as BillingInfoInvalidArgs, which pick the icon and view type.
        /// </summary>
        public BillingInfoInvalidDialog(PrivaTixDialogArgs args) : base(args)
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
            this.lbl_HeaderText.Text = "Billing Information Invalid";
            // 
            // lbl_BodyText
            // 
            this.lbl_BodyText.Text = "The billing information submitted was not accepted by the server.  Please review" +
                " the information you entered to verify its accuracy before attempting to resubmi" +
                "t it.";
            // 
            // BillingInfoInvalidDialog
            // 
            this.ClientSize = new System.Drawing.Size(550, 172);
            this.Name = "BillingInfoInvalidDialog";
            this.Text = "PrivaTix - Billing Information Invalid";
            ((System.ComponentModel.ISupportInitialize)(this.PictureBox)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
