using System;
using System.Data.SqlClient;
using System.Globalization;
using System.Linq;
using VALNEVIK.OnlinePm.Sync.Client.Status.Interfaces;

namespace VALNEVIK.OnlinePm.Sync.Client.Status.Services
{
    /// <summary>
    /// The last status update (ISO 8601, UTC) is stale when it is more than MinUpdateInterval
    /// seconds older than the database server's UTC time; a missing or unreadable date is stale.
    /// </summary>
    public class StaleSynchronisationPolicy : IStaleSynchronisationPolicy
    {
        private readonly IStatelessSqlHelper _sqlHelper;
        private readonly IStatusConfig _statusConfig;

        public StaleSynchronisationPolicy(IStatelessSqlHelper sqlHelper, IStatusConfig statusConfig)
        {
            _sqlHelper = sqlHelper;
            _statusConfig = statusConfig;
        }

        public bool IsStale(string date, SqlConnection connection)
        {
            DateTime lastUpdate;
            if (!DateTime.TryParse(date, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out lastUpdate))
            {
                return true;
            }

            var serverUtcTime = _sqlHelper.Query<DateTime>(connection, Common.Queries.Status.GetDbServerUtcTime).Single();
            return serverUtcTime - lastUpdate > TimeSpan.FromSeconds(_statusConfig.MinUpdateInterval);
        }
    }
}
