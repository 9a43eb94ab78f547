using System;
using System.Data.Entity.Core.Objects.DataClasses;
using System.Data.SQLite;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;

namespace LantaZo
{
    /// <summary>
    /// Provides methods and parameter refinements for the event log resource type.
    /// </summary>
    [Serializable]
    [DataContract(IsReference = true)]
    [EdmEntityType(NamespaceName = "ClientModel", Name = "EventLog")]
    public class EventLog : EntityObject
    {
        /// <summary>
        /// Pruning is off by default. While it stays false, PruneLog returns false and
        /// WriteLogEntry calls it on every entry.
        /// </summary>
        public static Boolean LogPruningEnabled = false;

        private long _EventLogId;
        private DateTime _DateTime;
        private string _ThreadId;
        private string _Level;
        private string _Source;
        private string _Message;
        private string _StackTrace;
        private string _ProcessId;

        /// <summary>
        /// Prunes rows from the log file that are older than 7 days.
        /// </summary>
        /// <returns>True if the log was pruned.</returns>
        public static Boolean PruneLog()
        {
            // Returns true only when the delete statement completes. Zero rows deleted still
            // counts as success.
            Boolean result = false;

            if (LogPruningEnabled)
            {
                try
                {
                    // Calculate the date before which existing log entries will be pruned
                    DateTime pruneDateTime = DateTime.UtcNow.AddDays(-7);

                    String codebase = Directory.GetParent(Assembly.GetExecutingAssembly().Location).ToString();
                    String path = Path.Combine(codebase, "PrivaTix-Client.db");
                    // Raw SQLite is used here rather than ObjectContext, so the log can be pruned
                    // without loading any rows. The path must match the one used by
                    // ConnectToModel.
                    using (SQLiteConnection c = new SQLiteConnection(String.Format("Data Source={0};Version=3;Synchronous=Full;Page Size=2048", path)))
                    {
                        c.Open();
                        String deleteLogSql = "DELETE FROM [EventLog] WHERE [DateTime] < ?";
                        using (SQLiteCommand m = new SQLiteCommand(deleteLogSql, c))
                        {
                            // The stored and compared timestamps are both UTC, so the cutoff lines
                            // up with what WriteLogEntry writes.
                            m.Parameters.AddWithValue("", pruneDateTime);
                            m.ExecuteNonQuery();
                        }
                    }
                    result = true;
                }
                catch
                { }
            }
            return result;
        }

        /// <summary>
        /// Initializes a new instance of the EventLog object.
        /// </summary>
        /// <param name="eventLogId">The event log ID.</param>
        /// <param name="dateTime">The dateTime.</param>
        /// <param name="threadId">The thread ID.</param>
        /// <param name="level">The level.</param>
        /// <param name="source">The source.</param>
        /// <param name="message">The message.</param>
        /// <param name="stackTrace">The stack trace.</param>
        /// <param name="processId">The process ID.</param>
        /// <returns>Returns the event log instance.</returns>
        public static EventLog CreateEventLog(global::System.Int64 eventLogId, global::System.DateTime dateTime, global::System.String threadId, global::System.String level, global::System.String source, global::System.String message, global::System.String stackTrace, global::System.String processId)
        {
            EventLog eventLog = new EventLog();
            eventLog.EventLogId = eventLogId;
            eventLog.DateTime = dateTime;
            eventLog.ThreadId = threadId;
            eventLog.Level = level;
            eventLog.Source = source;
            eventLog.Message = message;
            eventLog.StackTrace = stackTrace;
            eventLog.ProcessId = processId;
            return eventLog;
        }

        /// <summary>
        /// Gets or sets the event log ID.
        /// </summary>
        [DataMember]
        [EdmScalarProperty(EntityKeyProperty = true, IsNullable = false)]
        public long EventLogId
        {
            get
            {
                return _EventLogId;
            }
            set
            {
                ReportPropertyChanging("EventLogId");
                _EventLogId = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("EventLogId");
            }
        }

        /// <summary>
        /// Gets or sets the date and time of the entry.
        /// </summary>
        [DataMember]
        [EdmScalarProperty(IsNullable = false)]
        public DateTime DateTime
        {
            get
            {
                return _DateTime;
            }
            set
            {
                ReportPropertyChanging("DateTime");
                _DateTime = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("DateTime");
            }
        }

        /// <summary>
        /// Gets or sets the thread ID.
        /// </summary>
        [DataMember]
        [EdmScalarProperty(IsNullable = false)]
        public string ThreadId
        {
            get
            {
                return _ThreadId;
            }
            set
            {
                ReportPropertyChanging("ThreadId");
                _ThreadId = StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("ThreadId");
            }
        }

        /// <summary>
        /// Gets or sets the level.
        /// </summary>
        [DataMember]
        [EdmScalarProperty(IsNullable = false)]
        public string Level
        {
            get
            {
                return _Level;
            }
            set
            {
                ReportPropertyChanging("Level");
                _Level = StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("Level");
            }
        }

        /// <summary>
        /// Gets or sets the source.
        /// </summary>
        [EdmScalarProperty(IsNullable = false)]
        [DataMember]
        public string Source
        {
            get
            {
                return _Source;
            }
            set
            {
                ReportPropertyChanging("Source");
                _Source = StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("Source");
            }
        }

        /// <summary>
        /// Gets or sets the message.
        /// </summary>
        [EdmScalarProperty(IsNullable = false)]
        [DataMember]
        public string Message
        {
            get
            {
                return _Message;
            }
            set
            {
                ReportPropertyChanging("Message");
                _Message = StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("Message");
            }
        }

        /// <summary>
        /// Gets or sets the stack trace.
        /// </summary>
        [EdmScalarProperty(IsNullable = false)]
        [DataMember]
        public string StackTrace
        {
            get
            {
                return _StackTrace;
            }
            set
            {
                ReportPropertyChanging("StackTrace");
                _StackTrace = StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("StackTrace");
            }
        }

        /// <summary>
        /// Gets or sets the process ID.
        /// </summary>
        [DataMember]
        [EdmScalarProperty(IsNullable = false)]
        public string ProcessId
        {
            get
            {
                return _ProcessId;
            }
            set
            {
                ReportPropertyChanging("ProcessId");
                _ProcessId = StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("ProcessId");
            }
        }
    }
}
