using System;


namespace BriroLix
{
    /// <summary>
    /// Base arguments for device status events, carried by every backup status change.
    /// </summary>
    public class DeviceStatusChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Specifies the drive letter, if applicable
        /// </summary>
        public char DriveLetter = new char();

        /// <summary>
        /// Specifies the unique device identifier
        /// </summary>
        public string DeviceUuid = null;
    }
}
