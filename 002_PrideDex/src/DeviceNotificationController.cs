/*
 * Handles device-info notifications raised by the SMS service client. On the first notification
 * only, it scans local drives and deletes the local device model of any monitored drive whose
 * device id is missing from the received list, removing that drive's file system monitor first.
 * Then, for each device in the list, it reads the device's drive letter from its model and writes
 * the ShuttleDrive status list into the model for that letter. Errors are caught and logged per
 * device and per drive, so one failing entry does not stop the others.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LantaZo;
using BriroLix;
using System.Data.Entity.Core.Objects;
using System.IO;

namespace PrideDex
{
	class DeviceNotificationController
	{
		/// <summary>
		/// Set after the first notification, so the removal scan runs once per instance and treats
		/// that first list as the devices still present.
		/// </summary>
		private Boolean DeviceRemovalsProcessed = false;
		internal void DeviceNotificationEvent(object sender, DeviceInfoListEventArgs args)
		{
			ClientEntities.WriteLogEntry(EventLogLevel.DEBUG);

			if(!DeviceRemovalsProcessed)
			{
				//Look for rogue devices that were removed in our absence but still remain in the client DB.
				ProcessDeviceRemovals(args.DeviceInfoList);
				DeviceRemovalsProcessed = true;
			}

			foreach (DeviceInfo deviceInfo in args.DeviceInfoList)
			{
				ProcessDeviceNotification(deviceInfo);
			}
		}

		private void ProcessDeviceNotification(DeviceInfo deviceInfo)
		{
			ClientEntities.WriteLogEntry(EventLogLevel.DEBUG, "The Device UUID is '" + deviceInfo.deviceId + "'");
			try
			{
				User currentUser = User.GetCurrent();
				if (currentUser != null)
				{
					char driveLetter = '\0';
					ClientEntities.WriteLogEntry(EventLogLevel.TRACE, "Checking device drive letter.");
					// The model is opened by device id only to read the drive letter, because the
					// later update opens the model by drive letter.
					using (var deviceContext = DeviceEntities.ConnectToModel(deviceInfo.deviceId, currentUser.AccountUUID))
					{
						var device = deviceContext.device.First();
						// The first character of the mount point is used as the drive letter, e.g.
						// "E:\" gives 'E'.
						driveLetter = device.mount_point[0];
					}
					ClientEntities.WriteLogEntry(EventLogLevel.TRACE, "The drive letter is '" + driveLetter + "'.");

					//Update local device DB info via DAL (ShuttleDrive data).
					//This is inside it's own update model to minimize the time that the model is open so 
					//that we aren't blocking disk operations.
					DeviceEntities.UpdateModel(driveLetter, currentUser.AccountUUID, false, delegate(DeviceEntities deviceContext) {
						deviceContext.UpdateShuttleDriveInfo(deviceInfo.shuttleDriveStatusList);
					});
				}
			}
			catch (FileNotFoundException x)
			{
				ClientEntities.WriteLogEntry(EventLogLevel.TRACE, "The Device UUID is '" + deviceInfo.deviceId + "'", x);
			}
			catch (TimeoutException x)
			{
				ClientEntities.WriteLogEntry(EventLogLevel.WARN, "The Device UUID is '" + deviceInfo.deviceId + "'", x);
			}
			catch (Exception x)
			{
				ClientEntities.WriteLogEntry(EventLogLevel.ERROR, "The Device UUID is '" + deviceInfo.deviceId + "'", x, deviceInfo.deviceId);
			}
		}

		private void ProcessDeviceRemovals(List<DeviceInfo> deviceInfoList)
		{
			ClientEntities.WriteLogEntry(EventLogLevel.DEBUG);

			try
			{
				string AccountUUID = User.GetCurrent().AccountUUID;
				// This is a deferred query, so it is re-run for each drive's Contains check.
				var legitimateDeviceIdList = from di in deviceInfoList select di.deviceId;
				foreach (DriveInfo driveInfo in DriveInfo.GetDrives())
				{
					try
					{
						if (DiskManager.OkToMonitorDrive(driveInfo))
						{
							Boolean delete = false;
							// The letter comes from the drive root, e.g. "F:\" gives 'F', and is
							// the key for opening and deleting that drive's model.
							char driveLetter = driveInfo.RootDirectory.FullName[0];
							using (DeviceEntities de = DeviceEntities.ConnectToModel(driveLetter, AccountUUID))
							{
								string deviceId = de.device.First().device_id;
								if (!legitimateDeviceIdList.Contains(deviceId))
								{
									//This device is a rogue - it was removed while we weren't looking.
									delete = true;
								}
							}

							if (delete)
							{
								if (Controller.DiskController != null)
								{
									Controller.DiskController.RemoveFileSystemMonitor(driveLetter);
								}

								DeviceEntities.DeleteModel(driveLetter, AccountUUID);
							}
						}
					}
					catch (FileNotFoundException x)
					{
						ClientEntities.WriteLogEntry(EventLogLevel.TRACE, "", x);
					}
					catch (Exception x)
					{
						ClientEntities.WriteLogEntry(EventLogLevel.WARN, "", x);
					}
				}
			}
			catch (Exception x)
			{
				ClientEntities.WriteLogEntry(EventLogLevel.ERROR, "While checking for deleted / removed devices", x);
			}
		}
	}
}
