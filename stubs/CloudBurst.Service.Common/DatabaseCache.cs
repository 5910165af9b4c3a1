// Stand-in for the maker's CloudBurst.Service.Common library, which can't be had: only the members
// this project calls. The lookup file is read through VALNEVIK.Central.Common.AppServices'
// LookupConnectionManager (the "LookUpXMLPath" app setting); the cache maps each data set id
// provisioned for a product to the connection string of its database.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Reflection;
using VALNEVIK.Central.Common.AppServices;
using VALNEVIK.Common.Logging;

namespace CloudBurst.Service.Common
{
    public class LookupFileReadResult
    {
        public List<LookupConnection> Databases { get; set; }
    }

    public class LookupFile
    {
        private readonly ILogger _logger;
        private readonly bool _logErrorsAndWarning;
        private readonly bool _throwExceptions;

        public LookupFile(ILogger logger, bool logErrorsAndWarning, bool throwExceptions)
        {
            _logger = logger;
            _logErrorsAndWarning = logErrorsAndWarning;
            _throwExceptions = throwExceptions;
        }

        /// <summary>
        /// The databases of the lookup file as it is now; a missing file is an error.
        /// </summary>
        public LookupFileReadResult Load()
        {
            try
            {
                if (string.IsNullOrEmpty(EnvironmentHelper.LookupXmlPath()))
                {
                    throw new FileNotFoundException("The lookup file was not found.");
                }

                // VALNEVIK.Central.Common.AppServices keeps one parsed lookup.xml and lookup.bin
                // per path for the whole process; forget them so that the files are read as they
                // are now.
                foreach (var manager in new[] { "LookupXmlManager", "LookupBinManager" })
                    typeof(LookupConnectionManager).Assembly.GetType("VALNEVIK.Central.Common.AppServices." + manager)
                        .GetField("_doc", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
                return new LookupFileReadResult { Databases = new LookupConnectionManager().ReadAllLookupConnectionInfo() };
            }
            catch (Exception ex)
            {
                if (_logErrorsAndWarning) _logger.Error(ex);
                if (_throwExceptions) throw;
                return new LookupFileReadResult { Databases = new List<LookupConnection>() };
            }
        }
    }

    public static class DatabaseCache
    {
        private const string ProvisionedDataSetId = "SELECT [DataSetId] FROM [dbo].[AF_OnlineProvisioning] WHERE [ProductId] = @product";
        private static readonly ConcurrentDictionary<Guid, string> ConnectionStrings = new ConcurrentDictionary<Guid, string>();
        private static FileSystemWatcher _watcher;

        /// <summary>
        /// Raised when the lookup file changes, once the cache has been loaded.
        /// </summary>
        public static event FileSystemEventHandler LookupFileChanged;

        /// <summary>
        /// Reads, for each database of the lookup file, the data set id provisioned for the
        /// product; a database without one is left out, one that can't be read is a warning.
        /// </summary>
        public static void Load(int product, ILogger logger, bool logErrorsAndWarning, bool throwExceptions)
        {
            var databases = new LookupFile(logger, logErrorsAndWarning, throwExceptions).Load().Databases;
            var found = new Dictionary<Guid, string>();
            foreach (var database in databases)
            {
                try
                {
                    using (var connection = new SqlConnection(database.ConnectionString))
                    using (var command = new SqlCommand(ProvisionedDataSetId, connection))
                    {
                        command.Parameters.AddWithValue("@product", product);
                        connection.Open();
                        var id = command.ExecuteScalar();
                        if (id is Guid) found[(Guid)id] = database.ConnectionString;
                    }
                }
                catch (Exception ex)
                {
                    if (logErrorsAndWarning) logger.Warn(string.Format("Database {0} was not read: {1}", database.Key, ex.Message));
                }
            }

            ConnectionStrings.Clear();
            foreach (var pair in found) ConnectionStrings[pair.Key] = pair.Value;
            Watch(EnvironmentHelper.LookupXmlPath());
        }

        public static IEnumerable<Guid> GetDatabaseIds() => ConnectionStrings.Keys.ToList();

        public static string GetConnectionString(Guid dataSetId)
        {
            string connectionString;
            return ConnectionStrings.TryGetValue(dataSetId, out connectionString) ? connectionString : null;
        }

        public static void Unload()
        {
            ConnectionStrings.Clear();
            _watcher?.Dispose();
            _watcher = null;
        }

        private static void Watch(string lookupFile)
        {
            if (_watcher != null || string.IsNullOrEmpty(lookupFile)) return;
            _watcher = new FileSystemWatcher(Path.GetDirectoryName(Path.GetFullPath(lookupFile)), Path.GetFileName(lookupFile)) { NotifyFilter = NotifyFilters.LastWrite | NotifyFilters.Size };
            _watcher.Changed += (sender, e) => LookupFileChanged?.Invoke(sender, e);
            _watcher.EnableRaisingEvents = true;
        }
    }
}
