using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BriroLix;
using LantaZo;
using ValtaTra;
using sms = LantaZo.sms;

namespace PrideDex
{
	/// <summary>
	/// Loads a connected ShuttleDrive with the files of this computer's devices that were ordered
	/// for it: asks the user, shows the progress while the drive is written, then shows which
	/// devices are loaded.
	/// </summary>
	class ShuttleDriveController
	{
		private readonly String DevicePath;
		private readonly User User;
		private ShuttleDriveProgressView ProgressView;

		public ShuttleDriveController(String devicePath, User user)
		{
			ClientEntities.WriteLogEntry(EventLogLevel.TRACE, "The DevicePath is '" + devicePath + "'");

			DevicePath = devicePath;
			User = user;
		}

		/// <summary>
		/// Returns once the synchronization has started; the loaded dialog follows when it ends.
		/// </summary>
		public void HandleDevice()
		{
			ClientEntities.WriteLogEntry(EventLogLevel.TRACE);

			ShuttleDrive shuttleDrive = new ShuttleDrive(DevicePath, User);
			List<DeviceInfoArgs> devices = GetDevices(shuttleDrive.DriveId);

			if (!devices.Any(d => d.DeviceStatus == PrivaTixDeviceStatus.Incomplete))
			{
				ClientEntities.WriteLogEntry(EventLogLevel.INFO, "No devices to load on Shuttle Drive '" + shuttleDrive.DriveId + "'");
				Controller.ui.ShowDialog(new PrivaTixDialogArgs { DialogType = PrivaTixViewType.ShuttleDriveNoDevicesDialog });
				return;
			}

			if (Controller.ui.ShowDialog(new ShuttleDriveConnectedArgs(devices)) != DialogResult.OK)
			{
				ClientEntities.WriteLogEntry(EventLogLevel.INFO, "The user declined to load Shuttle Drive '" + shuttleDrive.DriveId + "'");
				return;
			}

			ProgressView = (ShuttleDriveProgressView)Controller.ui.CreateView(new PrivaTixDialogArgs { DialogType = PrivaTixViewType.ShuttleDriveProgressView });
			shuttleDrive.SynchronizationStarted += ProgressView.UpdateProgress;
			shuttleDrive.ProgressChanged += ProgressView.UpdateProgress;
			shuttleDrive.SynchronizationFinished += ProgressView.UpdateProgress;

			SynchronizationManager_ShuttleDrive synchronizationManager = new SynchronizationManager_ShuttleDrive(shuttleDrive);
			synchronizationManager.SynchronizationComplete += SynchronizationManager_Finished;
			synchronizationManager.SynchronizationFailed += SynchronizationManager_Finished;

			ProgressView.InvokeShow();
			synchronizationManager.SynchronizeShuttleDrive();
		}

		private void SynchronizationManager_Finished(object sender, ShuttleDriveSynchronizationEventArgs e)
		{
			ClientEntities.WriteLogEntry(EventLogLevel.TRACE, "The Shuttle Drive UUID is '" + e.ShuttleDriveId + "'");

			ProgressView.InvokeHide();

			List<DeviceInfoArgs> devices = GetDevices(e.ShuttleDriveId);
			Controller.ui.ShowDialog(new ShuttleDriveLoadedArgs(
				devices.Where(d => d.DeviceStatus == PrivaTixDeviceStatus.Loaded).ToList(),
				devices.Where(d => d.DeviceStatus == PrivaTixDeviceStatus.Incomplete).ToList()));
		}

		/// <summary>
		/// The devices the service ordered for this drive whose model is on this computer, as
		/// Loaded or Incomplete.
		/// </summary>
		private List<DeviceInfoArgs> GetDevices(String driveId)
		{
			ClientEntities.WriteLogEntry(EventLogLevel.TRACE, "The Shuttle Drive UUID is '" + driveId + "'");

			sms.shuttleDriveInfoType[] shuttleDriveList;
			using (var client = sms.smsExternalServiceClient.CreateHttps(User))
			{
				shuttleDriveList = client.getShuttleDriveList("") ?? new sms.shuttleDriveInfoType[0];
			}

			List<DeviceInfoArgs> devices = new List<DeviceInfoArgs>();
			foreach (var shuttleDrive in shuttleDriveList.Where(s => s.driveId == driveId))
			{
				foreach (var device in shuttleDrive.deviceList)
				{
					try
					{
						char driveLetter;
						using (var deviceContext = DeviceEntities.ConnectToModel(device.deviceId, User.AccountUUID))
						{
							driveLetter = deviceContext.device.First().mount_point[0];
						}

						devices.Add(new DeviceInfoArgs
						{
							DriveLetter = driveLetter,
							DeviceName = device.deviceName,
							DeviceUUID = device.deviceId,
							DeviceType = DiskManager.DriveLetterToDeviceType(driveLetter).ConvertDalToUi(),
							DeviceStatus = device.deviceLoaded ? PrivaTixDeviceStatus.Loaded : PrivaTixDeviceStatus.Incomplete
						});
					}
					catch (FileNotFoundException x)
					{
						ClientEntities.WriteLogEntry(EventLogLevel.DEBUG, "Device '" + device.deviceId + "' is not on this computer.", x);
					}
				}
			}
			return devices;
		}
	}
}
