using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ValtaTra;
using LantaZo;
using System.Windows.Forms;
using System.IO;
using BriroLix;
using System.ComponentModel;
using System.Diagnostics;
using System.ServiceModel;
using System.Security.Principal;
using System.Data.Entity.Core.Objects;
using System.Reflection;
using LantaZo.sms;
using LantaZo.VirtualFileSystem;

namespace PrideDex
{
	/// <summary>
	/// Composition root of the tray client. Initialize stores the instance and the subsystem
	/// controllers in static fields so other classes can reach them through Controller.
	/// </summary>
	public class Controller
	{
		/// <summary>
		/// Private window messages that the other app windows post to this process. They start at
		/// 0x8000, the base of the WM_APP range, so they can't collide with system messages.
		/// Senders must use these exact values.
		/// </summary>
		public const int WM_APP_STATUS = 0x8000;
		public const int WM_APP_EXIT = 0x8001;
		public const int WM_APP_SHUTTLEDRIVE_UPLOAD_STARTED = 0x8002;
		public const int WM_APP_SHUTTLEDRIVE_UPLOAD_FINISHED = 0x8003;

		internal static Controller Instance;
		public Form Initialize() { return this.Initialize(false); }
		/// <summary>
		/// With silent set, only the UI and the status controller are built. No tray icon, message
		/// handling, exit hook or startup sequence is wired, so Start never runs and DiskController
		/// stays null.
		/// </summary>
		public Form Initialize(bool silent)
		{
			ClientEntities.WriteLogEntry(EventLogLevel.INFO, "");

			Instance = this;

			ui = new UserInterface(!silent);

			ClientStatusController = new ClientStatusController();

			if (!silent)		// doesn't make sense for some features to exist in console mode
			{
				NotifyIconController = new NotifyIconController();

				ui.InitializationComplete += new EventHandler(UI_InitializationComplete);
				ui.ClientStatusViewRequested += new CancelEventHandler(ClientStatusController.DisplayClientStatusView);
				ui.PrivaTixOnlineRequested += new CancelEventHandler(ClientStatusController.PrivaTixOnlineRequested);

				ui.WindowProc += new WindowProcHandler(ui_WindowProc);

				Application.ApplicationExit += new EventHandler(Application_ApplicationExit);
			}

			return ui;
		}

		/// <summary>
		/// Unmount runs only when Initialize has set Instance. A failure is logged as a warning so
		/// that it can't disrupt shutdown.
		/// </summary>
		private void Application_ApplicationExit(object sender, EventArgs e)
		{
			ClientEntities.WriteLogEntry(EventLogLevel.DEBUG, "");
		
			try
			{
				//unmount virtual drive
				//ensures that the "m" drive will be removed if the application is forcibly closed
				if (Instance != null)
				{
					FileSystem.Unmount();
				}
			}
			catch (Exception x)
			{
				ClientEntities.WriteLogEntry(EventLogLevel.WARN, "", x);
			}
		}

		/// <summary>
		/// Marks every message as handled up front. Only the default branch clears the flag, so
		/// unknown messages still reach normal window processing.
		/// </summary>
		void ui_WindowProc(object sender, ref Message m, ref bool handled)
		{
			handled = true;

			switch (m.Msg)
			{
				case WM_APP_STATUS:
				{
					// be careful not to open the status view before we're all done setting up PrivaTix!
					//   we have to do this on a background thread because the license aggreement is open in a modal form
					//   awaiting the user to accept it.  Once the user accepts the form closes and the code since the modal
					//   is opened continues on with setting up and mounting the virtual drives BEFORE opening the main status view...

					BackgroundWorker worker = new BackgroundWorker();
					// This runs on a pool thread, so the modal license form on the UI thread isn't
					// blocked. The view is shown only after the wizard is flagged complete. A null
					// flag counts as incomplete.
					worker.DoWork += (o, e) =>
					{
						ClientEntities.WriteLogEntry(EventLogLevel.INFO, "Received notification to display client status window.");

						User currentUser = User.GetCurrent();
						if (currentUser != null && currentUser.SetupWizardComplete.GetValueOrDefault(false))
							{
								//Display the client status window.
								ClientStatusController.DisplayClientStatusView(this, new CancelEventArgs());
							}
                                else
							{
								//Log a message that the client status window was suppressed because the setup wizard has not yet been completed by the user.
								ClientEntities.WriteLogEntry(EventLogLevel.INFO, "Suppressing display of client status window because the signup is still in progress.");
							}
					};
					worker.RunWorkerAsync();
					
					break;
				}

				case WM_APP_EXIT:
				{
					ClientEntities.WriteLogEntry(EventLogLevel.INFO, "Received notification to terminate the application.");
					
					//Terminate the application.
					Application.Exit();

					break;
				}

				case WM_APP_SHUTTLEDRIVE_UPLOAD_STARTED:
				{
					// WParam carries the drive letter as a character code, for example 0x45 for
					// 'E'. Only the low 32 bits are read.
					char ch = (char)m.WParam.ToInt32();
					ClientEntities.WriteLogEntry(EventLogLevel.INFO, "Received notification - ShuttleDrive upload is starting on drive '" + ch + "'.");

					// These notifications can arrive before Start has created DiskController, for
					// example during signup. They are then dropped rather than queued.
					if (DiskController == null)
					{
						ClientEntities.WriteLogEntry(EventLogLevel.INFO, "DiskController is not initialized - ignoring notification.");
						break;
					}

					//The ShuttleDrive is starting to upload.  Deactivate (remove) the FileSystemWatcher for this drive.
					DiskController.RemoveFileSystemMonitor(ch);

					break;
				}

				// Pairs with the upload-started message. The watcher removed there is restored
				// here. If the finished message never arrives, the drive stays unwatched.
				case WM_APP_SHUTTLEDRIVE_UPLOAD_FINISHED:
				{
					char ch = (char)m.WParam.ToInt32();
					ClientEntities.WriteLogEntry(EventLogLevel.INFO, "Received notification - ShuttleDrive upload is finished on drive '" + ch + "'.");
						
					if (DiskController == null)
					{
						ClientEntities.WriteLogEntry(EventLogLevel.INFO, "DiskController is not initialized - ignoring notification.");
						break;
					}

					//The ShuttleDrive has finished uploading.  Activate (add) the FileSystemWatcher for this drive.
					DiskController.AddFileSystemMonitor(ch);

					break;
				}

				default: handled = false; break;
			}
		}

