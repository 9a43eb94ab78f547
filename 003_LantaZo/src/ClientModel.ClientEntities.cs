using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data.Entity.Core.Objects;
using System.Linq;
using System.Reflection;
using System.IO;
using System.Threading;
using System.Data.SQLite;
using System.Data.Common;
using System.ServiceModel;
using LantaZo;
using LantaZo.sms;
using System.Collections;
using System.Data.Entity.Core.EntityClient;
using System.Text.RegularExpressions;

[assembly: global::System.Data.Entity.Core.Objects.DataClasses.EdmSchemaAttribute()]
[assembly: global::System.Data.Entity.Core.Objects.DataClasses.EdmRelationshipAttribute("ClientModel", "FK_UserVolume_0", "User", global::System.Data.Entity.Core.Metadata.Edm.RelationshipMultiplicity.One, typeof(LantaZo.User), "UserVolume", global::System.Data.Entity.Core.Metadata.Edm.RelationshipMultiplicity.Many, typeof(LantaZo.UserVolume))]

namespace LantaZo
{
    /// <summary>
    /// Provides the PrivaTix client context.
    /// </summary>
    public class ClientEntities : ObjectContext
    {
        /// <summary>
        /// Data sync root.
        /// </summary>
        private static readonly object CreateModelLock = new object();
        /// <summary>
        /// Indicated if the client schema has been updated.
        /// </summary>
        private static Boolean SchemaUpdated = false;
        /// <summary>
        /// Indicates the last time the log file was pruned.
        /// </summary>
        private static DateTime LastLogPruneTime = new DateTime(1901, 1, 1);
        /// <summary>
        /// Sync lock root of the logger.
        /// </summary>
        private static readonly object LogSyncRoot = new object();
        /// <summary>
        /// Log Level.
        /// </summary>
        private static EventLogLevel? LoggerLevel = null;
        /// <summary>
        /// The declared name of each level. The callers' other names share these values, so
        /// ToString() could give any of them.
        /// </summary>
        private static readonly String[] LevelNames = { "TRACE", "DEBUG", "INFO", "WARN", "ALERT", "ERROR", "CRASH" };
        /// <summary>
        /// Provides authentication for the current user.
        /// </summary>
        public static User LoggerUser = null;

        /// <summary>
        /// These queries are created lazily by the set properties below and then reused for the
        /// lifetime of this context.
        /// </summary>
        private ObjectQuery<User> _User;
        private ObjectQuery<UserVolume> _UserVolume;
        private ObjectQuery<EventLog> _EventLog;
        private ObjectQuery<SystemSetting> _SystemSetting;

        /// <summary>
        /// Initializes a new ClientEntities object using the connection string found in the application configuration file.
        /// </summary>
        public ClientEntities() : base("name=ClientEntities", "ClientEntities")
        {
        }

        /// <summary>
        /// Initializes a new ClientEntities object.
        /// </summary>
        /// <param name="connectionString">The connection string.</param>
        public ClientEntities(string connectionString) : base(connectionString, "ClientEntities")
        {
        }

        /// <summary>
        /// Initializes a new ClientEntities object.
        /// </summary>
        /// <param name="connection">The entity connection.</param>
        public ClientEntities(EntityConnection connection) : base(connection, "ClientEntities")
        {
        }

        /// <summary>
        /// Gets the User set.
        /// </summary>
        public ObjectQuery<User> User
        {
            get
            {
                // The check-then-create is not synchronized, which matches how an ObjectContext is
                // normally confined to a single thread.
                if (_User == null)
                    _User = base.CreateQuery<User>("[User]");
                return _User;
            }
        }

        /// <summary>
        /// Gets the UserVolume set.
        /// </summary>
        public ObjectQuery<UserVolume> UserVolume
        {
            get
            {
                if (_UserVolume == null)
                    _UserVolume = base.CreateQuery<UserVolume>("[UserVolume]");
                return _UserVolume;
            }
        }

        /// <summary>
        /// Gets the EventLog set.
        /// </summary>
        public ObjectQuery<EventLog> EventLog
        {
            get
            {
                if (_EventLog == null)
                    _EventLog = base.CreateQuery<EventLog>("[EventLog]");
                return _EventLog;
            }
        }

        /// <summary>
        /// Gets the SystemSetting set.
        /// </summary>
        public ObjectQuery<SystemSetting> SystemSetting
        {
            get
            {
                if (_SystemSetting == null)
                    _SystemSetting = base.CreateQuery<SystemSetting>("[SystemSetting]");
                return _SystemSetting;
            }
        }

