/*
 * Lists form-level states. Its ordinals differ from TenantSyncStatus, so map the two by name, not
 * by cast.
 */
namespace VALNEVIK.OnlinePm.Sync.Client.Status.Views
{
    public enum OverallStatus
    {
        UNDEFINED,
        Error,
        Pending,
        Success
    }
}
