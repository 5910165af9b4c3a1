/*
 * Parameter names for sync SQL; only the status name carries the @ prefix, and
 * Status.SetSyncStatus embeds it directly as its value.
 */
namespace VALNEVIK.OnlinePm.Sync.Common.Constants
{
    public static class SqlParameters
    {
        public const string MinVersionParameterName = "version";
        public const string MaxVersionParameterName = "maxVer";
        public const string SyncStatusParameterName = "@syncStatus";
    }
}
