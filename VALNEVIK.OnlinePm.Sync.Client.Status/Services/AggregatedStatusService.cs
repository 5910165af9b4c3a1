/*
 * Builds the per-tenant status list shown by the status app: one TenantStatus per sync-enabled
 * dataset, in the order the DB status service returns them. Each dataset costs one Sync API call
 * unless it is stopped or its status is unknown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.OnlinePm.Sync.Client.Status.Interfaces;
using VALNEVIK.OnlinePm.Sync.Client.Status.Models;
using VALNEVIK.OnlinePm.Sync.Common;
using VALNEVIK.OnlinePm.Sync.Common.Interfaces;

namespace VALNEVIK.OnlinePm.Sync.Client.Status.Services
{
    /// <summary>
    /// Combines each sync-enabled dataset's stored sync status with its broker queue state from the
    /// Sync API. A dataset whose check throws is in error; the others are still checked.
    /// </summary>
    public class AggregatedStatusService : IAggregatedStatusService
    {
        private readonly IDbStatusService _dbStatusService;
        private readonly ISyncApiService _syncApiService;
        private readonly ISyncLogger _logger;

        public AggregatedStatusService(IDbStatusService dbStatusService, ISyncApiService syncApiService, ISyncLogger logger)
        {
            _dbStatusService = dbStatusService;
            _syncApiService = syncApiService;
            _logger = logger;
        }

        public IList<TenantStatus> GetMigrationStatuses()
        {
            // ToList runs every check now, so the list is complete before it is returned.
            return _dbStatusService.GetSyncEnabledDbsInfo().Select(GetTenantStatus).ToList();
        }

        private TenantStatus GetTenantStatus(DatabaseInfo database)
        {
            // Starts as Error, so a check that throws, a stopped dataset and an unknown status all
            // report Error.
            var tenantStatus = new TenantStatus { TenantId = database.DatasetId, DatasetName = database.DatasetName, Status = TenantSyncStatus.Error };
            try
            {
                if (database.Status != SyncStatus.Stopped && database.Status != SyncStatus.Unknown)
                {
                    var queue = _syncApiService.GetBrokerProcessingQueueStatus(database.DatasetId, database.RefreshTokenCrypt).Status;
                    // An Error queue wins even while migrating. After that, migrating or a Pending
                    // queue gives Pending, an Empty queue gives Success, and anything else gives
                    // Error. For example, a migrating dataset with an Empty queue shows Pending,
                    // not Success.
                    tenantStatus.Status = queue == BrokerProcessingQueueStatus.Error ? TenantSyncStatus.Error
                        : database.Status == SyncStatus.Migrating || queue == BrokerProcessingQueueStatus.Pending ? TenantSyncStatus.Pending
                        : queue == BrokerProcessingQueueStatus.Empty ? TenantSyncStatus.Success
                        : TenantSyncStatus.Error;
                }
            }
            catch (Exception ex)
            {
                // Logged with the dataset id and swallowed, so one failing tenant does not hide
                // the rest.
                _logger.Error(new ApplicationException("AggregatedStatusService: status check failed for DatasetId = " + database.DatasetId, ex));
            }

            return tenantStatus;
        }
    }
}
