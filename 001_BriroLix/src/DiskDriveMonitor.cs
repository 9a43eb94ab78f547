/*
 * Watches drive volumes and USB disk devices and turns Windows device-change messages into four
 * .NET events. Initialize raises VolumeArrived for ready removable, network and fixed drives and
 * starts a WMI scan of USB disk drives on a background worker. After that, the owning form
 * forwards its messages to WndProc, which decodes arrivals, removal requests and completed
 * removals and hands them to background workers that raise the events. Each DriveHandle registers
 * a handle notification against the static WindowHandle, so a removal request can be traced back
 * to its drive letter. Drive handles and the known device list are static and guarded by locks, so
 * every instance shares them.
 */
using System;
using System.Collections.Generic;
using System.Management;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using LantaZo;
using Win32;
using User32 = Win32.User32;
using PrivaTix_OS;
using System.Linq;
using System.ComponentModel;

namespace BriroLix
{
    /// <summary>
    /// Encapsulates a drive monitor which is capable of raising events when drive volumes are mounted and
    /// unmounted and the devices on which they reside are plugged in or out.
    /// </summary>
    public class DiskDriveMonitor
    {
        #region Event Declarations

        /// <summary>
        /// Carries a drive letter and device type. It is raised from ScanVolumes on the thread
        /// calling Initialize, and from a background worker after a volume arrival message.
        /// </summary>
        public event DiskDriveMonitorEventHandler VolumeArrived;
        /// <summary>
        /// Raised on a background worker, or through the asynchronous delegate in WndProc, for a
        /// letter whose removal completed or whose removal was requested through a monitored
        /// handle.
        /// </summary>
        public event DiskDriveMonitorEventHandler VolumeRemoved;
        /// <summary>
        /// Raised from the WMI device scan on a background worker, for a USB disk DeviceID that the
        /// previous scan did not report.
        /// </summary>
        public event DiskDriveMonitorDeviceEventHandler DeviceArrived;
        /// <summary>
        /// Raised from the same scan for a previously known DeviceID that the latest scan no longer
        /// reports.
        /// </summary>
        public event DiskDriveMonitorDeviceEventHandler DeviceRemoved;

        #endregion

        #region Fields

        /// <summary>
        /// The Window Handle to route Win32 messages to
        /// </summary>
        public static IntPtr WindowHandle;

        /// <summary>
        /// A list of drive handles we are interested in.
        /// </summary>
        private static readonly Dictionary<char, DriveHandle> DriveHandles = new Dictionary<char, DriveHandle>();

        /// <summary>
        /// A list of device paths
        /// </summary>
        private static List<string> Devices = new List<string>();

        /// <summary>
        /// A mutual exclusion lock for Devices
        /// </summary>
        private static readonly Object DevicesLock = new Object();
        #endregion

        #region Constructors

        /// <summary>
        /// Creates a new drive monitor given a Win32 Windows Handle (which we get from our Form).
        /// Note: Monitoring is not started until Initialize is called!
        /// </summary>
        /// <param name="hWnd"></param>
        public DiskDriveMonitor(IntPtr hWnd)
        {
            ClientEntities.WriteLogEntry(EventLogLevel.Trace);
            // WindowHandle is static, so the last constructed monitor decides which window every
            // later DriveHandle registers with. It must be set before Initialize or any AddDrive
            // runs.
            WindowHandle = hWnd;
        }

        #endregion

        #region Public Functions

        /// <summary>
        /// Initializes this instance of a drive monitor. Starts to monitor drives and issue events.
        /// </summary>
        public void Initialize()
        {
            ClientEntities.WriteLogEntry(EventLogLevel.Trace);
            // Scan for drives
            DiskDriveMonitor_ScanVolumes();

            // Scan for devices
            BackgroundWorker currWorker = new BackgroundWorker();
            // The device scan runs on a worker, so Initialize returns without waiting for the WMI
            // query. The volume events above have already been raised synchronously by then.
            currWorker.DoWork += DiskDriveMonitor_ScanDevices;
            currWorker.RunWorkerAsync();
        }

