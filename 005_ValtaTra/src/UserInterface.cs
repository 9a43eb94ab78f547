/*
 * Hidden form that owns the tray icon and runs UI work on its own thread for callers on any
 * thread. Public methods such as Prompt, Notify, GetWindowHandle, CreateView, ShowDialog and
 * notifyIcon_SetState pack their inputs into an args object and hand it to Invoke or BeginInvoke.
 * The work then runs on the form's thread, and results come back through the same args object.
 * Tray menu clicks become cancelable events for subscribers; a canceled request shows a login
 * reminder. Every window message is offered to WindowProc subscribers before default processing.
 * Tray icons load once in the constructor and are looked up by PrivaTixTrayIconState.
 */
using System;
using System.Windows.Forms;
using System.Reflection;
using System.Drawing;

namespace ValtaTra
{   
    /// <summary>
    /// The message is passed by ref so a handler may change it, and a handler sets handled to true
    /// to stop the form's default processing of that message.
    /// </summary>
    public delegate void WindowProcHandler(object sender, ref Message msg, ref bool handled);

    public partial class UserInterface : Form
    {
        /// <summary>
        /// Raised from WndProc for each message the form receives, before base processing.
        /// </summary>
        public event WindowProcHandler WindowProc;
        public event EventHandler InitializationComplete;
        /// <summary>
        /// Raised by a tray double-click or the Status menu item; a subscriber sets Cancel to show
        /// the log-in reminder instead of the view.
        /// </summary>
        public event System.ComponentModel.CancelEventHandler ClientStatusViewRequested;
        /// <summary>
        /// Raised by the PrivaTix Online menu item, with the same Cancel rule as
        /// ClientStatusViewRequested.
        /// </summary>
        public event System.ComponentModel.CancelEventHandler PrivaTixOnlineRequested;

        /// <summary>
        /// Holds one icon per PrivaTixTrayIconState.
        /// </summary>
        private Icon[] PrivaTixTrayIcon;
                
        /// <summary>
        /// Builds the visible variant, with window icon and gray tray icon set.
        /// </summary>
        public UserInterface() : this(true)
        {
        }

        /// <summary>
        /// With visible false the tray icon stays hidden and the title is marked silent, but the
        /// icon array is still loaded because notifyIcon_SetState indexes it in either mode.
        /// </summary>
        public UserInterface(bool visible)
        {
            InitializeComponent();
            IntPtr mainHandle = Handle;
            // The above statement ensures that the Handle gets created right away, so that
            // multiple handles are not created later, leaving an invalid main window handle.
            
            Array states = Enum.GetValues(typeof(PrivaTixTrayIconState));
            // Later lookups index by (int)state, so slot i holds the icon for the enum value at
            // position i of Enum.GetValues, which returns values sorted by value.
            PrivaTixTrayIcon = new Icon[states.Length];
            for (int i = 0; i < states.Length; i++)
            {   
               // Each state needs an embedded "ValtaTra.tray-icon-<state name>.ico" resource. If
               // one is missing, the stream is null and the Icon constructor fails, so the form is
               // never built.
               PrivaTixTrayIcon[i] = new Icon(Assembly.GetExecutingAssembly().GetManifestResourceStream("ValtaTra.tray-icon-" + states.GetValue(i).ToString() + ".ico"));
            }

            // The tray starts gray until the first notifyIcon_SetState call picks an icon from the
            // client state.
            if (visible)
            {
                Icon = new Icon(Assembly.GetExecutingAssembly().GetManifestResourceStream("ValtaTra.privatix-logo.ico"));
                notifyIcon.Icon = PrivaTixTrayIcon[(int)PrivaTixTrayIconState.gray];
            }
            else
            {
                // Notify later sets notifyIcon.Visible to true, so a silent form still shows its
                // icon once a balloon is shown.
                Text = "PrivaTix (Silent)";
                notifyIcon.Visible = false;
            }
        }

