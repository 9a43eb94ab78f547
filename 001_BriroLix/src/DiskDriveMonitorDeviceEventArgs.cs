using System;
using LantaZo;

namespace BriroLix
{
    /// <summary>
    /// Encapsulates some data required for describing a device event.
    /// </summary>
    public class DiskDriveMonitorDeviceEventArgs : EventArgs
    {
        public string DeviceID;

        /// <summary>
        /// The ID is the Win32_DiskDrive DeviceID as reported by WMI; it is used as the key for
        /// matching arrivals and removals.
        /// </summary>
        public DiskDriveMonitorDeviceEventArgs (string deviceId)
            : base()
        {
            this.DeviceID = deviceId;
        }
    }
}