        /// <summary>
        /// Initialize the instance of a drive monitor to check the drives.
        /// </summary>
        private void DiskDriveMonitor_ScanVolumes()
        {
            ClientEntities.WriteLogEntry(EventLogLevel.Trace);
            // Each drive is classed in two ways: whether to raise VolumeArrived, and whether to
            // keep a DriveHandle for it. A drive that is not ready gets neither.
            foreach (System.IO.DriveInfo drive in System.IO.DriveInfo.GetDrives())
            {
                bool driveOkToMonitor = false;
                bool driveIsUsb = false;
                if (drive.IsReady)
                {
                    switch (drive.DriveType)
                    {
                        // consider these types for monitoring
                        case System.IO.DriveType.Removable:
                        // Removable and network drives are both taken as USB without a WMI lookup,
                        // so both get a DriveHandle.
                        case System.IO.DriveType.Network:
                            driveOkToMonitor = true;
                            driveIsUsb = true;
                            break;
                        case System.IO.DriveType.Fixed:
                            driveOkToMonitor = true;
                            // Only fixed drives pay for the WMI lookup. A fixed USB disk gets a
                            // handle, while an internal disk only gets the event; for example, an
                            // internal C: raises VolumeArrived but is never added to DriveHandles.
                            driveIsUsb = DiskManager.DriveIsUSB(drive.Name[0]);
                            break;
                    }
                }
                if (driveOkToMonitor)
                {
                    // Copying the delegate to a local keeps the null check and the call on the
                    // same subscriber list, even if a handler is removed between them.
                    DiskDriveMonitorEventHandler handler = VolumeArrived;
                    if (handler != null)
                    {
                        DiskDriveMonitorEventArgs eventargs = new DiskDriveMonitorEventArgs();
                        eventargs.DriveLetter = drive.Name[0];
                        eventargs.DeviceType = DiskManager.DriveLetterToDeviceType(drive.Name[0]);
                        handler(this, eventargs);
                    }
                }
                // Only keep handles for drives considered USB
                if (driveIsUsb)
                {
                    // The root path's first character is the same letter as drive.Name[0].
                    // AddDrive ignores letters it already holds.
                    AddDrive(drive.RootDirectory.FullName[0]);
                }
            }
        }
        #endregion

        #region Events

