using System;
using System.IO;
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;
using Win32.Kernel32;

namespace PrivaTix_OS
{
	/// <summary>
	/// Raw access to a whole disk (such as \\.\PHYSICALDRIVE1), or to a disk image file standing
	/// in for one, by path. A disk only takes reads and writes of whole sectors at sector
	/// boundaries, so every transfer is widened to whole sectors here and the bytes around a
	/// partial write are read back first; to the caller it is an ordinary byte stream. Length is
	/// the size of the disk; the disk cannot grow.
	/// </summary>
	public class DeviceStream : Stream
	{
		#region Members
		private FileStream BaseStream;
		private long _Position = 0;
		private long? DiskLength = null;
		private const uint IOCTL_DISK_GET_LENGTH_INFO = 0x0007405C;
		#endregion

		#region Constructors
		/// <summary>
		/// Opens the disk for reading and writing, shared with others, as raw disk access needs
		/// (on Windows, administrator rights). A disk's size is asked of the disk itself.
		/// </summary>
		public DeviceStream(string devicePath)
		{
			SectorSize = 512;

			// FileStream refuses Windows device paths, so there the handle is opened directly.
			if (Environment.OSVersion.Platform == PlatformID.Win32NT)
			{
				SafeFileHandle handle = Methods.CreateFile(devicePath, EFileAccess.GenericRead | EFileAccess.GenericWrite, EFileShare.Read | EFileShare.Write, IntPtr.Zero, ECreationDisposition.OpenExisting, 0, IntPtr.Zero);
				if (handle.IsInvalid)
					Marshal.ThrowExceptionForHR(Marshal.GetHRForLastWin32Error());
				long length;
				uint returned;
				if (Methods.DeviceIoControl(handle, IOCTL_DISK_GET_LENGTH_INFO, IntPtr.Zero, 0, out length, 8, out returned, IntPtr.Zero))
					DiskLength = length;
				BaseStream = new FileStream(handle, FileAccess.ReadWrite, 1);
			}
			else
			{
				BaseStream = new FileStream(devicePath, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite, 1);
			}
		}
		#endregion

		#region Properties
		/// <summary>
		/// Bytes per sector; the partition table counts in sectors of this size.
		/// </summary>
		public int SectorSize { get; private set; }

		public override bool CanRead { get { return true; } }
		public override bool CanSeek { get { return true; } }
		public override bool CanWrite { get { return true; } }

		public override long Length
		{
			get { return DiskLength ?? BaseStream.Length; }
		}

		public override long Position
		{
			get { return _Position; }
			set { _Position = value; }
		}
		#endregion

		#region Stream Methods
		public override long Seek(long offset, SeekOrigin origin)
		{
			switch (origin)
			{
				case SeekOrigin.Begin:
					_Position = offset;
					break;
				case SeekOrigin.Current:
					_Position += offset;
					break;
				case SeekOrigin.End:
					_Position = Length + offset;
					break;
			}
			return _Position;
		}

		/// <summary>
		/// Reads up to the end of the disk; returns 0 there.
		/// </summary>
		public override int Read(byte[] buffer, int offset, int count)
		{
			count = (int)Math.Min(count, Math.Max(0, Length - _Position));
			if (count == 0)
				return 0;

			long start = _Position - _Position % SectorSize;
			byte[] sectors = ReadSectors(start, _Position + count - start);
			Array.Copy(sectors, _Position - start, buffer, offset, count);
			_Position += count;
			return count;
		}

		public override void Write(byte[] buffer, int offset, int count)
		{
			if (_Position % SectorSize == 0 && count % SectorSize == 0)
			{
				BaseStream.Seek(_Position, SeekOrigin.Begin);
				BaseStream.Write(buffer, offset, count);
			}
			else
			{
				long start = _Position - _Position % SectorSize;
				byte[] sectors = ReadSectors(start, _Position + count - start);
				Array.Copy(buffer, offset, sectors, _Position - start, count);
				BaseStream.Seek(start, SeekOrigin.Begin);
				BaseStream.Write(sectors, 0, sectors.Length);
			}
			_Position += count;
		}

		/// <summary>
		/// Makes sure everything written is on the disk, not just handed to the system.
		/// </summary>
		public override void Flush()
		{
			BaseStream.Flush(true);
		}

		public override void SetLength(long value)
		{
			throw new NotSupportedException("The size of a disk cannot be changed.");
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && BaseStream != null)
			{
				BaseStream.Close();
				BaseStream = null;
			}
			base.Dispose(disposing);
		}
		#endregion

		#region Private Methods
		/// <summary>
		/// Reads the whole sectors from start that cover length bytes; beyond the end of the disk
		/// the buffer stays zero.
		/// </summary>
		private byte[] ReadSectors(long start, long length)
		{
			byte[] sectors = new byte[(length + SectorSize - 1) / SectorSize * SectorSize];
			BaseStream.Seek(start, SeekOrigin.Begin);
			int read = 0;
			int count;
			while (read < sectors.Length && (count = BaseStream.Read(sectors, read, sectors.Length - read)) > 0)
				read += count;
			return sectors;
		}
		#endregion
	}
}