        /// <summary>
        /// Adds a new object to the User set.
        /// </summary>
        /// <param name="user">The user.</param>
        public void AddToUser(User user)
        {
            base.AddObject("User", user);
        }

        /// <summary>
        /// Adds a new object to the UserVolume set.
        /// </summary>
        /// <param name="userVolume">The user volume.</param>
        public void AddToUserVolume(UserVolume userVolume)
        {
            base.AddObject("UserVolume", userVolume);
        }

        /// <summary>
        /// Adds a new object to the EventLog set.
        /// </summary>
        /// <param name="eventLog">The event log.</param>
        public void AddToEventLog(EventLog eventLog)
        {
            base.AddObject("EventLog", eventLog);
        }

        /// <summary>
        /// Adds a new object to the SystemSetting set.
        /// </summary>
        /// <param name="systemSetting">The system setting.</param>
        public void AddToSystemSetting(SystemSetting systemSetting)
        {
            base.AddObject("SystemSetting", systemSetting);
        }

        /// <summary>
        /// Returns a connection to the client model database.
        /// </summary>
        /// <returns></returns>
        public static ClientEntities ConnectToModel()
        {
            String codebase = Directory.GetParent(Assembly.GetExecutingAssembly().Location).ToString();
            // The database file sits next to the executing assembly. DeleteModel and
            // EventLog.PruneLog build the same path, so all three must change together.
            return ConnectToModel(Path.Combine(codebase, "PrivaTix-Client.db"));
        }

        /// <summary>
        /// Deletes client model database.
        /// </summary>
        /// <returns></returns>
        public static Boolean DeleteModel()
        {
            Boolean result = false;
            try
            {
                String codebase = Directory.GetParent(Assembly.GetExecutingAssembly().Location).ToString();
                // File.Delete does not throw when the file is missing, so this method returns true
                // in that case too. It returns false when the file is locked or access is denied.
                File.Delete(Path.Combine(codebase, "PrivaTix-Client.db"));
                result = true;
            }
            catch
            { }
            return result;
        }

        /// <summary>
        /// Opens the Client database at the specified database path.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <returns></returns>
        public static ClientEntities ConnectToModel(String path)
        {
            ClientEntities ent = null;
            // The app setting must contain a {0} placeholder, which receives the database path. If
            // the key is missing, String.Format throws here, outside the try block.
            String connect_string = String.Format(ConfigurationSettings.AppSettings["ClientConnectionString"], path);

            try
            {
                // The lock guards only the existence check and file creation, so two threads can't
                // both create the database. SchemaUpdated is read and written outside the lock, so
                // concurrent first connections may both run the update script.
                lock (CreateModelLock)
                {
                    if (!File.Exists(path))
                    {
                        CreateNewModel(path);
                        // A newly created file has only the base tables. Clearing the flag forces
                        // the update script to run against it.
                        SchemaUpdated = false;
                    }
                }

                if (!SchemaUpdated)
                {
                    StreamReader sr = SchemaUpdateScriptEngine.GetScript(Assembly.GetExecutingAssembly(), "LantaZo.SchemaUpdateScript_ClientModel.sql");
                    try
                    {
                        // If the script resource can't be found, the schema is still marked as
                        // updated, and no further attempt is made until the process restarts.
                        if (sr != null)
                            SchemaUpdateScriptEngine.ProcessScript(path, sr);
                        // Reached only if ProcessScript does not throw. After a failure the script
                        // is tried again on the next connect.
                        SchemaUpdated = true;
                    }
                    finally
                    {
                        if (sr != null)
                            sr.Dispose();
                    }
                }

                ent = new ClientEntities(connect_string);
                DatabaseConstants.InitializeObjectContext(ent);
            }
            catch (Exception)
            { }
            return ent;
        }

