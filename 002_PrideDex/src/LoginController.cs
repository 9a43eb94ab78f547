/*
 * Shows the login dialog on construction and reacts to its login, cancel, error, sign-up and
 * password-reset events. A successful login requests a certificate from the user service using the
 * entered credentials and the machine name. The account id, client id and certificate are then
 * stored on the current user record, the dialog closes, and the client status view opens on its
 * Settings tab. Cancelling before login either confirms abandoning setup or clears the stored
 * certificate, then exits the application. Wizard tracking pings are sent on background workers.
 */
#region Using Directives

using BriroLix;
using ValtaTra;
using LantaZo;
using LantaZo.sms;

using System;
using System.Linq;
using System.ServiceModel;
using System.Windows.Forms;

#endregion

namespace PrideDex
{
    internal class LoginController
    {
        #region Member Variables
        private LoginDialog LoginDialog;
        /// <summary>
        /// Set only after a successful login. Once it is true, the Cancel handler does nothing, so
        /// closing the dialog after login does not exit the application.
        /// </summary>
        private Boolean LoginComplete;
        #endregion

        #region Constructor
        public LoginController()
        {
            ClientEntities.WriteLogEntry(EventLogLevel.Trace);

            //Create the Login Dialog
            PrivaTixDialogArgs LoginDialogArgs = new PrivaTixDialogArgs { DialogType = PrivaTixViewType.Login };
            Controller.ui.CreateView(LoginDialogArgs);

            LoginDialog = LoginDialogArgs.Dialog as LoginDialog;

            // Handlers are attached before InvokeShow, so the user cannot raise an event before it
            // is handled.
            LoginDialog.Login += LoginDialog_Login;
            LoginDialog.Cancel += LoginDialog_Cancel;
            LoginDialog.Error += LoginDialog_Error;
            LoginDialog.ForgotPassword += LoginDialog_ForgotPassword;
            LoginDialog.Signup += LoginDialog_Signup;

            LoginDialog.InvokeShow();

            //Send Login Initialized pings to Wizard Tracking.
            SendWizardTracking_Async("Initialized");
        }

        private void LoginDialog_Signup(Object sender, EventArgs e)
        {
            GoToUrl("https://online.vendor.example/www/v1/signup/free");
        }

        private void LoginDialog_ForgotPassword(Object sender, EventArgs e)
        {
            GoToUrl("http://www.vendor.example/r/support/passwordreset");
        }

        /// <summary>
        /// Starting a URL with shell execution opens it in the system's default handler. Dispose
        /// releases only this Process object, not the program that was opened.
        /// </summary>
        private void GoToUrl(String url)
        {
            System.Diagnostics.Process myProcess = new System.Diagnostics.Process();

            myProcess.StartInfo.FileName = url;
            myProcess.StartInfo.UseShellExecute = true;
            myProcess.Start();
            myProcess.Dispose();
        }
        #endregion

        #region Event Handlers

        /// <summary>
        /// With no stored users, a confirmation dialog decides: any result other than OK sets
        /// e.Cancel, which keeps the dialog open and the application running. With a user record,
        /// its certificate is replaced by an empty array. When the cancel stands, tracking is sent
        /// synchronously with no user and the application exits.
        /// </summary>
        private void LoginDialog_Cancel(Object sender, System.ComponentModel.CancelEventArgs e)
        {
            ClientEntities.WriteLogEntry(EventLogLevel.Trace);

            if (!LoginComplete)
            {
                using (ClientEntities entities = ClientEntities.ConnectToModel())
                {
                    if (entities.User.Count() == 0)
                    {
                        CancelSetupDialogArgs cancelArgs = new CancelSetupDialogArgs(true);

                        e.Cancel = Controller.ui.ShowDialog(cancelArgs) != DialogResult.OK;
                    }
                    else
                    {
                        User currentUser = User.GetCurrent(entities, false);

                        if (currentUser != null)
                        {
                            // An empty array rather than null is stored as the cleared
                            // certificate.
                            currentUser.Certificate = new Byte[] { };
                            entities.SaveChanges();
                        }
                    }
                }

                if(!e.Cancel)
                { 
                    smsExternalServiceClient.sendWizardTracking(null, DeviceSetupWizardController.WizardId, "LoginDialog.Cancel");
                    Application.Exit();
                }
            }
        }

