/*
 * Severity levels for log entries, ranked from Debug (0) to Fatal (4).
 */
namespace Audit.Data
{
    public enum LogType
    {
        Debug = 0,
        Info = 1,
        Warning = 2,
        Error = 3,
        Fatal = 4,
    }
}
