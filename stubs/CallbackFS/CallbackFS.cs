// Stand-in for the CallbackFS SDK, the commercial virtual-drive driver SDK that LantaZo's
// VirtualFileSystem is written against (the kernel driver and its .NET API can't be had here).
// It has only the members the client calls. It holds the callbacks the client hands it, and it
// keeps the SDK's licence check: this stand-in knows no registration key, so, like an unregistered
// SDK, it refuses to create storage (and to install the driver) whatever key is set.
using System;

namespace CallbackFS
{
    public delegate void CbFsMountEvent(CallbackFileSystem Sender);
    public delegate void CbFsUnmountEvent(CallbackFileSystem Sender);
    public delegate void CbFsOpenVolumeEvent(CallbackFileSystem Sender);
    public delegate void CbFsCloseVolumeEvent(CallbackFileSystem Sender);
    public delegate void CbFsStorageEjectedEvent(CallbackFileSystem Sender);
    public delegate void CbFsGetVolumeSizeEvent(CallbackFileSystem Sender, ref long TotalAllocationUnits, ref long AvailableAllocationUnits);
    public delegate void CbFsGetVolumeLabelEvent(CallbackFileSystem Sender, ref string VolumeLabel);
    public delegate void CbFsSetVolumeLabelEvent(CallbackFileSystem Sender, string VolumeLabel);
    public delegate void CbFsGetVolumeIdEvent(CallbackFileSystem Sender, ref uint VolumeID);
    public delegate void CbFsCreateFileEvent(CallbackFileSystem Sender, string FileName, uint DesiredAccess, uint FileAttributes, uint ShareMode, ref IntPtr FileHandleContext);
    public delegate void CbFsOpenFileEvent(CallbackFileSystem Sender, string FileName, uint DesiredAccess, uint ShareMode, ref IntPtr FileHandleContext);
    public delegate void CbFsCloseFileEvent(CallbackFileSystem Sender, CbFsFileInfo FileInfo, IntPtr FileHandleContext);
    public delegate void CbFsGetFileInfoEvent(CallbackFileSystem Sender, string FileName, ref bool FileExists, ref DateTime CreationTime, ref DateTime LastAccessTime, ref DateTime LastWriteTime, ref long EndOfFile, ref long AllocationSize, ref CBFS_LARGE_INTEGER FileId, ref uint FileAttributes, ref string LongFileName, ref ushort LongFileNameLength);
    public delegate void CbFsEnumerateDirectoryEvent(CallbackFileSystem Sender, CbFsFileInfo DirectoryInfo, ref IntPtr EnumerationContext, string Mask, int Index, bool Restart, ref bool FileFound, ref string FileName, ref ushort FileNameLength, ref string ShortFileName, ref byte ShortFileNameLength, ref DateTime CreationTime, ref DateTime LastAccessTime, ref DateTime LastWriteTime, ref long EndOfFile, ref long AllocationSize, ref CBFS_LARGE_INTEGER FileId, ref uint FileAttributes);
    public delegate void CbFsCloseEnumerationEvent(CallbackFileSystem Sender, CbFsFileInfo DirectoryInfo, IntPtr EnumerationContext);
    public delegate void CbFsSetAllocationSizeEvent(CallbackFileSystem Sender, CbFsFileInfo FileInfo, IntPtr FileHandleContext, long AllocationSize);
    public delegate void CbFsSetEndOfFileEvent(CallbackFileSystem Sender, CbFsFileInfo FileInfo, IntPtr FileHandleContext, long EndOfFile);
    public delegate void CbFsSetFileAttributesEvent(CallbackFileSystem Sender, CbFsFileInfo FileInfo, IntPtr FileHandleContext, DateTime CreationTime, DateTime LastAccessTime, DateTime LastWriteTime, uint FileAttributes);
    public delegate void CbFsCanFileBeDeletedEvent(CallbackFileSystem Sender, CbFsFileInfo FileInfo, ref bool CanBeDeleted);
    public delegate void CbFsDeleteFileEvent(CallbackFileSystem Sender, CbFsFileInfo FileInfo);
    public delegate void CbFsRenameOrMoveFileEvent(CallbackFileSystem Sender, CbFsFileInfo FileInfo, string NewFileName);
    public delegate void CbFsReadFileEvent(CallbackFileSystem Sender, CbFsFileInfo FileInfo, IntPtr FileHandleContext, long Position, byte[] Buffer, int BytesToRead, ref int BytesRead);
    public delegate void CbFsWriteFileEvent(CallbackFileSystem Sender, CbFsFileInfo FileInfo, IntPtr FileHandleContext, long Position, byte[] Buffer, int BytesToWrite, ref int BytesWritten);
    public delegate void CbFsIsDirectoryEmptyEvent(CallbackFileSystem Sender, string FileName, ref bool IsEmpty);
    public delegate void CbFsFlushFileEvent(CallbackFileSystem Sender, CbFsFileInfo FileInfo);
    public delegate void CbFsGetFileNameByFileIdEvent(CallbackFileSystem Sender, long FileId, ref string FilePath, ref ushort FilePathLength);

    /// <summary>
    /// An error of the driver; ErrorCode is a Windows error code.
    /// </summary>
    public class ECBFSError : Exception
    {
        public uint ErrorCode { get; private set; }

        public ECBFSError(uint errorCode)
            : this("CallbackFS error " + errorCode, errorCode)
        {
        }

        public ECBFSError(string message, uint errorCode)
            : base(message)
        {
            ErrorCode = errorCode;
        }
    }

