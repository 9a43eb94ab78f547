using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using LantaZo;
using LantaZo.sms;
using PrideDex;
using Xunit;
using Xunit.Sdk;

// Windows of different test classes on Mono's one X connection interfere when run side by side.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	/// <summary>
	/// Shared setup for tests that run LantaZo code (all of it logs to the client database).
	/// - [Collection(TestEnvironment.Database)]: put every such test class in this collection.
	///   They share PrivaTix-Client.db beside LantaZo.dll (the test output folder) and the
	///   logger's statics; xunit runs the classes of one collection one after another.
	/// - InitializeLogger(): creates the client database if missing and initializes the logger
	///   once per process. Call it first: logging before it throws.
	/// - SignIn(): signs the stand-in's test account in (stubs/start must be running) and stores the
	///   certificate in the current OS user's row, as LoginController does; later calls open new
	///   connections with it. Returns the user.
	/// - Admin(json): a test-only call of the stand-in (README "Stand-ins"), then new connections,
	///   since Mono keeps an HTTPS connection open with the client certificate it was opened with.
	/// - new RunningProgram(): the client started as Program.Main starts it (see the class).
	/// - CreateDrive() / DeleteDrive(letter): a drive stand-in is an empty folder named like the
	///   drive ("E:") in the working directory, where MONO_IOMAP=all resolves "E:\x".
	/// </summary>
	public static class TestEnvironment
	{
		public const string Database = "Client database";
		public const string Email = "user@backup-host.example";
		public const string Password = "secret";

		private static readonly object SyncRoot = new object();

		public static void InitializeLogger()
		{
			lock (SyncRoot)
				ClientEntities.InitializeLogger();
		}

		public static User SignIn()
		{
			InitializeLogger();
			certificateInfoType certificate;
			using (smsUserServiceClient client = smsUserServiceClient.CreateHttps(new TimeSpan(0, 0, 15)))
				certificate = client.getCertificate(Email, Password, null, Environment.MachineName);

			using (ClientEntities context = ClientEntities.ConnectToModel())
			{
				User user = User.GetCurrent(context, true);
				user.AccountUUID = certificate.accountId;
				user.ClientUUID = certificate.clientId;
				user.Certificate = certificate.pkcs12;
				context.SaveChanges();
			}
			// The logger caches the user of its first FATAL entry; User.GetCurrent() prefers it.
			ClientEntities.LoggerUser = null;
			CloseConnections();
			return User.GetCurrent();
		}

		public static void Admin(string json)
		{
			using (WebClient client = new WebClient())
				client.UploadString("http://127.0.0.1:8780/admin", json);
			CloseConnections();
		}

		private static void CloseConnections()
		{
			ServicePointManager.FindServicePoint(new Uri(LantaZo.io.ioServiceClient.ioServiceURL)).CloseConnectionGroup("");
			ServicePointManager.FindServicePoint(new Uri("https://tsms.p.backup-host.example/")).CloseConnectionGroup("");
		}

		public static char CreateDrive()
		{
			lock (SyncRoot)
			{
				for (char letter = 'E'; letter <= 'Z'; letter++)
				{
					if (!Directory.Exists(letter + ":"))
					{
						Directory.CreateDirectory(letter + ":");
						return letter;
					}
				}
			}
			throw new InvalidOperationException("No free drive letter.");
		}

		public static void DeleteDrive(char letter)
		{
			Directory.Delete(letter + ":", true);
		}
	}

	/// <summary>
	/// The client started as Program.Main starts it, on its own UI thread. A form shown before the
	/// program's window answers Application.Exit first: it records the request and keeps the
	/// program running, since on Mono an exit also stops the windows of the tests after it.
	/// </summary>
	public sealed class RunningProgram : IDisposable
	{
		public Form MainForm;
		public volatile bool ExitRequested;
		private volatile bool AllowExit;
		private string Blocked;
		private UiThreadContext Context;
		private ApplicationContext Loop;
		private readonly Thread ProgramThread;

		public RunningProgram()
		{
			TestEnvironment.InitializeLogger();
			ClientEntities.LoggerUser = null;
			var started = new ManualResetEvent(false);
			ProgramThread = new Thread(() =>
			{
				Context = UiThreadContext.Install();
				Form exitGuard = new Form { ShowInTaskbar = false };
				exitGuard.FormClosing += (o, e) =>
				{
					ExitRequested |= e.CloseReason == CloseReason.ApplicationExitCall;
					e.Cancel = !AllowExit;
				};
				exitGuard.Show();
				MainForm = new Controller().Initialize();
				Loop = new ApplicationContext(MainForm);
				started.Set();
				Application.Run(Loop);
				foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => !f.InvokeRequired).ToList())
					form.Dispose();
			});
			ProgramThread.SetApartmentState(ApartmentState.STA);
			ProgramThread.Start();
			Assert.True(started.WaitOne(30000), "The program did not start.");
		}

		/// <summary>
		/// Runs the action on the program's UI thread. Its answer is waited for a minute at most, so
		/// that a modal dialog or a call that doesn't return fails the test instead of the run.
		/// </summary>
		public T OnUi<T>(Func<T> action)
		{
			IAsyncResult result = MainForm.BeginInvoke(action);
			if (!result.AsyncWaitHandle.WaitOne(60000))
				Blocked = "The program's UI thread did not run the test's action within a minute: it is blocked in a modal dialog or a call.";
			Assert.True(Blocked == null, Blocked);
			return (T)MainForm.EndInvoke(result);
		}

		/// <summary>
		/// Waits for a shown window of the type and returns it.
		/// </summary>
		public T OpenForm<T>() where T : Form
		{
			T form = null;
			Assert.True(FileSystemMonitorTests.WaitFor(() => (form = OnUi(() => Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible))) != null), typeof(T).Name);
			return form;
		}

		public void Dispose()
		{
			if (!ProgramThread.IsAlive)
				return;
			// The program's drive scan goes on after the program, into the next test's: its handlers
			// are taken off the drive monitor, and one still showing a drive in the wizard is waited
			// for while the program's window is there to show it (else it waits on it for ever,
			// holding the wizards' device list).
			if (DiskController.DiskDriveMonitor != null)
				foreach (FieldInfo handlers in typeof(BriroLix.DiskDriveMonitor).GetFields(BindingFlags.NonPublic | BindingFlags.Instance).Where(f => typeof(Delegate).IsAssignableFrom(f.FieldType)))
					handlers.SetValue(DiskController.DiskDriveMonitor, null);
			object deviceListLock = typeof(DeviceSetupWizardController).GetField("DeviceListLock", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
			Assert.True(Monitor.TryEnter(deviceListLock, 60000), "A drive was still being shown in the wizard after a minute.");
			Monitor.Exit(deviceListLock);
			if (Controller.ClientNotificationController != null)
				smsExternalServiceClient.ClientNotificationReceived -= Controller.ClientNotificationController.ClientNotificationEvent;
			if (Controller.DeviceNotificationController != null)
				smsExternalServiceClient.DeviceInfoNotificationReceived -= Controller.DeviceNotificationController.DeviceNotificationEvent;
			if (Controller.DiskController != null)
				Controller.DiskController.ShutDown();
			// What the next program in this process would otherwise take over from this one: the
			// wizard's controller is made once, and the drive monitor is tied to this window.
			Controller.DiskController = null;
			Controller.DeviceSetupWizardController = null;
			DiskController.DiskDriveMonitor = null;
			AllowExit = true;
			// The program's loop is ended while its window is there: Mono drops a quit sent to a
			// window that is gone, as after Application.ExitThread. Open dialogs are closed first;
			// their loops end before the program's does.
			for (int i = 0; i < 60 && ProgramThread.IsAlive; i++)
			{
				Context.Post(_ =>
				{
					foreach (Form dialog in Application.OpenForms.Cast<Form>().Where(f => f.Modal && !f.InvokeRequired).ToList())
						dialog.Close();
					Loop.ExitThread();
				}, null);
				ProgramThread.Join(500);
			}
			Assert.False(ProgramThread.IsAlive, Blocked ?? "The program did not end.");
		}
	}

	/// <summary>
	/// Mono's WindowsFormsSynchronizationContext posts the work of every thread (BackgroundWorker
	/// completions among it) through one control, made on the thread that makes the first control,
	/// and every new control installs it on its thread; on .NET a context posts to the UI thread it
	/// was made on. The tests run UI on several threads, each program's and the views tests', so the
	/// collections' fixture turns Mono's off before the first control is made, and each UI thread
	/// installs a context of its own (Install). Otherwise one blocked or ended UI thread holds up
	/// the others' completions, and those run on a thread that doesn't own their windows. Copies,
	/// which callbacks flowing from the thread run under, stay plain ones, as Mono's are.
	/// </summary>
	public sealed class UiThreadContext : SynchronizationContext
	{
		private readonly Control Target = new Control();

		private UiThreadContext()
		{
			Target.CreateControl();
		}

		public static UiThreadContext Install()
		{
			UiThreadContext context = new UiThreadContext();
			SetSynchronizationContext(context);
			return context;
		}

		public override void Post(SendOrPostCallback d, object state)
		{
			Target.BeginInvoke(d, state);
		}
	}

	/// <summary>
	/// The test's thread, from xunit's pool, is a UI thread while the test runs: what it posts comes
	/// back to it while it pumps. The context is taken off afterwards, since work that later runs on
	/// that thread would post to it and wait.
	/// </summary>
	public sealed class UiThreadAttribute : BeforeAfterTestAttribute
	{
		public override void Before(MethodInfo methodUnderTest)
		{
			UiThreadContext.Install();
		}

		public override void After(MethodInfo methodUnderTest)
		{
			SynchronizationContext.SetSynchronizationContext(null);
		}
	}

	/// <summary>
	/// Made before the first test of a collection runs: no control installs Mono's shared context.
	/// </summary>
	public class NoSharedSynchronizationContext
	{
		public NoSharedSynchronizationContext()
		{
			WindowsFormsSynchronizationContext.AutoInstall = false;
		}
	}

	[CollectionDefinition(TestEnvironment.Database)]
	public class DatabaseCollection : ICollectionFixture<NoSharedSynchronizationContext>
	{
	}

	[CollectionDefinition("Views")]
	public class ViewsCollection : ICollectionFixture<NoSharedSynchronizationContext>
	{
	}
}
