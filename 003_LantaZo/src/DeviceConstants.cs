/*
 * Fixed numeric limits, as compile-time constants, for transfer and file sizes, path component
 * length, retry counts and waits, and minimum drive size.
 */
namespace LantaZo
{
    public static class DeviceConstants
    {
        public const int MAX_TRANSFER_BYTES = 1048576;

        public const ulong MAX_FILE_LENGTH = 3221225472;

        public const int MAX_FILE_PATH_COMPONENT_BYTES = 255;

        public const int MAX_FILE_SYNCHRONIZATION_RETRY_COUNT = 8;

        public const int TRANSACTION_MIN_FILE_LENGTH = 5120;

        public const uint MINIMUM_DRIVE_SIZE = 16777216;
                         
        public const int OPEN_MAX_RETRY_COUNT = 10;

        public const int OPEN_RETRY_WAIT_TIME_MS = 250;
    }
}
