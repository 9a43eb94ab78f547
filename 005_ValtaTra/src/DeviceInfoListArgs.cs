/*
 * Passes a list of device descriptions to a dialog, holding the caller's list itself.
 */
using System.Collections.Generic;

namespace ValtaTra
{
    public class DeviceInfoListArgs : PrivaTixDialogArgs
    {
        public List<DeviceInfoArgs> DeviceList { get; private set; }

        public DeviceInfoListArgs(List<DeviceInfoArgs> devices)
        {
            this.DeviceList = devices;
        }
    }
}