        /// <summary>
        /// Overrides the WndProc function of a Form to handle Win32 messages
        /// </summary>
        /// <param name="sender">The sender object</param>
        /// <param name="m">The message arguments</param>
        /// <param name="handled">Whether or not the message was handled</param>
        public void WndProc(object sender, ref Message m, ref bool handled)
        {
            // Yes, this is a very excessive way to get this behavior; we could cause all kinds of problems by
            // trying to tap into all messages. So we restrict down to only device change messages.
            // This is the bare minimum we need to make this work, and nothing more; hardly a leak!
            if (handled)
            {
                // A message already handled by another hook is left alone.
                return;
            }

            // Only WM_DEVICECHANGE is inspected; every other message passes through with handled
            // untouched.
            if (m.Msg == Win32.User32.Constants.WM_DEVICECHANGE)
            {
                // For WM_DEVICECHANGE, wParam carries the event code. For the events below, lParam
                // points at a DEV_BROADCAST structure whose header gives its size and device type.
                Win32.User32.EDeviceEvent deviceEvent = (Win32.User32.EDeviceEvent)m.WParam.ToInt32();

                // Device tree being scanned
                if (deviceEvent == User32.EDeviceEvent.DbtDevnodesChanged)
                {
                    // A device-node change triggers a full WMI rescan on a worker. The diff
                    // against Devices then decides which DeviceArrived and DeviceRemoved events
                    // fire, and overlapping rescans queue on DevicesLock.
                    BackgroundWorker currWorker = new BackgroundWorker();
                    currWorker.DoWork += new DoWorkEventHandler(DiskDriveMonitor_ScanDevices);
                    // With the completion handler attached, an exception thrown by the scan is
                    // logged through e.Error.
                    currWorker.RunWorkerCompleted += BackgroundWorker_RunWorkerCompleted;
                    currWorker.RunWorkerAsync();

                    return;
                }

                // Device Arrived
                else if (deviceEvent == User32.EDeviceEvent.DbtDeviceArrival)
                {
                    // Offset 4 skips the header's size field and reads its device type, which
                    // decides how the rest of the buffer is laid out.
                    Win32.User32.EDeviceType devType = (Win32.User32.EDeviceType)Marshal.ReadInt32(m.LParam, 4);
                    // Device is a volume
                    if (devType == User32.EDeviceType.DbtVolume)
                    {
                        // Encapsulate volume information
                        Win32.User32.DEV_BROADCAST_VOLUME volume = (Win32.User32.DEV_BROADCAST_VOLUME)Marshal.PtrToStructure(m.LParam, typeof(Win32.User32.DEV_BROADCAST_VOLUME));
                        // One message may carry several volumes: each set bit of the mask is one.
                        for (int mask = volume.dbcv_unitmask; mask != 0; mask &= mask - 1)
                        {
                            // mask & -mask isolates the lowest set bit, and the loop's mask &=
                            // mask - 1 then clears it. For example, unitmask 0x14 yields 0x04 (C)
                            // first, then 0x10 (E), after which the mask is 0 and the loop ends.
                            char drive_letter = DriveMaskToLetter(mask & -mask);

                            // Each letter is processed on its own worker, so the message loop does
                            // not wait for the VolumeArrived handlers.
                            DiskDriveMonitor_VolumeArrived_Start(drive_letter);
                        }

                        return;
                    }
                }
                // Device removal requested
                else if (deviceEvent == User32.EDeviceEvent.DbtDeviceQueryRemove)
                {
                    // A query-remove is matched through the notification handle in the broadcast,
                    // not through a unit mask. Only drives with a registered DriveHandle can
                    // therefore be recognised.
                    Win32.User32.EDeviceType devType = (Win32.User32.EDeviceType)Marshal.ReadInt32(m.LParam, 4);
                    // '\0' means no drive was found. It stays that way for non-handle broadcasts
                    // and for handles that no DriveHandle owns.
                    char drive_letter = '\0';
                    // Device is a device handle
                    if (devType == User32.EDeviceType.DbtHandle)
                    {
                        Win32.User32.DEV_BROADCAST_HANDLE volumeHandle = (Win32.User32.DEV_BROADCAST_HANDLE)Marshal.PtrToStructure(m.LParam, typeof(Win32.User32.DEV_BROADCAST_HANDLE));
                        lock (DriveHandles)
                        {
                            // The search runs over every held handle. RemoveDrive is then called
                            // with DriveHandles still locked, which works because the monitor lock
                            // is re-entrant on the same thread.
                            DriveHandle dh = DriveHandles.Values.FirstOrDefault(d => d.IsDeviceNotificationHandleEqual(volumeHandle.dbch_hdevnotify));
                            if (dh != null)
                            {
                                drive_letter = dh.DriveLetter;
                                // Dropping the handle unregisters the notification and completes
                                // the model disconnect for this letter.
                                RemoveDrive(dh);
                            }
                        }
                    }

                    // No monitored drive matched the handle
                    if (drive_letter == '\0')
                    {
                        return;
                    }

                    // When a model exists for this letter and the current account, the model is
                    // marked pending and DiskDriveMonitor_VolumeRemoved runs through an
                    // asynchronous delegate. This method does not return until that call finishes.
                    if (DeviceEntities.ModelExists(drive_letter, User.GetCurrent().AccountUUID))
                    {
                        DeviceEntities.DisconnectModelPending(drive_letter);
                        DiskDriveMonitor_VolumeRemovedCaller volumeRemovedCaller = new DiskDriveMonitor_VolumeRemovedCaller(DiskDriveMonitor_VolumeRemoved);

                        IAsyncResult result = volumeRemovedCaller.BeginInvoke(drive_letter, null, null);

                        while (!result.IsCompleted)
                        {
                            // Pumping messages during the wait keeps the window responsive while
                            // the removal handlers run on another thread.
                            Application.DoEvents();
                        }
                        // EndInvoke rethrows any exception from DiskDriveMonitor_VolumeRemoved
                        // here, on the window thread.
                        volumeRemovedCaller.EndInvoke(result);
                    }
                    else
                    {
                        // Without a model, the removal is raised on a worker and the message
                        // returns at once.
                        DiskDriveMonitor_VolumeRemoved_Start(drive_letter);
                    }

                    return;
                }
                // Volume Removed
                else if (deviceEvent == User32.EDeviceEvent.DbtDeviceRemoveComplete)
                {
                    // Once removal completes, the handle for each letter in the mask is dropped if
                    // still held. VolumeRemoved is raised for every letter, whether it was held or
                    // not.
                    Win32.User32.EDeviceType devType = (Win32.User32.EDeviceType)Marshal.ReadInt32(m.LParam, 4);
                    // Device is a volume
                    if (devType == User32.EDeviceType.DbtVolume)
                    {
                        // Encapsulate volume information
                        Win32.User32.DEV_BROADCAST_VOLUME volume = (Win32.User32.DEV_BROADCAST_VOLUME)Marshal.PtrToStructure(m.LParam, typeof(Win32.User32.DEV_BROADCAST_VOLUME));
                        for (int mask = volume.dbcv_unitmask; mask != 0; mask &= mask - 1)
                        {
                            char drive_letter = DriveMaskToLetter(mask & -mask);

                            lock (DriveHandles)
                            {
                                if (DriveHandles.ContainsKey(drive_letter))
                                {
                                    // A drive already dropped during query-remove is no longer in
                                    // the dictionary, so it is not disposed a second time here.
                                    RemoveDrive(DriveHandles[drive_letter]);
                                }
                            }

                            DiskDriveMonitor_VolumeRemoved_Start(drive_letter);
                        }

                        return;
                    }
                }
                else
                {
                    // Unknown event type; ignore
                    handled = false;
                }
            }
        }

