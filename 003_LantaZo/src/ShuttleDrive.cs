/*
 * Appends device backups as archives to a Shuttle partition. AddDevices asks the server which
 * devices belong to this drive's UUID. For each device not yet loaded, it takes the unsynchronized
 * files from that device's local model and hands them to AddDevice. AddDevice reads the partition
 * signature to find where the next archive starts and, for TarAES, gets a key from the server. It
 * then has CreateArchive write a plain or AES-CBC tar of the files plus a filemap.db index, writes
 * the archive's header slot, and only afterwards increments the archive count. The DeviceStream
 * and DeviceBufferedStream fields carry the open device from CreateArchive into
 * InitializeCryptoStream.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using PrivaTix_OS;
using System.Security.Cryptography;
using ICSharpCode.SharpZipLib.Tar;
using System.Reflection;
using Win32.Kernel32;

namespace LantaZo
{
	public class ShuttleDrive
	{
		#region Constants
		/// <summary>
		/// Size of the single copy buffer that CreateArchive allocates and SendFileToTarStream
		/// reuses for every file, so each file is read 512 bytes at a time.
		/// </summary>
		private const int BlockSize = 512;
		#endregion

		#region Events
		/// <summary>
		/// Raised once per file before it is checked or written, carrying the counters as they
		/// stood before that file.
		/// </summary>
		public event EventHandler<ShuttleDriveSynchronizationEventArgs> ProgressChanged;
		/// <summary>
		/// Raised per device just before AddDevice runs; CurrentDeviceName holds the device's drive
		/// letter as a one-character string.
		/// </summary>
		public event EventHandler<ShuttleDriveSynchronizationEventArgs> SynchronizationStarted;
		/// <summary>
		/// Raised per device after its changes are saved, or from the finally block in AddDevices
		/// when the drive letter was not reset.
		/// </summary>
		public event EventHandler<ShuttleDriveSynchronizationEventArgs> SynchronizationFinished;
		#endregion

		#region Members
		/// <summary>
		/// Reassigned by the constructor, AddDevice and CreateArchive; each user opens its own
		/// stream and closes it before returning.
		/// </summary>
		private DeviceStream DeviceStream;
		/// <summary>
		/// Created by CreateArchive over DeviceStream and read by InitializeCryptoStream, so
		/// CreateArchive must set it before choosing the archive type.
		/// </summary>
		private BufferedStream DeviceBufferedStream;
		private User user;
		#endregion

		#region Static Methods
		/// <summary>
		/// True when a signature UUID can be read from the path; any failure while reading counts
		/// as false.
		/// </summary>
		public static bool IsShuttleDrive(String DevicePath)
		{
			ClientEntities.WriteLogEntry(EventLogLevel.TRACE, "The DevicePath is '" + DevicePath + "'");
			return GetShuttleDriveId(DevicePath) != null;
		}

		/// <summary>
		/// Returns null rather than throwing. ArgumentException is logged at INFO because
		/// non-Shuttle paths are expected during enumeration; any other exception is logged at
		/// ERROR.
		/// </summary>
		public static String GetShuttleDriveId(String DevicePath)
		{
			ClientEntities.WriteLogEntry(EventLogLevel.TRACE, "The DevicePath is '" + DevicePath + "'");
			String driveId = null;
			try
			{
				// open the partition and verify file signature
				ShuttlePartitionSignature sps = new ShuttlePartitionSignature(DevicePath);
				driveId = sps.UUID;
				ClientEntities.WriteLogEntry(EventLogLevel.DEBUG, "The ShuttleDrive UUID is '" + driveId + "'");
				sps.Close();
			}
			catch (ArgumentException ex)
			{
				// this is an expected exception event based on the DeviceFactory's & Client's enumeration
				ClientEntities.WriteLogEntry(EventLogLevel.INFO, "While checking DevicePath '" + DevicePath + "'", ex);
			}
			catch (Exception ex)
			{
				ClientEntities.WriteLogEntry(EventLogLevel.ERROR, "While checking DevicePath '" + DevicePath + "'", ex);
			}
			return driveId;
		}
		#endregion

		#region Properties
		public String DevicePath { get; private set; }
		public String DriveId { get; private set; }
		#endregion

		#region Constructors
		/// <summary>
		/// Opening and closing DeviceStream at once makes an unopenable path fail here with the
		/// stream's exception. DriveId stays null when the path carries no readable signature.
		/// </summary>
		public ShuttleDrive(String DevicePath, User user)
		{
			if (user == null)
			{
				throw new ArgumentNullException("user");
			}
			this.DevicePath = DevicePath;
			DeviceStream = new DeviceStream(DevicePath);
			DeviceStream.Close();
			DriveId = GetShuttleDriveId(DevicePath);
			this.user = user;
		}
		#endregion

		#region Instance Methods

		/// <summary>
		/// For the entry matching DriveId, adds every device that is not yet loaded.
		/// ShuttleDriveException escapes to the caller; any other per-device failure is logged and
		/// the loop moves on to the next device.
		/// </summary>
		public void AddDevices(ShuttleArchiveType archiveType)
		{
			ClientEntities.WriteLogEntry(EventLogLevel.TRACE, "");
			ClientEntities.WriteLogEntry(EventLogLevel.INFO, "Checking associated devices for Shuttle Drive; UUID is '" + DriveId + "'");

			// connect to server and get list of devices associated to the drive
			sms.shuttleDriveInfoType[] shuttleDriveInfoList = null;
			using (var smsExtServClient = sms.smsExternalServiceClient.CreateHttps(user))
			{
				// The empty-string argument is passed as is; a null reply is treated as an empty
				// list so the loop below simply does nothing.
				shuttleDriveInfoList = smsExtServClient.getShuttleDriveList("");
			}
			if (shuttleDriveInfoList == null)
			{
				shuttleDriveInfoList = new sms.shuttleDriveInfoType[0];
			}
			ClientEntities.WriteLogEntry(EventLogLevel.INFO, "Shuttle Drive count is '" + shuttleDriveInfoList.Length + "'");

			foreach (var shuttleDrive in shuttleDriveInfoList)
			{
				// Only the server entry whose driveId equals this drive's UUID is processed; with
				// no match, nothing is written.
				if (shuttleDrive.driveId == DriveId)
				{
					ClientEntities.WriteLogEntry(EventLogLevel.INFO, "Device count is '" + shuttleDrive.deviceList.Length + "'");
					foreach (var device in shuttleDrive.deviceList)
					{
						// Devices the server already marks as loaded get a server log entry and
						// are skipped; a failed notification never stops the loop.
						if (device.deviceLoaded)
						{
							ClientEntities.WriteLogEntry(EventLogLevel.INFO, "Skipping device with UUID '" + device.deviceId + "' because it is already loaded on the Shuttle Drive");
							try
							{
								using (var smsExtServClient = sms.smsExternalServiceClient.CreateHttps(user))
								{
									smsExtServClient.sendLog(device.deviceId, "INFO", "Shuttle Drive: Skipping device '" + device.deviceName + "' because it is already loaded on Shuttle Drive '" + DriveId + "'", DateTime.UtcNow, Assembly.GetEntryAssembly().GetName().Version.ToString());
								}
							}
							catch (Exception ex)
							{
								ClientEntities.WriteLogEntry(EventLogLevel.WARN, "Error notifying SMS server that device '" + device.deviceId + "' is not being added to Shuttle Drive.", ex);
							}
							continue;
						}

						char driveLetter = '\0';

						ClientEntities.WriteLogEntry(EventLogLevel.INFO, "Opening device; UUID is '" + device.deviceId + "'");
						try
						{
							using (DeviceEntities deviceContext = DeviceEntities.ConnectToModel(device.deviceId, user.AccountUUID))
							{
								// The first character of the device's mount point is the drive
								// letter that UpdateModel uses to open the same model for writing.
								driveLetter = deviceContext.device.First().mount_point[0];
							}
							DeviceEntities.UpdateModel(driveLetter, user.AccountUUID, (deviceContext) =>
							{
								ClientEntities.WriteLogEntry(EventLogLevel.INFO, "Preparing to synchronize device; UUID is '" + device.deviceId + "'");
								// ToList() to materialize the query.  Otherwise, all databind operations will fail.
								List<file> files = deviceContext.file.Where((f) => f.synchronized == null && f.is_folder == false).ToList();
								ClientEntities.WriteLogEntry(EventLogLevel.INFO, "Device contains '" + files.Count() + "' files to synchronize.");
								ClientEntities.WriteLogEntry(EventLogLevel.INFO, "Device contains '" + files.Sum((sf) => sf.size) + "' bytes to synchronize.");
								// With nothing to back up, no archive is written and no Started
								// event is raised, but driveLetter keeps its value.
								if (files.Count() == 0)
								{
									try
									{
										using (var smsExtServClient = sms.smsExternalServiceClient.CreateHttps(user))
										{
											smsExtServClient.sendLog(device.deviceId, "INFO", "Shuttle Drive: Skipping device '" + device.deviceName + "' on Shuttle Drive '" + DriveId + "' because it has '0' files to back up.", DateTime.UtcNow, Assembly.GetEntryAssembly().GetName().Version.ToString());
										}
									}
									catch (Exception ex)
									{
										ClientEntities.WriteLogEntry(EventLogLevel.WARN, "Error notifying SMS server that device '" + device.deviceId + "' is being skipped because it has '0' files to back up.", ex);
									}
								}
								else
								{
									try
									{
										using (var smsExtServClient = sms.smsExternalServiceClient.CreateHttps(user))
										{
											smsExtServClient.sendLog(device.deviceId, "INFO", "Shuttle Drive: Backing up device '" + device.deviceName + "' on Shuttle Drive '" + DriveId + "'", DateTime.UtcNow, Assembly.GetEntryAssembly().GetName().Version.ToString());
										}
									}
									catch (Exception ex)
									{
										ClientEntities.WriteLogEntry(EventLogLevel.WARN, "Error notifying SMS server that device '" + device.deviceId + "' is being added to Shuttle Drive.", ex);
									}

									// send an event of which drive, the mount_point, is going to be synchronized
									if (SynchronizationStarted != null)
									{
										SynchronizationStarted(this, new ShuttleDriveSynchronizationEventArgs { CurrentDeviceName = driveLetter.ToString() });
									}
									AddDevice(deviceContext.device.First(), files, archiveType, shuttleDrive.shuttleDriveId);
									// Persists the shuttle_drive_id, md5, size, modify_date and
									// synchronized values that AddDevice and CreateArchive set on
									// the model entities.
									deviceContext.SaveChanges();
									// send an event of which drive, the mount_point, has been synchronized
									if (SynchronizationFinished != null)
									{
										SynchronizationFinished(this, new ShuttleDriveSynchronizationEventArgs { CurrentDeviceName = driveLetter.ToString() });
									}
									// Clearing the letter tells the finally block that
									// SynchronizationFinished has already been raised for this
									// device.
									driveLetter = '\0';
								}
							});
						}
						catch (ShuttleDriveException)
						{
							// Write errors on the Shuttle drive abort the whole run instead of
							// moving on to the next device.
							throw; // propigate to client
						}
						catch (Exception e)
						{
							ClientEntities.WriteLogEntry(EventLogLevel.INFO, "Unable to open device.", e);
						}
						finally
						{
							// A non-zero letter here means the lambda never reached its reset,
							// because it threw or had no files.
							if (driveLetter != '\0')
							{
								// send an event of which drive, the mount_point, is going to be synchronized
								if (SynchronizationFinished != null)
								{
									SynchronizationFinished(this, new ShuttleDriveSynchronizationEventArgs { CurrentDeviceName = driveLetter.ToString() });
								}
							}
						}
						
						// update the site that the backup is complete
						try
						{
							// Sent after every device that was not already loaded, whatever
							// happened above.
							using (var smsExtServClient = sms.smsExternalServiceClient.CreateHttps(user))
							{
								smsExtServClient.sendLog(device.deviceId, "INFO", "Shuttle Drive: Backup complete for device '" + device.deviceName + "' on Shuttle Drive '" + DriveId + "'", DateTime.UtcNow, EndpointBehaviorHttpUserAgent.GetVersion());
							}
						}
						catch (Exception ex)
						{
							ClientEntities.WriteLogEntry(EventLogLevel.WARN, "Error notifying SMS server that device '" + device.deviceId + "' has been added to Shuttle Drive.", ex);
						}
					}
				}
			}
		}

		/// <summary>
		/// Appends one archive for the device after those already on the partition. Returns without
		/// writing anything if the AES key cannot be fetched.
		/// </summary>
		private void AddDevice(device currentDevice, List<file> fileList, ShuttleArchiveType archiveType, String shuttleDriveId)
		{
			ClientEntities.WriteLogEntry(EventLogLevel.TRACE, "The device UUID is '" + currentDevice.device_id + "'");
			var shuttlePartitionSignature = new ShuttlePartitionSignature(DevicePath);
			var archiveOffset = shuttlePartitionSignature.DataOffset;
			// DataOffset + SignatureOffset tells us the byte where the archive map starts
			// 46 tell us how many bytes we should skip over the Signature and UUID data fields before starting the archive index calc
			// 22 is the number of bytes each archive index filled data takes *NOTE* if this number changes then expect compatibility problems!!!
			var archiveSignatureOffset = shuttlePartitionSignature.SignatureOffset + 46 + shuttlePartitionSignature.ArchiveCount * 22;
			// this is the current archive's index
			int archiveIndex = shuttlePartitionSignature.ArchiveCount + 1;
			foreach (var partitionArchiveSignature in shuttlePartitionSignature.Archives)
			{
				// The new archive starts right after the existing ones: DataOffset plus the
				// lengths of every archive already recorded.
				archiveOffset += partitionArchiveSignature.Length;
			}
			shuttlePartitionSignature.Close();

			long archiveLength;

			byte[] cryptKey = null;
			if (archiveType == ShuttleArchiveType.TarAES)
			{
				try
				{
					ClientEntities.WriteLogEntry(EventLogLevel.INFO, "Retrieving AES key, archiveIndex is '" + archiveIndex + "'");
					using (var smsExtServClient = sms.smsExternalServiceClient.CreateHttps(user))
					{
						// The server returns the AES key for this drive, device and archive index;
						// it is passed unchanged to InitializeCryptoStream.
						cryptKey = smsExtServClient.addShuttleDriveFile(shuttleDriveId, currentDevice.device_id, archiveIndex);
					}
				}
				catch (Exception ex)
				{
					ClientEntities.WriteLogEntry(EventLogLevel.ERROR, "", ex);
					return;
				}
			}

			// build the current archive
			archiveLength = CreateArchive(currentDevice, fileList, archiveOffset, archiveType, cryptKey, shuttleDriveId);

			// update the archive signature
			ClientEntities.WriteLogEntry(EventLogLevel.INFO, "Updating Shuttle Drive header.");
			// Each header slot is 22 ASCII digits: a two-digit type and a twenty-digit length. For
			// a type value of 1 and a length of 1048576, the slot is "01" followed by
			// "00000000000001048576".
			var bufferString = ((int)archiveType).ToString().PadLeft(2, '0') + archiveLength.ToString().PadLeft(20, '0');
			var buffer = Encoding.ASCII.GetBytes(bufferString);
			DeviceStream = new DeviceStream(DevicePath);
			DeviceStream.Seek(archiveSignatureOffset, SeekOrigin.Begin);
			DeviceStream.Write(buffer, 0, buffer.Length);
			DeviceStream.Close();

			// incrent the partition archive count
			// this HAS to come last, after the payload has been written!
			shuttlePartitionSignature = new ShuttlePartitionSignature(DevicePath);
			// Until this increment, the slot written above sits beyond the counted entries.
			shuttlePartitionSignature.ArchiveCount++;
			shuttlePartitionSignature.Close();

			// Marks the device entity; AddDevices saves it with SaveChanges after this method
			// returns.
			currentDevice.shuttle_drive_id = shuttleDriveId;

			ClientEntities.WriteLogEntry(EventLogLevel.INFO, "Finished adding Device '" + currentDevice.device_id + "' to Shuttle Drive.");

			ClientEntities.WriteLogEntry(EventLogLevel.INFO, "Notifying server the device is loaded.");
			try
			{
				using (var smsExtServClient = sms.smsExternalServiceClient.CreateHttps(user))
				{
					// A false reply or an exception is only logged; the archive and header are
					// already on the drive.
					if (smsExtServClient.setShuttleDriveFileLoaded(shuttleDriveId, currentDevice.device_id, archiveIndex) == false)
					{
						ClientEntities.WriteLogEntry(EventLogLevel.ERROR, "setShuttleDriveFileLoaded(): server returned 'false'");
					}
				}
			}
			catch (Exception ex)
			{
				ClientEntities.WriteLogEntry(EventLogLevel.ERROR, "Error from setShuttleDriveFileLoaded()", ex);
			}
		}

		private void CreateArchive_RaiseProgressChangedEvent(String fileAbsolutePath_Local, long fileCount, long fileIndex, long deviceSize, String logicalPath, long devicePosition)
		{
			if (ProgressChanged != null)
			{
				ProgressChanged(this, new ShuttleDriveSynchronizationEventArgs()
				{
					ShuttleDriveDevicePath = DevicePath,
					CurrentDeviceFileName = fileAbsolutePath_Local,
					CurrentDeviceFileCount = fileCount,
					CurrentDeviceFileIndex = fileIndex,
					CurrentDeviceLength = deviceSize,
					CurrentDeviceName = logicalPath,
					CurrentDevicePosition = devicePosition,
					TimeStamp = DateTime.Now
				});
			}
		}

		/// <summary>
		/// Writes the tar for the given files starting at offset and returns its byte length on the
		/// device. Skipped files are not written and are taken out of the progress totals.
		/// </summary>
		private long CreateArchive(device currentDevice, List<file> fileList, long offset, ShuttleArchiveType archiveType, byte[] cryptKey, String shuttleDriveId)
		{
			ClientEntities.WriteLogEntry(EventLogLevel.TRACE, "");
			long currentDeviceFileCount = fileList.Count();
			long currentDeviceFileIndex = 0; // this is the count of files added to the device

			// compute the expected byte-length using the fileList
			long currentDeviceLength = fileList.Sum((sf) => sf.size);
			// compute progress bar statistical information
			long currentDevicePosition = 0; // this is the byte count of the bytes added to the device

			TarOutputStream tarStream = null;
			CryptoStream cryptoStream = null;

			long archiveLength = -1;
			byte[] buffer = new byte[BlockSize];

			// The file map is built in a temporary database named after the device id in the temp
			// folder. It is deleted first so every run starts from an empty model.
			String filemapTempl = "{0}{1}.filemap";
			String filemapPath = String.Format(filemapTempl, Path.GetTempPath(), currentDevice.device_id);
			File.Delete(filemapPath);
			using (ShuttleModelContainer filemapContext = ShuttleModelContainer.CreateNewModel(filemapPath))
			{
				DeviceStream = new DeviceStream(DevicePath);
				DeviceStream.Seek(offset, SeekOrigin.Begin);
				// A 2 MiB (2097152-byte) buffer sits between the tar or crypto stream and the
				// device.
				DeviceBufferedStream = new BufferedStream(DeviceStream, 2097152);

				switch (archiveType)
				{
					case ShuttleArchiveType.Tar:
						tarStream = new TarOutputStream(DeviceBufferedStream);
						break;
					case ShuttleArchiveType.TarAES:
						// Writes the clear-text IV to the device before any tar data, so in AES
						// mode the archive begins with those 16 bytes.
						cryptoStream = InitializeCryptoStream(cryptKey);
						tarStream = new TarOutputStream(cryptoStream, 1); // buffer size must always be 1!
						break;
				}
				using (MD5 md5_new = MD5.Create())
				{
					foreach (file deviceFile in fileList)
					{
						bool addToArchive = true;
						try
						{
							ClientEntities.WriteLogEntry(EventLogLevel.DEBUG, "Preparing to load '" + deviceFile.AbsolutePath + "'.");

							using (FileStream srcFileStream = ConvenienceMethods.File_OpenRead(deviceFile.AbsolutePath))
							{
								MMFileInfo fileInfo = ConvenienceMethods.GetFileInfo(deviceFile.AbsolutePath);
								CreateArchive_RaiseProgressChangedEvent(deviceFile.AbsolutePath, currentDeviceFileCount, currentDeviceFileIndex, currentDeviceLength, currentDevice.mount_point, currentDevicePosition);

								// calculate the end of the archive including this file plus a 10 MiB reserve
								// and room for the per-file tar headers
								long positionBeforeEntry = offset + currentDevicePosition + (long)fileInfo.Length + 10485760L + currentDeviceFileIndex * 2048;
								if (positionBeforeEntry >= DeviceStream.Length)
								{
									ClientEntities.WriteLogEntry(EventLogLevel.DEBUG, "There is insufficient space remaining on the Shuttle Drive.");
									addToArchive = false;
								}
								// server has a 3GiB (3*1024*1024*1024) file size limit
								if (addToArchive && fileInfo.Length > DeviceConstants.MAX_FILE_LENGTH)
								{
									ClientEntities.WriteLogEntry(EventLogLevel.DEBUG, "The file size of '" + fileInfo.Length + "' exceeds the server limitation for maximum file size.");
									addToArchive = false;
								}
								// server has a 255 byte path component limitation
								// ensure all the file components are < 255 bytes in length
								if (addToArchive)
								{
									// Both separator kinds are split, and each component's UTF-8
									// length is compared with the server limit; one oversized
									// component skips the file.
									foreach (var filenameComponent in deviceFile.AbsolutePath.Split(new char[] { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar }))
									{
										if (Encoding.UTF8.GetByteCount(filenameComponent) > DeviceConstants.MAX_FILE_PATH_COMPONENT_BYTES)
										{
											addToArchive = false;
										}
									}
									if (!addToArchive)
									{
										ClientEntities.WriteLogEntry(EventLogLevel.DEBUG, "The file path exceeds the server limitations.");
									}
								}
								if (!addToArchive)
								{
									// skip file
									continue;
								}

								filemap file = new filemap();
								file.device = currentDevice.device_id;
								// file_id counts only files that were actually written, so the ids
								// in the map run 0, 1, 2 and so on, with no gaps for skipped
								// files.
								file.file_id = currentDeviceFileIndex;
								file.size = (long)fileInfo.Length;
								file.path = deviceFile.DeviceRelativePath_Persistent;
								file.date = fileInfo.ModifyTime;

								StringBuilder sbMD5FilePath = new StringBuilder();
								foreach (var b in md5_new.ComputeHash(Encoding.UTF8.GetBytes(file.path)))
								{
									sbMD5FilePath.Append(b.ToString("x2"));
								}
								String md5path = sbMD5FilePath.ToString();

								// Places the entry under three one-character folders taken from
								// the path hash; a hash starting "a3f" with file_id 7 gives
								// "a/3/f/7".
								String md5diskPath = md5path[0] + "/" + md5path[1] + "/" + md5path[2] + "/" + file.file_id;
								file.md5 = SendFileToTarStream(deviceFile.AbsolutePath, srcFileStream, md5diskPath, tarStream, buffer);
								filemapContext.AddTofilemap(file);

								// These values reach the local database only when AddDevices calls
								// SaveChanges on the device model.
								deviceFile.shuttle_drive_id = shuttleDriveId;
								deviceFile.md5 = file.md5;
								deviceFile.size = (long)fileInfo.Length;
								deviceFile.modify_date = fileInfo.ModifyTime; // set same as file system
								deviceFile.synchronized = DateTime.UtcNow;
							}
						}
						catch (ShuttleDriveException)
						{
							// Rethrown as is because SendFileToTarStream uses this type for device
							// write failures.
							throw; // propigate to client
						}
						catch (Exception ex)
						{
							ClientEntities.WriteLogEntry(EventLogLevel.WARN, "The file '" + deviceFile.AbsolutePath + "' could not be synchronized to the Shuttle Drive.", ex);
							// Any other error, such as an unreadable source file, skips just this
							// file.
							addToArchive = false;
						}
						finally
						{
							// Keeps the progress totals consistent: written files move the
							// position forward, and skipped ones shrink the expected count and
							// byte length.
							if (addToArchive)
							{
								currentDeviceFileIndex++;
								currentDevicePosition += deviceFile.size;
							}
							else
							{
								currentDeviceFileCount--;
								currentDeviceLength -= deviceFile.size;
							}
						}
					}
				}
				filemapContext.SaveChanges();
			}

			// include filemap.db
			using (var tarSource = File.OpenRead(filemapPath))
			{
				// The file map is always the last entry in the archive, after all device files.
				SendFileToTarStream(filemapPath, tarSource, "filemap.db", tarStream, buffer);
			}
			File.Delete(filemapPath);

			tarStream.Finish();
			tarStream.Flush();
			if (archiveType == ShuttleArchiveType.TarAES)
			{
				// Writes the final padded AES block; in TarAES mode the archive length only covers
				// it after this call.
				cryptoStream.FlushFinalBlock();
			}

			// The length is how far the device stream has moved past offset, so in AES mode it
			// includes the IV and the padding.
			archiveLength = DeviceStream.Position - offset;
			DeviceStream.Flush();
			DeviceStream.Close();

			return archiveLength;
		}

		/// <summary>
		/// Uses the 16 bytes of a new GUID as the IV, matching AES's 128-bit block size. The IV
		/// goes in front of the ciphertext so a reader can take it from the start of the archive.
		/// </summary>
		private CryptoStream InitializeCryptoStream(byte[] cryptKey)
		{
			ClientEntities.WriteLogEntry(EventLogLevel.TRACE, "");

			// block size is always 128 bits (16 bytes) regardless of key length:
			// 128, 192, or 256
			byte[] iv = Guid.NewGuid().ToByteArray();

			// write IV in clear text
			DeviceBufferedStream.Write(iv, 0, iv.Length);

			AesManaged aes = new AesManaged();
			aes.Mode = CipherMode.CBC;
			// ISO10126 padding fills the last block with random bytes and ends it with the pad
			// length.
			aes.Padding = PaddingMode.ISO10126;

			ICryptoTransform encryptor = aes.CreateEncryptor(cryptKey, iv);
			return new CryptoStream(DeviceBufferedStream, encryptor, CryptoStreamMode.Write);
		}

		/// <summary>
		/// Streams the file into one tar entry named tarFileName while computing the MD5 of the
		/// same bytes. Returns the hash as 32 lowercase hex characters; any failure becomes a
		/// ShuttleDriveException.
		/// </summary>
		private String SendFileToTarStream(String fileName, FileStream fileStream, string tarFileName, TarOutputStream tarStream, byte[] buffer)
		{
			ClientEntities.WriteLogEntry(EventLogLevel.TRACE, "fileName is '" + fileName + "'");
			String md5 = "";
			// The entry's size and date come from the file as opened, whose name is a local path.
			TarEntry entry = TarEntry.CreateEntryFromFile(fileStream.Name);
			entry.Name = tarFileName;


			try
			{
				tarStream.PutNextEntry(entry);
				long fileByteIndex = 0;
				using (MD5 md5_hash = MD5.Create())
				{
					// Stops once the bytes read reach the stream length known when the loop
					// begins.
					for (int count; fileByteIndex < fileStream.Length; )
					{
						count = fileStream.Read(buffer, 0, buffer.Length);
						fileByteIndex += count;
						tarStream.Write(buffer, 0, count);
						// The hash covers the unencrypted source bytes, so the stored md5 matches
						// the original file and not the encrypted archive.
						md5_hash.TransformBlock(buffer, 0, count, buffer, 0);
					}
					// An empty final block completes the hash after all data has gone through
					// TransformBlock.
					md5_hash.TransformFinalBlock(buffer, 0, 0);
					StringBuilder sb = new StringBuilder();
					foreach (var b in md5_hash.Hash)
					{
						sb.Append(b.ToString("x2"));
					}
					md5 = sb.ToString();
				}
				tarStream.CloseEntry();
			}
			catch (Exception ex)
			{
				ShuttleDriveWriteError(ex);
			}

			return md5;
		}

		/// <summary>
		/// Logs the error, then always throws. Callers never continue after it, and the exception
		/// passes unchanged through the ShuttleDriveException catches in CreateArchive and
		/// AddDevices.
		/// </summary>
		private void ShuttleDriveWriteError(Exception ex)
		{
			ClientEntities.WriteLogEntry(EventLogLevel.ERROR, "An error occurred while writing data to the Shuttle Drive.", ex);
			throw new ShuttleDriveException("An error occurred while writing data to the Shuttle Drive.", ex);
		}
		#endregion
	}
}
