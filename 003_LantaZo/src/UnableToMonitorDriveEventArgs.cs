using System;

namespace LantaZo
{
    /// <summary>
    /// Names the drive whose model could not be opened for monitoring.
    /// </summary>
    public class UnableToMonitorDriveEventArgs : EventArgs
    {
        /// <summary>
        /// Gets or sets the drive letter.
        /// </summary>
        public char DriveLetter { get; set; }
    }
}
