using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using LantaZo;
using LantaZo.sms;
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

			ClientStatusView view = Program.OpenForm<ClientStatusView>();
			// The sign-in's worker goes on to make the wizard's controller; the test ends after it,
			// or the controller would be left to the next program in this process.
			Assert.True(FileSystemMonitorTests.WaitFor(() => Controller.DeviceSetupWizardController != null));
			Shown(OnUi(() => Descendants(view).OfType<DeviceSetupWizard>().Single()), DeviceSetupWizard.Panels.Welcome);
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

		/// <summary>
		/// Waits for the wizard to stand idle on the panel with Next enabled, then clicks Next.
		/// </summary>
		private void Next(DeviceSetupWizard wizard, DeviceSetupWizard.Panels panel)
		{
			Shown(wizard, panel);
			Assert.True(FileSystemMonitorTests.WaitFor(() => OnUi(() => wizard.NextEnabled)), panel.ToString());
			OnUi(() => { Find<Button>(wizard, "btn_Next").PerformClick(); return 0; });
		}

		/// <summary>
		/// Waits for the wizard to stand idle on the panel: the controller has filled it.
		/// </summary>
		private void Shown(DeviceSetupWizard wizard, DeviceSetupWizard.Panels panel)
		{
			Assert.True(FileSystemMonitorTests.WaitFor(() => OnUi(() => wizard.CurrentPanel == panel && wizard.CurrentState == DeviceSetupWizard.State.Idle)), panel.ToString());
		}

		/// <summary>
		/// The state of the service's stand-in.
		/// </summary>
		private static IDictionary<string, object> ServerState()
		{
			using (var admin = new System.Net.WebClient())
				return new System.Web.Script.Serialization.JavaScriptSerializer { MaxJsonLength = int.MaxValue }.Deserialize<Dictionary<string, object>>(admin.UploadString("http://127.0.0.1:8780/admin", "{\"action\": \"state\"}"));
		}

		[Fact]
		public void SettingUpThisHostsDrive_SavesTheDeviceAndItsRule_AndOrdersAShuttleDriveOnceBillingIsAccepted()
		{
			// A new account; this host's drive "/" stands in "/:", where the test backs up a folder of its own.
			TestEnvironment.Admin("{\"action\": \"reset\"}");
			User user = SignedIn(false);
			bool madeRoot = !Directory.Exists("/:");
			string folder = "Setup-" + Guid.NewGuid().ToString("N").Substring(0, 8);
			Directory.CreateDirectory("/:/" + folder);
			File.WriteAllText("/:/" + folder + "/a.txt", "a");
			DeviceEntities.DeleteModel('/', user.AccountUUID);
			try
			{
				StartProgram();
				ClientStatusView view = Program.OpenForm<ClientStatusView>();
				DeviceSetupWizard wizard = OnUi(() => Descendants(view).OfType<DeviceSetupWizard>().Single());
				Next(wizard, DeviceSetupWizard.Panels.Welcome);

				DeviceBackupInfoControl row = null;
				Assert.True(FileSystemMonitorTests.WaitFor(() => (row = OnUi(() => Descendants(wizard).OfType<DeviceBackupInfoControl>().SingleOrDefault(r => r.DeviceInfo.DriveLetter == '/'))) != null));
				Shown(wizard, DeviceSetupWizard.Panels.DeviceList);
				OnUi(() => { Find<Button>(row, "btn_Setup").PerformClick(); return 0; });
				Shown(wizard, DeviceSetupWizard.Panels.AdvancedBackupRules);
				TreeView tree = Find<TreeView>(wizard, "FolderTree");
				TreeNode node = null;
				Assert.True(FileSystemMonitorTests.WaitFor(() => (node = OnUi(() => tree.Nodes.Cast<TreeNode>().SelectMany(n => n.Nodes.Cast<TreeNode>()).SingleOrDefault(n => n.Text == folder))) != null), folder);
				// A click on the folder's check box.
				OnUi(() => { typeof(TreeView).GetMethod("OnNodeMouseClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(tree, new object[] { new TreeNodeMouseClickEventArgs(node, MouseButtons.Left, 1, node.Bounds.Left - 8, node.Bounds.Top + node.Bounds.Height / 2) }); return 0; });
				Next(wizard, DeviceSetupWizard.Panels.AdvancedBackupRules);
				Next(wizard, DeviceSetupWizard.Panels.DeviceList);

				// Saved: the device and its rule at the service, its model on the drive.
				Shown(wizard, DeviceSetupWizard.Panels.PromptForShuttle);
				Assert.True(DeviceEntities.ModelExists('/', user.AccountUUID));
				string deviceId;
				using (DeviceEntities model = DeviceEntities.ConnectToModel('/', user.AccountUUID))
					deviceId = model.device.Single().device_id;
				var rules = (System.Collections.ArrayList)((IDictionary<string, object>)((IDictionary<string, object>)ServerState()["devices"])[deviceId])["rules"];
				Assert.Equal("/" + folder, ((IDictionary<string, object>)rules.Cast<object>().Single())["backupRoot"]);

				OnUi(() => { Find<RadioButton>(wizard, "rb_PromptForShuttle_Yes").PerformClick(); return 0; });
				Next(wizard, DeviceSetupWizard.Panels.PromptForShuttle);
				Shown(wizard, DeviceSetupWizard.Panels.EnterBillingInfo);
				OnUi(() => { WizardTests.EnterCard(Find<BillingInfoControl>(wizard, "ctl_EnterBillingInfo_BillingInfo")); return 0; });
				// Refused while the account is unpaid; OK goes back to the billing page.
				Next(wizard, DeviceSetupWizard.Panels.EnterBillingInfo);
				BillingInfoInvalidDialog refused = Program.OpenForm<BillingInfoInvalidDialog>();
				OnUi(() => { Find<Button>(refused, "btn_Ok").PerformClick(); return 0; });
				TestEnvironment.Admin("{\"action\": \"account\", \"email\": \"" + TestEnvironment.Email + "\", \"paid\": true}");
				Next(wizard, DeviceSetupWizard.Panels.EnterBillingInfo);

				Shown(wizard, DeviceSetupWizard.Panels.EnterShuttleInfo);
				OnUi(() => { wizard.SetShippingInfo(new addressType { firstName = "Ann", lastName = "Lee", address1 = "1 Main St", city = "Springfield", state = "IL", zip = "62701", country = "US" }); return 0; });
				Next(wizard, DeviceSetupWizard.Panels.EnterShuttleInfo);
				Shown(wizard, DeviceSetupWizard.Panels.ShuttleDriveAdded);
				var order = ((IDictionary<string, object>)ServerState()["shuttleDrives"]).Values.Cast<IDictionary<string, object>>().Single();
				Assert.Equal("Springfield", ((IDictionary<string, object>)order["address"])["city"]);
				Assert.Contains(deviceId, ((IDictionary<string, object>)order["devices"]).Keys);

				// Finish starts the drive's monitor: the folder's file, then a change to it, reach the service.
				Next(wizard, DeviceSetupWizard.Panels.ShuttleDriveAdded);
				Func<string> uploaded = () =>
				{
					try
					{
						using (var io = LantaZo.io.ioServiceClient.CreateHttps())
							return System.Text.Encoding.UTF8.GetString(io.readFile(deviceId, "/" + folder + "/a.txt", 0, 100).data);
					}
					catch (System.ServiceModel.FaultException)
					{
						return null;
					}
				};
				Assert.True(FileSystemMonitorTests.WaitFor(() => uploaded() == "a", 60));
				File.AppendAllText("/:/" + folder + "/a.txt", "b");
				Assert.True(FileSystemMonitorTests.WaitFor(() => uploaded() == "ab", 60));
			}
			finally
			{
				Program.Dispose();
				TestEnvironment.Admin("{\"action\": \"account\", \"email\": \"" + TestEnvironment.Email + "\", \"paid\": false}");
				DeviceEntities.DeleteModel('/', user.AccountUUID);
				Directory.Delete("/:/" + folder, true);
				if (madeRoot)
					Directory.Delete("/:", true);
			}
		}

		[Fact]
		public void RemovingADevice_FromTheStatusWindow_RemovesItAtTheServer_AndDeletesItsModel()
		{
			User user = SignedIn(true);
			bool madeRoot = !Directory.Exists("/:");
			Directory.CreateDirectory("/:");
			DeviceEntities.DeleteModel('/', user.AccountUUID);
			try
			{
				FileSystemMonitorTests.CreateDevice(user.AccountUUID, '/');
				string deviceId;
				using (DeviceEntities context = DeviceEntities.ConnectToModel('/', user.AccountUUID))
					deviceId = context.device.Single().device_id;
				StartProgram();
				Assert.True(FileSystemMonitorTests.WaitFor(() => Controller.DiskController != null));

				// The tray menu's Status item.
				ToolStripMenuItem status = (ToolStripMenuItem)typeof(UserInterface).GetField("notifyIcon_Status", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Program.MainForm);
				OnUi(() => { status.PerformClick(); return 0; });
				ClientStatusView view = Program.OpenForm<ClientStatusView>();
				OnUi(() => { Find<Button>(view, "btn_Menu_Settings").PerformClick(); return 0; });
				DeviceBackupInfoControl row = null;
				Assert.True(FileSystemMonitorTests.WaitFor(() => (row = OnUi(() => Descendants(view).OfType<DeviceBackupInfoControl>().SingleOrDefault(r => r.DeviceInfo.DeviceUUID == deviceId && r.DeviceInfo.DeviceStatus == PrivaTixDeviceStatus.Local))) != null));

				// "Remove Device" asks first; OK removes the device at once.
				Program.MainForm.BeginInvoke(new MethodInvoker(() => typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Find<LinkLabel>(row, "lbl_RemoveDevice"), new object[] { EventArgs.Empty })));
				RemoveDeviceDialog ask = Program.OpenForm<RemoveDeviceDialog>();
				OnUi(() => { Find<Button>(ask, "btn_Ok").PerformClick(); return 0; });

				Assert.True(FileSystemMonitorTests.WaitFor(() => !DeviceEntities.ModelExists('/', user.AccountUUID)));
				Assert.True((bool)((IDictionary<string, object>)((IDictionary<string, object>)ServerState()["devices"])[deviceId])["removed"]);
			}
			finally
			{
				Program.Dispose();
				DeviceEntities.DeleteModel('/', user.AccountUUID);
				if (madeRoot)
					Directory.Delete("/:", true);
			}
		}
	}
}