        /// <summary>
        /// Multicast subscribers share one handled flag by ref, so each sees the value the previous
        /// one left and any of them can suppress base processing.
        /// </summary>
        protected override void WndProc(ref Message msg)
        {
            bool handled = false;

            // Copying to a local keeps the delegate from turning null if the last subscriber
            // leaves between the check and the call.
            WindowProcHandler handler = WindowProc;
            if (handler != null)
            {
                handler(this, ref msg, ref handled);
            }

            if (!handled)
            {
                base.WndProc(ref msg);
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            // The borderless form is shrunk to zero size before load so it takes up no visible
            // area.
            Height = 0;
            Width = 0;

            base.OnLoad(e);
            // Raised after base.OnLoad, so subscribers run once the form and its handle are ready.
            EventHandler initHandler = InitializationComplete;
            if (initHandler != null)
            {
                initHandler(this, EventArgs.Empty);
            }
        }

        protected override void OnActivated(EventArgs e)
        {
            base.OnActivated(e);
            // Any activation hides the form again, keeping the host window out of view.
            Visible = false;
        }

        /// <summary>
        /// The exit confirmation goes through ShowDialog, which blocks until the user closes it;
        /// only an OK result exits.
        /// </summary>
        private void notifyIcon_Exit_Click(object sender, EventArgs e)
        {
            PrivaTixDialogArgs exitConfirmationDialogArgs = new PrivaTixDialogArgs();
            exitConfirmationDialogArgs.DialogType = PrivaTixViewType.ExitConfirmationDialog;

            if (ShowDialog(exitConfirmationDialogArgs) == DialogResult.OK)
            {
                // The tray icon is hidden first so it is removed from the notification area before
                // the application exits.
                notifyIcon.Visible = false;
                Application.Exit();
            }
        }

        /// <summary>
        /// Also wired to the Status menu item; with no subscriber the click does nothing.
        /// </summary>
        private void notifyIcon_DoubleClick(object sender, EventArgs e)
        {
            System.ComponentModel.CancelEventHandler statusHandler = ClientStatusViewRequested;
            if (statusHandler != null)    
            {
                System.ComponentModel.CancelEventArgs cea = new System.ComponentModel.CancelEventArgs();
                statusHandler(this, cea);
                if (cea.Cancel)
                {
                    // A throwaway TopMost form is the owner so the message box appears above other
                    // windows; it is disposed once the box closes.
                    Form form = new Form();
                    form.TopMost = true;
                    MessageBox.Show(form, "Please log in to view the status window.");
                    form.Dispose();
                }
            }
        }

        /// <summary>
        /// Follows the same cancel-then-remind pattern as notifyIcon_DoubleClick.
        /// </summary>
        private void notifyIcon_PrivaTixOnline_Click(object sender, EventArgs e)
        {
            System.ComponentModel.CancelEventHandler onlineHandler = PrivaTixOnlineRequested;
            if (onlineHandler != null)
            {
                System.ComponentModel.CancelEventArgs cea = new System.ComponentModel.CancelEventArgs();
                onlineHandler(this, cea);
                if (cea.Cancel)
                {
                    Form form = new Form();
                    form.TopMost = true;
                    MessageBox.Show(form, "Please log in before attempting to access PrivaTix Online.");
                    form.Dispose();
                }
            }
        }
                
        /// <summary>
        /// Invoke blocks until Prompt_Event has shown the message box on the form's thread, so
        /// args.Result holds the user's choice when it is returned.
        /// </summary>
        [Obsolete("Use ShowDialog(PrivaTixDialogArgs) instead")]
        public DialogResult Prompt(string title, string message, MessageBoxButtons messageBoxButtons, MessageBoxIcon messageBoxIcon)
        {
            PromptEventArgs args = new PromptEventArgs();
            args.Title = title;
            args.Message = message;
            args.Buttons = messageBoxButtons;
            args.Icon = messageBoxIcon;
            Invoke(new PromptEventHandler(Prompt_Event), new object[] { this, args });
            return args.Result;
        }

        private delegate void PromptEventHandler(object sender, PromptEventArgs args);
        private void Prompt_Event(object sender, PromptEventArgs args)
        {
            args.Result = MessageBox.Show(this, args.Message, args.Title, args.Buttons, args.Icon);
        }
        
        /// <summary>
        /// Unset fields default to OK/Cancel buttons, the asterisk icon and a Cancel result.
        /// </summary>
        private class PromptEventArgs : EventArgs
        {
            public string Title = "";
            public string Message = "";
            public MessageBoxButtons Buttons = MessageBoxButtons.OKCancel;
            public MessageBoxIcon Icon = MessageBoxIcon.Asterisk;
            public DialogResult Result = DialogResult.Cancel;
        }

        /// <summary>
        /// Invoke is synchronous, so the call returns only after the balloon is requested; the
        /// timeout argument is 10000 milliseconds.
        /// </summary>
        public void Notify(string title, string message)
        {
            Invoke(new MethodInvoker(
            delegate
            {
                notifyIcon.Visible = true;
                notifyIcon.ShowBalloonTip(10000, title, message, ToolTipIcon.Info);
            }));
        }

        /// <summary>
        /// Handle is read on the form's thread via Invoke and passed back through the args object,
        /// which starts as IntPtr.Zero.
        /// </summary>
        public IntPtr GetWindowHandle()
        {
            GetHandleEventArgs args = new GetHandleEventArgs();
            Invoke(new EventHandler<GetHandleEventArgs>(GetHandle_Event), new Object[] { this, args });
            return args.hWnd;
        }

        private class GetHandleEventArgs : EventArgs
        {
            public IntPtr hWnd = IntPtr.Zero;
        }

        private void GetHandle_Event(object sender, GetHandleEventArgs ghea)
        {
            ghea.hWnd = Handle;
        }

        /// <summary>
        /// Builds the view on the form's thread without showing it; the returned form's handle is
        /// created there, and it gets an owner only if the caller set ShowModal.
        /// </summary>
        public Form CreateView(PrivaTixDialogArgs args)
        {
            if (args == null)
                throw new ArgumentNullException("args");
            
            Invoke(new EventHandler<PrivaTixDialogArgs>(CreateView_Event), new Object[] { this, args });
            return args.Dialog;
        }

        /// <summary>
        /// Setting ShowModal makes CreateView_Event assign an owner and ShowDialog_Event show the
        /// form modally; Invoke blocks until the dialog closes, so args.Result is set on return.
        /// </summary>
        public DialogResult ShowDialog(PrivaTixDialogArgs args)
        {
            if (args == null)
                throw new ArgumentNullException("args");

            args.ShowModal = true;

            Invoke(new EventHandler<PrivaTixDialogArgs>(ShowDialog_Event), new Object[] { this, args });
            return args.Result;
        }

        private void ShowDialog_Event(object sender, PrivaTixDialogArgs args)
        {
            CreateView_Event(sender, args);

            if (args.ShowModal)
            {
                // The minimize button is removed before the modal dialog is shown.
                args.Dialog.MinimizeBox = false;
                args.Result = args.Dialog.ShowDialog(args.Dialog.Owner);
            }
        }

        /// <summary>
        /// Chooses the concrete form from DialogType and stores it in args.Dialog; several types
        /// pass a matching args subclass to their constructor and fall back to a parameterless one
        /// otherwise.
        /// </summary>
        private void CreateView_Event(object sender, PrivaTixDialogArgs args)
        {
            switch (args.DialogType)
            {
                case PrivaTixViewType.ClientStatusView:
                    // For example, a plain PrivaTixDialogArgs with ClientStatusView fails this
                    // test and gets the parameterless ClientStatusView.
                    if (args is ClientStatusViewArgs)
                        args.Dialog = new ClientStatusView((ClientStatusViewArgs)args);
                    else
                        args.Dialog = new ClientStatusView();
                    break;

                case PrivaTixViewType.UnableToMonitorDriveDialog:
                    if (args is PrivaTixDriveErrorDialogArgs)
                        args.Dialog = new UnableToMonitorDriveDialog((PrivaTixDriveErrorDialogArgs)args);
                    else
                        args.Dialog = new UnableToMonitorDriveDialog();
                    break;

                case PrivaTixViewType.UnableToAddDriveDialog:
                    if (args is PrivaTixDriveErrorDialogArgs)
                        args.Dialog = new UnableToAddDriveDialog((PrivaTixDriveErrorDialogArgs)args);
                    else
                        args.Dialog = new UnableToAddDriveDialog();
                    break;

                case PrivaTixViewType.ShuttleDriveProgressView:
                args.Dialog = new ShuttleDriveProgressView();
                break;

                case PrivaTixViewType.ShuttleDriveElevationDialog:
                args.Dialog = new ShuttleDriveElevationDialog();
                break;
                
                case PrivaTixViewType.ShuttleDriveConnectedDialog:
                // Unlike the drive-error cases there is no fallback here; args.Dialog is set only
                // when args is a ShuttleDriveConnectedArgs, and the same holds for
                // ShuttleDriveLoadedArgs below.
                if (args is ShuttleDriveConnectedArgs)
                    args.Dialog = new ShuttleDriveConnectedDialog((ShuttleDriveConnectedArgs)args);
                break;

                case PrivaTixViewType.ShuttleDriveLoadedDialog:
                if (args is ShuttleDriveLoadedArgs)
                    args.Dialog = new ShuttleDriveLoadedDialog((ShuttleDriveLoadedArgs)args);
                break;

                case PrivaTixViewType.CertificateRevokedDialog:
                    args.Dialog = new CertificateRevokedDialog();
                break;

                case PrivaTixViewType.InitialScanIncompleteDialog:
                    args.Dialog = new InitialScanIncompleteDialog();
                break;

                case PrivaTixViewType.ExitConfirmationDialog:
                    args.Dialog = new ExitConfirmationDialog();
                break;

                case PrivaTixViewType.DeviceUsageUploadFailedDialog:
                    if (args is PrivaTixDriveErrorDialogArgs)
                        args.Dialog = new DeviceUsageUploadFailedDialog((PrivaTixDriveErrorDialogArgs)args);
                    else
                        args.Dialog = new DeviceUsageUploadFailedDialog();
                break;

                case PrivaTixViewType.LoginDialog:
                    args.Dialog = new LoginDialog();
                break;

                // This view and the billing, shipping and cancel-setup views take the base args
                // object directly.
                case PrivaTixViewType.CommunicationErrorDialog:
                    args.Dialog = new CommunicationErrorDialog(args);
                break;

                case PrivaTixViewType.ShuttleDriveCancelDialog:
                    args.Dialog = new ShuttleDriveCancelDialog();
                break;

                case PrivaTixViewType.BillingInfoInvalidDialog:
                    args.Dialog = new BillingInfoInvalidDialog(args);
                break;

                case PrivaTixViewType.ShippingInfoInvalidDialog:
                    args.Dialog = new ShippingInfoInvalidDialog(args);
                break;

                case PrivaTixViewType.CancelSetupDialog:
                    args.Dialog = new CancelSetupDialog(args);
                break;

                case PrivaTixViewType.ShuttleDriveNoDevicesDialog:
                    args.Dialog = new ShuttleDriveNoDevicesDialog();
                break;

                case PrivaTixViewType.ClientNotificationView:
                    args.Dialog = new ClientNotificationView();
                break;

                case PrivaTixViewType.RemoveDeviceDialog:
                    args.Dialog = new RemoveDeviceDialog();
                break;
            }

            if (args.ShowModal)
            {
                // ActiveForm is whichever form of the application is active at this moment, and is
                // null when none is.
                args.Dialog.Owner = ActiveForm;
            }

            // Force a handle to be created so that it will be owned by this thread.
            IntPtr dummy = args.Dialog.Handle;
        }

        /// <summary>
        /// BeginInvoke queues the update and returns at once, so a caller never waits on the form's
        /// thread; for example Uploading yields the yellow icon with "Your backup is in progress."
        /// </summary>
        public void notifyIcon_SetState(PrivaTixClientState clientState)
        {
            BeginInvoke(new MethodInvoker(
                delegate
                {
                    string tooltext = "";
                    // A state not listed below keeps these defaults: an empty tooltip and the gray
                    // icon.
                    PrivaTixTrayIconState trayIconState = PrivaTixTrayIconState.gray;
                    switch (clientState)
                    {
                        case PrivaTixClientState.AccountDisabled:
                            tooltext = "Your account is disabled.  Please contact customer support.";
                            trayIconState = PrivaTixTrayIconState.red;
                            break;
                        case PrivaTixClientState.BackupComplete:
                            tooltext = "Your backup is complete.";
                            trayIconState = PrivaTixTrayIconState.green;
                            break;
                        case PrivaTixClientState.CommunicationError:
                            tooltext = "Establishing communication with server.";
                            trayIconState = PrivaTixTrayIconState.gray;
                            break;
                        case PrivaTixClientState.DeviceDatabaseError:
                            tooltext = "One or more drives has an error status. Restart the application";
                            trayIconState = PrivaTixTrayIconState.red;
                            break;
                        case PrivaTixClientState.Normal:
                            tooltext = "PrivaTix Desktop Application";
                            trayIconState = PrivaTixTrayIconState.normal;
                            break;
                        case PrivaTixClientState.Paused:
                            tooltext = "Your backup is paused.";
                            trayIconState = PrivaTixTrayIconState.red;
                            break;
                        case PrivaTixClientState.Uploading:
                            tooltext = "Your backup is in progress.";
                            trayIconState = PrivaTixTrayIconState.yellow;
                            break;
                    }

                    // The icon comes from the array filled in the constructor, indexed by the
                    // state's integer value.
                    notifyIcon.Icon = PrivaTixTrayIcon[(int)trayIconState];
                    notifyIcon.Text = tooltext;
                }));
        }
    }
}
