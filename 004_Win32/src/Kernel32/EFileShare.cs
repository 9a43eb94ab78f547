/*
 * Sharing-mode flags that can be combined; None (zero) permits no sharing.
 */
using System;

namespace Win32.Kernel32
{
	[Flags]
	public enum EFileShare : uint
	{
		None = 0x00000000,
		Read = 0x00000001,
		Write = 0x00000002,
		Delete = 0x00000004,
	}
}
