using System;
using System.Collections.Generic;
using System.ComponentModel;
using LantaZo;

namespace BriroLix
{
    /// <summary>
    /// Runs backup rule updates in the background, one at a time per drive: a second update of a
    /// drive waits until the first one has finished.
    /// </summary>
    public class RulesUpdateManager
    {
        public event EventHandler<RulesUpdateEventArgs> TaskStarted;
        public event EventHandler<RulesUpdateEventArgs> TaskFinished;
        /// <summary>
        /// One entry per task that is running or waiting, so a drive stays listed until its last
        /// task has finished.
        /// </summary>
        private readonly List<char> ExecutingTasks = new List<char>();
        private readonly Dictionary<char, object> DriveLocks = new Dictionary<char, object>();

        /// <summary>
        /// Runs task with deviceInfo on a worker thread. TaskStarted is raised before it and
        /// TaskFinished after it, also when it throws. The drive is read from deviceInfo's
        /// DriveLetter field: the device rows of the views are the callers' argument, and this
        /// library doesn't reference the views.
        /// </summary>
        public void RunTask<T>(T deviceInfo, Action<T> task)
        {
            ClientEntities.WriteLogEntry(EventLogLevel.Trace);
            char driveLetter = (char)deviceInfo.GetType().GetField("DriveLetter").GetValue(deviceInfo);
            object driveLock = null;

            lock (ExecutingTasks)
            {
                ExecutingTasks.Add(driveLetter);

                if (!DriveLocks.TryGetValue(driveLetter, out driveLock))
                {
                    driveLock = new object();
                    DriveLocks[driveLetter] = driveLock;
                }
            }

            BackgroundWorker bw = new BackgroundWorker();
            bw.DoWork += (s, ea) =>
            {
                lock (driveLock)
                {
                    TriggerEvent(TaskStarted, driveLetter);

                    try
                    {
                        task(deviceInfo);
                    }
                    catch (Exception ex)
                    {
                        ClientEntities.WriteLogEntry(EventLogLevel.Error, "Updating the backup rules of drive '" + driveLetter + "' failed.", ex);
                    }
                    finally
                    {
                        lock (ExecutingTasks)
                        {
                            ExecutingTasks.Remove(driveLetter);
                        }

                        TriggerEvent(TaskFinished, driveLetter);
                    }
                }
            };
            bw.RunWorkerAsync();
        }

        public bool TaskIsExecutingFor(char driveLetter)
        {
            lock (ExecutingTasks)
            {
                return ExecutingTasks.Contains(driveLetter);
            }
        }

        private void TriggerEvent(EventHandler<RulesUpdateEventArgs> handler, char driveLetter)
        {
            if (handler != null)
            {
                try
                {
                    handler(this, new RulesUpdateEventArgs() { DriveLetter = driveLetter });
                }
                catch (Exception ex)
                {
                    ClientEntities.WriteLogEntry(EventLogLevel.Verbose, "Error while raising event", ex);
                }
            }
        }
    }
}
