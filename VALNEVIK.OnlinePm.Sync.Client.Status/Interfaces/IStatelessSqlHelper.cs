/*
 * Declares creating a SqlConnection from a connection string and running SQL on a given
 * connection, with the rows returned as a list of T.
 */
using System.Collections.Generic;
using System.Data.SqlClient;
using VALNEVIK.OnlinePm.Sync.Client.Status.Services;

namespace VALNEVIK.OnlinePm.Sync.Client.Status.Interfaces
{
    public interface IStatelessSqlHelper
    {
        SqlConnection GetConnection(string connectionString);
        IList<T> Query<T>(SqlConnection connection, string sql);
    }
}
