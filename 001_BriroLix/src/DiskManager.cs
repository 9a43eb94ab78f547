using System;
using System.Collections.Generic;
using System.IO;
using System.Management;
using LantaZo;
using PrivaTix_OS;
using sms = LantaZo.sms;

namespace BriroLix
{
    /// <summary>
    /// Encapsulates a disk manager: Handles disk and device events and converts them to something
    /// the application can use.
    /// </summary>
    public static class DiskManager
    {
        #region Functions

        /// <summary>
        /// Determine what a drive's type is by it's letter
        /// </summary>
        /// <param name="DriveLetter">The drive letter to examine</param>
        /// <returns>The DriveType</returns>
        public static sms.deviceType DriveLetterToDeviceType(char DriveLetter)
        {
            ClientEntities.WriteLogEntry(EventLogLevel.Trace);
            sms.deviceType driveType = sms.deviceType.None;
            try
            {
                // if the drive letter is the system drive letter, make it Computer
                if (System.Environment.SystemDirectory[0] == DriveLetter)
                {
                    driveType = sms.deviceType.Computer;
                }
                else
                {
                    // otherwise, a fixed drive becomes Drive
                    DriveInfo d = new DriveInfo(DriveLetter.ToString());
                    // Removable and network drives stay None, as does any drive whose lookup
                    // throws.
                    if (d.DriveType == DriveType.Fixed)
                    {
                        driveType = sms.deviceType.Drive;
                    }
                }
            }
            catch (Exception ex)
            {
                ClientEntities.WriteLogEntry(EventLogLevel.Error, "Failed to determine drive type", ex);
            }
            return driveType;
        }

        /// <summary>
        /// Calls into WMI to determine if the drive with the given letter is a USB type drive or not.
        /// Can be an expensive operation, so use it wisely.
        /// </summary>
        /// <param name="DriveLetter">The drive letter to check - we check based on the drive letter (A:\, C:\ etc...) and not on physical device</param>
        /// <returns>True if drive is USB, false otherwise.</returns>
        public static bool DriveIsUSB(char DriveLetter)
        {
            ClientEntities.WriteLogEntry(EventLogLevel.Trace);
            bool result = false;
            try
            {
                // Upper-cased so the key compares equal to WMI's DeviceID form such as E:.
                string inputString = (new string(new char[] { DriveLetter, ':' })).ToUpper();
                ManagementObject partition = new ManagementObject(@"Win32_LogicalDisk.DeviceID='" + inputString + "'");
                if (partition["DeviceID"].ToString() == inputString)
                {
                    foreach (ManagementObject drive in partition.GetRelated("Win32_DiskPartition"))
                    {
                        foreach (ManagementObject disk in drive.GetRelated("Win32_DiskDrive"))
                        {
                            // With several related disks, the last one decides the result.
                            result = (disk["InterfaceType"].ToString() == "USB");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ClientEntities.WriteLogEntry(EventLogLevel.Error, "While checking if a drive was USB", ex);
            }
            return result;
        }

        /// <summary>
        /// Determines if the given drive is considered for monitoring.
        /// Based on criteria such as readiness, type and size.
        /// </summary>
        /// <param name="drive">The drive to examine</param>
        /// <returns>True if drive should be monitored, false otherwise</returns>
        public static bool OkToMonitorDrive(DriveInfo drive)
        {
            ClientEntities.WriteLogEntry(EventLogLevel.Trace);
            try
            {
                // Should we monitor this drive?
                // We should monitor removable, fixed and network drives with size
                // greater than 16MB and are ready
                return (drive.IsReady && // what's the point in monitoring it if it's not even ready?
                        (drive.DriveType == DriveType.Fixed ||
                         drive.DriveType == DriveType.Removable ||
                         drive.DriveType == DriveType.Network) &&
                         drive.TotalSize > DeviceConstants.MINIMUM_DRIVE_SIZE);
            }
            catch (Exception ex)
            {
                ClientEntities.WriteLogEntry(EventLogLevel.Error, "While checking to see if drive is ad-hoc", ex);
            }
            return false;
        }

        public static bool DeviceIsAccessible(string DevicePath)
        {
            ClientEntities.WriteLogEntry(EventLogLevel.Trace, "The DevicePath is '" + DevicePath + "'");

            bool result = false;
            try
            {
                // Opening and closing the stream is enough to test access; no data is read.
                DeviceStream fs = new DeviceStream(DevicePath);
                fs.Close();
                result = true;
            }
            catch (Exception ex)
            {
                ClientEntities.WriteLogEntry(EventLogLevel.Warning, "Failed to access '" + DevicePath + "'", ex);
            }
            return result;

        }

        public static bool DeviceHasPartitions(string DevicePath)
        {
            ClientEntities.WriteLogEntry(EventLogLevel.Trace);
            bool result = false;
            try
            {
                ManagementObject mo = new ManagementObject("Win32_DiskDrive.DeviceID='" + DevicePath.Replace("\\", "\\\\") + "'");

                // Partitions is compared as text, so only an exact 0 counts as having none.
                if (mo["Partitions"] != null && mo["Partitions"].ToString() != "0")
                {
                    result = true;
                }
            }
            catch (Exception ex)
            {
                ClientEntities.WriteLogEntry(EventLogLevel.Exception, "While determining if device had partitions", ex);
            }
            return result;

        }

        public static List<char> DevicePathToDriveLetters(string DevicePath)
        {
            ClientEntities.WriteLogEntry(EventLogLevel.Trace);
            List<char> result = new List<char>();
            try
            {
                ManagementObject mo = new ManagementObject("Win32_DiskDrive.DeviceID='" + DevicePath.Replace("\\", "\\\\") + "'");
                if (mo["DeviceID"].ToString() == DevicePath)
                {
                    foreach (ManagementObject partition in mo.GetRelated("Win32_DiskPartition"))
                    {
                        foreach (ManagementObject drive in partition.GetRelated("Win32_LogicalDisk"))
                        {
                            // Takes the letter only from a LogicalDisk DeviceID such as E:.
                            result.Add(drive["DeviceID"].ToString()[0]);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ClientEntities.WriteLogEntry(EventLogLevel.Exception, "While converting a device path string to drive letter(s)", ex);
            }
            return result;
        }
        #endregion
    }
}
