/*
 * Wraps Dapper calls on SQL Server. Initialise must run first, since every connection is made from
 * the stored connection string. Each plain method opens a connection for one call. The WithTran
 * and WithSnapshotTran methods run the call inside a transaction that commits only if the work
 * finishes. The two methods taking a SqlConnection reuse a connection the caller owns. A command
 * timeout, once set, applies to all later calls on the same instance, which the registry shares
 * across the process.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Linq;
using Dapper;
using VALNEVIK.OnlinePm.Sync.Common.Constants;
using VALNEVIK.OnlinePm.Sync.Common.Interfaces;
using VALNEVIK.OnlinePm.Sync.Common.Utility;

namespace VALNEVIK.OnlinePm.Sync.Common.Helpers
{
    /// <summary>
    /// Runs SQL on the database of its connection string with Dapper, each call on a connection
    /// of its own unless the caller hands one in. The snapshot variants run in a snapshot
    /// transaction.
    /// </summary>
    public class SqlHelper : ISqlHelper
    {
        /// <summary>
        /// Null gives Dapper's command no timeout of its own, so ADO.NET's 30-second default
        /// applies.
        /// </summary>
        private int? _commandTimeout;

        public string ConnectionString { get; private set; }

        public string DatabaseName { get; private set; }

        public void Initialise(string sqlConnectionString)
        {
            ConnectionString = sqlConnectionString;
            // The builder throws on a malformed string; with no Initial Catalog or Database key,
            // the name is empty.
            DatabaseName = new SqlConnectionStringBuilder(sqlConnectionString).InitialCatalog;
        }

        public DbParameter[] GetSyncParameters(long minVersion, long maxVersion)
        {
            return new DbParameter[] { BigInt(SqlParameters.MinVersionParameterName, minVersion), BigInt(SqlParameters.MaxVersionParameterName, maxVersion) };
        }

        public DbParameter[] GetSyncMinParameters(long minVersion)
        {
            return new DbParameter[] { BigInt(SqlParameters.MinVersionParameterName, minVersion) };
        }

        public DbParameter[] GetSyncStatusParameters(SyncStatus syncStatus)
        {
            // The enum is sent as its underlying int value.
            return new DbParameter[] { new SqlParameter(SqlParameters.SyncStatusParameterName, SqlDbType.Int) { Value = (int)syncStatus } };
        }

        public int ExecuteCommand(string sql, params DbParameter[] dbParameters)
        {
            using (var connection = GetConnection())
            {
                // Dapper opens the closed connection for the call and closes it afterwards; the
                // using then disposes it.
                return connection.Execute(sql, DapperDbQueryParams.GetQueryParams(dbParameters), commandTimeout: _commandTimeout);
            }
        }

        public int ExecuteCommandWithTran(string sql, params DbParameter[] dbParameters)
        {
            return InTransaction(IsolationLevel.ReadCommitted, (connection, transaction) =>
                connection.Execute(sql, DapperDbQueryParams.GetQueryParams(dbParameters), transaction, _commandTimeout));
        }

        public T ExecuteScalar<T>(string sql, params DbParameter[] dbParameters)
        {
            using (var connection = GetConnection())
            {
                return connection.ExecuteScalar<T>(sql, DapperDbQueryParams.GetQueryParams(dbParameters), commandTimeout: _commandTimeout);
            }
        }

        public T ExecuteScalarWithSnapshotTran<T>(string sql, params DbParameter[] dbParameters)
        {
            // Snapshot needs the database to allow snapshot isolation; otherwise SQL Server
            // rejects the transaction.
            return InTransaction(IsolationLevel.Snapshot, (connection, transaction) =>
                connection.ExecuteScalar<T>(sql, DapperDbQueryParams.GetQueryParams(dbParameters), transaction, _commandTimeout));
        }

        public T ExecuteScalarWithSnapshotTranWithSnapshotIsolationLevel<T>(string sql, SqlConnection connection)
        {
            // Passes no parameters, and the caller's connection must already be open or
            // BeginTransaction throws.
            return InTransaction(connection, (open, transaction) => open.ExecuteScalar<T>(sql, null, transaction, _commandTimeout));
        }

        public List<T> ExecuteReader<T>(string sql, params DbParameter[] dbParameters)
        {
            using (var connection = GetConnection())
            {
                // ToList materialises the rows while the connection is still in use.
                return connection.Query<T>(sql, DapperDbQueryParams.GetQueryParams(dbParameters), commandTimeout: _commandTimeout).ToList();
            }
        }

        public List<T> ExecuteReaderWithSnapshotTran<T>(string sql, params DbParameter[] dbParameters)
        {
            return InTransaction(IsolationLevel.Snapshot, (connection, transaction) =>
                connection.Query<T>(sql, DapperDbQueryParams.GetQueryParams(dbParameters), transaction, commandTimeout: _commandTimeout).ToList());
        }

        public List<T> ExecuteReaderWithSnapshotTranWithOpenSnapshotIsolationLevel<T>(string sql, SqlConnection sqlConnection)
        {
            return InTransaction(sqlConnection, (open, transaction) => open.Query<T>(sql, null, transaction, commandTimeout: _commandTimeout).ToList());
        }

        /// <summary>
        /// A new, unopened connection to the database.
        /// </summary>
        public SqlConnection GetConnection()
        {
            return new SqlConnection(ConnectionString);
        }

        public void SetCommandTimeout(int commandTimeout)
        {
            // Applies to every later call on this instance, including calls from other users of
            // the shared instance.
            _commandTimeout = commandTimeout;
        }

        private static SqlParameter BigInt(string name, long value)
        {
            return new SqlParameter(name, SqlDbType.BigInt) { Value = value };
        }

        private T InTransaction<T>(IsolationLevel isolationLevel, System.Func<SqlConnection, SqlTransaction, T> work)
        {
            using (var connection = GetConnection())
            {
                // Opened explicitly because BeginTransaction needs an open connection.
                connection.Open();
                using (var transaction = connection.BeginTransaction(isolationLevel))
                {
                    var result = work(connection, transaction);
                    // Reached only when work returns. If it throws, disposing the uncommitted
                    // transaction rolls it back and the exception propagates.
                    transaction.Commit();
                    return result;
                }
            }
        }

        /// <summary>
        /// Runs in a snapshot transaction on the caller's open connection, which stays open.
        /// </summary>
        private static T InTransaction<T>(SqlConnection connection, System.Func<SqlConnection, SqlTransaction, T> work)
        {
            using (var transaction = connection.BeginTransaction(IsolationLevel.Snapshot))
            {
                var result = work(connection, transaction);
                // As above, a throw skips Commit and the rollback happens on dispose, leaving the
                // caller's connection open.
                transaction.Commit();
                return result;
            }
        }
    }
}
