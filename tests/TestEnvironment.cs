using System;
using System.IO;
using LantaZo;
using LantaZo.sms;
using Xunit;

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
	///   certificate in the current OS user's row, as LoginController does. Returns the user.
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
			return User.GetCurrent();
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

	[CollectionDefinition(TestEnvironment.Database)]
	public class DatabaseCollection
	{
	}
}