    /// <summary>
    /// A file or directory of the drive as the driver passes it to a callback.
    /// </summary>
    public class CbFsFileInfo
    {
        public string FileName { get; private set; }
        /// <summary>
        /// The context the file was opened with (set by OnCreateFile/OnOpenFile).
        /// </summary>
        public IntPtr HandleContext { get; set; }

        public CbFsFileInfo(string fileName)
        {
            FileName = fileName;
        }
    }

    public struct CBFS_LARGE_INTEGER
    {
        public long QuadPart;
    }

    /// <summary>
    /// File attribute bits (the Windows FILE_ATTRIBUTE_* values).
    /// </summary>
    [Flags]
    public enum FileAttributeEnumeratorType : uint
    {
        ReadOnly = 0x1,
        Hidden = 0x2,
        SystemFile = 0x4,
        Directory = 0x10,
    }

    /// <summary>
    /// Status of the driver's service.
    /// </summary>
    public struct SERVICE_STATUS
    {
        public uint serviceType;
        public uint currentState;
        public uint controlsAccepted;
        public uint win32ExitCode;
        public uint serviceSpecificExitCode;
        public uint checkPoint;
        public uint waitHint;
    }

    /// <summary>
    /// One virtual file system: the callbacks that serve it, its storage and its mounting points.
    /// </summary>
    public class CallbackFileSystem
    {
        /// <summary>
        /// The error the SDK gives while it is not registered (ERROR_ACCESS_DENIED).
        /// </summary>
        private const uint ERROR_ACCESS_DENIED = 5;
        private const uint ERROR_INVALID_FUNCTION = 1;

        private static string RegistrationKey;

        public CbFsMountEvent OnMount;
        public CbFsUnmountEvent OnUnmount;
        public CbFsOpenVolumeEvent OnOpenVolume;
        public CbFsCloseVolumeEvent OnCloseVolume;
        public CbFsStorageEjectedEvent OnStorageEjected;
        public CbFsGetVolumeSizeEvent OnGetVolumeSize;
        public CbFsGetVolumeLabelEvent OnGetVolumeLabel;
        public CbFsSetVolumeLabelEvent OnSetVolumeLabel;
        public CbFsGetVolumeIdEvent OnGetVolumeId;
        public CbFsCreateFileEvent OnCreateFile;
        public CbFsOpenFileEvent OnOpenFile;
        public CbFsCloseFileEvent OnCloseFile;
        public CbFsGetFileInfoEvent OnGetFileInfo;
        public CbFsEnumerateDirectoryEvent OnEnumerateDirectory;
        public CbFsCloseEnumerationEvent OnCloseEnumeration;
        public CbFsSetAllocationSizeEvent OnSetAllocationSize;
        public CbFsSetEndOfFileEvent OnSetEndOfFile;
        public CbFsSetFileAttributesEvent OnSetFileAttributes;
        public CbFsCanFileBeDeletedEvent OnCanFileBeDeleted;
        public CbFsDeleteFileEvent OnDeleteFile;
        public CbFsRenameOrMoveFileEvent OnRenameOrMoveFile;
        public CbFsReadFileEvent OnReadFile;
        public CbFsWriteFileEvent OnWriteFile;
        public CbFsIsDirectoryEmptyEvent OnIsDirectoryEmpty;
        public CbFsFlushFileEvent OnFlushFile;
        public CbFsGetFileNameByFileIdEvent OnGetFileNameByFileId;

        public bool ShortFileNameSupport { get; set; }

        public ushort SectorSize { get; set; }

        public CallbackFileSystem()
        {
            SectorSize = 512;
        }

        public static void SetRegistrationKey(string key)
        {
            RegistrationKey = key;
        }

        /// <summary>
        /// Installing the driver needs a registered SDK.
        /// </summary>
        public static void Install(string cabFileName, string productName, bool supportPnP, uint modulesToInstall, ref uint rebootNeeded)
        {
            throw NotRegistered();
        }

        public static void Uninstall(string cabFileName, string productName, ref uint rebootNeeded)
        {
            throw NotRegistered();
        }

        /// <summary>
        /// The driver module is not installed on this machine.
        /// </summary>
        public static void GetModuleStatus(string productName, int module, ref bool installed, ref int fileVersionHigh, ref int fileVersionLow, ref SERVICE_STATUS serviceStatus)
        {
            installed = false;
            fileVersionHigh = 0;
            fileVersionLow = 0;
            serviceStatus = new SERVICE_STATUS();
        }

        public void CreateStorage()
        {
            throw NotRegistered();
        }

        // Storage is never created (see CreateStorage), so these have none to work on.
        public void DeleteStorage(bool forceUnmount)
        {
            throw NoStorage();
        }

        public void AddMountingPoint(string mountingPoint, uint flags, object authenticationId)
        {
            throw NoStorage();
        }

        public void MountMedia(int timeout)
        {
            throw NoStorage();
        }

        public void UnmountMedia(bool forceUnmount)
        {
            throw NoStorage();
        }

        public void SetFileSystemName(string fileSystemName)
        {
            throw NoStorage();
        }

        private static ECBFSError NoStorage()
        {
            return new ECBFSError("The storage has not been created.", ERROR_INVALID_FUNCTION);
        }

        private static ECBFSError NotRegistered()
        {
            return new ECBFSError("CallbackFS is not registered: the registration key '" + RegistrationKey + "' is not valid.", ERROR_ACCESS_DENIED);
        }
    }
}