        /// <summary>
        /// Creates a new client database at the specified path.
        /// </summary>
        /// <param name="path">The database path.</param>
        private static void CreateNewModel(String path)
        {
            // Creates only the base tables. Other tables, such as EventLog, User columns beyond
            // Certificate, and SystemSetting, are expected to come from the schema update script
            // that runs right after creation.
            String script = "\r\nCREATE TABLE [Client] (\r\n    [ClientID] integer PRIMARY KEY NOT NULL,\r\n    [DatabaseVersion] decimal NOT NULL\r\n);\r\nCREATE TABLE [Device] (\r\n    [DeviceId] integer primary key autoincrement NOT NULL,\r\n    [DeviceUUID] text NOT NULL\r\n);\r\nCREATE TABLE [User] (\r\n    [UserId] integer PRIMARY KEY AUTOINCREMENT NOT NULL,\r\n    [UserName_OS] text NOT NULL,\r\n    [AccountUUID] text NOT NULL,\r\n    [ClientUUID] text NOT NULL,\r\n    [Certificate] blob NOT NULL\r\n);";

            // Synchronous=Full and a persistent journal favor durability over write speed for this
            // small local file.
            using (SQLiteConnection c = new SQLiteConnection(String.Format(DatabaseConstants.CONNECTION_STRING_FORMAT, path)))
            {
                c.Open();
                // The connection is initialized before the create script runs, so any connection
                // settings apply to it.
                DatabaseConstants.InitializeConnection(c);

                using (SQLiteCommand m = new SQLiteCommand(script, c))
                {
                    m.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Writes a TRACE entry naming the calling method.
        /// </summary>
        public static void WriteLogEntry()
        {
            WriteLogEntry(EventLogLevel.TRACE, "", null, "");
        }

        /// <summary>
        /// Writes an entry naming the calling method.
        /// </summary>
        /// <param name="level">The detail level of the log message.</param>
        public static void WriteLogEntry(EventLogLevel level)
        {
            WriteLogEntry(level, "", null, "");
        }

        /// <summary>
        /// Writes a message to the log file.
        /// </summary>
        /// <param name="level">The detail level of the log message.</param>
        /// <param name="message">The user relevant message to be written to the log.</param>
        public static void WriteLogEntry(EventLogLevel level, String message)
        {
            WriteLogEntry(level, message, null, "");
        }

        /// <summary>
        /// Writes a message to the log file.
        /// </summary>
        /// <param name="level">The detail level of the log message (0=TRACE, 1=DEBUG, 2=INFO (default), 3=WARN, 4=ALERT, 5=ERROR, 6=FATAL).</param>
        /// <param name="message">The user relevant message to be written to the log.</param>
        /// <param name="exception">The exception that was raised.</param>
        public static void WriteLogEntry(EventLogLevel level, String message, Exception exception)
        {
            // Uses an empty device UUID when the entry doesn't belong to a device.
            WriteLogEntry(level, message, exception, "");
        }

        /// <summary>
        /// Initializes the log engine.
        /// </summary>
        public static void InitializeLogger()
        {
            lock (LogSyncRoot)
            {
                // The logging level is read once per process from the first SystemSetting row. A
                // later change to that row takes effect only after a restart. An empty
                // SystemSetting table makes First() throw.
                if (!LoggerLevel.HasValue)
                {
                    using (ClientEntities context = ConnectToModel())
                    {
                        // A null LoggingLevel falls back to INFO.
                        LoggerLevel = (EventLogLevel)context.SystemSetting.First().LoggingLevel.GetValueOrDefault((long)EventLogLevel.INFO);
                    }
                }
            }
        }

        /// <summary>
        /// Writes a message to the log file.
        /// </summary>
        /// <param name="level">The detail level of the log message (0=TRACE, 1=DEBUG, 2=INFO (default), 3=WARN, 4=ALERT, 5=ERROR, 6=FATAL).</param>
        /// <param name="message">The user relevant message to be written to the log.</param>
        /// <param name="exception">The exception that was raised.</param>
        /// <param name="deviceUuid">The device's UUID.</param>
        public static void WriteLogEntry(EventLogLevel level, String message, Exception exception, String deviceUuid)
        {
            // InitializeLogger must have run first. Otherwise LoggerLevel.Value throws
            // InvalidOperationException, and so does every logging call.
            if (level < LoggerLevel.Value)
                return;

            String processId = System.Diagnostics.Process.GetCurrentProcess().Id.ToString();
            String threadId = System.Threading.Thread.CurrentThread.ManagedThreadId.ToString();
            String stackTrace = "";
            // Walks the whole InnerException chain, most recent first. Each level adds a typed
            // prefix followed by its message and stack.
            while (exception != null)
            {
                if (exception is FaultException<LantaZo.io.ioFaultType>)
                    stackTrace += "IO Fault: " + ((FaultException<LantaZo.io.ioFaultType>)exception).Detail + " ";
                else if (exception is FaultException<LantaZo.sms.smsFaultType>)
                    stackTrace += "SMS Fault: " + ((FaultException<LantaZo.sms.smsFaultType>)exception).Detail + " ";
                else if (exception is System.ComponentModel.Win32Exception)
                {
                    int code = ((System.ComponentModel.Win32Exception)exception).NativeErrorCode;
                    // Shows the native code in both decimal and 8-digit hex. For example, 5 gives
                    // "5 (0x00000005)", and -2147024891 gives "(0x80070005)".
                    stackTrace += "Win32 Error: " + code + " (0x" + code.ToString("X8") + ") ";
                }
                else if (exception is System.Runtime.InteropServices.ExternalException)
                {
                    int code = ((System.Runtime.InteropServices.ExternalException)exception).ErrorCode;
                    stackTrace += "HRESULT: " + code + " (0x" + code.ToString("X8") + ") ";
                }
                else
                    stackTrace += "Exception: " + exception.GetType().Name + " ";
                stackTrace += "Source: " + exception.Source + " Message: " + exception.Message + "\r\n" + exception.StackTrace + "\r\n\r\n";
                exception = exception.InnerException;
            }

            String source = "<Assembly Unknown>.<Class Unknown>.<Method Unknown>()";
            int frameIndex = 0;
            try
            {
                System.Reflection.MethodBase stackMethod = null;
                // Skips the frames belonging to the WriteLogEntry overloads so the logged source
                // is the real caller. If the walk runs off the stack, GetMethod returns null, the
                // catch fires, and the placeholder source is kept.
                do
                {
                    frameIndex++;
                    stackMethod = new System.Diagnostics.StackFrame(frameIndex).GetMethod();
                }
                while (stackMethod.Name == "WriteLogEntry");
                source = stackMethod.Module.Assembly.GetName().Name + "." + stackMethod.DeclaringType.Name + "." + stackMethod.Name + "()";
            }
            catch
            { }

            // The full call stack is appended only for FATAL entries that have an exception. The
            // stack starts at the caller frame found above.
            if (stackTrace.Length > 0 && level >= EventLogLevel.FATAL)
                stackTrace += "Stack Back Trace:\r\n" + new System.Diagnostics.StackTrace(frameIndex).ToString();

            lock (LogSyncRoot)
            {
                // Prune the log at most every 12 hours
                if ((DateTime.UtcNow - LastLogPruneTime).TotalHours > 12)
                {
                    // The prune timestamp advances only on success. While pruning is disabled or
                    // failing, a prune is attempted on every log call.
                    if (LantaZo.EventLog.PruneLog())
                        LastLogPruneTime = DateTime.UtcNow;
                }
            }

            // Strip invalid characters
            message = Regex.Replace(message, "[\x00-\x08\x0B-\x0C\x0E-\x1F]", "?");
            // Replaces control characters other than tab, LF and CR with "?". For example,
            // "a\x01b" becomes "a?b". A null message makes Regex.Replace throw, so callers pass ""
            // rather than null.
            stackTrace = Regex.Replace(stackTrace, "[\x00-\x08\x0B-\x0C\x0E-\x1F]", "?");

            try
            {
                // Each entry opens its own context. If the database can't be opened,
                // ConnectToModel returns null, the using block then throws, and the catch below
                // drops the entry.
                using (ClientEntities context = ConnectToModel())
                {
                    EventLog log = new EventLog();
                    // Zero is a placeholder. The database assigns the actual key when the row is
                    // inserted.
                    log.EventLogId = 0;
                    log.DateTime = DateTime.UtcNow;
                    log.ProcessId = processId;
                    log.ThreadId = threadId;
                    log.Level = LevelNames[(int)level];
                    log.Source = source;
                    log.Message = message;
                    log.StackTrace = stackTrace;
                    context.AddToEventLog(log);
                    context.SaveChanges();
                }
            }
            catch
            { }

            // FATAL entries are also sent to the service. Failures are swallowed so that logging
            // never throws into the caller.
            if (level >= EventLogLevel.FATAL)
            {
                try
                {
                    // The user is cached after the first FATAL report and reused for every report
                    // after that, including by User.GetCurrent().
                    if (LoggerUser == null)
                        LoggerUser = LantaZo.User.GetCurrent();
                    using (LantaZo.sms.smsExternalServiceClient smsWrapper = LantaZo.sms.smsExternalServiceClient.CreateHttps(LoggerUser))
                    {
                        smsWrapper.sendLog(deviceUuid, LevelNames[(int)level], source + ": " + message + "\r\n" + stackTrace, DateTime.UtcNow, System.Reflection.Assembly.GetEntryAssembly().GetName().Version.ToString());
                    }
                }
                catch
                { }
            }
        }
    }
}
