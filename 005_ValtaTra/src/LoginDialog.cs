using System;
using System.ComponentModel;
using System.Windows.Forms;
using LantaZo.sms;

namespace ValtaTra
{
    /// <summary>
    /// Asks for the account's email address and password. Login is raised on a worker thread so
    /// the window stays responsive while the server is asked; the controller then closes the
    /// dialog or calls LoginFailed or CommunicationError, which may be called from any thread.
    /// </summary>
    public partial class LoginDialog : PrivaTixDialog
    {
        public event EventHandler<LoginEventArgs> Login;
        public event CancelEventHandler Cancel;
        public event EventHandler<ErrorEventArgs> Error;
        public event EventHandler ForgotPassword;
        public event EventHandler Signup;

        public LoginDialog() : base(null)
        {
            InitializeComponent();
        }

        /// <summary>
        /// The server refused the login: says why and lets the user try again.
        /// </summary>
        public void LoginFailed(smsFaultType fault)
        {
            string message;
            switch (fault)
            {
                case smsFaultType.AuthenticationFailed:
                case smsFaultType.AccountDoesNotExist:
                    message = "The email address or password you entered is incorrect.";
                    break;
                case smsFaultType.AccountDisabled:
                    message = "Your account is disabled.  Please contact customer support.";
                    break;
                default:
                    message = "Login failed (" + fault + ").  Please try again.";
                    break;
            }

            ShowStatus(message);
        }

        /// <summary>
        /// The server could not be reached: says so and lets the user try again.
        /// </summary>
        public void CommunicationError(Exception error)
        {
            ShowStatus("Unable to contact the server (" + error.GetType().Name + ").  Please check your Internet connection and try again.");
        }

        private void ShowStatus(string message)
        {
            this.InvokeIfRequired(() =>
            {
                lbl_Status.Text = message;
                SetInputEnabled(true);
            });
        }

        private void SetInputEnabled(bool enabled)
        {
            input_UserName.Enabled = enabled;
            input_Password.Enabled = enabled;
            btn_Ok.Enabled = enabled;
        }

        #region Event Handlers
        protected override void btn_Ok_Click(object sender, EventArgs e)
        {
            SetInputEnabled(false);
            lbl_Status.Text = "Logging in...";

            LoginEventArgs args = new LoginEventArgs(input_UserName.Text, input_Password.Text);

            BackgroundWorker worker = new BackgroundWorker();
            worker.DoWork += delegate
            {
                EventHandler<LoginEventArgs> handler = Login;
                if (handler != null)
                {
                    handler(this, args);
                }
            };
            // An exception from a Login handler is passed on as Error, and the user may try again.
            worker.RunWorkerCompleted += delegate(object o, RunWorkerCompletedEventArgs ea)
            {
                if (ea.Error != null)
                {
                    EventHandler<ErrorEventArgs> handler = Error;
                    if (handler != null)
                    {
                        handler(this, new ErrorEventArgs(ea.Error));
                    }
                    ShowStatus("Login failed.  Please try again.");
                }
            };
            worker.RunWorkerAsync();
        }

        /// <summary>
        /// Closes rather than hides, so that Cancel is raised from FormClosing.
        /// </summary>
        protected override void btn_Cancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Every close by the user or by the controller raises Cancel, whose handlers may keep the
        /// dialog open; closing on application exit or shutdown does not.
        /// </summary>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            if (e.CloseReason == CloseReason.UserClosing)
            {
                CancelEventHandler handler = Cancel;
                if (handler != null)
                {
                    handler(this, e);
                }
            }

            base.OnFormClosing(e);
        }

        private void lnk_ForgotPassword_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            EventHandler handler = ForgotPassword;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        private void lnk_Signup_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            EventHandler handler = Signup;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
        #endregion
    }
}
