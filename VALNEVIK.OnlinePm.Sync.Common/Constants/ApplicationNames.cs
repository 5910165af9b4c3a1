/*
 * Display names for the two applications: the sync client service and the client status app.
 */
namespace VALNEVIK.OnlinePm.Sync.Common.Constants
{
    public static class ApplicationNames
    {
        public const string ClientSyncService = "VALNEVIK Sync Client Service";
        public const string ClientStatusApp = "VALNEVIK Client Status";
    }
}
