/*
 * Batches Windows shell change notifications for file and folder paths. Callers queue paths into
 * two deduplicated static lists, and each queueing call starts a shared one-shot five-second timer
 * if it is not already running. When the timer fires, the queued files and then the queued folders
 * go to SHChangeNotify and each list is cleared, so repeated calls within the window give one
 * notification per distinct path. Locks are always taken list first, then timer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace Win32.Shell32
{
	public enum HChangeNotifyEventID
	{
		SHCNE_UPDATEDIR = 0x00001000,
		SHCNE_UPDATEITEM = 0x00002000,
	}
	[Flags]
	public enum HChangeNotifyFlags
	{
		SHCNF_PATHW = 0x0005,
		SHCNF_FLUSH = 0x1000,
	}

	public static class Methods
	{
		[DllImport("shell32.dll")]
		public static extern void SHChangeNotify(HChangeNotifyEventID wEventId, HChangeNotifyFlags uFlags, IntPtr dwItem1, IntPtr dwItem2);
	}

	public static class ConvenienceMethods
	{
		public static void SendChangeNotify_File(List<string> paths)
		{
			// Contains uses ordinal, case-sensitive string equality, so paths that differ only in
			// case are queued separately.
			lock (FilesPendingNotification)
			{
				foreach (var path in paths)
				{
					if (FilesPendingNotification.Contains(path) == false)
						FilesPendingNotification.Add(path);
				}

				// Called while the list lock is held, keeping the list-then-timer lock order used
				// by the Elapsed handler.
				NotificationTimer_Start();
			}
		}
		public static void SendChangeNotify_File(string path)
		{
			lock (FilesPendingNotification)
			{
				if (FilesPendingNotification.Contains(path) == false)
					FilesPendingNotification.Add(path);

				NotificationTimer_Start();
			}
		}
		private static void SendChangeNotify_File_DoWork()
		{
			lock (FilesPendingNotification)
			{
				// The lock stops new paths from being added until this batch is sent and cleared,
				// so none is lost by the Clear below.
				foreach (var path in FilesPendingNotification)
				{
					// SHCNF_PATHW marks the first item as a UTF-16 path pointer, so the string is
					// copied to unmanaged memory and freed after the call.
					var ptr = System.Runtime.InteropServices.Marshal.StringToHGlobalUni(path);
					Methods.SHChangeNotify(
						HChangeNotifyEventID.SHCNE_UPDATEITEM,
						HChangeNotifyFlags.SHCNF_PATHW | HChangeNotifyFlags.SHCNF_FLUSH,
						ptr,
						IntPtr.Zero);
					System.Runtime.InteropServices.Marshal.FreeHGlobal(ptr);
				}

				FilesPendingNotification.Clear();
			}
		}

		public static void SendChangeNotify_Folder(List<string> paths)
		{
			lock (FoldersPendingNotification)
			{
				foreach (var path in paths)
				{
					if (FoldersPendingNotification.Contains(path) == false)
						FoldersPendingNotification.Add(path);
				}

				NotificationTimer_Start();
			}
		}
		public static void SendChangeNotify_Folder(string path)
		{
			lock (FoldersPendingNotification)
			{
				if (FoldersPendingNotification.Contains(path) == false)
					FoldersPendingNotification.Add(path);

				NotificationTimer_Start();
			}
		}
		private static void SendChangeNotify_Folder_DoWork()
		{
			lock (FoldersPendingNotification)
			{
				foreach (var path in FoldersPendingNotification)
				{
					var ptr = System.Runtime.InteropServices.Marshal.StringToHGlobalUni(path);
					Methods.SHChangeNotify(
						HChangeNotifyEventID.SHCNE_UPDATEITEM,
						HChangeNotifyFlags.SHCNF_PATHW | HChangeNotifyFlags.SHCNF_FLUSH,
						ptr,
						IntPtr.Zero);
					// Folders get both an item update and a directory-contents update from the
					// same buffer, which is freed only after both calls.
					Methods.SHChangeNotify(
						HChangeNotifyEventID.SHCNE_UPDATEDIR,
						HChangeNotifyFlags.SHCNF_PATHW | HChangeNotifyFlags.SHCNF_FLUSH,
						ptr,
						IntPtr.Zero);
					System.Runtime.InteropServices.Marshal.FreeHGlobal(ptr);
				}

				FoldersPendingNotification.Clear();
			}
		}

		private static readonly List<string> FoldersPendingNotification = new List<string>();
		private static readonly List<string> FilesPendingNotification = new List<string>();
		private static readonly System.Timers.Timer NotificationTimer = new System.Timers.Timer();
		/// <summary>
		/// Guards one-time setup so the Elapsed handler is attached once rather than on every
		/// queued call.
		/// </summary>
		private static bool NotificationTimerInitialized = false;

		private static void NotificationTimer_Start()
		{
			lock (NotificationTimer)
			{
				if (NotificationTimerInitialized == false)
				{
					NotificationTimer.Elapsed += NotificationTimer_Elapsed;
					// With a one-shot 5000 ms interval, later calls do not push the flush back, so
					// a queued path waits roughly five seconds at most.
					NotificationTimer.Interval = 5000;
					NotificationTimer.AutoReset = false;
					NotificationTimerInitialized = true;
				}

				// Starting only when the timer is disabled is what coalesces a burst of calls into
				// a single flush.
				if (NotificationTimer.Enabled == false)
					NotificationTimer.Start();
			}
		}
		private static void NotificationTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
		{
			SendChangeNotify_File_DoWork();
			SendChangeNotify_Folder_DoWork();

			// If any path is still queued after both flushes, the timer is started again so that
			// path goes out in a later batch.
			lock (FoldersPendingNotification)
			lock (FilesPendingNotification)
			if (FoldersPendingNotification.Count > 0 || FilesPendingNotification.Count > 0)
			{
				lock (NotificationTimer)
				if (NotificationTimer.Enabled == false)
					NotificationTimer.Start();
			}
		}
	}
}
