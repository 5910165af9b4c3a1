/*
 * Log severity levels numbered from one, so zero matches no member.
 */
namespace VALNEVIK.Common.Model
{
    public enum LogSeverity
    {
        Audit = 1,
        Warning = 2,
        Error = 3
    }
}