        /// <summary>
        /// On success the dialog closes and the status view opens. A service fault passes its
        /// detail to LoginFailed, and any other exception goes to CommunicationError; in both cases
        /// the dialog stays open for another try.
        /// </summary>
        private void LoginDialog_Login(Object sender, LoginEventArgs lea)
        {
            ClientEntities.WriteLogEntry(EventLogLevel.Trace);

            try
            {
                //Send Wizard Tracking Step Complete event to server.
                SendWizardTracking_Async("Login");

                // login to OS server to get the certificate
                string clientId = null;
                string accountId = null;
                byte[] pkcs12 = null;

                //Log into the server..
                using (var smsClient = smsUserServiceClient.CreateHttps(new TimeSpan(0, 0, 15)))
                {
                    // clientId is still null here, so the request carries no client id; the
                    // returned certificate supplies one. The client uses a 15-second timeout.
                    var certificate = smsClient.getCertificate(lea.UserName, lea.Password, clientId,
                                                                System.Environment.MachineName);

                    clientId = certificate.clientId;
                    accountId = certificate.accountId;
                    pkcs12 = certificate.pkcs12;
                }

                using (var entities = ClientEntities.ConnectToModel())
                {
                    // If no current user is returned, SaveChanges runs with nothing modified and
                    // the login still completes.
                    var currentUser = User.GetCurrent(entities, true);

                    if (currentUser != null)
                    {
                        currentUser.AccountUUID = accountId;
                        currentUser.ClientUUID = clientId;
                        currentUser.Certificate = pkcs12;
                        currentUser.SetupWizardComplete = false;
                    }

                    entities.SaveChanges();
                }

                LoginComplete = true;

                LoginDialog.Invoke((MethodInvoker)(() => LoginDialog.Close()));
                //^^^ This is a small hack to deal with the BackgorundWokrer's invoking of button click events. 
                //When you double click on a button, the first event gets fired on a background thread, and the
                //second on the UI thread.

                LoginDialog = null;

                //At this point, login has completed. Now inform the user of the system tray icon.

                Controller.ClientStatusController.DisplayClientStatusView(this,
                                                                new System.ComponentModel.CancelEventArgs(),
                                                                ClientStatusView.ClientStatusTab.Settings, true);
            }
            catch (FaultException<smsFaultType> Ex)
            {
                ClientEntities.WriteLogEntry(EventLogLevel.Warning, "", Ex);
                LoginDialog.LoginFailed(Ex.Detail);
            }
            catch (Exception Ex)
            {
                ClientEntities.WriteLogEntry(EventLogLevel.Critical, "", Ex);
                LoginDialog.CommunicationError(Ex);
            }
        }

        private void LoginDialog_Error(Object sender, ErrorEventArgs e)
        {
            ClientEntities.WriteLogEntry(EventLogLevel.Fatal, "", e.Error);
        }
        #endregion

        #region Helper Methods
        /// <summary>
        /// The call runs off the calling thread. Its failures surface only in RunWorkerCompleted,
        /// where they are logged and otherwise ignored.
        /// </summary>
        private void SendWizardTracking_Async(String action)
        {
            var bw = new System.ComponentModel.BackgroundWorker();

            bw.DoWork +=
                (o, ea) =>
                    {
                        smsExternalServiceClient.sendWizardTracking(User.GetCurrent(),
                            DeviceSetupWizardController.WizardId,
                            "LoginDialog." + action);
                    };

            bw.RunWorkerCompleted += delegate(Object o, System.ComponentModel.RunWorkerCompletedEventArgs ea)
            {
                if (ea.Error != null)
                    ClientEntities.WriteLogEntry(EventLogLevel.Critical, "Failed to dispatch Wizard Tracking event to server.", ea.Error);
            };

            bw.RunWorkerAsync();
        }
        #endregion
    }
}
