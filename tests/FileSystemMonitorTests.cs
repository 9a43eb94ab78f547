using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using BriroLix;
using LantaZo;
using Xunit;

namespace Tests
{
	/// <summary>
	/// A FileSystemMonitor on a drive stand-in whose rules back up "/Docs" but not "/Docs/Skip";
	/// the device is registered at the service's stand-in (stubs/start).
	/// </summary>
	[Collection(TestEnvironment.Database)]
	public class FileSystemMonitorTests : IDisposable
	{
		private readonly string Account;
		private readonly char Drive;

		public FileSystemMonitorTests()
		{
			Account = TestEnvironment.SignIn().AccountUUID;
			Drive = TestEnvironment.CreateDrive();
			Directory.CreateDirectory(Drive + ":/Docs/sub");
			Directory.CreateDirectory(Drive + ":/Docs/Skip");
			File.WriteAllText(Drive + ":/Docs/a.txt", "a");
			File.WriteAllText(Drive + ":/Docs/d.txt", "d");
			File.WriteAllText(Drive + ":/Docs/sub/b.txt", "b");
			File.WriteAllText(Drive + ":/Docs/Skip/s.txt", "s");
			CreateDevice(Account, Drive);
		}

		public void Dispose()
		{
			DeviceEntities.DeleteModel(Drive, Account);
			TestEnvironment.DeleteDrive(Drive);
		}

		/// <summary>
		/// Registers the drive as a device whose rules exclude "/Docs/Skip" and include "/Docs".
		/// </summary>
		internal static void CreateDevice(string account, char drive)
		{
			using (DeviceEntities.CreateNewDevice(account, drive, LantaZo.sms.deviceType.WINDOWS_FIXED))
			{
			}
			var rules = new[]
			{
				new LantaZo.sms.fscr { fscrId = Guid.NewGuid().ToString(), backupRoot = "/Docs/Skip", pathFilter = "/.*", exclude = true, order = 1 },
				new LantaZo.sms.fscr { fscrId = Guid.NewGuid().ToString(), backupRoot = "/Docs", pathFilter = "/.*", order = 2 },
			};
			DeviceEntities.UpdateModel(drive, account, context => context.UpdateFscr(rules));
		}

		internal static bool WaitFor(Func<bool> done, int seconds = 30)
		{
			Stopwatch watch = Stopwatch.StartNew();
			while (!done())
			{
				if (watch.Elapsed.TotalSeconds > seconds)
					return false;
				Thread.Sleep(100);
			}
			return true;
		}

		/// <summary>
		/// The journal as "type path" lines, each with its file entry's name.
		/// </summary>
		private List<Tuple<string, string, string>> Journal()
		{
			using (DeviceEntities context = DeviceEntities.ConnectToModel(Drive, Account))
				return context.eventjournal.Include("file").ToList().Select(ej => Tuple.Create(ej.event_type, ej.path, ej.file.name_long)).ToList();
		}

		[Fact]
		public void DriveMonitor_ReportsEachVolumeOfOneRemoval()
		{
			// One message may carry several volumes, a bit of the unit mask each: E and G here.
			var monitor = new DiskDriveMonitor(IntPtr.Zero);
			var removed = new System.Collections.Concurrent.ConcurrentBag<char>();
			monitor.VolumeRemoved += (s, e) => removed.Add(e.DriveLetter);
			var volume = new Win32.User32.DEV_BROADCAST_VOLUME { dbcv_size = Marshal.SizeOf(typeof(Win32.User32.DEV_BROADCAST_VOLUME)), dbcv_devicetype = (int)Win32.User32.EDeviceType.DbtVolume, dbcv_unitmask = (1 << 4) | (1 << 6) };
			IntPtr buffer = Marshal.AllocHGlobal(volume.dbcv_size);
			try
			{
				Marshal.StructureToPtr(volume, buffer, false);
				Message message = Message.Create(IntPtr.Zero, Win32.User32.Constants.WM_DEVICECHANGE, (IntPtr)(int)Win32.User32.EDeviceEvent.DbtDeviceRemoveComplete, buffer);
				bool handled = false;
				monitor.WndProc(this, ref message, ref handled);
			}
			finally
			{
				Marshal.FreeHGlobal(buffer);
			}
			Assert.True(WaitFor(() => removed.Count == 2, 10));
			Assert.Equal(new[] { 'E', 'G' }, removed.OrderBy(c => c));
		}

		[Fact]
		public void Monitor_JournalsItsScanAndLaterChanges_NotUnderAnExcludedFolder_AndReportsTheBacklog()
		{
			FileSystemMonitor monitor = new FileSystemMonitor(Drive);
			List<BackupStatusChangedEventArgs> backlog = new List<BackupStatusChangedEventArgs>();
			monitor.SynchronizationBacklogChanged += (s, e) => { lock (backlog) backlog.Add(e); };
			try
			{
				monitor.Initialize();
				Assert.True(WaitFor(() => Journal().Count == 3));
				Assert.Equal(new[] { "Scanned /Docs/a.txt a.txt", "Scanned /Docs/d.txt d.txt", "Scanned /Docs/sub/b.txt b.txt" },
					Journal().Select(j => j.Item1 + " " + j.Item2 + " " + j.Item3).OrderBy(j => j));

				File.WriteAllText(Drive + ":/Docs/c.txt", "c");
				File.AppendAllText(Drive + ":/Docs/a.txt", "changed");
				File.Move(Drive + ":/Docs/sub/b.txt", Drive + ":/Docs/sub/b2.txt");
				File.Delete(Drive + ":/Docs/d.txt");
				File.WriteAllText(Drive + ":/Docs/Skip/t.txt", "t");

				Func<string, string, bool> has = (type, path) => Journal().Any(j => j.Item1 == type && j.Item2 == path);
				Assert.True(WaitFor(() => has("Created", "/Docs/c.txt") && has("Changed", "/Docs/a.txt") && has("Deleted", "/Docs/d.txt")
					&& Journal().Any(j => j.Item2 == "/Docs/sub/b2.txt")));
				var journal = Journal();
				Assert.Equal("c.txt", journal.First(j => j.Item2 == "/Docs/c.txt").Item3);
				// A deleted file keeps its entry without a name until the deletion is uploaded.
				Assert.Null(journal.First(j => j.Item2 == "/Docs/d.txt").Item3);
				// Windows reports the rename as such; Mono's watcher here as a delete and a create.
				Assert.Equal("b2.txt", journal.First(j => j.Item2 == "/Docs/sub/b2.txt").Item3);
				Assert.DoesNotContain(journal, j => j.Item3 == "b.txt");
				Assert.DoesNotContain(journal, j => j.Item2.StartsWith("/Docs/Skip"));

				// The backlog event reports the files the model now holds.
				int files;
				using (DeviceEntities context = DeviceEntities.ConnectToModel(Drive, Account))
					files = context.file.Count(f => !f.is_folder);
				Assert.True(WaitFor(() => { lock (backlog) return backlog.Any(e => e.DeviceTotalFileCount == files && e.DeviceRealTimeMonitoring == true); }));
			}
			finally
			{
				monitor.ShutDown();
				monitor.Dispose();
			}
		}
	}
}
