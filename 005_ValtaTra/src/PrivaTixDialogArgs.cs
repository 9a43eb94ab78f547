using System;
using System.Windows.Forms;
using LantaZo.io;
using LantaZo.sms;

namespace ValtaTra
{
    /// <summary>
    /// Tells UserInterface which view to build and how; the view it built comes back in Dialog and,
    /// for a modal dialog, the button the user chose in Result.
    /// </summary>
    public class PrivaTixDialogArgs : EventArgs
    {
        public PrivaTixViewType DialogType;
        public PrivaTixDialogIcons DialogIcon;
        public Form Dialog;
        public DialogResult Result = DialogResult.None;
        public bool ShowModal;

        /// <summary>
        /// The failure a communication error dialog reports; at most one of these is set.
        /// </summary>
        public Exception Error;
        public ioFaultType? ioFault;
        public smsFaultType? smsFault;
    }

    /// <summary>
    /// Names the drive a drive error dialog is about: callers set either the letter or the name.
    /// Without a DialogType it opens the unable-to-monitor dialog, the first view type.
    /// </summary>
    public class PrivaTixDriveErrorDialogArgs : PrivaTixDialogArgs
    {
        public char DriveLetter;
        public string DriveName;

        public PrivaTixDriveErrorDialogArgs()
        {
            this.DialogIcon = PrivaTixDialogIcons.Alert;
            this.DialogType = PrivaTixViewType.UnableToMonitorDriveDialog;
        }
    }

    /// <summary>
    /// Arguments that select the billing-invalid dialog view with an alert icon.
    /// </summary>
    public class BillingInfoInvalidArgs : PrivaTixDialogArgs
    {
        public BillingInfoInvalidArgs()
        {
            this.DialogIcon = PrivaTixDialogIcons.Alert;
            this.DialogType = PrivaTixViewType.BillingInfoInvalidDialog;
        }
    }

    /// <summary>
    /// Asks before leaving setup; InitialSetup picks the text: leaving the first setup exits
    /// PrivaTix, otherwise the unsaved backup settings are the subject.
    /// </summary>
    public class CancelSetupDialogArgs : PrivaTixDialogArgs
    {
        public bool InitialSetup;

        public CancelSetupDialogArgs(bool initialSetup)
        {
            this.InitialSetup = initialSetup;

            this.DialogIcon = PrivaTixDialogIcons.Question;
            this.DialogType = PrivaTixViewType.CancelSetupDialog;
        }
    }
}
