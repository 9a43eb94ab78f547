using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using BriroLix;
using LantaZo;
using ValtaTra;
using Xunit;

namespace Tests
{
	/// <summary>
	/// A drive stand-in's FileSystemMonitor and SynchronizationManager_Internet wired as
	/// DiskController wires them, uploading to the service's stand-in (stubs/start).
	/// </summary>
	[Collection(TestEnvironment.Database)]
	public class SynchronizationTests : IDisposable
	{
		private readonly string Account;
		private readonly char Drive;
		private readonly string DeviceId;
		private FileSystemMonitor Monitor;
		private SynchronizationManager_Internet Sync;
		private readonly List<string> Events = new List<string>();

		public SynchronizationTests()
		{
			Account = TestEnvironment.SignIn().AccountUUID;
			Drive = TestEnvironment.CreateDrive();
			Directory.CreateDirectory(Drive + ":/Docs/sub");
			File.WriteAllBytes(Drive + ":/Docs/a.txt", Enumerable.Range(0, 6000).Select(i => (byte)i).ToArray());
			File.WriteAllText(Drive + ":/Docs/d.txt", "d");
			File.WriteAllText(Drive + ":/Docs/sub/b.txt", "b");
			FileSystemMonitorTests.CreateDevice(Account, Drive);
			using (DeviceEntities context = DeviceEntities.ConnectToModel(Drive, Account))
				DeviceId = context.device.Single().device_id;
		}

		public void Dispose()
		{
			Stop();
			DeviceEntities.DeleteModel(Drive, Account);
			TestEnvironment.DeleteDrive(Drive);
		}

		private void Start()
		{
			Monitor = new FileSystemMonitor(Drive);
			Sync = new SynchronizationManager_Internet(Drive);
			foreach (string name in new[] { "Active", "Idle", "UploadStarted", "UploadComplete", "CommunicationError", "CommunicationRestored", "CertificateInvalid", "DeviceRemoved" })
			{
				string eventName = name;
				typeof(SynchronizationManager_Internet).GetEvent(eventName).AddEventHandler(Sync, new EventHandler((s, e) => { lock (Events) Events.Add(eventName); }));
			}
			Sync.BackupStatusChanged += (s, e) => { lock (Events) Events.Add("Backing up " + e.DeviceCurrentFileName); };
			Monitor.SynchronizationBacklogChanged += Sync.FileSynchronizationBacklogChangedEventHandler;
			Sync.Initialize();
			Monitor.Initialize();
		}

		private void Stop()
		{
			if (Sync != null)
			{
				Monitor.ShutDown();
				Sync.ShutDown();
				Monitor.Dispose();
				Sync.Dispose();
				Sync = null;
			}
		}

		private bool Raised(string name)
		{
			lock (Events)
				return Events.Contains(name);
		}

		private int PendingRows()
		{
			using (DeviceEntities context = DeviceEntities.ConnectToModel(Drive, Account))
				return context.eventjournal.Count();
		}

		/// <summary>
		/// Waits until every change is journaled and uploaded: the journal is empty after Idle.
		/// </summary>
		private void WaitUntilIdle()
		{
			Assert.True(FileSystemMonitorTests.WaitFor(() => Raised("Idle") && PendingRows() == 0 && !Monitor.DeviceScanInProgress, 60));
		}

		private string[] ServerFiles(string folder)
		{
			using (var client = LantaZo.io.ioServiceClient.CreateHttps())
				return client.getFileList(DeviceId, folder).Select(f => f.fileName).OrderBy(n => n).ToArray();
		}


