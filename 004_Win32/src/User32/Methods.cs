using System;
using System.Runtime.InteropServices;

namespace Win32.User32
{
	public static class Methods
	{
		/// <summary>
		/// Asks for WM_DEVICECHANGE messages about the device described by the DEV_BROADCAST
		/// structure in notificationFilter; returns the notification handle, or zero on failure.
		/// The structure is read during the call, so its buffer may be freed afterwards.
		/// </summary>
		[DllImport("user32.dll", SetLastError = true)]
		public static extern IntPtr RegisterDeviceNotification(IntPtr hRecipient, IntPtr notificationFilter, int flags);

		/// <summary>
		/// Ends the notifications of a handle returned by RegisterDeviceNotification.
		/// </summary>
		[DllImport("user32.dll", SetLastError = true)]
		[return: MarshalAs(UnmanagedType.Bool)]
		public static extern bool UnregisterDeviceNotification(IntPtr handle);

		/// <summary>
		/// cbSize must be set to the struct's marshalled size before the call.
		/// </summary>
		[DllImport("user32.dll")]
		[return: MarshalAs(UnmanagedType.Bool)]
		public static extern bool GetLastInputInfo(ref LASTINPUTINFO plii);
	}

	public static class ConvenienceMethods
	{
		/// <summary>
		/// The tick count (milliseconds since the system started) of the last keyboard or mouse
		/// input in this session; the value changes whenever the user does something.
		/// </summary>
		public static uint GetLastInputTick()
		{
			LASTINPUTINFO lastInputInfo = new LASTINPUTINFO();
			lastInputInfo.cbSize = (uint)Marshal.SizeOf(lastInputInfo);
			Methods.GetLastInputInfo(ref lastInputInfo);
			return lastInputInfo.dwTime;
		}
	}
}
