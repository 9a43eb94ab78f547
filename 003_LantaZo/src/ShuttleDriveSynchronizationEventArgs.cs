/*
 * Carries progress for a device synchronization: byte length and position, file count and index, a
 * timestamp, and identifying paths and names.
 */
using System;

namespace LantaZo
{
    public class ShuttleDriveSynchronizationEventArgs : EventArgs
    {
        public long CurrentDeviceLength = 0;
        public long CurrentDevicePosition = 0;

        public long CurrentDeviceFileCount = 0;
        public long CurrentDeviceFileIndex = 0;

        public DateTime TimeStamp;

        public string ShuttleDriveDevicePath = "";
        public string ShuttleDriveId = "";
        public string CurrentDeviceName = "";
        public string CurrentDeviceFileName = "";
    }
}