		[Fact]
		public void ChangesReachTheServer_AndTheBacklogGoesToZero()
		{
			Start();
			WaitUntilIdle();
			Assert.Equal(new[] { "a.txt", "d.txt", "sub" }, ServerFiles("/Docs"));

			lock (Events)
				Events.Clear();
			File.AppendAllText(Drive + ":/Docs/a.txt", "changed");
			File.WriteAllText(Drive + ":/Docs/c.txt", "c");
			File.Move(Drive + ":/Docs/sub/b.txt", Drive + ":/Docs/sub/b2.txt");
			File.Delete(Drive + ":/Docs/d.txt");
			Assert.True(FileSystemMonitorTests.WaitFor(() => Raised("Active")));
			WaitUntilIdle();

			Assert.Equal(new[] { "a.txt", "c.txt", "sub" }, ServerFiles("/Docs"));
			Assert.Equal(new[] { "b2.txt" }, ServerFiles("/Docs/sub"));
			using (var client = LantaZo.io.ioServiceClient.CreateHttps())
				Assert.Equal(File.ReadAllBytes(Drive + ":/Docs/a.txt"), client.readFile(DeviceId, "/Docs/a.txt", 0, 1 << 20).data);
			using (DeviceEntities context = DeviceEntities.ConnectToModel(Drive, Account))
			{
				Assert.Equal(0, context.file.Count(f => !f.is_folder && f.synchronized == null));
				Assert.Equal(0, context.file.Count(f => f.name_long == null && f.file_id != "00000000-0000-0000-0000-000000000000"));
			}
			lock (Events)
			{
				Assert.Contains("Backing up " + Drive + ":\\Docs\\c.txt", Events);
				Assert.Equal("Backing up ", Events.Last(e => e.StartsWith("Backing up")));
				Assert.True(Events.IndexOf("UploadComplete") < Events.LastIndexOf("Idle"));
			}
		}

		[Fact]
		public void RefusedCertificate_AndRemovedDevice_RaiseTheirEvents_AndKeepTheRows()
		{
			Start();
			WaitUntilIdle();
			TestEnvironment.Admin("{\"action\": \"revoke\", \"clientId\": \"" + User.GetCurrent().ClientUUID + "\"}");
			File.WriteAllText(Drive + ":/Docs/c.txt", "c");
			Assert.True(FileSystemMonitorTests.WaitFor(() => Raised("CertificateInvalid")));
			Assert.NotEqual(0, PendingRows());
			Stop();

			TestEnvironment.SignIn();
			TestEnvironment.Admin("{\"action\": \"remove-device\", \"deviceId\": \"" + DeviceId + "\"}");
			Start();
			Assert.True(FileSystemMonitorTests.WaitFor(() => Raised("DeviceRemoved")));
			Assert.NotEqual(0, PendingRows());
		}

		[Fact]
		public void WithTheServerUnreachable_RowsStayPending_UntilCommunicationIsRestored()
		{
			string url = LantaZo.io.ioServiceClient.ioServiceURL;
			// Nothing listens on port 9 of the stand-in's host.
			LantaZo.io.ioServiceClient.ioServiceURL = "https://io.p.backup-host.example:9/io/v1/soap/external-v1_1.php";
			try
			{
				Start();
				Assert.True(FileSystemMonitorTests.WaitFor(() => Raised("CommunicationError") && PendingRows() == 3));
				Assert.False(Raised("UploadComplete"));
			}
			finally
			{
				LantaZo.io.ioServiceClient.ioServiceURL = url;
			}

			// The rows are sent again after the retry interval.
			Assert.True(FileSystemMonitorTests.WaitFor(() => Raised("CommunicationRestored")));
			WaitUntilIdle();
			Assert.Equal(new[] { "a.txt", "d.txt", "sub" }, ServerFiles("/Docs"));
		}
	}

	[Collection(TestEnvironment.Database)]
	public class RulesUpdateManagerTests
	{
		public RulesUpdateManagerTests()
		{
			TestEnvironment.InitializeLogger();
		}

		[Fact]
		public void RunTask_ReportsTheDriveWhileItsTaskRuns_AndFinishesAfterATaskThatThrows()
		{
			RulesUpdateManager manager = new RulesUpdateManager();
			List<string> events = new List<string>();
			manager.TaskStarted += (s, e) => { lock (events) events.Add("started " + e.DriveLetter); };
			manager.TaskFinished += (s, e) => { lock (events) events.Add("finished " + e.DriveLetter); };
			ManualResetEvent release = new ManualResetEvent(false);
			bool executingDuringTask = false;

			manager.RunTask(new DeviceInfoArgs { DriveLetter = 'E' }, d =>
			{
				release.WaitOne();
				executingDuringTask = manager.TaskIsExecutingFor(d.DriveLetter);
				throw new InvalidOperationException("The rules could not be saved.");
			});
			Assert.True(manager.TaskIsExecutingFor('E'));
			Assert.False(manager.TaskIsExecutingFor('F'));
			release.Set();

			Assert.True(FileSystemMonitorTests.WaitFor(() => { lock (events) return events.Count == 2; }));
			Assert.Equal(new[] { "started E", "finished E" }, events);
			Assert.True(executingDuringTask);
			Assert.False(manager.TaskIsExecutingFor('E'));
		}
	}
}
