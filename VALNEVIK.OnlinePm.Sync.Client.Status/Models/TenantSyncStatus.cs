/*
 * Lists per-tenant sync states; UNDEFINED comes first, so it is the default value.
 */
namespace VALNEVIK.OnlinePm.Sync.Client.Status.Models
{
    public enum TenantSyncStatus
    {
        UNDEFINED,
        Success,
        Pending,
        Error
    }
}