        /// <summary>
        /// This completion handler is shared by the workers started from WndProc and the volume
        /// starters. It logs the exit and any exception the DoWork delegate threw.
        /// </summary>
        private void BackgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            ClientEntities.WriteLogEntry(EventLogLevel.Trace, "Background worker exiting");
            if (e.Error != null)
            {
                ClientEntities.WriteLogEntry(EventLogLevel.Critical, "Background worker encountered an unexpected error", e.Error);
            }
        }

        /// <summary>
        /// Runs the removal on a worker. The closure captures driveLetter, so the argument passed
        /// to RunWorkerAsync is never read.
        /// </summary>
        private void DiskDriveMonitor_VolumeRemoved_Start(char driveLetter)
        {
            ClientEntities.WriteLogEntry(EventLogLevel.Trace);
            BackgroundWorker currWorker = new BackgroundWorker();
            currWorker.DoWork += new DoWorkEventHandler(
                delegate(object o, DoWorkEventArgs ea)
                {
                    DiskDriveMonitor_VolumeRemoved(driveLetter);
                }
            );
            currWorker.RunWorkerCompleted += BackgroundWorker_RunWorkerCompleted;
            currWorker.RunWorkerAsync(driveLetter);
        }

        /// <summary>
        /// Raises VolumeRemoved and then calls DisconnectModelComplete for the letter. It runs
        /// either on a worker or through the asynchronous delegate in WndProc.
        /// </summary>
        private void DiskDriveMonitor_VolumeRemoved(char driveLetter)
        {
            ClientEntities.WriteLogEntry(EventLogLevel.Trace);
            DiskDriveMonitorEventHandler handler = VolumeRemoved;
            if (handler != null)
            {
                DiskDriveMonitorEventArgs eventargs = new DiskDriveMonitorEventArgs();
                eventargs.DriveLetter = driveLetter;
                eventargs.DeviceType = DiskManager.DriveLetterToDeviceType(driveLetter);
                handler(this, eventargs);
            }
            DeviceEntities.DisconnectModelComplete(driveLetter);
            return;
        }