		internal static UserInterface ui;
		internal static DiskController DiskController;
		internal static ClientStatusController ClientStatusController;
		internal static DeviceSetupWizardController DeviceSetupWizardController;
		internal static SoftwareUpdateController SoftwareUpdateController;
		internal static NotifyIconController NotifyIconController;
		internal static ClientNotificationController ClientNotificationController;
		internal static DeviceNotificationController DeviceNotificationController;
		internal static Boolean ClientActivated;

		/// <summary>
		/// Routing by SetupWizardComplete: a missing user or a null flag opens the login, false
		/// reopens the status view on the setup wizard, and true starts normal operations.
		/// </summary>
		internal void UI_InitializationComplete(object sender, EventArgs e)
		{
			ClientEntities.WriteLogEntry(EventLogLevel.INFO);

			LantaZo.EventLog.LogPruningEnabled = true;

			//Check if there is a current user already defined for this client.
			User currentUser = User.GetCurrent();
			if (currentUser == null || currentUser.SetupWizardComplete == null)
			{
				//We need to present the user with the PrivaTix login screen.
				new LoginController();
			}
			else
			{
				if (currentUser != null && currentUser.SetupWizardComplete == false)
				{
					//We need to present the user with the Client Status screen and highlight the device setup wizard.
					ClientStatusController.DisplayClientStatusView(this, new CancelEventArgs(), ClientStatusView.ClientStatusTab.STATUS, true);
				}
				else
				{
					//We're ready to enable normal operations.
					SoftwareUpdateController = new SoftwareUpdateController();
					Start();
				}
			}
		}

		/// <summary>
		/// Sets ClientActivated before mounting so that change tracking is already on. The start-up
		/// report to SMS runs in the background, and any failure there only logs a warning.
		/// </summary>
		private void Start()
		{
			ClientEntities.WriteLogEntry(EventLogLevel.DEBUG);

			//Enable change tracking.
			ClientActivated = true;

			//Notify SMS that the client has started.
			BackgroundWorker worker = new BackgroundWorker();
			worker.DoWork += (o, e) =>
				{
					try
					{
						StringBuilder message = new StringBuilder("Client initiating normal operations." + Environment.NewLine);
						message.Append("Current User: " + WindowsIdentity.GetCurrent().Name + Environment.NewLine);
						message.Append("Computer Name: " + Environment.MachineName + Environment.NewLine);
						message.Append("OS Version: " + Environment.OSVersion.ToString() + Environment.NewLine);
						message.Append(".NET Version: " + Environment.Version.ToString() + Environment.NewLine);
						message.Append("Client Version: " + GetClientVersion() + Environment.NewLine);

						using (smsExternalServiceClient client = smsExternalServiceClient.CreateHttps())
						{
							client.sendLog("", "INFO", message.ToString(), DateTime.UtcNow, Assembly.GetEntryAssembly().GetName().Version.ToString());
						}
					}
					catch (Exception x)
					{
						ClientEntities.WriteLogEntry(EventLogLevel.WARN, "Error notifying SMS server that client has started.", x);
					}
				};
			worker.RunWorkerAsync();

			// A mount failure is logged and startup goes on, so device monitoring and
			// notifications still start without the virtual drive.
			try
			{
				//mount virtual drive
				FileSystem.Mount();
			}
			catch (Exception x)
			{
				ClientEntities.WriteLogEntry(EventLogLevel.ERROR, "Unable to mount virtual drive.", x);
			}

			//Create the disk controller.  Create it before the client notification controller
			//because the client's notifications are linked to devices and the DiskController
			//must be created first so that the device becomes available before the notifications
			//arrive.
			DiskController = new DiskController();
			DiskController.Initialize();

			//Init client notification controller
			ClientNotificationController = new ClientNotificationController();
			// These are static events on smsExternalServiceClient. Calling Start a second time
			// would subscribe the handlers again.
			smsExternalServiceClient.ClientNotificationReceived += new EventHandler<ClientMessageEventArgs>(ClientNotificationController.ClientNotificationEvent);

			//Init device notification controller
			DeviceNotificationController = new DeviceNotificationController();
			smsExternalServiceClient.DeviceInfoNotificationReceived += new EventHandler<DeviceInfoListEventArgs>(DeviceNotificationController.DeviceNotificationEvent);

			ClientStatusController.Initialize();
		}

