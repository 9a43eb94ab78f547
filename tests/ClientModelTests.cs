using System;
using System.IO;
using System.Linq;
using System.Security.Principal;
using LantaZo;
using Xunit;

namespace Tests
{
	[Collection(TestEnvironment.Database)]
	public class ClientModelTests
	{
		public ClientModelTests()
		{
			TestEnvironment.InitializeLogger();
		}

		private static EventLog Entry(string message)
		{
			using (ClientEntities context = ClientEntities.ConnectToModel())
				return context.EventLog.Where(e => e.Message == message).ToList().SingleOrDefault();
		}

		[Fact]
		public void ConnectToModel_CreatesAMissingDatabase_WithSettingsAndUserTable_AndKeepsRowsOnReconnect()
		{
			string path = Path.Combine(Path.GetTempPath(), "ClientModelTests-" + Guid.NewGuid() + ".db");
			try
			{
				using (ClientEntities context = ClientEntities.ConnectToModel(path))
				{
					Assert.True(File.Exists(path));
					Assert.Equal(2L, context.SystemSetting.Single().LoggingLevel);
					User user = User.GetCurrent(context, true);
					Assert.Equal(WindowsIdentity.GetCurrent().Name, context.User.Single().UserName_OS);
					user.SetupWizardComplete = true;
					context.SaveChanges();
				}

				// A later start runs the update script again on the existing database.
				SchemaUpdateScriptEngine.ProcessScript(path, SchemaUpdateScriptEngine.GetScript(typeof(ClientEntities).Assembly, "LantaZo.SchemaUpdateScript_ClientModel.sql"));
				using (ClientEntities context = ClientEntities.ConnectToModel(path))
				{
					Assert.True(context.User.Single().SetupWizardComplete.Value);
					Assert.Single(context.SystemSetting);
				}
			}
			finally
			{
				File.Delete(path);
			}
		}

		[Fact]
		public void WriteLogEntry_StoresEntriesFromTheSeededLevelUp_WithSource()
		{
			string info = "info " + Guid.NewGuid(), debug = "debug " + Guid.NewGuid();
			ClientEntities.WriteLogEntry(EventLogLevel.Information, info);
			ClientEntities.WriteLogEntry(EventLogLevel.Debug, debug);

			EventLog entry = Entry(info);
			Assert.Equal("INFO", entry.Level);
			Assert.Equal("Tests.ClientModelTests.WriteLogEntry_StoresEntriesFromTheSeededLevelUp_WithSource()", entry.Source);
			Assert.Null(Entry(debug));
		}

		[Fact]
		public void WriteLogEntry_Fatal_KeepsTheExceptionAndTheStack()
		{
			string message = "fatal " + Guid.NewGuid();
			try
			{
				throw new InvalidOperationException("broken");
			}
			catch (Exception ex)
			{
				ClientEntities.WriteLogEntry(EventLogLevel.FATAL, message, ex);
			}

			EventLog entry = Entry(message);
			Assert.Equal("CRASH", entry.Level);
			Assert.Contains("Exception: InvalidOperationException Source: Tests Message: broken", entry.StackTrace);
			Assert.Contains(nameof(WriteLogEntry_Fatal_KeepsTheExceptionAndTheStack), entry.StackTrace);
			Assert.Contains("Stack Back Trace:", entry.StackTrace);
		}

		[Fact]
		public void PruneLog_RemovesOnlyEntriesOlderThanAWeek()
		{
			string old = "old " + Guid.NewGuid(), recent = "recent " + Guid.NewGuid();
			using (ClientEntities context = ClientEntities.ConnectToModel())
			{
				context.AddToEventLog(EventLog.CreateEventLog(0, DateTime.UtcNow.AddDays(-8), "1", "INFO", "test", old, "", "1"));
				context.AddToEventLog(EventLog.CreateEventLog(0, DateTime.UtcNow.AddDays(-6), "1", "INFO", "test", recent, "", "1"));
				context.SaveChanges();
			}

			EventLog.LogPruningEnabled = true;
			try
			{
				Assert.True(EventLog.PruneLog());
			}
			finally
			{
				EventLog.LogPruningEnabled = false;
			}
			Assert.Null(Entry(old));
			Assert.NotNull(Entry(recent));
		}

		[Fact]
		public void GetCurrent_ReturnsTheOperatingSystemUsersRow()
		{
			long userId;
			using (ClientEntities context = ClientEntities.ConnectToModel())
				userId = User.GetCurrent(context, true).UserId;

			ClientEntities.LoggerUser = null;
			User user = User.GetCurrent();
			Assert.Equal(userId, user.UserId);
			Assert.Equal(WindowsIdentity.GetCurrent().Name.ToLowerInvariant(), user.UserName_OS.ToLowerInvariant());
		}
	}
}
