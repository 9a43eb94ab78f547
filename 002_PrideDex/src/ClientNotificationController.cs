/*
 * Shows a pushed client message in a notification dialog: the dialog opens at once if the user was
 * active recently enough, or later when a once-per-second input poll sees new activity. The poll
 * runs on a timer thread and the message event may arrive on another thread, so both share Message
 * and View under SyncRoot. Links clicked in the dialog arrive as custom-scheme URLs and are routed
 * by path to login, update, callback, status and bandwidth actions. Closing runs on the view's UI
 * thread and clears both fields, so the next message gets a fresh view.
 */
using System;
using System.Linq;
using System.Timers;
using Win32;
using Win32.User32;
using LantaZo;
using ValtaTra;
using System.ComponentModel;
using System.Windows.Forms;
using LantaZo.sms;
using System.Text.RegularExpressions;

namespace PrideDex
{
    class ClientNotificationController
    {
        // The lock to ensure only one client is created.
        static private readonly object SyncRoot = new object();

        // The current user-feedback message, or null if there is no message.
        private ClientMessage Message = null;

        // The current user-interface, or null if there has been no message.
        private ClientNotificationView View = null;

        /// <summary>
        /// Wall-clock time of the last input change the timer saw; it starts at construction, so a
        /// message arriving soon after startup counts as recent.
        /// </summary>
        private DateTime LastInputTime = System.DateTime.Now;
        /// <summary>
        /// Last reading of GetLastInputTick; the first reading that differs from 0 refreshes
        /// LastInputTime.
        /// </summary>
        private uint LastInputTick = 0;
        private System.Timers.Timer InputTimer;

        
        public ClientNotificationController()
            : base()
        {
            // System.Timers.Timer raises Elapsed on a thread-pool thread, so the handler runs off
            // the UI thread, once every 1000 ms.
            InputTimer = new System.Timers.Timer();
            InputTimer.Interval = 1000;
            InputTimer.AutoReset = true;
            InputTimer.Elapsed += new ElapsedEventHandler(InputTimer_Elapsed);
            InputTimer.Start();
        }

        private void InputTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            uint CurrentInputTick = ConvenienceMethods.GetLastInputTick();
            // Only a changed tick counts as activity; an unchanged reading lets LastInputTime keep
            // aging.
            if (CurrentInputTick != LastInputTick)
            {
                LastInputTick = CurrentInputTick;
                LastInputTime = System.DateTime.Now;

                // A message held back because the user was idle is shown here once input resumes;
                // CreateView checks this condition again under the lock.
                if (View == null && Message != null)
                {
                    CreateView();
                }
            }
        }

        internal void ClientNotificationEvent(object sender, ClientMessageEventArgs args)
        {
            ClientEntities.WriteLogEntry(EventLogLevel.Trace);

            lock (SyncRoot)
            {
                // Replaces any pending message even when a view is open; an open view keeps the
                // message it was initialized with.
                Message = args.MessageData;

                if (View == null && Message != null)
                {
                    // Respect idle delay
                    double idleSeconds = (DateTime.Now - LastInputTime).TotalSeconds;
                    // A maxIdleSeconds of 0 turns the check off. With 300, input 120 seconds ago
                    // shows the view now, while 400 seconds leaves the message pending until the
                    // timer sees input.
                    if (Message.maxIdleSeconds == 0 || idleSeconds < Message.maxIdleSeconds)
                    {
                        CreateView();
                    }
                }
            }
        }

