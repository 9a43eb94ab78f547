/*
 * Dialog arguments carrying the device list that ShuttleDriveConnectedDialog shows, preset with
 * the shuttle drive icon and the connected-dialog view type.
 */
using System.Collections.Generic;

namespace ValtaTra
{
    public class ShuttleDriveConnectedArgs : PrivaTixDialogArgs
    {
        /// <summary>
        /// Kept as given; a null or empty list means the dialog shows no device list.
        /// </summary>
        public List<DeviceInfoArgs> Devices;

        public ShuttleDriveConnectedArgs(List<DeviceInfoArgs> devices)

            : base()
        {
            this.Devices = devices;

            this.DialogIcon = PrivaTixDialogIcons.ShuttleDrive;
            this.DialogType = PrivaTixViewType.ShuttleDriveConnectedDialog;
        }

    }
}