        /// <summary>
        /// Signature used with BeginInvoke and EndInvoke in the query-remove path.
        /// </summary>
        private delegate void DiskDriveMonitor_VolumeRemovedCaller(char driveletter);

        /// <summary>
        /// Mirrors the removal starter, but passes the letter as the worker argument, which
        /// DiskDriveMonitor_VolumeArrived unboxes from e.Argument.
        /// </summary>
        private void DiskDriveMonitor_VolumeArrived_Start(char drive_letter)
        {
            ClientEntities.WriteLogEntry(EventLogLevel.Trace);
            BackgroundWorker currWorker = new BackgroundWorker();
            currWorker.DoWork += DiskDriveMonitor_VolumeArrived;

            currWorker.RunWorkerCompleted += BackgroundWorker_RunWorkerCompleted;
            currWorker.RunWorkerAsync(drive_letter);
        }

        private void DiskDriveMonitor_VolumeArrived(object sender, DoWorkEventArgs e)
        {
            ClientEntities.WriteLogEntry(EventLogLevel.Trace);
            char driveLetter = (char)e.Argument;
            // The handle is registered before subscribers hear of the drive, so a removal request
            // that follows can be matched. Unlike the initial scan, every arriving volume gets a
            // handle, USB or not.
            AddDrive(driveLetter);

            DiskDriveMonitorEventHandler handler = VolumeArrived;
            if (handler != null)
            {

                // this code deals with collecting information about the volume
                DiskDriveMonitorEventArgs eventargs = new DiskDriveMonitorEventArgs();
                eventargs.DriveLetter = driveLetter;
                eventargs.DeviceType = DiskManager.DriveLetterToDeviceType(driveLetter);
                handler(this, eventargs);
            }
        }

