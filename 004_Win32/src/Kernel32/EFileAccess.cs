/*
 * Flags for the generic access rights that can be combined in a CreateFile access mask.
 */
using System;

namespace Win32.Kernel32
{
	[Flags]
	public enum EFileAccess : uint
	{
		GenericRead = 0x80000000,
		GenericWrite = 0x40000000,
		GenericExecute = 0x20000000,
		GenericAll = 0x10000000,
	}
}
