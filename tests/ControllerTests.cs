using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using LantaZo;
using PrideDex;
using ValtaTra;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The jobs from the program's start: the client runs as Program.Main starts it, on its own UI
	/// thread, against the service's stand-in (stubs/start).
	/// </summary>
	[Collection(TestEnvironment.Database)]
	public class ControllerTests : IDisposable
	{
		private RunningProgram Program;

		private void StartProgram()
		{
			Program = new RunningProgram();
		}

		public void Dispose()
		{
			Program.Dispose();
		}

		private T OnUi<T>(Func<T> action)
		{
			return Program.OnUi(action);
		}

		internal static T Find<T>(Control parent, string name) where T : Control
		{
			return (T)parent.Controls.Find(name, true).Single();
		}

		internal static User SignedIn(bool setupComplete)
		{
			TestEnvironment.SignIn();
			using (ClientEntities context = ClientEntities.ConnectToModel())
			{
				User.GetCurrent(context, false).SetupWizardComplete = setupComplete;
				context.SaveChanges();
			}
			return User.GetCurrent();
		}

		[Fact]
		public void SignIn_RefusesAWrongPassword_ThenStoresTheUser_AndOpensTheWizard()
		{
			TestEnvironment.InitializeLogger();
			using (ClientEntities context = ClientEntities.ConnectToModel())
			{
				foreach (User user in context.User.ToList())
					context.DeleteObject(user);
				context.SaveChanges();
			}
			StartProgram();

			LoginDialog dialog = Program.OpenForm<LoginDialog>();
			foreach (string password in new[] { "wrong", TestEnvironment.Password })
			{
				OnUi(() =>
				{
					Find<TextBox>(dialog, "input_UserName").Text = TestEnvironment.Email;
					Find<TextBox>(dialog, "input_Password").Text = password;
					Find<Button>(dialog, "btn_Ok").PerformClick();
					return 0;
				});
				if (password == "wrong")
				{
					Assert.True(FileSystemMonitorTests.WaitFor(() => OnUi(() => Find<Label>(dialog, "lbl_Status").Text).Contains("incorrect")));
					Assert.Null(User.GetCurrent());
				}
			}

			Program.OpenForm<ClientStatusView>();
			User stored = User.GetCurrent();
			Assert.NotNull(stored.Certificate);
			Assert.False(stored.SetupWizardComplete.Value);
		}

		[Fact]
		public void FinishingTheWizard_CompletesSetup_AndStartsTheDiskController()
		{
			// A new account: no devices that other tests left on the stand-in.
			TestEnvironment.Admin("{\"action\": \"reset\"}");
			SignedIn(false);
			StartProgram();

			ClientStatusView view = Program.OpenForm<ClientStatusView>();
			DeviceSetupWizard wizard = OnUi(() => Descendants(view).OfType<DeviceSetupWizard>().Single());
			// Welcome -> Next -> the device list; with no drive to choose, Cancel skips to the last
			// page, where Next finishes the setup.
			foreach (var step in new[] { Tuple.Create(DeviceSetupWizard.Panels.Welcome, "btn_Next"), Tuple.Create(DeviceSetupWizard.Panels.DeviceList, "btn_Cancel"), Tuple.Create(DeviceSetupWizard.Panels.Canceled, "btn_Next") })
			{
				Assert.True(FileSystemMonitorTests.WaitFor(() => OnUi(() => wizard.CurrentPanel == step.Item1 && wizard.CurrentState == DeviceSetupWizard.State.Idle && (step.Item2 == "btn_Next" ? wizard.NextEnabled : wizard.CancelEnabled))), step.Item1.ToString());
				Assert.Null(Controller.DiskController);
				OnUi(() => { Find<Button>(wizard, step.Item2).PerformClick(); return 0; });
			}

			Assert.True(FileSystemMonitorTests.WaitFor(() => Controller.DiskController != null));
			Assert.True(User.GetCurrent().SetupWizardComplete.Value);
		}

		private static IEnumerable<Control> Descendants(Control parent)
		{
			foreach (Control child in parent.Controls)
			{
				yield return child;
				foreach (Control grandChild in Descendants(child))
					yield return grandChild;
			}
		}

		[Fact]
		public void ACertificateFault_ShowsTheRevokedDialog_AndDeletesTheUser()
		{
			User user = SignedIn(true);
			char drive = TestEnvironment.CreateDrive();
			try
			{
				FileSystemMonitorTests.CreateDevice(user.AccountUUID, drive);
				StartProgram();
				Assert.True(FileSystemMonitorTests.WaitFor(() => Controller.DiskController != null));

				TestEnvironment.Admin("{\"action\": \"revoke\", \"clientId\": \"" + user.ClientUUID + "\"}");
				Directory.CreateDirectory(drive + ":/Docs");
				File.WriteAllText(drive + ":/Docs/a.txt", "a");
				OnUi(() => { Controller.DiskController.AddFileSystemMonitor(drive); return 0; });

				CertificateRevokedDialog dialog = Program.OpenForm<CertificateRevokedDialog>();
				OnUi(() => { Find<Button>(dialog, "btn_Ok").PerformClick(); return 0; });
				Assert.True(FileSystemMonitorTests.WaitFor(() => { using (ClientEntities context = ClientEntities.ConnectToModel()) return !context.User.Any(); }));
				Assert.True(FileSystemMonitorTests.WaitFor(() => Program.ExitRequested));
			}
			finally
			{
				Controller.DiskController = null;
				Program.Dispose();
				DeviceEntities.DeleteModel(drive, user.AccountUUID);
				TestEnvironment.DeleteDrive(drive);
			}
		}

		[Fact]
		public void TheTrayIcon_FollowsUploadsAndTheConnection()
		{
			User user = SignedIn(true);
			char drive = TestEnvironment.CreateDrive();
			string url = LantaZo.io.ioServiceClient.ioServiceURL;
			try
			{
				FileSystemMonitorTests.CreateDevice(user.AccountUUID, drive);
				Directory.CreateDirectory(drive + ":/Docs");
				File.WriteAllText(drive + ":/Docs/a.txt", "a");
				StartProgram();
				Assert.True(FileSystemMonitorTests.WaitFor(() => Controller.DiskController != null));
				NotifyIcon icon = (NotifyIcon)typeof(UserInterface).GetField("notifyIcon", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Program.MainForm);
				List<string> states = new List<string>();
				var watch = new System.Timers.Timer(20);
				watch.Elapsed += (s, e) => { string text = OnUi(() => icon.Text); lock (states) if (states.LastOrDefault() != text) states.Add(text); };
				watch.Start();

				OnUi(() => { Controller.DiskController.AddFileSystemMonitor(drive); return 0; });
				Assert.True(FileSystemMonitorTests.WaitFor(() => { lock (states) return states.Contains("Your backup is complete."); }, 60));
				lock (states)
					Assert.True(states.IndexOf("Your backup is in progress.") >= 0 && states.IndexOf("Your backup is in progress.") < states.IndexOf("Your backup is complete."));

				// No server at this address: the upload of the next change can't get through.
				LantaZo.io.ioServiceClient.ioServiceURL = "https://127.0.0.1:9/";
				File.WriteAllText(drive + ":/Docs/b.txt", "b");
				Assert.True(FileSystemMonitorTests.WaitFor(() => OnUi(() => icon.Text) == "Establishing communication with server.", 60));
				LantaZo.io.ioServiceClient.ioServiceURL = url;
				Assert.True(FileSystemMonitorTests.WaitFor(() => OnUi(() => icon.Text) == "Your backup is complete.", 120));
				watch.Dispose();
			}
			finally
			{
				LantaZo.io.ioServiceClient.ioServiceURL = url;
				Program.Dispose();
				DeviceEntities.DeleteModel(drive, user.AccountUUID);
				TestEnvironment.DeleteDrive(drive);
			}
		}
	}
}
