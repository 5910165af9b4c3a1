/*
 * Thin stateless wrapper that creates SQL connections and runs Dapper queries, so callers depend
 * only on its interface.
 */
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using Dapper;
using VALNEVIK.OnlinePm.Sync.Client.Status.Interfaces;

namespace VALNEVIK.OnlinePm.Sync.Client.Status.Services
{
    public class StatelessSqlHelper : IStatelessSqlHelper
    {
        /// <summary>
        /// Returns a new, unopened connection, which the caller owns and must dispose.
        /// </summary>
        public SqlConnection GetConnection(string connectionString)
        {
            return new SqlConnection(connectionString);
        }

        /// <summary>
        /// Dapper opens a closed connection for the call and closes it again; ToList materialises
        /// the rows.
        /// </summary>
        public IList<T> Query<T>(SqlConnection connection, string sql)
        {
            return connection.Query<T>(sql).ToList();
        }
    }
}
