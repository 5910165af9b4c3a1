/*
 * Entry point for one status run. Run passes straight through to the aggregated status service and
 * returns its migration statuses unchanged, keeping no state of its own.
 */
using System.Collections.Generic;
using VALNEVIK.OnlinePm.Sync.Client.Status.Interfaces;

namespace VALNEVIK.OnlinePm.Sync.Client.Status.Services
{
    public class Worker : IWorker
    {
        private readonly IAggregatedStatusService _aggregatedStatusService;

        public Worker(IAggregatedStatusService aggregatedStatusService)
        {
            _aggregatedStatusService = aggregatedStatusService;
        }

        public IList<TenantStatus> Run()
        {
            return _aggregatedStatusService.GetMigrationStatuses();
        }

    }
}
