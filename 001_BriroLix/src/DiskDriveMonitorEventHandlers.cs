/*
 * Declares the delegate signatures for disk drive monitor events, with and without device
 * arguments.
 */
namespace BriroLix
{
    public delegate void DiskDriveMonitorDeviceEventHandler(object sender, DiskDriveMonitorDeviceEventArgs e);

    public delegate void DiskDriveMonitorEventHandler(object sender, DiskDriveMonitorEventArgs e);
}
