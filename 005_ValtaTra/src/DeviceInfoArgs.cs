/*
 * Holds one device's identity, its current and requested status, byte and file counts, rule sets
 * and progress flags. DeviceBackupInfoControl reads these fields and writes NewDeviceStatus,
 * NewDeviceBackupRules and the two totals.
 */
using System;
using LantaZo;

namespace ValtaTra
{
    public class DeviceInfoArgs : EventArgs
    {
        public char DriveLetter;
        public string DeviceName;
        public string DeviceUUID;
        public PrivaTixDeviceType DeviceType;
        public PrivaTixDeviceStatus DeviceStatus;
        /// <summary>
        /// NoChange means no add, change or removal is requested until a control sets one.
        /// </summary>
        public PrivaTixDeviceStatus NewDeviceStatus =
            PrivaTixDeviceStatus.NoChange;
        public string ShuttleDriveTrackingNumber;
        /// <summary>
        /// Set from metrics as backup plus pending count; null is shown as 0.
        /// </summary>
        public decimal? DeviceTotalFileCount;
        public decimal? DeviceTotalByteCount;
        public int? DevicePendingFileCount;
        public long? DevicePendingByteCount;
        public decimal? DeviceSelectedByteCount;
        public decimal? NewDeviceSelectedByteCount;
        public long? DeviceShuttleDriveByteCount;
        public LantaZo.sms.fscr[] NewDeviceBackupRules;
        public LantaZo.fscr[] DeviceBackupRules;
        public bool ShowBackupRules;
        public bool OkToAddDrive;
        public bool DeviceScanInProgress = false;
        public bool DeviceRealTimeMonitoring = false;
        public bool DeviceReconciliationInProgress = false;
        public string DeviceCurrentFileName = null;
        public DateTime LastUpdate = new DateTime(1901, 1, 1);
        public DeviceMetrics DeviceMetrics;
    }
}