        /// <summary>
        /// Compares the USB disks WMI reports now with the previous Devices list. For example,
        /// previous {A, B} and current {B, C} raise DeviceRemoved for A and DeviceArrived for C,
        /// and Devices becomes {B, C}.
        /// </summary>
        private void DiskDriveMonitor_ScanDevices(object sender, DoWorkEventArgs e)
        {
            ClientEntities.WriteLogEntry(EventLogLevel.Trace);
            // The lock serialises the scan from Initialize with those started by device-node
            // messages. Events are raised while it is held, so a handler that waits on another
            // scan would block.
            lock (DevicesLock)
            {
                List<String> retrievedDevices = new List<string>();

                ClientEntities.WriteLogEntry(EventLogLevel.Info, "Preparing to retrieve device list via WMI");
                try
                {
                    ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT * FROM Win32_DiskDrive");
                    foreach (ManagementObject result in searcher.Get())
                    {
                        try
                        {
                            ClientEntities.WriteLogEntry(EventLogLevel.Info, "Found device with DeviceID '" + (result["DeviceID"] == null ? "null" : result["DeviceID"].ToString()) + "'");
                            ClientEntities.WriteLogEntry(EventLogLevel.Info, "InterfaceType is '" + (result["InterfaceType"] == null ? "null" : result["InterfaceType"].ToString()) + "'");
                            // Only disks whose InterfaceType is exactly "USB" are kept. A failure
                            // on one disk is logged, and the remaining disks are still read.
                            if (result["InterfaceType"] != null && (result["InterfaceType"].ToString() == "USB"))
                            {
                                string deviceId = result["DeviceID"].ToString();
                                retrievedDevices.Add(deviceId);
                            }
                        }
                        catch (Exception ex)
                        {
                            ClientEntities.WriteLogEntry(EventLogLevel.Exception, "While checking device with DeviceID '" + (result["DeviceID"] == null ? "null" : result["DeviceID"].ToString()) + "'", ex);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // When the query fails, the known devices are kept until a scan succeeds.
                    ClientEntities.WriteLogEntry(EventLogLevel.Exception, "While attempting to retrieve device list via WMI", ex);
                    // Returning before the diff leaves Devices unchanged and raises no device
                    // events.
                    return;
                }

                // Remove
                foreach (string deviceID in Devices)
                {
                    if (!retrievedDevices.Contains(deviceID))
                    {
                        DiskDriveMonitorDeviceEventHandler handler = DeviceRemoved;
                        if (handler != null)
                        {
                            handler(this, new DiskDriveMonitorDeviceEventArgs(deviceID));
                        }
                    }
                }

                // Add
                foreach (string deviceID in retrievedDevices)
                {
                    if (!Devices.Contains(deviceID))
                    {
                        DiskDriveMonitorDeviceEventHandler handler = DeviceArrived;
                        if (handler != null)
                        {
                            handler(this, new DiskDriveMonitorDeviceEventArgs(deviceID));
                        }
                    }
                }

                // The list is replaced only after both diffs, so each pass compares against the
                // old list.
                Devices = retrievedDevices;
            }
        }

        #endregion

        /// <summary>
        /// Adds a drive to the collection of device handles to monitor
        /// </summary>
        /// <param name="DriveLetter">The drive letter to monitor</param>
        private bool AddDrive(char DriveLetter)
        {
            // Returns true only when a new handle was created; a letter already present keeps its
            // existing registration.
            ClientEntities.WriteLogEntry(EventLogLevel.Trace);
            bool result = false;
            lock (DriveHandles)
            {
                if (!DriveHandles.ContainsKey(DriveLetter))
                {
                    // The DriveHandle constructor opens the drive and registers a notification,
                    // and both native calls run while the dictionary lock is held.
                    DriveHandle d = new DriveHandle(DriveLetter);
                    DriveHandles[DriveLetter] = d;
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// Removal from the dictionary decides ownership. Only the caller that actually removed the
        /// entry disposes it and completes the model disconnect, so repeated calls for one drive do
        /// the work once.
        /// </summary>
        private void RemoveDrive(DriveHandle drive)
        {
            ClientEntities.WriteLogEntry(EventLogLevel.Trace);
            bool result = false;
            lock (DriveHandles)
            {
                result = DriveHandles.Remove(drive.DriveLetter);
            }
            if (result)
            {
                drive.Dispose();
                DeviceEntities.DisconnectModelComplete(drive.DriveLetter);
            }
        }

        #region Utilities

        /// <summary>
        /// A private utility class for creating a device notification handler
        /// </summary>
        private class DriveHandle : IDisposable
        {
            #region Fields

            /// <summary>
            /// Zero means the handle is not registered or has already been unregistered; Dispose
            /// checks for it before unregistering.
            /// </summary>
            IntPtr DeviceNotifyHandle = IntPtr.Zero;

            #endregion

            #region Properties

            public char DriveLetter { get; private set; }

            #endregion

            #region Constructors

            /// <summary>
            /// Constructs a new drive handle from a file system handle
            /// </summary>
            /// <param name="DriveLetter">The drive letter to listen to</param>
            public DriveHandle(char DriveLetter)
            {
                ClientEntities.WriteLogEntry(EventLogLevel.Trace);
                this.DriveLetter = DriveLetter;
                // The root directory is opened only to supply a handle for the registration, and
                // it is closed when the using block ends.
                using (Microsoft.Win32.SafeHandles.SafeFileHandle h = Win32.Kernel32.Methods.OpenDirectory(DriveLetter + ":\\"))
                {
                    Win32.User32.DEV_BROADCAST_HANDLE dbh = new Win32.User32.DEV_BROADCAST_HANDLE();
                    // dbch_size carries the full marshalled size of the structure being passed to
                    // the registration call.
                    int size = Marshal.SizeOf(dbh);
                    dbh.dbch_size = size;
                    dbh.dbch_devicetype = (int)User32.EDeviceType.DbtHandle;
                    dbh.dbch_reserved = 0;
                    dbh.dbch_handle = h.DangerousGetHandle();
                    dbh.dbch_hdevnotify = IntPtr.Zero;
                    dbh.dbch_eventguid = Guid.Empty;
                    dbh.dbch_nameoffset = 0;
                    dbh.dbch_data = 0;

                    // The structure is copied to unmanaged memory for the call, and the buffer is
                    // freed right after. The returned handle is what later query-remove broadcasts
                    // carry in dbch_hdevnotify.
                    IntPtr buffer = Marshal.AllocHGlobal(size);
                    Marshal.StructureToPtr(dbh, buffer, true);
                    DeviceNotifyHandle = User32.Methods.RegisterDeviceNotification(DiskDriveMonitor.WindowHandle, buffer, User32.Constants.DEVICE_NOTIFY_WINDOW_HANDLE);
                    Marshal.FreeHGlobal(buffer);
                }
            }

            #endregion

            #region Public Functions

            /// <summary>
            /// Compares a given IntPtr with the embedded device notification handle
            /// </summary>
            /// <param name="handle">The handle to compare</param>
            /// <returns>Whether or not the handle's equal</returns>
            public bool IsDeviceNotificationHandleEqual(IntPtr handle)
            {
                // WndProc uses this to map the notification handle in a query-remove broadcast
                // back to its drive.
                return DeviceNotifyHandle == handle;
            }

            /// <summary>
            /// Define the dispose function
            /// </summary>
            public void Dispose()
            {
                this.Dispose(true);
                GC.SuppressFinalize(this);
            }

            /// <summary>
            /// The disposing flag is not read, so explicit disposal and finalization both
            /// unregister the notification. Resetting the field to zero makes a second call do
            /// nothing.
            /// </summary>
            private void Dispose(bool disposing)
            {
                try
                {
                    if (DeviceNotifyHandle != IntPtr.Zero)
                    {
                        User32.Methods.UnregisterDeviceNotification(DeviceNotifyHandle);
                        DeviceNotifyHandle = IntPtr.Zero;
                    }
                }
                catch (Exception ex)
                {
                    ClientEntities.WriteLogEntry(EventLogLevel.Exception, "Unable to dispose resources", ex);
                }
            }

            /// <summary>
            /// Destructor
            /// </summary>
            ~DriveHandle()
            {
                // Runs only for handles that were never disposed, because Dispose calls
                // SuppressFinalize.
                Dispose(false);
            }

            #endregion
        }

        /// <summary>
        /// Converts unit masks to drive letters
        /// </summary>
        /// <param name="mask">The unit mask</param>
        /// <returns>The drive letter</returns>
        private static char DriveMaskToLetter(int mask)
        {
            // Turns a single-bit mask into a letter by counting how many times it can be halved:
            // bit 0 is A, bit 1 is B, and so on. For example, mask 0x10 gives remainingBits 8,
            // which halves to 4, 2, 1 and 0 in four steps, so cnt is 4 and the letter is E.
            char letter;
            string drives = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";
            int cnt = 0;
            int remainingBits = mask / 2;
            while (remainingBits != 0)
            {
                remainingBits /= 2;
                cnt++;
            }

            // A bit position past Z yields '?' rather than an index error.
            if (cnt < drives.Length)
            {
                letter = drives[cnt];
            }
            else
            {
                letter = '?';
            }
            return letter;
        }

        #endregion
    }
}
