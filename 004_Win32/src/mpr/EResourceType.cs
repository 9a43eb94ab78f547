//http://msdn.microsoft.com/en-us/library/aa385394(VS.85).aspx

namespace Win32.mpr
{
	/// <summary>
	/// Backed by uint so RESOURCETYPE_UNKNOWN, which has all 32 bits set, fits alongside the small
	/// codes.
	/// </summary>
	public enum EResourceType : uint
	{
		RESOURCETYPE_ANY = 0x00000000,
		RESOURCETYPE_DISK = 0x00000001,
		RESOURCETYPE_PRINT = 0x00000002,
		RESOURCETYPE_RESERVED = 0x00000008,
		RESOURCETYPE_UNKNOWN = 0xFFFFFFFF
	}
}
