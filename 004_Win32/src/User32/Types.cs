using System;
using System.Runtime.InteropServices;

namespace Win32.User32
{
	public static class Constants
	{
		public const int WM_USER = 0x400;
		public const int WM_APP = 0x8000;
		public const int WM_DEVICECHANGE = (int)Kernel32.EWindowsMessage.DeviceChange;
		public const int DEVICE_NOTIFY_WINDOW_HANDLE = 0x00000000;
	}

	public enum EDeviceType
	{
		OEM = 0x00000000,  // OEM or IEEE1284 device
		Volume = 0x00000002,  // Logical volume
		DbtVolume = Volume,
		Port = 0x00000003,  // Serial or parallel port
		DeviceInterface = 0x00000005,  // Device interface class
		Handle = 0x00000006,  // File system handle
		DbtHandle = Handle,
	}
	public enum EDeviceEvent
	{
		DeviceNodesChanged = 0x0007,      //DBT_DEVNODES_CHANGED
		DbtDevnodesChanged = DeviceNodesChanged,
		Arrival = 0x8000,      // system detected a new device
		DbtDeviceArrival = Arrival,
		QueryRemove = 0x8001,      // Preparing to remove (any program can disable the removal)
		DbtDeviceQueryRemove = QueryRemove,
		QueryRemoveFailed = 0x8002,      // removal aborted
		RemovePending = 0x8003,      // about to remove, still avail.
		RemoveComplete = 0x8004,      // device is gone
		DbtDeviceRemoveComplete = RemoveComplete,
		DeviceTypeSpecific = 0x8005,      // type specific event
	}

	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
	public struct DEV_BROADCAST_VOLUME
	{
		public int dbcv_size;
		public int dbcv_devicetype;
		public int dbcv_reserved;
		public int dbcv_unitmask;
	}

	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
	public struct DEV_BROADCAST_HANDLE
	{
		public int dbch_size;
		public int dbch_devicetype;
		public int dbch_reserved;
		public IntPtr dbch_handle;
		public IntPtr dbch_hdevnotify;
		public Guid dbch_eventguid;
		public int dbch_nameoffset;
		public byte dbch_data;
		public byte dbch_data1;
	}

	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
	public struct LASTINPUTINFO
	{
		public uint cbSize;
		public uint dwTime;
	}
}
