/*
 * Sequential-layout copies of the Win32 FILETIME and SECURITY_ATTRIBUTES structures, where
 * bInheritHandle is marshalled as a 4-byte BOOL.
 */
using System;
using System.Runtime.InteropServices;

namespace Win32.Kernel32
{
	[StructLayout(LayoutKind.Sequential)]
	public struct FILETIME
	{
		public uint dwLowDateTime;
		public uint dwHighDateTime;
	};

	[StructLayout(LayoutKind.Sequential)]
	public struct SECURITY_ATTRIBUTES
	{
		public uint nLength;
		public IntPtr lpSecurityDescriptor;
		[MarshalAs(UnmanagedType.Bool)]
		public bool bInheritHandle;
	}
}
