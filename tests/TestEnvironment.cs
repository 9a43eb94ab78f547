using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Windows.Forms;
using LantaZo;
using LantaZo.sms;
using PrideDex;
using Xunit;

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
		private readonly Thread ProgramThread;

		public RunningProgram()
		{
			TestEnvironment.InitializeLogger();
			ClientEntities.LoggerUser = null;
			var started = new ManualResetEvent(false);
			ProgramThread = new Thread(() =>
			{
				Form exitGuard = new Form { ShowInTaskbar = false };
				exitGuard.FormClosing += (o, e) =>
				{
					ExitRequested |= e.CloseReason == CloseReason.ApplicationExitCall;
					e.Cancel = !AllowExit;
				};
				exitGuard.Show();
				MainForm = new Controller().Initialize();
				started.Set();
				Application.Run(MainForm);
			});
			ProgramThread.SetApartmentState(ApartmentState.STA);
			ProgramThread.Start();
			Assert.True(started.WaitOne(30000), "The program did not start.");
		}

		public T OnUi<T>(Func<T> action)
		{
			return (T)MainForm.Invoke(action);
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
			MainForm.BeginInvoke(new MethodInvoker(Application.ExitThread));
			Assert.True(ProgramThread.Join(30000), "The program did not end.");
		}
	}

	/// <summary>
	/// Mono's WindowsFormsSynchronizationContext posts through one control, made on the thread that
	/// first uses it. Were that a test's program thread, posts (BackgroundWorker completions among
	/// them) would stop once it ends, so a thread that pumps for the whole run makes it first.
	/// </summary>
	public class SynchronizationThread
	{
		private static Thread Thread;

		public SynchronizationThread()
		{
			lock (typeof(SynchronizationThread))
			{
				if (Thread != null)
					return;
				var ready = new ManualResetEvent(false);
				Thread = new Thread(() =>
				{
					new WindowsFormsSynchronizationContext().Post(_ => ready.Set(), null);
					// Run has been seen to return here now and then after other tests' programs
					// ended; the posts still wait in this thread's queue, so it pumps on.
					while (true)
						Application.Run();
				});
				Thread.IsBackground = true;
				Thread.SetApartmentState(ApartmentState.STA);
				Thread.Start();
				Assert.True(ready.WaitOne(30000), "The synchronization thread did not start.");
			}
		}
	}

	[CollectionDefinition(TestEnvironment.Database)]
	public class DatabaseCollection : ICollectionFixture<SynchronizationThread>
	{
	}

	[CollectionDefinition("Views")]
	public class ViewsCollection : ICollectionFixture<SynchronizationThread>
	{
	}
}
