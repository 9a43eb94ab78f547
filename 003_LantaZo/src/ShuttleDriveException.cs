/*
 * Signals a failed write to the Shuttle drive, stopping the whole run.
 */
using System;

namespace LantaZo
{
	public class ShuttleDriveException : Exception
	{
		public ShuttleDriveException(String message, Exception inner)
			: base(message, inner)
		{
		}
	}
}
