/*
 * Dialog arguments for the upload result dialog, carrying the devices already uploaded and those
 * still outstanding; the dialog treats a null list as empty.
 */
using System.Collections.Generic;

namespace ValtaTra
{
    public class ShuttleDriveLoadedArgs : PrivaTixDialogArgs
    {
        public List<DeviceInfoArgs> AddedDevices;
        public List<DeviceInfoArgs> IncompleteDevices;

        public ShuttleDriveLoadedArgs(List<DeviceInfoArgs> addedDevices, List<DeviceInfoArgs> incompleteDevices)

            : base()
        {
            this.AddedDevices = addedDevices;
            this.IncompleteDevices = incompleteDevices;

            this.DialogIcon = PrivaTixDialogIcons.ShuttleDrive;
            this.DialogType = PrivaTixViewType.ShuttleDriveLoadedDialog;
        }

    }
}
