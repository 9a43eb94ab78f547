/*
 * Holds the driver name, registration key, Windows error codes and a 30-second timeout, and builds
 * io and sms HTTPS clients that use it as their send timeout.
 */
using System;
using PrivaTix_OS;

namespace LantaZo.VirtualFileSystem
{
    internal static class FileSystemConstants
    {
        public const string CBFS_DRIVER_NAME = "PrivaTix Client Win32 v1";
        public const string CBFS_REGISTRATION_KEY = "YOUR_CBFS_REGISTRATION_KEY";

        // Client OS Error Codes.  See CallbackFS documentation.  
        public const int COMMUNICATION_TIMEOUT_SECONDS = 30;
        public const uint ERROR_FILE_NOT_FOUND  = 0x02;
        public const uint ERROR_ACCESS_DENIED   = 0x05;
        public const uint ERROR_DEVICE_IO       = 0x45D;
        public const uint ERROR_NOT_READY       = 0x15;

        public static LantaZo.io.ioServiceClient ioServiceClient()
        {
            // Each call builds a new client; it is null when the current user has no certificate.
            return LantaZo.io.ioServiceClient.CreateHttps(new TimeSpan(0, 0, COMMUNICATION_TIMEOUT_SECONDS));
        }

        public static LantaZo.sms.smsExternalServiceClient smsExternalServiceClient()
        {
            return LantaZo.sms.smsExternalServiceClient.CreateHttps(new TimeSpan(0, 0, COMMUNICATION_TIMEOUT_SECONDS));
        }
    }
}