		internal string GetClientVersion()
		{
			string version = "PrivaTix Client Win32 v1 ";
			try
			{
				version += "(" + Assembly.GetEntryAssembly().GetName().Version.ToString() + ")";
			}
			catch
			{
				version += "(Unable to detect full version number)";
			}
			return version;
		}

		/// <summary>
		/// The order matters here. The disk controller stops first, then the dialog blocks until it
		/// is dismissed, then the user record is deleted, and finally the app exits. The next start
		/// then finds no user and shows the login.
		/// </summary>
		internal static void CertificateInvalid(object sender, EventArgs e)
		{
			ClientEntities.WriteLogEntry(EventLogLevel.DEBUG);

			//shut down disk controller
			//to prevent the software update controller from waiting forever
			try
			{
				DiskController.ShutDown();
			}
			catch (Exception x)
			{
				ClientEntities.WriteLogEntry(EventLogLevel.WARN, "", x);
			}
			
			PrivaTixDialogArgs args = new PrivaTixDialogArgs();
			args.DialogType = PrivaTixViewType.PRIVATIX_INVALID_CERTIFICATE;
			ui.ShowDialog(args);
			//delete user
			ClientEntities.WriteLogEntry(EventLogLevel.INFO, "Deleting user record and shutting down application.");
			using (ClientEntities clientContext = ClientEntities.ConnectToModel())
			{
				User user = User.GetCurrent(clientContext, false);
				clientContext.DeleteObject(user);
				clientContext.SaveChanges();
			}
			//stop application
			Application.Exit();
		}

		/// <summary>
		/// Returns true only if a token was received and some browser process was started. Service
		/// failures return false: communication and timeout errors are logged as warnings, anything
		/// else as an error.
		/// </summary>
		internal static bool AutoLogin(string location)
		{
			bool success = false;
			string tokenString = null;
			try
			{
				using (smsExternalServiceClient client = smsExternalServiceClient.CreateHttps())
				{
					tokenString = client.autoLogin(location);
				}
			}
			catch (Exception x)
			{
				if(x is CommunicationException || x is TimeoutException)
				{
					ClientEntities.WriteLogEntry(EventLogLevel.WARN, "Communication failure occurred.", x);
				}
				else
				{
					ClientEntities.WriteLogEntry(EventLogLevel.ERROR, "", x);
				}
			}

			if(tokenString != null)
			{
				// The token is percent-escaped so that characters such as '+' or '&' survive as
				// one query value.
				string url = "https://www.cloudportal.example/r/windows/auto-login?id=" + Uri.EscapeDataString(tokenString);

				try
				{
					Process privatixWeb = new Process();
					privatixWeb.StartInfo.FileName = url;
					privatixWeb.StartInfo.UseShellExecute = true;
					privatixWeb.Start();

					success = true;
				}
				catch(Exception x)
				{
					ClientEntities.WriteLogEntry(EventLogLevel.WARN, "Could not launch default browser.  Falling back on Internet Explorer.", x);
					try
					{
						Process browser = new Process();
						// Fallback for when shell execution of the URL throws, for example when no
						// default browser is registered. The path is built from the Program Files
						// folder of the current process.
						browser.StartInfo.FileName = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles) + @"\Internet Explorer\iexplore.exe";
						browser.StartInfo.Arguments = "-nohome " + url;
						browser.Start();

						success = true;
					}
					catch(Exception x2)
					{
						ClientEntities.WriteLogEntry(EventLogLevel.ERROR, "Could not launch default browser OR Internet Explorer to complete auto-login.", x2);
					}
				}
			}

			return success;
		}
	}
}