        private void View_PrivaTixNavigationEvent(object sender, WebBrowserNavigatingEventArgs e)
        {
            ClientEntities.WriteLogEntry(EventLogLevel.Trace);

            // e.Url = privatix:auto-login?location=home
            // e.Url = privatix:auto-update?file=blah.msi
            // e.Url = privatix:aborted-update
            string[] queryParameters = new string[0];
            // Query keeps its leading '?', which Substring(1) drops; with no query the array stays
            // empty and every lookup returns "".
            if (e.Url.Query.Length > 0)
            {
                queryParameters = e.Url.Query.Substring(1).Split('&');
            }

            // Paths not listed below fall through and do nothing.
            switch (e.Url.AbsolutePath)
            {
                // try to use existing credentials to log the user in to a given location
                case "auto-login":
                    {
                        string location = ParameterValue(queryParameters, "location");
                        Controller.AutoLogin(location);
                        break;
                    }
                case "auto-update":
                    {
                        // Just make some basic effort to disallow ".."
                        string file = ParameterValue(queryParameters, "file");
                        // Only letters, digits, dots, underscores and hyphens pass, so no slash
                        // reaches the URL; a missing file gives "", which fails the regex, so no
                        // update starts.
                        if (!file.StartsWith(".") && Regex.IsMatch(file, @"\A[a-zA-Z0-9\._-]+\z"))
                        {
                            string url = "https://www.privatix.com/r/download/" + file;
                            Controller.SoftwareUpdateController.StartAutoUpdate(url);
                        }
                        break;
                    }
                case "callback":
                    {
                        // Forwards the whole raw query string without splitting it into
                        // parameters.
                        smsExternalServiceClient.sendCallback(e.Url.Query.TrimStart('?'));
                        break;
                    }
                // privatix:show-status?tab=data|settings|account|bandwidth
                // privatix:show-status?tab=settings
                case "show-status":
                    {
                        // A missing or unrecognized tab value leaves the Account tab.
                        ClientStatusView.ClientStatusTab tab = ClientStatusView.ClientStatusTab.Account;
                        switch (ParameterValue(queryParameters, "tab"))
                        {
                            case "data":
                                tab = ClientStatusView.ClientStatusTab.Data;
                                break;
                            case "settings":
                                tab = ClientStatusView.ClientStatusTab.Settings;
                                break;
                            case "account":
                                tab = ClientStatusView.ClientStatusTab.Account;
                                break;
                            case "bandwidth":
                                tab = ClientStatusView.ClientStatusTab.Bandwidth;
                                break;
                        }
                        Controller.ClientStatusController.DisplayClientStatusView(this, new CancelEventArgs(), tab, false);
                        break;
                    }
                case "dismiss-status":
                    {
                        // Builds a user-initiated closing event so the status form's own closing
                        // handler can be reused.
                        FormClosingEventArgs eventArgs = new FormClosingEventArgs(CloseReason.UserClosing, false);
                        Controller.ClientStatusController.ClientStatusView_FormClosing(this, eventArgs);
                        break;
                    }
                case "dismiss-message":
                    {
                        CloseView();
                        break;
                    }
                case "set-bandwidth":
                    {
                        // privatix:set-bandwidth?active=128&idle=1024&idle-minutes=5
                        // Just leverage UIController code.
                        SettingStatusArgs args = new SettingStatusArgs();
                        // For active=128&idle=1024&idle-minutes=5 this yields 128, 1024 and 5. A
                        // missing or non-numeric value makes int.Parse throw before anything is
                        // saved. Settings are saved first, then the view is refreshed.
                        args.BandwidthUtilization_Active = int.Parse(ParameterValue(queryParameters, "active"));
                        args.BandwidthUtilization_Idle = int.Parse(ParameterValue(queryParameters, "idle"));
                        args.IdleTimeout = int.Parse(ParameterValue(queryParameters, "idle-minutes"));
                        Controller.ClientStatusController.ClientStatusView_SaveSettingInfo_DoWork(args);
                        Controller.ClientStatusController.ClientStatusView_RefreshSettingInfo();
                        break;
                    }
            }
        }

        private void CreateView()
        {
            ClientEntities.WriteLogEntry(EventLogLevel.Trace);

            lock (SyncRoot)
            {
                // Checked again under the lock because the timer thread and the message event can
                // both get here; without this, two views could open.
                if (View == null && Message != null)
                {
                    PrivaTixDialogArgs args = new PrivaTixDialogArgs();
                    args.DialogType = PrivaTixViewType.ClientNotificationView;
                    Controller.ui.CreateView(args);

                    // The UI controller hands back the created dialog through args.Dialog.
                    View = (ClientNotificationView)args.Dialog;
                    View.CloseEvent += new EventHandler(View_CloseEvent);
                    View.ErrorEvent += new EventHandler<ErrorEventArgs>(View_ErrorEvent);
                    View.PrivaTixNavigationEvent += new WebBrowserNavigatingEventHandler(View_PrivaTixNavigationEvent);

                    // Handlers are attached before Initialize, so any event the view raises from
                    // then on reaches this controller.
                    View.Initialize(Message);
                }
            }
        }

        private void CloseView()
        {
            ClientEntities.WriteLogEntry(EventLogLevel.Trace);

            lock (SyncRoot)
            {
                try
                {
                    // Close and the field reset run on the view's UI thread, and the lock is held
                    // while waiting. If View is null, the exception is caught and logged, and the
                    // fields keep their values.
                    View.Invoke((MethodInvoker)delegate()
                        {
                            View.Close();
                            View = null;
                            Message = null;
                        }
                    );
                }
                catch (Exception ex)
                {
                    ClientEntities.WriteLogEntry(EventLogLevel.Warning, "Unable to close ClientNotificationView.", ex);
                }
            }
        }

        private string ParameterValue(string[] queryParameters, string parameterName)
        {
            ClientEntities.WriteLogEntry(EventLogLevel.Trace);

            // On duplicate names the first one wins. Matching is case-sensitive and values are not
            // URL-decoded.
            string match = queryParameters.FirstOrDefault( p => ParameterName( p ) == parameterName );
            if (match != null)
            {
                return ParameterValue( match );
            }
            return "";
        }

        private string ParameterName(string queryParameter)
        {
            ClientEntities.WriteLogEntry(EventLogLevel.Trace);

            int pos = queryParameter.IndexOf('=');
            // "location=home" gives "location". A part with no '=', or one that starts with '=',
            // is returned whole as the name.
            if (pos > 0)
            {
                return queryParameter.Substring(0, pos);
            }
            return queryParameter;
        }

        private string ParameterValue(string queryParameter)
        {
            ClientEntities.WriteLogEntry(EventLogLevel.Trace);

            int pos = queryParameter.IndexOf('=');
            // "a=b=c" gives "b=c", since only the first '=' splits; "flag" gives "".
            if (pos > 0)
            {
                return queryParameter.Substring(pos+1);
            }
            return "";
        }

        private void View_ErrorEvent(object sender, ErrorEventArgs e)
        {
            ClientEntities.WriteLogEntry(EventLogLevel.Error, "Unexpected error raised by ClientNotificationView.", e.Error);
            // An error closes the view and drops the message, so only a new notification reopens
            // it.
            CloseView();
        }

        private void View_CloseEvent(object sender, EventArgs e)
        {
            ClientEntities.WriteLogEntry(EventLogLevel.Trace);
            CloseView();
        }
    }
}
