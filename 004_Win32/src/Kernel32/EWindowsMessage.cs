namespace Win32.Kernel32
{
	public enum EWindowsMessageResult
	{
		BroadcastQueryDeny = 0x424D5144,
	}
	public enum EWindowsMessage
	{
		DeviceChange = 0x0219,            //WM_DEVICECHANGE
	}
}
