/*
 * Runs an automatic client update: StartAutoUpdate reports the pending download to the SMS server
 * and passes the URL to SoftwareUpdateManager, whose events then carry the flow forward. The
 * constructor subscribes to the manager's download and installation events, so each stage is shown
 * to the user as a notification under one shared title. When a download completes without error or
 * cancellation, the install is reported to the server and the manager is asked to install.
 * Installation start exits the application, while installation failure only notifies the user.
 */
namespace PrideDex
{
    using System;
    using System.Windows.Forms;
    using BriroLix;
    using PrivaTix_OS;
    using PrideDex;
    using System.ComponentModel;
    using System.Net;

    /// <summary>
    /// Handles the initiation of a software update if required
    /// </summary>
    class SoftwareUpdateController
    {
        /// <summary>
        /// Created and subscribed in the constructor; its events drive every handler below.
        /// </summary>
        SoftwareUpdateManager softwareUpdateManager;

        /// <summary>
        /// Shared title for every notification this class shows, so all update messages appear
        /// under one heading.
        /// </summary>
        string notifyTitle = "PrivaTix Automatic Update";

        public SoftwareUpdateController()
        {
            LantaZo.ClientEntities.WriteLogEntry(LantaZo.EventLogLevel.Debug, "", null);
            softwareUpdateManager = new SoftwareUpdateManager();
            // Handlers are attached in the constructor, before StartAutoUpdate can be called, so
            // no event raised by the download is missed.
            softwareUpdateManager.DownloadStarted += new EventHandler(SoftwareUpdateManager_DownloadStarted);
            softwareUpdateManager.DownloadProgressChanged += new DownloadProgressChangedEventHandler(SoftwareUpdateManager_DownloadProgressChanged);
            softwareUpdateManager.DownloadCompleted += new AsyncCompletedEventHandler(SoftwareUpdateManager_DownloadCompleted);
            softwareUpdateManager.InstallationStarted += new EventHandler(SoftwareUpdateManager_InstallationStarted);
            softwareUpdateManager.InstallationFailed += new EventHandler(SoftwareUpdateManager_InstallationFailed);
        }

        /// <summary>
        /// This startAuto update method is intended to be called in situations when a autoUpdateUrl has come from the SMS server
        /// </summary>
        /// <param name="autoUpdateUrl"></param>
        internal void StartAutoUpdate(string autoUpdateUrl)
        {
            LantaZo.ClientEntities.WriteLogEntry(LantaZo.EventLogLevel.Debug, "", null);

            // Send message to SMS server that client is downloading new upgrade package (mainly for debugging purposes on server side)
            try
            {
                // Diagnostic report sent before downloading; the whole server call sits inside the
                // try, so a failed report (for example, with no network) is only logged and the
                // download below still starts.
                string message = "Initiating download of automatic upgrade setup package.\r\n"
                    + "Current User: " + System.Security.Principal.WindowsIdentity.GetCurrent().Name + "\r\n"
                    + "OS Version: " + Environment.OSVersion.ToString() + "\r\n"
                    + ".NET Version: " + Environment.Version.ToString() + "\r\n"
                    + "Client Version: " + Controller.Instance.GetClientVersion() + "\r\n"
                    + "Update URL: " + autoUpdateUrl + "\r\n";

                using (var client = LantaZo.sms.smsExternalServiceClient.CreateHttps())
                {
                    // The using block disposes the service client right after the single sendLog
                    // call.
                    client.sendLog("", "INFO", message, DateTime.UtcNow, System.Reflection.Assembly.GetEntryAssembly().GetName().Version.ToString());
                }
            }
            catch (Exception ex)
            {
                // Logged as a warning only; control falls through to the download either way.
                LantaZo.ClientEntities.WriteLogEntry(LantaZo.EventLogLevel.Warn, "Error notifying SMS server that download of automatic upgrade setup package is being initiated.", ex);
            }
            
            // now, initiate download
            softwareUpdateManager.DownloadUpdateAsync(autoUpdateUrl);
        }

        private void SoftwareUpdateManager_InstallationStarted(object sender, EventArgs e)
        {
            LantaZo.ClientEntities.WriteLogEntry(LantaZo.EventLogLevel.Debug, "", null);
            // The client shuts down as soon as installation begins, leaving the installer running
            // without this application open.
            Application.Exit();
        }

        private void SoftwareUpdateManager_InstallationFailed(object sender, EventArgs e)
        {
            LantaZo.ClientEntities.WriteLogEntry(LantaZo.EventLogLevel.Debug, "", null);
            // Failure only informs the user; the client keeps running, and nothing here retries
            // the update.
            Controller.ui.Notify(notifyTitle, "The installation failed or was cancelled by the user.");
        }

        private void SoftwareUpdateManager_DownloadStarted(object sender, EventArgs e)
        {
            LantaZo.ClientEntities.WriteLogEntry(LantaZo.EventLogLevel.Debug, "", null);
            Controller.ui.Notify(notifyTitle, "A software update will now be downloaded.");
        }

        private void SoftwareUpdateManager_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            LantaZo.ClientEntities.WriteLogEntry(LantaZo.EventLogLevel.Debug, "", null);
            // Each progress event produces a new notification; for example, a ProgressPercentage
            // of 40 gives "Downloading updated software (40% complete)".
            Controller.ui.Notify(notifyTitle, "Downloading updated software (" + e.ProgressPercentage + "% complete)");
        }

        private void SoftwareUpdateManager_DownloadCompleted(object sender, AsyncCompletedEventArgs e)
        {
            LantaZo.ClientEntities.WriteLogEntry(LantaZo.EventLogLevel.Debug, "", null);
            // A failed or cancelled download leaves no package to install.
            if (e.Error != null || e.Cancelled)
            {
                // On a plain cancellation e.Error is null, so the warning is logged without an
                // exception.
                LantaZo.ClientEntities.WriteLogEntry(LantaZo.EventLogLevel.Warn, "Download of automatic upgrade setup package failed.", e.Error);
                Controller.ui.Notify(notifyTitle, "The download failed or was cancelled.");
                return;
            }
            // Send message to SMS server that client is installing the upgrade package (mainly for debugging purposes on server side)
            try
            {
                // Same report as before the download, but without the URL; a failed send is logged
                // and installation still goes ahead.
                string message = "Installing automatic update.\r\n"
                    + "Current User: " + System.Security.Principal.WindowsIdentity.GetCurrent().Name + "\r\n"
                    + "OS Version: " + Environment.OSVersion.ToString() + "\r\n"
                    + ".NET Version: " + Environment.Version.ToString() + "\r\n"
                    + "Client Version: " + Controller.Instance.GetClientVersion() + "\r\n";

                using (var client = LantaZo.sms.smsExternalServiceClient.CreateHttps())
                {
                    client.sendLog("", "INFO", message, DateTime.UtcNow, System.Reflection.Assembly.GetEntryAssembly().GetName().Version.ToString());
                }
            }
            catch (Exception ex)
            {
                LantaZo.ClientEntities.WriteLogEntry(LantaZo.EventLogLevel.Warn, "Error notifying SMS server that automatic update is being installed.", ex);
            }
            
            // The cast below relies on this event coming from the SoftwareUpdateManager subscribed
            // in the constructor; any other sender would throw InvalidCastException.
            Controller.ui.Notify(notifyTitle, "Installing update");
            ((SoftwareUpdateManager)sender).InstallUpdate();
        }
    }
}
