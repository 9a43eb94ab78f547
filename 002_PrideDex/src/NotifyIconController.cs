using System;
using System.Collections.Generic;
using LantaZo;
using ValtaTra;

namespace PrideDex
{
	/// <summary>
	/// Combines the states reported by every synchronization manager and monitor into the one
	/// state the tray icon shows. Handlers may be called from any thread.
	/// </summary>
	class NotifyIconController
	{
		private readonly object SyncRoot = new object();
		private readonly HashSet<object> ActiveSenders = new HashSet<object>();
		private readonly HashSet<object> UploadingSenders = new HashSet<object>();
		private readonly HashSet<object> PausedSenders = new HashSet<object>();
		private readonly HashSet<object> CommunicationErrorSenders = new HashSet<object>();
		private Boolean AccountDisabled = false;
		private Boolean LocalDatabaseError = false;
		private Boolean UploadFinished = false;

		internal void UploadStarted(object sender, EventArgs e)
		{
			ClientEntities.WriteLogEntry(EventLogLevel.TRACE);
			lock (SyncRoot)
			{
				UploadingSenders.Add(sender);
				PausedSenders.Remove(sender);
				SetState();
			}
		}

		internal void UploadComplete(object sender, EventArgs e)
		{
			ClientEntities.WriteLogEntry(EventLogLevel.TRACE);
			lock (SyncRoot)
			{
				UploadingSenders.Remove(sender);
				PausedSenders.Remove(sender);
				UploadFinished = true;
				SetState();
			}
		}

		internal void UploadPausedEvent(object sender, EventArgs e)
		{
			ClientEntities.WriteLogEntry(EventLogLevel.TRACE);
			lock (SyncRoot)
			{
				PausedSenders.Add(sender);
				SetState();
			}
		}

		internal void SynchronizerActive(object sender, EventArgs e)
		{
			ClientEntities.WriteLogEntry(EventLogLevel.TRACE);
			lock (SyncRoot)
			{
				ActiveSenders.Add(sender);
				SetState();
			}
		}

		internal void SynchronizerIdle(object sender, EventArgs e)
		{
			ClientEntities.WriteLogEntry(EventLogLevel.TRACE);
			lock (SyncRoot)
			{
				ActiveSenders.Remove(sender);
				SetState();
			}
		}

		internal void AccountDisabledEvent(object sender, EventArgs e)
		{
			ClientEntities.WriteLogEntry(EventLogLevel.TRACE);
			lock (SyncRoot)
			{
				AccountDisabled = true;
				SetState();
			}
		}

		internal void CommunicationError(object sender, EventArgs e)
		{
			ClientEntities.WriteLogEntry(EventLogLevel.TRACE);
			lock (SyncRoot)
			{
				CommunicationErrorSenders.Add(sender);
				SetState();
			}
		}

		internal void CommunicationRestored(object sender, EventArgs e)
		{
			ClientEntities.WriteLogEntry(EventLogLevel.TRACE);
			lock (SyncRoot)
			{
				CommunicationErrorSenders.Remove(sender);
				SetState();
			}
		}

		internal void UnableToMonitorDevice(object sender, EventArgs e)
		{
			ClientEntities.WriteLogEntry(EventLogLevel.TRACE);
			lock (SyncRoot)
			{
				LocalDatabaseError = true;
				SetState();
			}
		}

		internal void ClearLocalDatabaseError(object sender, EventArgs e)
		{
			ClientEntities.WriteLogEntry(EventLogLevel.TRACE);
			lock (SyncRoot)
			{
				LocalDatabaseError = false;
				SetState();
			}
		}

		/// <summary>
		/// The most serious condition wins: a disabled account, then a drive that can't be
		/// monitored, then a lost connection, then a paused upload, then work in progress.
		/// </summary>
		private void SetState()
		{
			PrivaTixClientState state;
			if (AccountDisabled)
				state = PrivaTixClientState.AccountDisabled;
			else if (LocalDatabaseError)
				state = PrivaTixClientState.DeviceDatabaseError;
			else if (CommunicationErrorSenders.Count > 0)
				state = PrivaTixClientState.CommunicationError;
			else if (PausedSenders.Count > 0)
				state = PrivaTixClientState.Paused;
			else if (UploadingSenders.Count > 0 || ActiveSenders.Count > 0)
				state = PrivaTixClientState.Uploading;
			else if (UploadFinished)
				state = PrivaTixClientState.BackupComplete;
			else
				state = PrivaTixClientState.Normal;

			Controller.ui.notifyIcon_SetState(state);
		}
	}
}
