/*
 * Maps each CreateFile creation disposition choice to its numeric Win32 value.
 */
namespace Win32.Kernel32
{
	public enum ECreationDisposition : uint
	{
		New = 1,
		CreateAlways = 2,
		OpenExisting = 3,
		OpenAlways = 4,
		TruncateExisting = 5,
	}
}
