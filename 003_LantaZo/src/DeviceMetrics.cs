/*
 * Collects storage and synchronization statistics for each backup device into DeviceMetrics
 * records. Queue lengths arrive separately through FileQueueLength_Changed and are kept in the
 * static FileQueueLength map, which CurrentMetrics reads later. The parameterless CurrentMetrics
 * gets the device list from the remote sms service and skips ONLINE devices. For each remaining
 * device it opens that device's database under the current user's account and computes figures
 * from the file and eventjournal tables and from the drive at the mount point. If one device
 * fails, the error is logged and that device is left out of the returned list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.ServiceModel;
using LantaZo.sms;

// ServerManager's upload methods are internal; the synchronization manager in BriroLix calls them.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("BriroLix")]

namespace LantaZo
{
    /// <summary>
    /// Holds the latest incoming queue length for each device id; the code here only adds or
    /// overwrites entries and never removes them.
    /// </summary>
    internal static class FileQueueLength
    {
        public static Dictionary<string, ulong> Device = new Dictionary<string, ulong>();
    }

    /// <summary>
    /// Sizes are sums of file.size and counts are row counts. The two time fields hold seconds
    /// since 1970-01-01.
    /// </summary>
    public class DeviceMetrics
    {
        public string device_id;
        public ulong queue_size;
        public ulong eventjournal_count;
        public ulong backup_size;
        public ulong backup_count;
        public ulong pending_size;
        public ulong pending_count;
        public ulong deletion_size;
        public ulong deletion_count;
        public ulong sd_size;
        public ulong sd_count;
        public ulong error_size;
        public ulong error_count;
        public int scan_time;
        public int reconcile_time;
        public ulong capacity;
        public ulong used;
        public string name;
        public string mount_point;

        /// <summary>
        /// Sets the incoming queue size of a device we want to backup to.
        /// </summary>
        /// <param name="deviceUuid"></param>
        /// <param name="queueLength"></param>
        public static void FileQueueLength_Changed(string deviceUuid, ulong queueLength)
        {
            FileQueueLength.Device[deviceUuid] = queueLength;
        }

        internal static List<DeviceMetrics> CurrentMetrics()
        {
            var devices = new List<DeviceMetrics>();
            try
            {
                // Errors from creating the client, fetching the list or disposing the client go to
                // the outer catches. Those catches return whatever devices were already added,
                // which may be none.
                using (smsExternalServiceClient client = smsExternalServiceClient.CreateHttps())
                {
                    var remoteDeviceList = client.getDeviceList("");
                    foreach (var remoteDevice in remoteDeviceList.Where(d => d.deviceType != deviceType.ONLINE).ToList())
                    {
                        try
                        {
                            // Each device's failure is caught here so the loop moves on to the
                            // next device. A missing file is logged only at DEBUG level; other
                            // errors are logged at WARN.
                            devices.Add(CurrentMetrics(remoteDevice.deviceId));
                        }
                        catch (CommunicationException ex)
                        {
                            ClientEntities.WriteLogEntry(EventLogLevel.WARN, "", ex);
                            continue;
                        }
                        catch (TimeoutException ex)
                        {
                            ClientEntities.WriteLogEntry(EventLogLevel.WARN, "", ex);
                            continue;
                        }
                        catch (FileNotFoundException ex)
                        {
                            ClientEntities.WriteLogEntry(EventLogLevel.DEBUG, "", ex);
                            continue;
                        }
                        catch (Exception ex)
                        {
                            ClientEntities.WriteLogEntry(EventLogLevel.WARN, "", ex);
                            continue;
                        }
                    }
                }
            }
            catch (CommunicationException ex)
            {
                ClientEntities.WriteLogEntry(EventLogLevel.WARN, "", ex);
            }
            catch (TimeoutException ex)
            {
                ClientEntities.WriteLogEntry(EventLogLevel.WARN, "", ex);
            }
            catch (Exception ex)
            {
                ClientEntities.WriteLogEntry(EventLogLevel.ERROR, "", ex);
            }

            return devices;
        }

        private static DeviceMetrics CurrentMetrics(string deviceUuid)
        {
            using (var deviceContext = DeviceEntities.ConnectToModel(deviceUuid, User.GetCurrent().AccountUUID))
            {
                return CurrentMetrics(deviceContext);
            }
        }

        public static DeviceMetrics CurrentMetrics(DeviceEntities deviceContext)
        {
            var metrics = new DeviceMetrics();

            // First throws when the device table is empty. That exception is not caught in this
            // method and reaches the caller.
            metrics.device_id = deviceContext.device.First().device_id;
            try
            {
                // A device with no reported queue length throws KeyNotFoundException, which is
                // swallowed, so queue_size stays 0.
                metrics.queue_size = FileQueueLength.Device[metrics.device_id];
            }
            catch { }

            metrics.eventjournal_count = (ulong)deviceContext.eventjournal.Count();

            // Each block below swallows its own exceptions. A failed query leaves only that
            // block's fields at their default of 0, and the other blocks still run.
            try
            {
                var backupList = from f in deviceContext.file where f.is_folder == false && f.synchronized != null && f.shuttle_drive_id == null select f;
                metrics.backup_size = (ulong)backupList.Sum(f => f.size);
                metrics.backup_count = (ulong)backupList.Count();
            }
            catch { }

            try
            {
                // Among non-folder files, this filter is the exact complement of the backup
                // filter. So backup_count plus pending_count equals the number of non-folder
                // files.
                var pendingList = from f in deviceContext.file where f.is_folder == false && (f.synchronized == null || f.shuttle_drive_id != null) select f;
                metrics.pending_size = (ulong)pendingList.Sum(f => f.size);
                metrics.pending_count = (ulong)pendingList.Count();
            }
            catch { }

            try
            {
                // A file counts as deleted if it is joined to a Deleted journal event. Each
                // deleted folder is then expanded to the files beneath it, and the folder itself
                // stays in the list. For example, deleted folder A with files b and c and
                // subfolder D holding e yields A, b, c and e.
                var deletionType = eventjournal.eventjournal_type.Deleted.ToString();
                var deletedEvents = from ej in deviceContext.eventjournal where ej.event_type == deletionType select ej;
                var deleteList = from f in deviceContext.file join ej in deletedEvents on f.file_id equals ej.file.file_id select f;
                var allFiles = deleteList.ToList();

                // ToList copies the folders first because EnumerateChildren adds to allFiles.
                // Enumerating a list while it is being modified throws InvalidOperationException.
                foreach (var file in allFiles.Where(f=>f.is_folder).ToList())
                    EnumerateChildren(file, allFiles);

                metrics.deletion_size = (ulong)allFiles.Sum(f => f.size);
                metrics.deletion_count = (ulong)allFiles.Count();
            }
            catch { }

            try
            {
                // This query has no is_folder filter, so folder rows on a shuttle drive are
                // counted too.
                var shuttleDriveList = from f in deviceContext.file where f.shuttle_drive_id != null select f;
                metrics.sd_size = (ulong)shuttleDriveList.Sum(f => f.size);
                metrics.sd_count = (ulong)shuttleDriveList.Count();
            }
            catch { }

            try
            {
                // The comparison is strictly greater, so a file at exactly the retry limit is not
                // counted as an error.
                var errorList = from f in deviceContext.file where f.retry_count > DeviceConstants.MAX_FILE_SYNCHRONIZATION_RETRY_COUNT select f;
                metrics.error_size = (ulong)errorList.Sum(f => f.size);
                metrics.error_count = (ulong)errorList.Count();
            }
            catch { }

            // If any folder was never scanned, scan_time is 0. Otherwise it is the oldest folder
            // scan time as seconds since 1970-01-01; for example, 1970-01-02 00:00 gives 86400.
            // With no folders at all, Min yields null, which defaults to the epoch and also gives
            // 0.
            if (deviceContext.file.Count(f => f.is_folder && f.scanned == null) > 0)
                metrics.scan_time = 0;
            else
            {
                DateTime? scanned = deviceContext.file.Where(f => f.is_folder).Min(f => f.scanned);
                metrics.scan_time = (int)(scanned.GetValueOrDefault(new DateTime(1970, 1, 1)) - new DateTime(1970, 1, 1)).TotalSeconds;
            }

            if (deviceContext.file.Count(f => f.is_folder && f.synchronized == null) > 0)
                metrics.reconcile_time = 0;
            else
            {
                DateTime? synchronized = deviceContext.file.Where(f => f.is_folder).Min(f => f.synchronized);
                metrics.reconcile_time = (int)(synchronized.GetValueOrDefault(new DateTime(1970, 1, 1)) - new DateTime(1970, 1, 1)).TotalSeconds;
            }

            var mountPoint = deviceContext.device.First().mount_point;
            var driveInfo = new DriveInfo(mountPoint);
            metrics.capacity = (ulong)driveInfo.TotalSize;
            // Used space is total size minus the space available to the current user. For example,
            // 500 GB total with 120 GB available gives 380 GB used.
            metrics.used = (ulong)(driveInfo.TotalSize - driveInfo.AvailableFreeSpace);
            metrics.name = driveInfo.VolumeLabel;
            metrics.mount_point = mountPoint;

            return metrics;
        }

        /// <summary>
        /// Adds all files found beneath a folder and its subfolders to the list.
        /// </summary>
        /// <param name="currentFolder">Starting folder</param>
        /// <param name="fileList">List of all files found.</param>
        static void EnumerateChildren(file currentFolder, List<file> fileList)
        {
            ClientEntities.WriteLogEntry(EventLogLevel.TRACE, "", null);
            // A folder's children are loaded from the database only on the first visit; later
            // visits reuse the loaded collection.
            if (!currentFolder.children.IsLoaded)
                currentFolder.children.Load();

            foreach (file childItem in currentFolder.children)
            {
                if (childItem.is_folder)
                {
                    // Subfolders are searched but not added themselves. Only files are added, plus
                    // the starting folder, which is already in the list.
                    EnumerateChildren(childItem, fileList);
                    continue;
                }

                // Entities tracked by one context resolve to the same instance. This check
                // therefore skips files already listed, such as a file that has its own Deleted
                // event.
                if (!fileList.Contains(childItem))
                    fileList.Add(childItem);
            }
        }
    }
}
