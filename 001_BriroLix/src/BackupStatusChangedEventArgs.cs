using LantaZo;

namespace BriroLix
{
    /// <summary>
    /// Each nullable field left null means the value does not apply or was not reported, so
    /// handlers must check HasValue, or null for the file name, before reading.
    /// </summary>
    public class BackupStatusChangedEventArgs : DeviceStatusChangedEventArgs
    {
        /// <summary>
        /// Specifies the file currently being cataloged, if applicable
        /// </summary>
        public string DeviceCurrentFileName = null;

        /// <summary>
        /// Specifies the current device file count, if applicable.
        /// </summary>
        public int? DeviceTotalFileCount = null;

        /// <summary>
        /// Specifies the total device byte count, if applicable.
        /// </summary>
        public long? DeviceTotalByteCount = null;

        /// <summary>
        /// Specifies whether or not a background scan is currently in progress.
        /// </summary>
        public bool? DeviceScanInProgress = null;

        /// <summary>
        /// Specifies whether or not real-time file system monitoring is active.
        /// </summary>
        public bool? DeviceRealTimeMonitoring = null;

        /// <summary>
        /// Specifies whether or not a file system reconciliation is in progress.
        /// </summary>
        public bool? ReconciliationInProgress = null;
    }
}
