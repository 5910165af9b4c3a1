namespace VALNEVIK.Central.Common.AppServices
{
    /// <summary>
    /// Log severities in rising order; the names are NLog's level names where they match.
    /// </summary>
    public enum LogSeverity
    {
        Debug,
        Info,
        Warning,
        Error,
        Fatal
    }
}
