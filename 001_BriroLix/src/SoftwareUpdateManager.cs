/*
 * Downloads an update package to "update.exe" in the application's startup folder and later
 * launches that same file as a separate process. DownloadUpdateAsync starts an asynchronous
 * WebClient file download and relays its progress and completion through this object's own events,
 * with this manager as sender. InstallUpdate runs whatever file sits at that path, so it depends
 * on a download having completed without error first. Failures at either stage are passed to
 * ClientEntities.WriteLogEntry and reported through events instead of being thrown to the caller.
 */
using System;
using System.ComponentModel;
using System.Net;
using System.Diagnostics;
using System.Windows.Forms;

using LantaZo;

namespace BriroLix
{
    /// <summary>
    /// Summary description for SoftwareUpdateManager.
    /// </summary>
    public class SoftwareUpdateManager
    {
        #region Events
        public event EventHandler DownloadStarted;
        public event System.Net.DownloadProgressChangedEventHandler DownloadProgressChanged;
        public event System.ComponentModel.AsyncCompletedEventHandler DownloadCompleted;
        public event EventHandler InstallationStarted;
        public event EventHandler InstallationFailed;
        #endregion

        #region Public Methods
        /// <summary>
        /// Manages the installation to a newly download version of PrivaTix.
        /// </summary>
        public void InstallUpdate()
        {
            ClientEntities.WriteLogEntry(EventLogLevel.Type_Entering, "");

            ProcessStartInfo procInfo = new ProcessStartInfo();
            procInfo.CreateNoWindow = true;
            // The path matches the download target in DownloadUpdateAsync, so this runs the file
            // that download wrote; if the file is absent, Start throws and the catch below raises
            // InstallationFailed.
            procInfo.FileName = System.IO.Path.Combine(Application.StartupPath, "update.exe");
            procInfo.Arguments = "/S";

            ClientEntities.WriteLogEntry(EventLogLevel.Type_Verbose, "procInfo.FileName is '" + procInfo.FileName + "'");
            ClientEntities.WriteLogEntry(EventLogLevel.Type_Verbose, "procInfo.Arguments is '" + procInfo.Arguments + "'");

            System.Diagnostics.Process installProcess = new System.Diagnostics.Process();
            installProcess.StartInfo = procInfo;

            try
            {
                // Start returns false when no new process was started; in that case neither
                // InstallationStarted nor InstallationFailed is raised.
                if (installProcess.Start())
                {
                    if (InstallationStarted != null)
                    {
                        InstallationStarted(this, EventArgs.Empty);
                    }
                }
            }
            catch (Exception execption)
            {
                // The exception itself goes only to the log entry; InstallationFailed subscribers
                // receive empty arguments.
                ClientEntities.WriteLogEntry(EventLogLevel.Type_Exclamation, "Unable to launch external process to install update.", execption);

                if (InstallationFailed != null)
                {
                    InstallationFailed(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Manages the download of a new version of PrivaTix.
        /// </summary>
        public void DownloadUpdateAsync(string UpdateUrl)
        {
            try
            {
                ClientEntities.WriteLogEntry(EventLogLevel.Type_Entering, "");
                // The client is disposed in WebClient_DownloadFileCompleted once the download
                // ends.
                WebClient webClient = new WebClient();

                // Both handlers are attached before the download starts, so no progress or
                // completion notification can arrive unobserved.
                webClient.DownloadProgressChanged += new DownloadProgressChangedEventHandler(WebClient_DownloadProgressChanged);
                webClient.DownloadFileCompleted += new AsyncCompletedEventHandler(WebClient_DownloadFileCompleted);
                // new Uri throws on a null or malformed UpdateUrl before anything is downloaded.
                // DownloadFileAsync returns at once, and the result arrives later through
                // WebClient_DownloadFileCompleted.
                webClient.DownloadFileAsync(new Uri(UpdateUrl), System.IO.Path.Combine(Application.StartupPath, "update.exe"));

                // DownloadStarted is raised only when the download was queued without throwing.
                if (DownloadStarted != null)
                {
                    DownloadStarted(this, EventArgs.Empty);
                }
            }
            catch (Exception e)
            {
                ClientEntities.WriteLogEntry(EventLogLevel.Type_Error, "Error initiating download of automatic upgrade setup package.", e);

                if (DownloadCompleted != null)
                {
                    // The error is wrapped as a non-cancelled completion, so subscribers handle a
                    // failed start the same way as a failed transfer, by checking Error.
                    DownloadCompleted(this, new AsyncCompletedEventArgs(e, false, null));
                }
            }
        }
        #endregion
        #region Event Handlers
        private void WebClient_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            ClientEntities.WriteLogEntry(EventLogLevel.Type_Entering, "");

            if (DownloadProgressChanged != null)
            {
                // The WebClient's progress arguments are forwarded unchanged; only the sender is
                // replaced by this manager.
                DownloadProgressChanged(this, e);
            }
        }

        private void WebClient_DownloadFileCompleted(object sender, System.ComponentModel.AsyncCompletedEventArgs e)
        {
            ClientEntities.WriteLogEntry(EventLogLevel.Type_Entering, "");
            ((WebClient)sender).Dispose();

            if (DownloadCompleted != null)
            {
                // Error and Cancelled are forwarded as received, so subscribers must check them
                // before calling InstallUpdate.
                DownloadCompleted(this, e);
            }
        }
        #endregion // Event Handlers
    }
}
