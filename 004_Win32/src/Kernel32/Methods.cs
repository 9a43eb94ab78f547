using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;

namespace Win32.Kernel32
{
	public static class Methods
	{
		/// <summary>
		/// Needed to open a directory (or a drive root) rather than a file.
		/// </summary>
		private const uint FILE_FLAG_BACKUP_SEMANTICS = 0x02000000;

		/// <summary>
		/// The returned handle is invalid (IsInvalid) on failure; Marshal.GetLastWin32Error tells
		/// why.
		/// </summary>
		[DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
		public static extern SafeFileHandle CreateFile(string lpFileName, EFileAccess dwDesiredAccess, EFileShare dwShareMode, IntPtr lpSecurityAttributes, ECreationDisposition dwCreationDisposition, uint dwFlagsAndAttributes, IntPtr hTemplateFile);

		/// <summary>
		/// With IOCTL_DISK_GET_LENGTH_INFO (0x0007405C) the output is the disk's length in bytes;
		/// returns false on failure, as for a handle that is not a disk.
		/// </summary>
		[DllImport("kernel32.dll", SetLastError = true)]
		[return: MarshalAs(UnmanagedType.Bool)]
		public static extern bool DeviceIoControl(SafeFileHandle hDevice, uint dwIoControlCode, IntPtr lpInBuffer, uint nInBufferSize, out long lpOutBuffer, uint nOutBufferSize, out uint lpBytesReturned, IntPtr lpOverlapped);

		/// <summary>
		/// Opens a directory such as "E:\" for reading, sharing it with other readers and writers,
		/// so that its handle can be registered for device notifications.
		/// </summary>
		public static SafeFileHandle OpenDirectory(string path)
		{
			return CreateFile(path, EFileAccess.GenericRead, EFileShare.Read | EFileShare.Write, IntPtr.Zero, ECreationDisposition.OpenExisting, FILE_FLAG_BACKUP_SEMANTICS, IntPtr.Zero);
		}
	}

	/// <summary>
	/// File helpers built on System.IO, so they work on every platform the client runs on. A path
	/// that does not exist, file or folder, gives FileNotFoundException; a folder that may not be
	/// read gives UnauthorizedAccessException. Paths are written the Windows way ("E:\Docs");
	/// where the separator is '/', the backslashes are turned into it before a file is looked at.
	/// </summary>
	public static class ConvenienceMethods
	{
		/// <summary>
		/// Describes one file or folder. Name is the last part of the path; times are local.
		/// </summary>
		public static MMFileInfo GetFileInfo(string path)
		{
			FileSystemInfo info = new FileInfo(LocalPath(path));
			if (!info.Exists)
			{
				info = new DirectoryInfo(LocalPath(path));
				if (!info.Exists)
					throw new FileNotFoundException("Could not find file '" + path + "'.", path);
			}

			return ToMMFileInfo(info);
		}

		/// <summary>
		/// Describes each file and folder directly inside path, in no particular order.
		/// </summary>
		public static List<MMFileInfo> GetDirectoryInfo(string path)
		{
			try
			{
				return new DirectoryInfo(LocalPath(path)).GetFileSystemInfos().Select(ToMMFileInfo).ToList();
			}
			catch (DirectoryNotFoundException ex)
			{
				throw new FileNotFoundException(ex.Message, path, ex);
			}
		}

		/// <summary>
		/// Opens a file for reading while other programs may still read, write or delete it, as a
		/// backup must read files that are in use.
		/// </summary>
		public static FileStream File_OpenRead(string path)
		{
			return new FileStream(LocalPath(path), FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete);
		}

		/// <summary>
		/// Reads a whole file, opened as File_OpenRead opens it.
		/// </summary>
		public static byte[] File_ReadAllBytes(string path)
		{
			using (FileStream stream = File_OpenRead(path))
			{
				MemoryStream bytes = new MemoryStream();
				stream.CopyTo(bytes);
				return bytes.ToArray();
			}
		}

		private static string LocalPath(string path)
		{
			return path.Replace('\\', Path.DirectorySeparatorChar);
		}

		/// <summary>
		/// Folders have a Length of 0. There is no 8.3 name to be had through System.IO, so
		/// ShortName is empty, as Windows reports it for a name without one.
		/// </summary>
		private static MMFileInfo ToMMFileInfo(FileSystemInfo info)
		{
			MMFileInfo result = new MMFileInfo();
			result.Name = info.Name;
			result.ShortName = "";
			result.Attributes = info.Attributes;
			result.Length = (info is FileInfo) ? (ulong)((FileInfo)info).Length : 0;
			result.CreateTime = info.CreationTime;
			result.ModifyTime = info.LastWriteTime;
			result.AccessTime = info.LastAccessTime;
			return result;
		}
	}
}
