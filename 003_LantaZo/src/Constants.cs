namespace LantaZo
{
    /// <summary>
    /// Ordered by severity, from TRACE at 0 to CRASH at 6. The other names are the ones the
    /// callers use for the same levels.
    /// </summary>
    public enum EventLogLevel {TRACE = 0, DEBUG = 1, INFO= 2, WARN = 3, ALERT=4, ERROR=5, CRASH=6,
        Trace = TRACE, Verbose = TRACE, Type_Entering = TRACE, Type_Verbose = TRACE,
        Debug = DEBUG, Type_Diagnostic_Information = DEBUG,
        Info = INFO, Information = INFO,
        Warn = WARN, Warning = WARN, Type_Exclamation = WARN,
        Error = ERROR, Exception = ERROR, Type_Error = ERROR,
        FATAL = CRASH, Fatal = CRASH, Critical = CRASH, Abort = CRASH};
    public enum ShuttleArchiveType { Tar = 1, TarAES = 5, Archive_All = TarAES };
}
