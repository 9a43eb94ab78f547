namespace LantaZo
{
    /// <summary>
    /// Ordered by severity, from TRACE at 0 to CRASH at 6.
    /// </summary>
    public enum EventLogLevel {TRACE = 0, DEBUG = 1, INFO= 2, WARN = 3, ALERT=4, ERROR=5, CRASH=6};
    public enum ShuttleArchiveType { Tar = 1, TarAES = 5 };
}
