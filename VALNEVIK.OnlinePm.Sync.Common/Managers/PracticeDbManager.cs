/*
 * Finds which databases named in a lookup file report a provisioned dataset id, and keeps the
 * shared DatabaseCache loaded so dataset ids map to connection strings. Init loads the connection
 * strings, scans them once, starts a two-second polling timer if any remain, loads the cache and
 * subscribes to lookup-file changes. Each scan runs under one lock: a database reporting a
 * non-empty id is taken off the list, and ids not seen before are returned. On a timer tick those
 * new ids trigger a cache reload and the ProvisionedDataSetIdsUpdated callback. The timer stops
 * itself during a tick and restarts only while strings remain.
 */
namespace VALNEVIK.OnlinePm.Sync.Common.Managers
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Configuration;
    using System.Data.Common;
    using System.Diagnostics.CodeAnalysis;
    using System.IO;
    using System.Linq;
    using System.Threading;

    using VALNEVIK.OnlinePm.Sync.Common.Constants;
    using VALNEVIK.OnlinePm.Sync.Common.Exceptions;
    using VALNEVIK.OnlinePm.Sync.Common.Interfaces;

    using CloudBurst.Service.Common;

    using VALNEVIK.Hubble.SDK;
    using System.Data.SqlClient;

    using ILogger = VALNEVIK.Common.Logging.ILogger;

    public class PracticeDbManager : IPracticeDbManager, IDisposable
    {
        #region private readonly Fields
        private readonly ISyncLogger _logger;
        /// <summary>
        /// Milliseconds; used both as the restart delay and as the period.
        /// </summary>
        const int ProvisioningTimerTickInterval = 2000;
        /// <summary>
        /// Every dataset id found by any scan so far; it only grows, and it lets a rescan tell new
        /// ids from known ones.
        /// </summary>
        private readonly List<Guid> _provisionedDatasetIds = new List<Guid>();
        /// <summary>
        /// Guards ConnStrings, _provisionedDatasetIds and the timer field, so timer ticks,
        /// file-change events and Dispose do not interleave on them.
        /// </summary>
        private readonly object _connStringLock = new object();
        private Timer _provisioningTimer;
        private readonly ISqlHelper _sqlHelper;
        #endregion

        #region Fields & Properties

        /// <summary>
        /// Connection strings of databases not yet found provisioned; RefreshConnectionStrings
        /// fills it and GetProvisionedDataSetId shrinks it.
        /// </summary>
        protected List<string> ConnStrings = new List<string>();

        public event EventHandler DatabaseCacheUpdated;

        /// <summary>
        /// Property is a callback to notify when ProvisionedDataSetIds are updated
        /// </summary>
        public Action<List<Guid>> ProvisionedDataSetIdsUpdated { get; set; }

        #endregion

        #region Constructor

        public PracticeDbManager(ISyncLogger logger, ISqlHelper sqlHelper)
        {
            if (logger == null)
            {
                throw new ArgumentNullException("logger");
            }

            _logger = logger;
            
            _sqlHelper = sqlHelper;

            // An infinite due time means no tick fires until StartTimer is called; callbacks run
            // on thread-pool threads.
            this._provisioningTimer = new Timer(ProvisioningTimerOnElapsed, null, Timeout.Infinite, ProvisioningTimerTickInterval);
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Initialises the Database Manager with connection strings
        /// </summary>
        public void Init()
        {
            try
            {
                _logger.Trace("PracticeDbManager: Init");

                // Order matters: the strings must be loaded before the scan, and the scan must run
                // before deciding whether the timer is needed.
                this.RefreshConnectionStrings();
                this.GetProvisionedDataSetId();

                //refresh databases
                if (this.ConnStrings.Any())
                {
                    this.StartTimer();
                }

                // Logs and throws on failure, so a bad cache load ends Init through the catch
                // below.
                DatabaseCacheLoad(Products.PracticeManagerOnline, true, true);

                // Reached only when every earlier step succeeded, so a failed Init leaves no
                // handler attached.
                DatabaseCache.LookupFileChanged += OnLookupFileChanged;
            }
            catch (Exception ex)
            {
                _logger.Error(ex);
                // Only the message is carried on; the full exception was logged on the line above.
                throw new PracticeDbManagerException(ex.Message);
            }
        }

        #endregion

        #region Methods

        protected virtual string GetDatabaseNameFromConnectionString(string connectionString)
        {
            // The string is parsed without opening a connection; Database is its initial catalog.
            var connection = new SqlConnection(connectionString);
            return connection.Database;
        }

        protected virtual void DatabaseCacheLoad(int product, bool logErrorsAndWarning = false, bool throwExceptions = true)
        {
            // Virtual so a subclass can replace the static cache call.
            DatabaseCache.Load(product, _logger, logErrorsAndWarning, throwExceptions);
        }

        protected virtual LookupFileReadResult LoadLookUpFile(bool logErrorsAndWarning = false, bool throwExceptions = true)
        {
            var lookupFile = new LookupFile(_logger, logErrorsAndWarning, throwExceptions);
            return lookupFile.Load();
        }

        protected virtual string GetRetryLogInterval()
        {
            // ConfigurationManager returns null when the key is absent.
            return ConfigurationManager.AppSettings[AppSettingKeys.RetryLogInterval];
        }

        /// <summary>
        /// Refreshes DatabaseCache by looking for ProvisionedDataSetId in databases not currently registered
        /// </summary>
        protected virtual void ProvisioningTimerOnElapsed(object state)
        {
            _logger.Trace("PracticeDbManager: ProvisioningTimerOnElapsed");

            // Stopping first keeps a slow scan from overlapping the next tick; because the restart
            // comes at the end, the period counts from the end of a scan.
            StopTimer();

            try
            {
                var provisionedDataSetIds = this.GetProvisionedDataSetId();
                // Only ids new to this scan cause a reload. If the scan finds only already tracked
                // ids, the list is empty and nothing reloads, even though those strings were
                // removed.
                if (provisionedDataSetIds.Any())
                {
                    // Default arguments: errors are not logged but are thrown, and the catch below
                    // logs them.
                    DatabaseCacheLoad(Products.PracticeManagerOnline);

                    if (ProvisionedDataSetIdsUpdated != null)
                    {
                        ProvisionedDataSetIdsUpdated(provisionedDataSetIds);
                    }
                }
            }
            catch (Exception ex)
            {
                // Logged only: an exception thrown out of a timer callback would end the process,
                // and the timer is restarted below.
                _logger.Error(ex);
            }

            // Once every string has been removed, the timer stays stopped until a lookup-file
            // change refills the list.
            if (this.ConnStrings.Any())
            {
                this.StartTimer();
            }
        }

        private void StartTimer()
        {
            _logger.Trace("PracticeDbManager: StartTimer");
            // Dispose releases the timer under the same lock, and may run during a tick.
            lock (this._connStringLock)
            {
                // The due time equals the period, so the first tick comes 2000 ms after the
                // restart.
                if (_provisioningTimer != null) _provisioningTimer.Change(ProvisioningTimerTickInterval, ProvisioningTimerTickInterval);
            }
        }

        private void StopTimer()
        {
            _logger.Trace("PracticeDbManager: StopTimer");
            lock (this._connStringLock)
            {
                // An infinite due time disables further ticks; a callback that is already running
                // carries on.
                if (_provisioningTimer != null) _provisioningTimer.Change(Timeout.Infinite, ProvisioningTimerTickInterval);
            }
        }

        /// <summary>
        /// Queries all Databases to attempt to find an existing ProvisionedDataSetId.
        /// Returns all dataSetIds that were not already being tracked. Will attempt to remove any connection strings that provisioning completed on.
        /// </summary>
        protected virtual List<Guid> GetProvisionedDataSetId()
        {
            _logger.Trace("PracticeDbManager: GetProvisionedDataSetId");
            var newlyProvisioned = new HashSet<Guid>();
            lock (this._connStringLock)
            {
                _logger.Trace(string.Format("PracticeDbManager: GetProvisionedDataSetId: {0} connection strings for consideration", ConnStrings.Count));

                // Inspect the databases for any that has provisioned the datasetId, this needs to be cached
                for (int i = ConnStrings.Count - 1; i >= 0; i--)
                {
                    var connStr = ConnStrings[i];

                    try
                    {
                        // One helper is reused for every database, so DatabaseName in the traces
                        // below refers to the string just initialised.
                        _sqlHelper.Initialise(connStr);

                        // Load the dataset id from the database
                        var result = _sqlHelper.ExecuteScalar<Guid?>(Queries.Init.GetProvisionedDatasetId, new DbParameter[0]);

                        // A null or empty GUID means the database is not provisioned yet; its
                        // string stays for the next scan.
                        if (result == null || result.Value == Guid.Empty)
                        {
                            continue;
                        }

                        var dataSetId = result.Value;

                        _logger.Trace(string.Format("PracticeDbManager: GetProvisionedDataSetId: Found dataSetId = {0} for database {1}", dataSetId, _sqlHelper.DatabaseName));

                        // A known id is not reported again, but its string is still removed below.
                        if (!_provisionedDatasetIds.Contains(dataSetId))
                        {
                            _logger.Trace(string.Format("PracticeDbManager: GetProvisionedDataSetId: Newly provisioning dataSetId {0} for database {1}", dataSetId, _sqlHelper.DatabaseName));
                            _provisionedDatasetIds.Add(dataSetId);
                            newlyProvisioned.Add(dataSetId);
                        }

                        // Remove from the list of strings to scan
                        ConnStrings.RemoveAt(i);
                    }
                    catch (Exception ex)
                    {
                        // The failing string is not removed, so it is retried on the next scan,
                        // and the loop moves on to the remaining strings.
                        _logger.Error(ex);
                    }
                }

                _logger.Trace(string.Format("PracticeDbManager: GetProvisionedDataSetId: Now {0} connection strings for consideration", ConnStrings.Count));
            }

            // Empty when this scan found nothing new.
            return newlyProvisioned.ToList();
        }

        /// <summary>
        /// Reads the lookup file for all configured databases and assigns connection
        /// strings to an internal collection.
        /// </summary>
        protected virtual void RefreshConnectionStrings()
        {
            _logger.Trace("PracticeDbManager: RefreshConnectionStrings");
            lock (this._connStringLock)
            {
                // Restores an empty list if the protected field was set to null.
                if (ConnStrings == null)
                {
                    ConnStrings = new List<string>();
                }

                // Load from the Service.Common lookup file, exposes a list of connStrings
                try
                {
                    // Errors are not logged by the reader but are thrown, so a failed read jumps
                    // to the catch before Clear and the previous strings stay.
                    var lookupFile = LoadLookUpFile(false, true);
                    ConnStrings.Clear();

                    foreach (var databaseInfo in lookupFile.Databases)
                    {
                        ConnStrings.Add(databaseInfo.ConnectionString);
                    }
                }
                catch (Exception ex)
                {
                    _logger.Error(ex);
                    // Init wraps this exception again, while OnLookupFileChanged swallows it.
                    throw new PracticeDbManagerException(ex.Message);
                }

                _logger.Trace(string.Format("PracticeDbManager: RefreshConnectionStrings: {0} connection strings loaded", ConnStrings.Count));
            }
        }

        protected virtual void OnLookupFileChanged(object sender, FileSystemEventArgs e)
        {
            _logger.Info("PracticeDbManager: Lookup file changed");

            // The refresh brings back every configured string, including provisioned ones. Their
            // ids are already tracked, so they are not counted again and are taken off the list
            // once more. An unreadable file has been logged and keeps the previous strings, since
            // nothing may be thrown out of the change event.
            try
            {
                RefreshConnectionStrings();
            }
            catch (PracticeDbManagerException)
            {
            }
            // Runs even when the refresh failed, rescanning whatever strings remain.
            GetProvisionedDataSetId();

            if (this.ConnStrings.Any())
            {
                this.StartTimer();
            }

            // Unlike the load in Init, this one logs problems but does not throw them.
            DatabaseCache.Load(Products.PracticeManagerOnline, _logger, true, false);

            // Passes on the original sender and file-system arguments unchanged.
            if (this.DatabaseCacheUpdated != null)
            {
                this.DatabaseCacheUpdated(sender, e);
            }
        }

        public IEnumerable<Guid> GetDataSetIds()
        {
            _logger.Trace("PracticeDbManager: GetDataSetIds");

            var ids = new Collection<Guid>();
            // Copied into a new collection, so callers get a snapshot of the ids in the cache at
            // this moment.
            DatabaseCache.GetDatabaseIds().ToList().ForEach(ids.Add);
            return ids;
        }

        public string ConnectionString(Guid dataSetId)
        {
            _logger.Trace("PracticeDbManager: ConnectionString");
            // Answered from the shared static cache, not from this instance's connection strings.
            return DatabaseCache.GetConnectionString(dataSetId);
        }

        #endregion

        #region Dispose
        private bool _disposed;

        [ExcludeFromCodeCoverage]
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        [ExcludeFromCodeCoverage]
        protected virtual void Dispose(bool disposing)
        {
            // A second call returns here and does nothing.
            if (this._disposed)
            {
                return;
            }

            if (disposing)
            {
                // DatabaseCache is static, so unloading it affects every user of the cache in the
                // process.
                DatabaseCache.Unload();

                DatabaseCache.LookupFileChanged -= OnLookupFileChanged;
                
                // StopTimer takes the same lock again, which a Monitor allows on the owning
                // thread. Setting the field to null makes later StartTimer and StopTimer calls do
                // nothing.
                lock (this._connStringLock)
                {
                    if (this._provisioningTimer != null)
                    {
                        this.StopTimer();
                        this._provisioningTimer.Dispose();
                        this._provisioningTimer = null;
                    }
                }
            }

            this._disposed = true;
        }
        #endregion
    }
}
