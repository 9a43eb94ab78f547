/*
 * Exposes the remote storage behind two web-service clients as a Windows virtual drive, by handing
 * a set of callbacks to the CallbackFileSystem library. Mount builds one storage instance, points
 * every library event at a FileSystem instance and mounts the media, and Unmount tears it down.
 * The callbacks map local paths to FileSystemObject instances, either through the pointer the
 * library keeps as a handle or enumeration context, or by building one from the path. They reach
 * the server through ioServiceRequest or smsServiceRequest, which turn service faults into
 * ECBFSError codes the library can report. FileSystemCache holds the local object tree between
 * calls and is updated after each successful server change.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using LantaZo.io;
using LantaZo.sms;

namespace LantaZo.VirtualFileSystem
{
    using System.Runtime.InteropServices;
    using CallbackFS;

    

    /// <summary>
    /// Everything that drives the mount is static, so only one drive can exist per process;
    /// instances only serve as the target of the event delegates.
    /// </summary>
    public class FileSystem
    {
        /// <summary>
        /// Win32 error codes passed to ECBFSError; the library reports them to the caller that
        /// issued the file operation.
        /// </summary>
        private const uint ERROR_FILE_NOT_FOUND = 2;
        private const uint ERROR_ACCESS_DENIED = 5;
        private const uint ERROR_IO_DEVICE = 1117;

        /// <summary>
        /// Device list shared by all callbacks, filled from the sms service by
        /// InitializeDeviceList; stays null if that call failed, and GetDevice then retries it.
        /// </summary>
        private static deviceInfoType[] DeviceInfo;

        /// <summary>
        /// The single mounted library instance; null means not mounted, which Mount and Unmount
        /// both check before acting.
        /// </summary>
        private static CallbackFileSystem _CallbackFileSystem;

        #region member functions
        /// <summary>
        /// Every handler must be set before CreateStorage, so the order below is needed; a second
        /// call without Unmount throws instead of replacing the running instance.
        /// </summary>
        public static void Mount()
        {
            ClientEntities.WriteLogEntry(EventLogLevel.TRACE);
            if (_CallbackFileSystem != null)
                throw new InvalidOperationException("FileSystem has already been mounted.");

            _CallbackFileSystem = new CallbackFileSystem();
            // The constructor of this instance loads the device list, and a failure there is only
            // logged, so mounting still proceeds without devices.
            FileSystem CallbackEventDispatcher = new FileSystem();

            _CallbackFileSystem.OnCanFileBeDeleted = new CbFsCanFileBeDeletedEvent(CallbackEventDispatcher.FS_CanFileBeDeleted);
            _CallbackFileSystem.OnCloseEnumeration = new CbFsCloseEnumerationEvent(CallbackEventDispatcher.FS_CloseEnumeration);
            _CallbackFileSystem.OnCloseFile = new CbFsCloseFileEvent(CallbackEventDispatcher.FS_CloseFile);
            _CallbackFileSystem.OnCreateFile = new CbFsCreateFileEvent(CallbackEventDispatcher.FS_CreateFile);
            _CallbackFileSystem.OnDeleteFile = new CbFsDeleteFileEvent(CallbackEventDispatcher.FS_DeleteFile);
            _CallbackFileSystem.OnEnumerateDirectory = new CbFsEnumerateDirectoryEvent(CallbackEventDispatcher.FS_EnumerateDirectory);
            _CallbackFileSystem.OnFlushFile = new CbFsFlushFileEvent(CallbackEventDispatcher.FS_FlushFile);
            _CallbackFileSystem.OnGetFileInfo = new CbFsGetFileInfoEvent(CallbackEventDispatcher.FS_GetFileInfo);
            _CallbackFileSystem.OnGetFileNameByFileId = new CbFsGetFileNameByFileIdEvent(CallbackEventDispatcher.FS_GetFileNameByFileId);
            _CallbackFileSystem.OnGetVolumeId = new CbFsGetVolumeIdEvent(CallbackEventDispatcher.FS_GetVolumeID);
            _CallbackFileSystem.OnGetVolumeLabel = new CbFsGetVolumeLabelEvent(CallbackEventDispatcher.FS_GetVolumeLabel);
            _CallbackFileSystem.OnGetVolumeSize = new CbFsGetVolumeSizeEvent(CallbackEventDispatcher.FS_GetVolumeSize);
            _CallbackFileSystem.OnIsDirectoryEmpty = new CbFsIsDirectoryEmptyEvent(CallbackEventDispatcher.FS_IsDirectoryEmpty);
            _CallbackFileSystem.OnMount = new CbFsMountEvent(CallbackEventDispatcher.FS_Mount);
            _CallbackFileSystem.OnOpenFile = new CbFsOpenFileEvent(CallbackEventDispatcher.FS_OpenFile);
            _CallbackFileSystem.OnReadFile = new CbFsReadFileEvent(CallbackEventDispatcher.FS_ReadFile);
            _CallbackFileSystem.OnRenameOrMoveFile = new CbFsRenameOrMoveFileEvent(CallbackEventDispatcher.FS_RenameOrMove);
            _CallbackFileSystem.OnSetAllocationSize = new CbFsSetAllocationSizeEvent(CallbackEventDispatcher.FS_SetAllocationSize);
            _CallbackFileSystem.OnSetEndOfFile = new CbFsSetEndOfFileEvent(CallbackEventDispatcher.FS_SetEndOfFile);
            _CallbackFileSystem.OnSetFileAttributes = new CbFsSetFileAttributesEvent(CallbackEventDispatcher.FS_SetFileAttributes);
            _CallbackFileSystem.OnSetVolumeLabel = new CbFsSetVolumeLabelEvent(CallbackEventDispatcher.FS_SetVolumeLabel);
            _CallbackFileSystem.OnStorageEjected = new CbFsStorageEjectedEvent(CallbackEventDispatcher.FS_StorageEjected);
            _CallbackFileSystem.OnUnmount = new CbFsUnmountEvent(CallbackEventDispatcher.FS_Unmount);
            _CallbackFileSystem.OnWriteFile = new CbFsWriteFileEvent(CallbackEventDispatcher.FS_WriteFile);

            // The open and close volume events reuse the mount and unmount handlers, which only
            // log.
            _CallbackFileSystem.OnOpenVolume += new CbFsOpenVolumeEvent(CallbackEventDispatcher.FS_Mount);
            _CallbackFileSystem.OnCloseVolume += new CbFsCloseVolumeEvent(CallbackEventDispatcher.FS_Unmount);
            
            _CallbackFileSystem.ShortFileNameSupport = false;

            CallbackFileSystem.SetRegistrationKey("YOUR_CBFS_REGISTRATION_KEY");

            // The cache is set up before storage is created, so it is ready for the first callback
            // after MountMedia.
            FileSystemCache.Initialize();
            _CallbackFileSystem.CreateStorage();
            _CallbackFileSystem.AddMountingPoint(@";PrivaTix;Devices", 0x10040000u, null);
            _CallbackFileSystem.MountMedia(0);

            _CallbackFileSystem.SetFileSystemName("PrivaTixFS");

        }

        /// <summary>
        /// The cache is shut down first and the instance is cleared last, so a later Mount can
        /// start over.
        /// </summary>
        public static void Unmount()
        {
            FileSystemCache.ShutDown();
            if (_CallbackFileSystem == null)
                throw new InvalidOperationException("FileSystem is not mounted.");

            _CallbackFileSystem.UnmountMedia(true);
            _CallbackFileSystem.DeleteStorage(true);
            _CallbackFileSystem = null;
        }


        /// <summary>
        /// Runs one request on a fresh io service client that is disposed when the request returns
        /// or throws. A typed fault is mapped: account, certificate, read-only and
        /// insufficient-space faults become access denied, FileNotFound becomes file not found, and
        /// every other fault, or any other exception, becomes an I/O device error. Each failure is
        /// logged at WARN before it is rethrown as an ECBFSError.
        /// </summary>
        internal static void ioServiceRequest(Action<ioServiceClient> request)
        {
            ClientEntities.WriteLogEntry(EventLogLevel.TRACE);
            try
            {
                using (var ioClient = FileSystemConstants.ioServiceClient())
                {
                    request(ioClient);
                }
            }
            catch (FaultException<ioFaultType> ex)
            {
                ClientEntities.WriteLogEntry(EventLogLevel.WARN, "", ex);
                switch (ex.Detail)
                {
                    case ioFaultType.AuthenticationFailed:
                    case ioFaultType.AccountDisabled:
                    case ioFaultType.AccountDoesNotExist:
                    case ioFaultType.CertificateInvalid:
                    case ioFaultType.AccountReadOnly:
                    case ioFaultType.DeviceReadOnly:
                        throw new ECBFSError(ERROR_ACCESS_DENIED);
                    case ioFaultType.FileNotFound:
                        throw new ECBFSError(ERROR_FILE_NOT_FOUND);
                    case ioFaultType.InsufficientSpace:
                        throw new ECBFSError(ERROR_ACCESS_DENIED);
                    case ioFaultType.AddressDoesNotExist:
                    case ioFaultType.BillingInfoInvalid:
                    default:
                        throw new ECBFSError(ERROR_IO_DEVICE);
                }
            }
            catch (Exception ex)
            {
                ClientEntities.WriteLogEntry(EventLogLevel.WARN, "", ex);
                throw new ECBFSError(ERROR_IO_DEVICE);
            }
        }

        /// <summary>
        /// Same pattern as ioServiceRequest for the sms client, with a smaller mapping: only
        /// account and certificate faults become access denied, and everything else becomes an I/O
        /// device error.
        /// </summary>
        internal static void smsServiceRequest(Action<smsExternalServiceClient> request)
        {
            ClientEntities.WriteLogEntry(EventLogLevel.TRACE);
            try
            {
                using (var smsClient = FileSystemConstants.smsExternalServiceClient())
                {
                    request(smsClient);
                }
            }
            catch (FaultException<smsFaultType> ex)
            {
                ClientEntities.WriteLogEntry(EventLogLevel.WARN, "", ex);
                switch (ex.Detail)
                {
                    case smsFaultType.AuthenticationFailed:
                    case smsFaultType.AccountDisabled:
                    case smsFaultType.AccountDoesNotExist:
                    case smsFaultType.CertificateInvalid:
                        throw new ECBFSError(ERROR_ACCESS_DENIED);
                    case smsFaultType.AddressDoesNotExist:
                    case smsFaultType.BillingInfoInvalid:
                    default:
                        throw new ECBFSError(ERROR_IO_DEVICE);
                }
            }
            catch (Exception ex)
            {
                ClientEntities.WriteLogEntry(EventLogLevel.WARN, "", ex);
                throw new ECBFSError(ERROR_IO_DEVICE);
            }
        }

        #region events dispatched by FileSystem

        /// <summary>
        /// Loading the device list here is best effort; an exception is logged and construction
        /// still succeeds.
        /// </summary>
        public FileSystem()
        {
            ClientEntities.WriteLogEntry(EventLogLevel.TRACE);
            try
            {
                InitializeDeviceList();
            }
            catch (Exception ex)
            {
                ClientEntities.WriteLogEntry(EventLogLevel.WARN, @"Unable to retrieve device list from server.", ex);
            }
        }

        /// <summary>
        /// Replaces the whole shared list with the server's answer; on failure it throws the
        /// ECBFSError produced by smsServiceRequest and leaves the previous list in place.
        /// </summary>
        internal static void InitializeDeviceList()
        {
            smsServiceRequest((smsClient) =>
            {
                DeviceInfo = smsClient.getDeviceList("");
            });
        }

        /// <summary>
        /// Colons are removed from the server names before comparing, so a stored name "X:" matches
        /// the argument "X"; returns null when no device matches.
        /// </summary>
        internal static deviceInfoType GetDevice(string deviceName)
        {
            if (DeviceInfo == null)
                InitializeDeviceList();
            return DeviceInfo.FirstOrDefault(d => d.deviceName.Replace(":", "") == deviceName);
        }

        private void FS_CanFileBeDeleted(CallbackFileSystem sender, CbFsFileInfo fileInfo, ref bool canBeDeleted)
        {

            ClientEntities.WriteLogEntry(EventLogLevel.TRACE, fileInfo.FileName);

            // Without a handle context the object is built from the path, so the check also works
            // for files that are not open.
            FileSystemObject mmFile = FileSystemObject.FromIntPtr(fileInfo.HandleContext);
            if (mmFile == null)
                mmFile = FileSystemObjectFactory.CreateFileSystemObject(fileInfo.FileName);
            canBeDeleted = mmFile.CanModify();
        }

        /// <summary>
        /// Creates the file or folder on the server first, then reads back its server info and
        /// builds the local object from it. The new object is stored as the handle context and
        /// opened before returning.
        /// </summary>
        private void FS_CreateFile(CallbackFileSystem sender, string fileName, uint desiredAccess, uint fileAttributes, uint shareMode, ref IntPtr fileHandleContext)
        {
            ClientEntities.WriteLogEntry(EventLogLevel.TRACE, fileName);

            // For "\dev\docs\a.txt" the parent is "\dev\docs" and the name is "a.txt"; for
            // "\a.txt" the parent is an empty string.
            string parentDirectoryName = fileName.Substring(0, fileName.LastIndexOf('\\'));
            string newFileName = fileName.Substring(fileName.LastIndexOf('\\') + 1);

            var mmParentFile = FileSystemObjectFactory.CreateFileSystemObject(parentDirectoryName);
            if (mmParentFile == null)
                throw new ECBFSError(ERROR_FILE_NOT_FOUND);
            if (!mmParentFile.CanModify())
                throw new ECBFSError(ERROR_ACCESS_DENIED);

            // With a parent path of "/docs" this gives "/docs/a.txt"; with "/" it gives "/a.txt"
            // without a doubled slash.
            string newServerPath = mmParentFile.DeviceRelativePath;
            if (!newServerPath.EndsWith("/"))
                newServerPath += "/";
            newServerPath += newFileName;

            fileInfoType fileInfo = null;

            ioServiceRequest((ioClient) =>
            {
                // The directory attribute flag chooses between creating a folder and writing an
                // empty file.
                if ((fileAttributes & (uint)System.IO.FileAttributes.Directory) == (uint)System.IO.FileAttributes.Directory)
                {
                    ioClient.createFolder(mmParentFile.DeviceInfo.deviceId, newServerPath);
                }
                else
                {
                    string md5Sum = "";
                    ioClient.writeFile(mmParentFile.DeviceInfo.deviceId, newServerPath, DateTime.UtcNow, new byte[0], ref md5Sum);
                }

                // The info is read back from the server so the local object matches what the
                // server stored, not what was requested.
                fileInfo = ioClient.getFileInfo(mmParentFile.DeviceInfo.deviceId, newServerPath);
            });

            // Any older cached entry for this path is dropped before the new object is built, and
            // the object is added to its parent only when that parent is already cached.
            FileSystemCache.Remove(fileName);
            var childFile = FileSystemObjectFactory.CreateFileSystemObject(mmParentFile.DeviceInfo, fileInfo, fileName);
            var parent = FileSystemCache.GetParent(fileName);
            if (parent != null)
                parent.AddChild(childFile);

            fileHandleContext = childFile.ToIntPtr();

            childFile.OpenFile();
        }

        /// <summary>
        /// A write-access request on an object that cannot be modified is refused before the object
        /// is opened; the test looks only at the bit that FileAccess.Write stands for.
        /// </summary>
        private void FS_OpenFile(CallbackFileSystem Sender, string FileName, uint DesiredAccess, uint ShareMode, ref IntPtr FileHandleContext)
        {
            ClientEntities.WriteLogEntry(EventLogLevel.TRACE);

            var mmFile = FileSystemObject.FromIntPtr(FileHandleContext);
            if (mmFile == null)
                mmFile = FileSystemObjectFactory.CreateFileSystemObject(FileName);
            if (((DesiredAccess & (uint)FileAccess.Write) > 0) && !mmFile.CanModify())
                throw new ECBFSError(ERROR_ACCESS_DENIED);

            // The pointer handed back becomes the handle context that later read, write and close
            // callbacks turn into the same object.
            FileHandleContext = mmFile.ToIntPtr();

            mmFile.OpenFile();


        }

        /// <summary>
        /// The object is closed before its GCHandle is freed, because FromIntPtr needs the handle
        /// to still be valid.
        /// </summary>
        private void FS_CloseFile(CallbackFileSystem sender, CbFsFileInfo fileInfo, IntPtr fileHandleContext)
        {
            ClientEntities.WriteLogEntry(EventLogLevel.TRACE);

            if (fileHandleContext != IntPtr.Zero)
            {
                FileSystemObject mmFile = FileSystemObject.FromIntPtr(fileHandleContext);
                mmFile.CloseFile();
                GCHandle.FromIntPtr(fileHandleContext).Free();
                fileHandleContext = IntPtr.Zero;
            }

            // Stale cache entries are pruned on every close, even when no handle context was set.
            FileSystemCache.RemoveStaleEntries();

        }

        /// <summary>
        /// Deletion is refused while the object is open or cannot be modified. The server call uses
        /// its own https client instead of ioServiceRequest, so any failure becomes an I/O device
        /// error.
        /// </summary>
        private void FS_DeleteFile(CallbackFileSystem sender, CbFsFileInfo fileInfo)
        {
            ClientEntities.WriteLogEntry(EventLogLevel.TRACE);

            FileSystemObject mmFile = FileSystemObject.FromIntPtr(fileInfo.HandleContext);
            if (mmFile == null)
                mmFile = FileSystemObjectFactory.CreateFileSystemObject(fileInfo.FileName);

            if ((!mmFile.CanModify()) || (mmFile.Open))
                throw new ECBFSError(ERROR_ACCESS_DENIED);

            try
            {
                using (ioServiceClient svcClient = ioServiceClient.CreateHttps())
                {
                    // The service takes a list of paths; here it holds just the one file.
                    var filesToDelete = new filePathListType { filePath = new string[] { mmFile.DeviceRelativePath } };
                    svcClient.deleteFile(mmFile.DeviceInfo.deviceId, filesToDelete);
                }
            }
            catch (Exception ex)
            {
                ClientEntities.WriteLogEntry(EventLogLevel.ERROR, "", ex);
                throw new ECBFSError(ERROR_IO_DEVICE);
            }

            // The cache is updated only after the server delete succeeded, so a failed delete
            // leaves the local tree unchanged.
            FileSystemCache.Remove(mmFile.LocalPath);
            var parent = FileSystemCache.GetParent(mmFile.LocalPath);
            if (parent != null)
                parent.RemoveChild(mmFile);

        }

        /// <summary>
        /// Returns one entry per call. The first call creates a child enumerator over the directory
        /// and stores it as the enumeration context; later calls continue from it until
        /// GetNextMatch returns null, and then FileFound is left as it came in.
        /// </summary>
        private void FS_EnumerateDirectory(CallbackFileSystem Sender, CbFsFileInfo DirectoryInfo, ref IntPtr EnumerationContext, string Mask, int Index, bool Restart, ref bool FileFound, ref string FileName, ref ushort FileNameLength, ref string ShortFileName, ref byte ShortFileNameLength, ref DateTime CreationTime, ref DateTime LastAccessTime, ref DateTime LastWriteTime, ref long EndOfFile, ref long AllocationSize, ref CBFS_LARGE_INTEGER FileId, ref UInt32 fileAttributes)
        {
            ClientEntities.WriteLogEntry(EventLogLevel.TRACE);

            try
            {
                DirectoryEnumerationContext dirContext = null;
                // A mask of "*" or "*.*" turns matching off so every child is returned; any other
                // mask is passed on for wildcard matching.
                bool wildcardEnumeration = (Mask != @"*.*") && (Mask != @"*");
                if (EnumerationContext == IntPtr.Zero)
                {
                    var mmDirectory = FileSystemObject.FromIntPtr(DirectoryInfo.HandleContext);
                    dirContext = new DirectoryEnumerationContext(mmDirectory, mmDirectory.GetChildrenEnumerator());
                    EnumerationContext = dirContext.ToIntPtr();
                }
                else
                {
                    dirContext = DirectoryEnumerationContext.FromIntPtr(EnumerationContext);
                }

                var file = dirContext.GetNextMatch(Restart, wildcardEnumeration, Mask);

                if (file != null)
                {
                    FileFound = true;

                    fileInfoType fileInfo = file.GetFileInfo();
                    // The server keeps only a modify time, so all three timestamps report it.
                    CreationTime = fileInfo.fileModifyTime;
                    LastAccessTime = fileInfo.fileModifyTime;
                    LastWriteTime = fileInfo.fileModifyTime;
                    // Folders report zero length and allocation; files report their server size
                    // for both.
                    if (fileInfo.fileType == fileType.Folder)
                    {
                        EndOfFile = 0;
                        AllocationSize = 0;
                    }
                    else
                    {
                        EndOfFile = fileInfo.fileSize;
                        AllocationSize = fileInfo.fileSize;
                    }

                    fileAttributes = file.GetAttributes();

                    FileName = fileInfo.fileName;
                    FileNameLength = (ushort)FileName.Length;
                }
            }
            catch
            {
                throw new ECBFSError(ERROR_IO_DEVICE);
            }
        }

        /// <summary>
        /// Frees the handle created for the enumeration context, as FS_CloseFile does for file
        /// contexts; nothing is freed when no enumeration was started.
        /// </summary>
        private void FS_CloseEnumeration(CallbackFileSystem sender, CbFsFileInfo directoryInfo, IntPtr enumerationContext)
        {
            ClientEntities.WriteLogEntry(EventLogLevel.TRACE);
            if (enumerationContext != IntPtr.Zero)
                ((GCHandle)enumerationContext).Free();
        }

        private void FS_FlushFile(CallbackFileSystem sender, CbFsFileInfo fileInfo)
        {
            ClientEntities.WriteLogEntry(EventLogLevel.TRACE);

            // Flushing only applies to an object already opened with a handle context; otherwise
            // the call does nothing.
            FileSystemObject mmFile = FileSystemObject.FromIntPtr(fileInfo.HandleContext);
            if (mmFile != null)
                mmFile.FlushBuffers();
        }

        /// <summary>
        /// Builds the object from the path alone, so it works for files that are not open; a null
        /// object reports the file as missing.
        /// </summary>
        private void FS_GetFileInfo(CallbackFileSystem sender, string fileName, ref bool FileExists, ref System.DateTime CreationTime, ref System.DateTime LastAccessTime, ref System.DateTime LastWriteTime, ref long EndOfFile, ref long AllocationSize, ref CBFS_LARGE_INTEGER FileId, ref UInt32 fileAttributes, ref string LongFileName, ref ushort LongFileNameLength)
        {
            ClientEntities.WriteLogEntry(EventLogLevel.TRACE);

            var mmFile = FileSystemObjectFactory.CreateFileSystemObject(fileName);
            FileExists = mmFile != null;
            if (FileExists)
            {
                fileInfoType fileInfo = mmFile.GetFileInfo();
                CreationTime = fileInfo.fileModifyTime;
                LastAccessTime = fileInfo.fileModifyTime;
                LastWriteTime = fileInfo.fileModifyTime;
                if (fileInfo.fileType == fileType.Folder)
                {
                    EndOfFile = 0;
                    AllocationSize = 0;
                }
                else
                {
                    EndOfFile = fileInfo.fileSize;
                    AllocationSize = fileInfo.fileSize;
                }
                fileAttributes = mmFile.GetAttributes();
                // The full path passed in is returned as the long file name.
                LongFileName = fileName;
                LongFileNameLength = (ushort)fileName.Length;
            }
        }

        private void FS_SetFileAttributes(CallbackFileSystem Sender, CbFsFileInfo FileInfo, IntPtr FileHandleContext, System.DateTime CreationTime, System.DateTime LastAccessTime, System.DateTime LastWriteTime, uint FileAttributes)
        {
            ClientEntities.WriteLogEntry(EventLogLevel.TRACE);

            // Attributes are only applied through an open handle context; without one the request
            // is ignored without an error.
            FileSystemObject mmFile = FileSystemObject.FromIntPtr(FileInfo.HandleContext);
            if (mmFile != null)
                mmFile.SetAttributes(CreationTime, LastAccessTime, LastWriteTime, FileAttributes);
        }

        /// <summary>
        /// Lookup by file ID is not supported, so every call is refused with access denied.
        /// </summary>
        private void FS_GetFileNameByFileId(CallbackFileSystem Sender, long FileId, ref string FilePath, ref ushort FilePathLength)
        {
            ClientEntities.WriteLogEntry(EventLogLevel.TRACE);

            throw new ECBFSError(ERROR_ACCESS_DENIED);
        }

        private void FS_GetVolumeID(CallbackFileSystem Sender, ref UInt32 VolumeID)
        {
            ClientEntities.WriteLogEntry(EventLogLevel.TRACE);

            // The volume always reports ID 0.
            VolumeID = 0;
        }

        private void FS_GetVolumeLabel(CallbackFileSystem Sender, ref string VolumeLabel)
        {
            ClientEntities.WriteLogEntry(EventLogLevel.TRACE);

            VolumeLabel = "PrivaTix Virtual Drive";
        }

        /// <summary>
        /// The label cannot be changed; the request is accepted and ignored.
        /// </summary>
        private void FS_SetVolumeLabel(CallbackFileSystem Sender, string VolumeLabel)
        {
            ClientEntities.WriteLogEntry(EventLogLevel.TRACE);
        }

        /// <summary>
        /// Fixed byte totals are converted to allocation units by dividing by the mounted
        /// instance's sector size, so this needs _CallbackFileSystem to be set.
        /// </summary>
        private void FS_GetVolumeSize(CallbackFileSystem Sender, ref long TotalAllocationUnits, ref long AvailableAllocationUnits)
        {
            ClientEntities.WriteLogEntry(EventLogLevel.TRACE);

            TotalAllocationUnits = 7516192768L / FileSystem._CallbackFileSystem.SectorSize;
            AvailableAllocationUnits = 3221225472L / FileSystem._CallbackFileSystem.SectorSize;
        }

        private void FS_IsDirectoryEmpty(CallbackFileSystem Sender, string FileName, ref bool IsEmpty)
        {
            ClientEntities.WriteLogEntry(EventLogLevel.TRACE);

            var mmFile = FileSystemObjectFactory.CreateFileSystemObject(FileName);
            // The children are read in full just to count them.
            var children = mmFile.GetChildrenEnumerator().ToList();
            IsEmpty = children.Count == 0;
        }

        /// <summary>
        /// Mount and unmount notifications, including the volume open and close events wired in
        /// Mount, only log.
        /// </summary>
        private void FS_Mount(CallbackFileSystem Sender)
        {
            ClientEntities.WriteLogEntry(EventLogLevel.TRACE);
        }

        private void FS_Unmount(CallbackFileSystem Sender)
        {
            ClientEntities.WriteLogEntry(EventLogLevel.TRACE);
        }


        /// <summary>
        /// Copies the requested range out of fixed-size blocks of FileSystemObject.MEGABYTE bytes
        /// each. For each pass the read position is split into a block index and an offset, and the
        /// copy stops at the end of that block or of the request, whichever comes first. Reading
        /// 100 bytes that start 40 bytes before the end of block 2 copies 40 bytes from block 2 at
        /// that offset, then 60 bytes from block 3 at offset 0.
        /// </summary>
        private void FS_ReadFile(CallbackFileSystem Sender, CbFsFileInfo FileInfo, IntPtr FileHandleContext, long Position, byte[] Buffer, int BytesToRead, ref int BytesRead)
        {
            ClientEntities.WriteLogEntry(EventLogLevel.TRACE);
            try
            {
                var mmFile = FileSystemObject.FromIntPtr(FileHandleContext);
                int bytesCopied = 0;
                while (bytesCopied < BytesToRead)
                {
                    var readPosition = Position + bytesCopied;
                    int bufferBlock = (int)(readPosition / FileSystemObject.MEGABYTE);
                    int blockOffset = (int)(readPosition % FileSystemObject.MEGABYTE);
                    var mmBuffer = mmFile.GetBuffer(bufferBlock, blockOffset);
                    // The last block of a file may be shorter than a full block, so the remaining
                    // count comes from the returned buffer's length.
                    int blockRemaining = mmBuffer.Length - blockOffset;
                    int bufferRemaining = BytesToRead - bytesCopied;
                    int transferLength = bufferRemaining;
                    if (blockRemaining < transferLength)
                        transferLength = blockRemaining;
                    Array.Copy(mmBuffer, blockOffset, Buffer, bytesCopied, transferLength);
                    bytesCopied += transferLength;
                    // The loop also ends at end of file, so BytesRead can be less than BytesToRead
                    // for a read past the end.
                    if ((bytesCopied + Position) >= mmFile.GetFileInfo().fileSize)
                        break;
                }
                BytesRead = bytesCopied;
            }
            catch (Exception ex)
            {
                ClientEntities.WriteLogEntry(EventLogLevel.ERROR, "", ex);
                throw new ECBFSError(ERROR_IO_DEVICE);
            }

        }

        /// <summary>
        /// The access check sits outside the try so a refusal keeps its access-denied code; only
        /// failures inside Write become I/O device errors.
        /// </summary>
        private void FS_WriteFile(CallbackFileSystem Sender, CbFsFileInfo FileInfo, IntPtr FileHandleContext, long Position, byte[] Buffer, int BytesToWrite, ref int BytesWritten)
        {
            ClientEntities.WriteLogEntry(EventLogLevel.TRACE);

            var mmFile = FileSystemObject.FromIntPtr(FileHandleContext) as FileSystemFile;
            if (!mmFile.CanModify())
                throw new ECBFSError(ERROR_ACCESS_DENIED);
            try
            {
                BytesWritten = mmFile.Write(Position, Buffer, BytesToWrite);
            }
            catch (Exception ex)
            {
                ClientEntities.WriteLogEntry(EventLogLevel.ERROR, "", ex);
                throw new ECBFSError(ERROR_IO_DEVICE);
            }

        }

        /// <summary>
        /// Renames or moves on the server, then moves the object in the cache. The rename is
        /// refused if the source is open or cannot be modified, if the destination folder cannot be
        /// modified, or if source and destination are on different devices.
        /// </summary>
        private void FS_RenameOrMove(CallbackFileSystem Sender, CbFsFileInfo FileInfo, string NewFileName)
        {
            ClientEntities.WriteLogEntry(EventLogLevel.TRACE);

            var mmFile = FileSystemObject.FromIntPtr(FileInfo.HandleContext);
            if (mmFile == null)
                mmFile = FileSystemObjectFactory.CreateFileSystemObject(FileInfo.FileName);
            if ((!mmFile.CanModify()) || (mmFile.Open))
                throw new ECBFSError(ERROR_ACCESS_DENIED);



            // The new path is split the same way as in FS_CreateFile into the destination folder
            // and the new name.
            string parentDirectoryName = NewFileName.Substring(0, NewFileName.LastIndexOf('\\'));
            string newFileName = NewFileName.Substring(NewFileName.LastIndexOf('\\') + 1);

            var mmDestinationFolder = FileSystemObjectFactory.CreateFileSystemObject(parentDirectoryName);
            if (!mmDestinationFolder.CanModify())
                throw new ECBFSError(ERROR_ACCESS_DENIED);

            if (mmFile.DeviceInfo.deviceId != mmDestinationFolder.DeviceInfo.deviceId)
                throw new ECBFSError(ERROR_ACCESS_DENIED);

            // A device's root folder already ends with "/", as in FS_CreateFile.
            string destinationPath = mmDestinationFolder.DeviceRelativePath.TrimEnd('/') + @"/" + newFileName;

            // Everything below runs inside ioServiceRequest, so a fault from any step, or an error
            // while updating the cache, is mapped to an ECBFSError.
            ioServiceRequest((ioClient) =>
            {
                try
                {
                    // Deleting this first, because it may be been created as a stand-in during CreateFile.
                    var filesToDelete = new filePathListType { filePath = new string[] { destinationPath } };
                    ioClient.deleteFile(mmFile.DeviceInfo.deviceId, filesToDelete);
                }
                catch (FaultException<ioFaultType> ex)
                {
                    ClientEntities.WriteLogEntry(EventLogLevel.WARN, "Unable to delete '" + destinationPath + "' from server.", ex);
                    // A FileNotFound fault only means nothing was at the destination; any other
                    // fault ends the rename.
                    if (ex.Detail != ioFaultType.FileNotFound)
                        throw;
                }
                ioClient.moveFile(mmFile.DeviceInfo.deviceId, mmFile.DeviceRelativePath, destinationPath);

                // The moved file's info is read back from the server so the new cache entry
                // matches the server.
                fileInfoType childFileInfo = ioClient.getFileInfo(mmFile.DeviceInfo.deviceId, destinationPath);

                // The old entry is removed from the cache and from its cached parent, and any
                // cached entry at the new path is dropped before the new object is added to the
                // destination folder.
                FileSystemCache.Remove(mmFile.LocalPath);
                var parent = FileSystemCache.GetParent(mmFile.LocalPath);
                if (parent != null)
                    parent.RemoveChild(mmFile);

                FileSystemCache.Remove(NewFileName);
                var newChild = FileSystemObjectFactory.CreateFileSystemObject(mmFile.DeviceInfo, childFileInfo, NewFileName);
                ((FileSystemFolder)mmDestinationFolder).AddChild(newChild);
            });

        }

        /// <summary>
        /// Allocation size requests are accepted and ignored.
        /// </summary>
        private void FS_SetAllocationSize(CallbackFileSystem Sender, CbFsFileInfo FileInfo, IntPtr FileHandleContext, long AllocationSize)
        {
            ClientEntities.WriteLogEntry(EventLogLevel.TRACE);
        }

        private void FS_SetEndOfFile(CallbackFileSystem Sender, CbFsFileInfo FileInfo, IntPtr FileHandleContext, long EndOfFile)
        {
            ClientEntities.WriteLogEntry(EventLogLevel.TRACE);

            // Uses the handle context from FileInfo, not the FileHandleContext parameter; without
            // an object the request is ignored.
            FileSystemObject mmFile = FileSystemObject.FromIntPtr(FileInfo.HandleContext);
            if (mmFile != null)
                mmFile.SetEndOfFile(EndOfFile);

        }

        /// <summary>
        /// Ejection is only logged; no cleanup happens here.
        /// </summary>
        private void FS_StorageEjected(CallbackFileSystem Sender)
        {
            ClientEntities.WriteLogEntry(EventLogLevel.TRACE);
        }
        #endregion




        #endregion
    }
}
