using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading;
using System.Web.Script.Serialization;
using System.Windows.Forms;
using LantaZo;
using LantaZo.sms;
using PrideDex;
using ValtaTra;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The client running as Program.Main starts it, for a user whose setup is complete, with
	/// device A's model on this host's only drive that DriveInfo.GetDrives() lists, "/" (its model
	/// lives in "/:"), and device B's on a drive stand-in. A is removed at the stand-in and a message
	/// is queued; then one metrics round trip runs. Its tick is run here: the first one, one second
	/// after Start, is moved to two minutes later when a drive's scan completes.
	/// </summary>
	public class RunningClient : IDisposable
	{
		public readonly User User;
		public readonly char Drive;
		public readonly RunningProgram Program;
		private readonly bool MadeRootDrive = !Directory.Exists("/:");

		public RunningClient()
		{
			User = TestEnvironment.SignIn();
			using (ClientEntities context = ClientEntities.ConnectToModel())
			{
				User.GetCurrent(context, false).SetupWizardComplete = true;
				context.SaveChanges();
			}
			Directory.CreateDirectory("/:");
			DeviceEntities.DeleteModel('/', User.AccountUUID);
			string removed;
			using (DeviceEntities model = DeviceEntities.CreateNewDevice(User.AccountUUID, '/', deviceType.WINDOWS_FIXED))
				removed = model.device.First().device_id;
			Drive = TestEnvironment.CreateDrive();
			DeviceEntities.CreateNewDevice(User.AccountUUID, Drive, deviceType.WINDOWS_REMOVABLE).Dispose();
			TestEnvironment.Admin("{\"action\": \"remove-device\", \"deviceId\": \"" + removed + "\"}");

			Program = new RunningProgram();
			Assert.True(FileSystemMonitorTests.WaitFor(() => Controller.DeviceNotificationController != null));
			// Start runs on the UI thread: after this call the controllers are subscribed.
			Program.OnUi(() => 0);

			TestEnvironment.Admin("{\"action\": \"message\", \"email\": \"" + TestEnvironment.Email + "\", \"message\": {\"url\": \"about:blank\", \"title\": \"Backup news\", \"displayStyle\": \"none\", \"windowPositioning\": \"center\", \"windowWidth\": 300, \"windowHeight\": 200}}");
			typeof(ClientStatusController).GetMethod("ClientMetricsTimer_Tick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Controller.ClientStatusController, new object[] { null, EventArgs.Empty });
		}

		public ClientNotificationView View
		{
			get { return (ClientNotificationView)typeof(ClientNotificationController).GetField("View", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Controller.ClientNotificationController); }
		}

		/// <summary>
		/// Raises the Navigating event of the view's browser, as a click on a link of its page does.
		/// </summary>
		public void ClickLink(string url)
		{
			Assert.True(FileSystemMonitorTests.WaitFor(() => View != null));
			WebBrowser browser = (WebBrowser)typeof(ClientNotificationView).GetField("Browser", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(View);
			MethodInfo onNavigating = typeof(WebBrowser).GetMethod("OnNavigating", BindingFlags.NonPublic | BindingFlags.Instance);
			Program.OnUi(() => onNavigating.Invoke(browser, new object[] { new WebBrowserNavigatingEventArgs(new Uri(url), "") }));
		}

		public void Dispose()
		{
			Program.Dispose();
			TestEnvironment.DeleteDrive(Drive);
			DeviceEntities.DeleteModel('/', User.AccountUUID);
			if (MadeRootDrive)
				Directory.Delete("/:", true);
		}
	}

	[Collection(TestEnvironment.Database)]
	public class NotificationTests : IClassFixture<RunningClient>
	{
		private readonly RunningClient Client;

		public NotificationTests(RunningClient client)
		{
			Client = client;
		}

		[Fact]
		public void MetricsRoundTrip_SendsTheClientsFigures_AndTheReplysMessageOpensTheView()
		{
			IDictionary<string, object> sent = null;
			Assert.True(FileSystemMonitorTests.WaitFor(() =>
			{
				using (WebClient admin = new WebClient())
				{
					var state = new JavaScriptSerializer { MaxJsonLength = int.MaxValue }.Deserialize<Dictionary<string, object>>(admin.UploadString("http://127.0.0.1:8780/admin", "{\"action\": \"state\"}"));
					sent = ((ArrayList)state["metrics"]).Cast<IDictionary<string, object>>().Select(m => (IDictionary<string, object>)m["metrics"]).LastOrDefault(m => (string)m["client_id"] == Client.User.ClientUUID);
				}
				return sent != null;
			}));
			Assert.Equal(Client.User.AccountUUID, sent["account_id"]);
			Assert.Equal(Environment.MachineName, sent["computer"]);
			Assert.Equal(120, sent["interval"]);
			Assert.Contains((string)sent["computer_state"], Enum.GetNames(typeof(ComputerState)));

			Assert.True(FileSystemMonitorTests.WaitFor(() => Client.View != null && Client.Program.OnUi(() => Client.View.Text) == "Backup news"));
		}

		[Fact]
		public void DeviceStatusList_WithoutALocalDevice_RemovesItsModelAndKeepsTheOther()
		{
			Assert.True(FileSystemMonitorTests.WaitFor(() => !DeviceEntities.ModelExists('/', Client.User.AccountUUID)));
			Assert.True(DeviceEntities.ModelExists(Client.Drive, Client.User.AccountUUID));
		}

		[Fact]
		public void SetBandwidthLink_SavesTheSetting()
		{
			SettingStatusArgs before;
			using (ClientEntities context = ClientEntities.ConnectToModel())
			{
				SystemSetting setting = context.SystemSetting.First();
				before = new SettingStatusArgs { BandwidthUtilization_Active = setting.BandwidthUtilization_Active, BandwidthUtilization_Idle = setting.BandwidthUtilization_Idle, IdleTimeout = setting.IdleTimeout };
			}
			try
			{
				Client.ClickLink("privatix:set-bandwidth?active=40&idle=90&idle-minutes=7");

				Assert.True(FileSystemMonitorTests.WaitFor(() =>
				{
					using (ClientEntities context = ClientEntities.ConnectToModel())
					{
						SystemSetting setting = context.SystemSetting.First();
						return setting.BandwidthUtilization_Active == 40 && setting.BandwidthUtilization_Idle == 90 && setting.IdleTimeout == 7;
					}
				}));
			}
			finally
			{
				Controller.ClientStatusController.ClientStatusView_SaveSettingInfo_DoWork(before);
			}
		}

		[Fact]
		public void UpdateLink_DownloadsTheFileWithProgressBalloons_AndStartsItWhereItWasSaved()
		{
			// The stand-in serves /r/download/<file> from its data folder. This update writes the
			// arguments it was started with beside itself.
			string downloads = Path.Combine(Environment.GetEnvironmentVariable("STUB_DATA") ?? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../stubs/server/data"), "downloads");
			Directory.CreateDirectory(downloads);
			string offered = Path.Combine(downloads, "PrivaTix-Update.exe");
			var compiled = new Microsoft.CSharp.CSharpCodeProvider().CompileAssemblyFromSource(new System.CodeDom.Compiler.CompilerParameters { GenerateExecutable = true, OutputAssembly = offered },
				"class Update { static void Main(string[] a) { System.IO.File.WriteAllText(System.Reflection.Assembly.GetEntryAssembly().Location + \".ran\", string.Join(\" \", a)); } }");
			Assert.Empty(compiled.Errors);
			string installed = Path.Combine(Application.StartupPath, "update.exe");
			int balloons = 0;
			NotifyIcon tray = (NotifyIcon)typeof(UserInterface).GetField("notifyIcon", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Controller.ui);
			EventHandler counter = (o, e) => balloons++;
			tray.BalloonTipShown += counter;
			try
			{
				// A file the stand-in doesn't have: the failed download is reported and nothing is installed.
				Client.ClickLink("privatix:auto-update?file=Missing-Update.exe");
				// "A software update will now be downloaded.", "The download failed or was cancelled."
				Assert.True(FileSystemMonitorTests.WaitFor(() => Client.Program.OnUi(() => balloons) >= 2));
				Assert.Equal(2, Client.Program.OnUi(() => balloons));
				Assert.False(Client.Program.ExitRequested);
				Client.Program.OnUi(() => balloons = 0);

				Client.ClickLink("privatix:auto-update?file=PrivaTix-Update.exe");

				// "A software update will now be downloaded.", "... (n% complete)", "Installing update"
				Assert.True(FileSystemMonitorTests.WaitFor(() => Client.Program.ExitRequested && File.Exists(installed + ".ran") && balloons >= 3));
				Assert.Equal(File.ReadAllBytes(offered), File.ReadAllBytes(installed));
				Assert.Equal("/S", File.ReadAllText(installed + ".ran"));
			}
			finally
			{
				tray.BalloonTipShown -= counter;
				File.Delete(offered);
				File.Delete(installed);
				File.Delete(installed + ".ran");
			}
		}
	}
}
