/*
 * Builds SQLite connection settings and prepares each opened connection for the program. A format
 * string takes the database file path. InitializeConnection sets a 60-second command timeout and
 * turns on foreign key and recursive trigger enforcement. InitializeObjectContext opens an Entity
 * Framework context's connection and then applies the same setup to its underlying SQLite store
 * connection.
 */
using System;
using System.Data.Entity.Core.Objects;
using System.Data.SQLite;

namespace LantaZo {
	internal static class DatabaseConstants {
		public const String CONNECTION_STRING_FORMAT = @"Data Source={0};Version=3;Synchronous=Full;Journal Mode=Persist;Page Size=2048";

		static readonly String[] REQUIRED_PRAGMAS = {
			@"PRAGMA foreign_keys = ON;",
			@"PRAGMA recursive_triggers = ON;"
		};

		public static void InitializeConnection(SQLiteConnection Connection) {
			Connection.DefaultTimeout = 60;

			foreach (String pragma in REQUIRED_PRAGMAS) {
				using (var command = new SQLiteCommand(pragma, Connection)) {
					command.ExecuteNonQuery();
				}
			}
		}

		public static void InitializeObjectContext(ObjectContext Context) {
			if (Context.Connection.State != System.Data.ConnectionState.Open) {
				Context.Connection.Open();
			}

			SQLiteConnection storeConnection = (Context.Connection as System.Data.Entity.Core.EntityClient.EntityConnection).StoreConnection as SQLiteConnection;
			InitializeConnection(storeConnection);
		}
	}
}
