/*
 * Runs one cataloging pass of a ShuttleDrive on a BackgroundWorker and reports the outcome through
 * two events. The constructor stores the drive. SynchronizeShuttleDrive creates a fresh worker,
 * whose DoWork calls AddDevices with Archive_All off the calling thread. Its RunWorkerCompleted
 * callback raises SynchronizationFailed if that work threw, and SynchronizationComplete otherwise,
 * each carrying the drive's device path and id. Exceptions thrown by subscribers are caught and
 * passed to the log instead of propagating.
 */
using System;
using System.ComponentModel;

using LantaZo;

namespace BriroLix
{
    /// <summary>
    /// Summary description for SynchronizationManager_ShuttleDrive.
    /// </summary>
    public class SynchronizationManager_ShuttleDrive
    {
        #region Constructor
        /// <summary>
        /// The drive is dereferenced for the log entry before it is stored, so a null drive throws
        /// NullReferenceException here.
        /// </summary>
        public SynchronizationManager_ShuttleDrive(ShuttleDrive drive)
        {
            ClientEntities.WriteLogEntry(EventLogLevel.Type_Entering, "Shuttle Drive UUID '" + drive.DriveId + "' located at '" + drive.DevicePath + "'");

            ShuttleDrive = drive;
        }
        #endregion
        #region Events
        /// <summary>
        /// Both events are raised from RunWorkerCompleted, which BackgroundWorker posts to the
        /// synchronization context captured by RunWorkerAsync, such as a WinForms UI thread.
        /// </summary>
        public event EventHandler<ShuttleDriveSynchronizationEventArgs> SynchronizationComplete;
        public event EventHandler<ShuttleDriveSynchronizationEventArgs> SynchronizationFailed;
        #endregion
        #region Public Methods
        /// <summary>
        /// Begins a synchronization operation to the specified shuttle drive.
        /// </summary>
        public void SynchronizeShuttleDrive()
        {
            ClientEntities.WriteLogEntry(EventLogLevel.Type_Diagnostic_Information, "");

            // begin the synchronization operation in the background
            Worker_Local = new BackgroundWorker();
            // Each call replaces Worker_Local with a new worker. A second call made while a pass
            // is running starts another pass on the same drive, and the earlier worker still
            // raises its own events.
            Worker_Local.DoWork += new DoWorkEventHandler(Synchronization_DoWork);
            Worker_Local.RunWorkerCompleted += new RunWorkerCompletedEventHandler(Synchronization_Completed);
            // This returns immediately; the outcome is known only through the events.
            Worker_Local.RunWorkerAsync();
        }
        #endregion
        #region Private Methods
        #region Event Handlers
        void Synchronization_Completed(object sender, RunWorkerCompletedEventArgs e)
        {
            ClientEntities.WriteLogEntry(EventLogLevel.Type_Diagnostic_Information, "");
            
            // BackgroundWorker catches anything thrown in Synchronization_DoWork and hands it over
            // as e.Error. Cancellation is never enabled, so there is no cancelled case.
            if (e.Error != null)
            {
                ClientEntities.WriteLogEntry(EventLogLevel.Type_Error, "An error occurred during the Shuttle Drive synchronization for '" + ShuttleDrive.DevicePath + "'", e.Error);

                if (SynchronizationFailed != null)
                {
                    // The try covers building the arguments and calling the subscribers, so a
                    // throwing handler cannot escape the completion callback.
                    try
                    {

                        ShuttleDriveSynchronizationEventArgs args = new ShuttleDriveSynchronizationEventArgs();
                        args.ShuttleDriveDevicePath = ShuttleDrive.DevicePath;
                        args.ShuttleDriveId = ShuttleDrive.DriveId;

                        SynchronizationFailed(this, args);
                    }
                    catch (Exception exception)
                    {
                        ClientEntities.WriteLogEntry(EventLogLevel.Type_Error, "", exception);
                    }
                }
            }
            else
            {
                ClientEntities.WriteLogEntry(EventLogLevel.Type_Diagnostic_Information, "Shuttle Drive synchronization completed successfully for '" + ShuttleDrive.DevicePath + "'");

                if (SynchronizationComplete != null)
                {
                    try
                    {
                        ShuttleDriveSynchronizationEventArgs args = new ShuttleDriveSynchronizationEventArgs();
                        args.ShuttleDriveDevicePath = ShuttleDrive.DevicePath;
                        args.ShuttleDriveId = ShuttleDrive.DriveId;

                        SynchronizationComplete(this, args);
                    }
                    catch (Exception exception)
                    {
                        ClientEntities.WriteLogEntry(EventLogLevel.Type_Error, "", exception);
                    }
                }
            }
        }

        void Synchronization_DoWork(object sender, DoWorkEventArgs e)
        {
            // Runs on a thread-pool thread; any exception here ends up in e.Error.
            ClientEntities.WriteLogEntry(EventLogLevel.Type_Diagnostic_Information, "");

            // catalog the drive
            ShuttleDrive.AddDevices(LantaZo.ShuttleArchiveType.Archive_All);
        }
        #endregion // Event Handlers
        #endregion // Private Methods
        #region Private Data Members
        /// <summary>
        /// Only the most recently started worker is referenced.
        /// </summary>
        private BackgroundWorker Worker_Local;
        private ShuttleDrive ShuttleDrive;
        #endregion // Private Data Members
    }
}
