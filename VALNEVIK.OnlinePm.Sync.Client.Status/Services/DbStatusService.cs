/*
 * Builds a sync status summary for each practice dataset. GetSyncEnabledDbsInfo gets every dataset
 * id from the practice database manager. GetDatabaseInfo then opens one SQL connection per dataset
 * and reads, through the DAO, its sync-enabled flag, its status-check result and its encrypted
 * refresh token. DAO exceptions are logged and replaced by defaults, so one failing database only
 * lowers its own status and the scan continues. A stored status is passed on only when the service
 * is initialised and the stale-synchronisation policy accepts its LastUpdate.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using VALNEVIK.OnlinePm.Sync.Client.Status.Interfaces;
using VALNEVIK.OnlinePm.Sync.Client.Status.Models;
using VALNEVIK.OnlinePm.Sync.Common;
using VALNEVIK.OnlinePm.Sync.Common.Interfaces;

namespace VALNEVIK.OnlinePm.Sync.Client.Status.Services
{
    public class DbStatusService : IDbStatusService
    {
        private IPracticeDbManager _practiceDbManager;
        private readonly IDbStatusDao _dbStatusDao;
        private readonly IStaleSynchronisationPolicy _staleSynchronisationPolicy;
        private readonly IStatelessSqlHelper _statelessSqlHelper;
        private readonly ISyncLogger _logger;

        public DbStatusService(
            IPracticeDbManager practiceDbManager,
            IStatelessSqlHelper statelessSqlHelper,
            IDbStatusDao dbStatusDao,
            IStaleSynchronisationPolicy staleSynchronisationPolicy,
            ISyncLogger logger)
        {
            _practiceDbManager = practiceDbManager;
            _statelessSqlHelper = statelessSqlHelper;
            _dbStatusDao = dbStatusDao;
            _staleSynchronisationPolicy = staleSynchronisationPolicy;
            _logger = logger;
        }

        public IList<DatabaseInfo> GetSyncEnabledDbsInfo()
        {
            var dataSetIds = _practiceDbManager.GetDataSetIds();
            // The Select is lazy, so GetDatabaseInfo runs for each id only when ToList enumerates
            // it. The Where then drops datasets whose flag was false, including those whose flag
            // query threw.
            var databases = dataSetIds.Select(id => GetDatabaseInfo(id));
            var syncEnabledDatabases = databases.Where(d => d.IsSyncEnabled);
            return syncEnabledDatabases.ToList();
        }

        /// <summary>
        /// Returns one of three shapes. Sync disabled gives status Unknown and no token. Enabled
        /// but uninitialised or stale gives status Unknown with the token. Enabled and fresh gives
        /// the token and the stored status.
        /// </summary>
        internal DatabaseInfo GetDatabaseInfo(Guid datasetId)
        {
            string connectionString = _practiceDbManager.ConnectionString(datasetId);
            string datasetName;
            // Status stays Unknown unless every check below passes, and the token stays empty if
            // its query throws.
            SyncStatus status = SyncStatus.Unknown;
            bool isSyncEnabled = false;
            string refreshTokenCrypt = "";

            using (var connection = _statelessSqlHelper.GetConnection(connectionString))
            {
                // The dataset name is the database name from the connection, not a value queried
                // from the dataset.
                datasetName = connection.Database;
                // GetIsSyncEnabled reports a failing flag query as false, so the dataset takes the
                // disabled path and is later filtered out.
                isSyncEnabled = GetIsSyncEnabled(connection);

                if (!isSyncEnabled)
                {
                    return new DatabaseInfo
                    {
                        DatasetId = datasetId,
                        DatasetName = datasetName,
                        ConnectionString = connectionString,
                        Status = status,
                        IsSyncEnabled = isSyncEnabled
                    };
                }

                // This seed survives if the status query throws. Its SyncStatus is Unknown rather
                // than null, so the service still counts as initialised. LastUpdate is then null,
                // and the stale policy alone decides whether Unknown is returned.
                var statusCheck = new StatusCheckResultDto {SyncStatus = SyncStatus.Unknown};
                try
                {
                    statusCheck = _dbStatusDao.GetStatusCheckResult(connection);
                }
                catch (Exception ex)
                {
                    _logger.Error(new ApplicationException("DbStatusService: GetSyncStatusForStatusApp query resulted in Exception throw for DatasetId = " + datasetId, ex));
                }

                try
                {
                    refreshTokenCrypt = _dbStatusDao.GetRefreshTokenCrypt(connection);
                }
                catch (Exception ex)
                {
                    _logger.Error(new ApplicationException("DbStatusService: GetPracticeMyValnevikSettingsModelXml query resulted in Exception throw for DatasetId = " + datasetId, ex));
                }

                var isSyncServiceInitialised = IsSyncServiceInitialised(statusCheck);
                // The policy gets the raw LastUpdate string and the same connection. It runs even
                // when the service is not initialised.
                var isSynchronisationStale = _staleSynchronisationPolicy.IsStale(statusCheck.LastUpdate, connection);

                if (!isSyncServiceInitialised)
                {
                    _logger.Warn("DbStatusService: Status Info returned was null - sync service may have not initialised yet for DatasetId = " + datasetId);
                }

                if (isSynchronisationStale)
                {
                    _logger.Warn("DbStatusService: Last Status Update has elapsed MinUpdateInterval for DatasetId = " + datasetId);
                }

                // Both warnings are logged before this combined check, so a dataset that is both
                // uninitialised and stale logs two warnings.
                if (!isSyncServiceInitialised || isSynchronisationStale)
                {
                    return new DatabaseInfo
                    {
                        DatasetId = datasetId,
                        DatasetName = datasetName,
                        ConnectionString = connectionString,
                        Status = status,
                        IsSyncEnabled = isSyncEnabled,
                        RefreshTokenCrypt = refreshTokenCrypt
                    };
                }

                // Reading Value cannot fail here, because the branch above returned whenever
                // SyncStatus was null.
                status = statusCheck.SyncStatus.Value;
            }

            // Reached only for enabled, initialised, non-stale datasets, after the connection has
            // been disposed.
            return new DatabaseInfo
            {
                DatasetId = datasetId,
                DatasetName = datasetName,
                ConnectionString = connectionString,
                Status = status,
                IsSyncEnabled = isSyncEnabled,
                RefreshTokenCrypt = refreshTokenCrypt
            };
        }

        /// <summary>
        /// Null means no status has been written yet; any non-null value, Unknown included, counts
        /// as initialised.
        /// </summary>
        private bool IsSyncServiceInitialised(StatusCheckResultDto statusCheck)
        {
            return statusCheck.SyncStatus != null;
        }

        /// <summary>
        /// Logs any DAO exception and returns false, so the caller treats the dataset as disabled.
        /// </summary>
        private bool GetIsSyncEnabled(SqlConnection connection)
        {
            try
            {
                return _dbStatusDao.GetSyncEnabled(connection);
            }
            catch (Exception ex)
            {
                _logger.Error(new ApplicationException("GetSyncEnabled failed", ex));
                return false;
            }
        }
    }
}
