/*
 * Declares a service that returns tenant migration statuses as a TenantStatus list.
 */
using System.Collections.Generic;
using VALNEVIK.OnlinePm.Sync.Client.Status.Services;

namespace VALNEVIK.OnlinePm.Sync.Client.Status.Interfaces
{
    public interface IAggregatedStatusService
    {
        IList<TenantStatus> GetMigrationStatuses();
    }
}
