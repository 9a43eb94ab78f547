/*
 * Holds one file's names, attributes, byte length and creation, modification and access times,
 * laid out sequentially with Unicode strings.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace Win32.Kernel32
{
	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
	public struct MMFileInfo
	{
		public string Name;
		public string ShortName;
		public FileAttributes Attributes;
		public ulong Length;

		public DateTime CreateTime;
		public DateTime ModifyTime;
		public DateTime AccessTime;
	}
}
