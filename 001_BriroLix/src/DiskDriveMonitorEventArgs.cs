using System;
using LantaZo;
using sms = LantaZo.sms;

namespace BriroLix
{
    /// <summary>
    /// Encapsulates some data required for describing a volume event.
    /// </summary>
    public class DiskDriveMonitorEventArgs : EventArgs
    {
        /// <summary>
        /// Set by the monitor from the first character of the drive root, so only the letter is
        /// carried, never the colon.
        /// </summary>
        public char DriveLetter;
        public sms.deviceType DeviceType;

        public DiskDriveMonitorEventArgs()
            : base()
        {
        }
    }
}
