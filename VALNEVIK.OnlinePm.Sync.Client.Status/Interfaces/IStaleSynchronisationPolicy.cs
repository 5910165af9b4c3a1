using System.Data.SqlClient;

namespace VALNEVIK.OnlinePm.Sync.Client.Status.Interfaces
{
    /// <summary>
    /// IStaleSynchronisationPolicy
    /// Exists to provide a stale synchronisation condition based on configured polling intervals
    /// </summary>
    public interface IStaleSynchronisationPolicy
    {
        /// <summary>
        /// Returns true if passed date/time is older than polling interval times multiplier
        /// </summary>
        /// <param name="date">date check against</param>
        /// <param name="connection">Queueing database connection</param>
        bool IsStale(string date, SqlConnection connection);
    }
}
