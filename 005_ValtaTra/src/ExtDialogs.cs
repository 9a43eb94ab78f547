/*
 * Holds the data carriers passed to PrivaTix dialogs and views, plus a dialog that reports a
 * failed server call. The EventArgs classes are public fields with no logic of their own, and
 * ClientStatusViewArgs only presets an icon and a view type. CommunicationErrorDialog builds on
 * PrivaTixDialog, and its constructor turns the fault recorded in the args into a code shown in
 * the body text.
 */
using System.Drawing;
using System.Windows.Forms;

namespace ValtaTra
{
    /// <summary>
    /// Presets the logo icon and the client-status view type on construction.
    /// </summary>
    public class ClientStatusViewArgs : PrivaTixDialogArgs
    {
        public ClientStatusViewArgs()
        {
            this.DialogIcon = PrivaTixDialogIcons.Logo;
            this.DialogType = PrivaTixViewType.ClientStatusView;
        }
    }

    public class AccountInfoArgs : System.EventArgs
    {
        public string UUID;

        public string Email;
        public System.DateTime SignupDate;
        public string FirstName;
        public string LastName;
        public int PlanSizeGB;

        public string ClientVersion;
        public string DotNetRuntimeVersion;
        public string OSVersion;
    }

    public class DataStatusArgs : System.EventArgs
    {
        public decimal DataTotal;
        public decimal DataBackedUp;
        public decimal DataPendingBackup;
        public decimal DataPendingDelete;
        public decimal DataOnShuttleDrive;
        public decimal DataOnMDrive;

        public decimal CountTotal;
        public decimal CountBackedUp;
        public decimal CountPendingBackup;
        public decimal CountPendingDelete;
        public decimal CountOnShuttleDrive;
        public decimal CountOnMDrive;
        
        public decimal PlanSize;

        /// <summary>
        /// Nullable, so null (no value given) can be told apart from an explicit true or false.
        /// </summary>
        public bool? DeviceScanInProgress = null;
    }

    public class SettingStatusArgs : System.EventArgs
    {
        public int BandwidthUtilization_Active;
        public int BandwidthUtilization_Idle;
        public int IdleTimeout;
        public bool DisableSleep;
    }

    #region CommunicationErrorDialog

    public class CommunicationErrorDialog : ValtaTra.PrivaTixDialog
    {
        private System.ComponentModel.IContainer components;

        public CommunicationErrorDialog(PrivaTixDialogArgs args) : base(args)
        {
            InitializeComponent();

            // Literal text shown when the args carry no fault at all.
            string errorType = "null";

            // The first match wins: ioFault, then smsFault, then the runtime type name of Error;
            // e.g. with both faults set, only ioFault is shown.
            if (args.ioFault.HasValue)
                errorType = args.ioFault.Value.ToString();
            else if (args.smsFault.HasValue)
                errorType = args.smsFault.Value.ToString();
            else if (args.Error != null)
                errorType = args.Error.GetType().ToString();

            // InitializeComponent has to run first, because it puts the {0} placeholder into the
            // body text that this call fills.
            this.lbl_BodyText.Text = string.Format(this.lbl_BodyText.Text, errorType);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CommunicationErrorDialog));
            ((System.ComponentModel.ISupportInitialize)(this.PictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // lbl_HeaderText
            // 
            this.lbl_HeaderText.Text = "Communication Error";
            // 
            // lbl_BodyText
            // 
            this.lbl_BodyText.Text = "An error occurred while attempting to communicate with the server.  Please try ag" +
                "ain.  If problems persist, please contact customer support for assistance.\r\n\r\nTh" +
                "e error code is {0}";
            // 
            // btn_Cancel
            // 
            this.btn_Cancel.FlatAppearance.BorderSize = 0;
            this.btn_Cancel.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.btn_Cancel.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            // 
            // btn_Ok
            // 
            this.btn_Ok.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btn_Ok.BackgroundImage")));
            this.btn_Ok.FlatAppearance.BorderSize = 0;
            this.btn_Ok.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.btn_Ok.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.btn_Ok.Text = "&Retry";
            // 
            // CommunicationErrorDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.ClientSize = new System.Drawing.Size(550, 172);
            this.Name = "CommunicationErrorDialog";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "PrivaTix - Communication Error";
            ((System.ComponentModel.ISupportInitialize)(this.PictureBox)).EndInit();
            this.ResumeLayout(false);
        }
    }

    #endregion
}
