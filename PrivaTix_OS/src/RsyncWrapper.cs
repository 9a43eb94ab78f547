using System;
using System.IO;
using System.Runtime.InteropServices;

namespace PrivaTix_OS
{
	/// <summary>
	/// Makes rsync deltas with librsync: the server sends the signature of its copy of a file,
	/// and only the delta that turns that copy into the local file is uploaded. The library is
	/// "rsync" (librsync.so.2 on Linux, mapped in PrivaTix_OS.dll.config). Files are read and
	/// written here and only buffers are handed to the library.
	/// </summary>
	public static class RsyncWrapper
	{
		#region librsync

		private const int RS_DONE = 0;
		private const int RS_BLOCKED = 1;

		[StructLayout(LayoutKind.Sequential)]
		private struct rs_buffers_t
		{
			public IntPtr next_in;
			public UIntPtr avail_in;
			public int eof_in;
			public IntPtr next_out;
			public UIntPtr avail_out;
		}

		[DllImport("rsync")]
		private static extern IntPtr rs_loadsig_begin(out IntPtr signature);
		[DllImport("rsync")]
		private static extern int rs_build_hash_table(IntPtr signature);
		[DllImport("rsync")]
		private static extern IntPtr rs_delta_begin(IntPtr signature);
		[DllImport("rsync")]
		private static extern int rs_job_iter(IntPtr job, ref rs_buffers_t buffers);
		[DllImport("rsync")]
		private static extern int rs_job_free(IntPtr job);
		[DllImport("rsync")]
		private static extern void rs_free_sumset(IntPtr signature);
		[DllImport("rsync")]
		private static extern IntPtr rs_strerror(int result);

		#endregion

		private const int BufferSize = 65536;

		/// <summary>
		/// The delta of a device goes to the temporary folder, named after the device; files of
		/// one device are uploaded one at a time, and the caller deletes the delta when done.
		/// </summary>
		public static string GetDeltaFilename(string deviceUuid)
		{
			return Path.Combine(Path.GetTempPath(), deviceUuid + ".delta");
		}

		/// <summary>
		/// Writes to deltaFile (replacing it) the delta that turns the file signatureFile was made
		/// from into sourceFile. sourceFile may be in use by other programs.
		/// </summary>
		public static void CreateDelta(string signatureFile, string sourceFile, string deltaFile)
		{
			IntPtr signature = IntPtr.Zero;
			try
			{
				using (FileStream signatureStream = File.OpenRead(signatureFile))
				{
					RunJob(rs_loadsig_begin(out signature), signatureStream, null);
				}
				CheckResult(rs_build_hash_table(signature), "Building the signature hash table");

				using (FileStream sourceStream = Win32.Kernel32.ConvenienceMethods.File_OpenRead(sourceFile))
				using (FileStream deltaStream = new FileStream(deltaFile, FileMode.Create, FileAccess.Write))
				{
					RunJob(rs_delta_begin(signature), sourceStream, deltaStream);
				}
			}
			finally
			{
				if (signature != IntPtr.Zero)
					rs_free_sumset(signature);
			}
		}

		/// <summary>
		/// Feeds input to the job and writes what it gives back to output (if any) until the job
		/// is done; the job is freed in any case.
		/// </summary>
		private static void RunJob(IntPtr job, Stream input, Stream output)
		{
			byte[] inBuffer = new byte[BufferSize];
			byte[] outBuffer = new byte[BufferSize];
			GCHandle inHandle = GCHandle.Alloc(inBuffer, GCHandleType.Pinned);
			GCHandle outHandle = GCHandle.Alloc(outBuffer, GCHandleType.Pinned);
			try
			{
				rs_buffers_t buffers = new rs_buffers_t();
				int result;
				do
				{
					// Input left over from the last call stays where next_in points.
					if (buffers.eof_in == 0 && buffers.avail_in == UIntPtr.Zero)
					{
						int read = input.Read(inBuffer, 0, inBuffer.Length);
						buffers.next_in = inHandle.AddrOfPinnedObject();
						buffers.avail_in = (UIntPtr)read;
						buffers.eof_in = (read == 0) ? 1 : 0;
					}
					buffers.next_out = outHandle.AddrOfPinnedObject();
					buffers.avail_out = (UIntPtr)outBuffer.Length;

					result = rs_job_iter(job, ref buffers);

					int produced = outBuffer.Length - (int)buffers.avail_out;
					if (output != null && produced > 0)
						output.Write(outBuffer, 0, produced);
				}
				while (result == RS_BLOCKED);

				CheckResult(result, "Running the rsync job");
			}
			finally
			{
				inHandle.Free();
				outHandle.Free();
				rs_job_free(job);
			}
		}

		private static void CheckResult(int result, string what)
		{
			if (result != RS_DONE)
				throw new IOException(what + " failed: " + Marshal.PtrToStringAnsi(rs_strerror(result)));
		}
	}
}
