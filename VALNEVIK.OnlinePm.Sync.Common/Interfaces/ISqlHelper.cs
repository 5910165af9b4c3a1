/*
 * Wraps SQL Server access for one database. Initialise takes the connection string; commands,
 * scalars and typed reader lists then run with DbParameter arrays, either inside a snapshot
 * transaction or on a SqlConnection the caller supplies, which GetConnection can provide.
 * Parameter builders produce the version-range and sync-status parameters that these statements
 * take.
 */
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SqlClient;

namespace VALNEVIK.OnlinePm.Sync.Common.Interfaces
{
    public interface ISqlHelper
    {
        void Initialise(string sqlConnectionString);

        string ConnectionString { get; }

        string DatabaseName { get; }

        DbParameter[] GetSyncParameters(long minVersion, long maxVersion);

        DbParameter[] GetSyncMinParameters(long minVersion);

        DbParameter[] GetSyncStatusParameters(SyncStatus syncStatus);

        int ExecuteCommand(string sql, params DbParameter[] dbParameters);
       
        int ExecuteCommandWithTran(string sql, params DbParameter[] dbParameters);

        T ExecuteScalar<T>(string sql, params DbParameter[] dbParameters);

        T ExecuteScalarWithSnapshotTran<T>(string sql, params DbParameter[] dbParameters);
        /// <summary>
        /// Takes a SqlConnection from the caller instead of using the configured connection string.
        /// </summary>
        T ExecuteScalarWithSnapshotTranWithSnapshotIsolationLevel<T>(string sql, SqlConnection connection);


        List<T> ExecuteReader<T>(string sql, params DbParameter[] dbParameters);
        List<T> ExecuteReaderWithSnapshotTran<T>(string sql, params DbParameter[] dbParameters);

		/// <summary>
		/// Like the scalar variant above, this takes the caller's SqlConnection rather than opening
		/// one from the connection string.
		/// </summary>
		List<T> ExecuteReaderWithSnapshotTranWithOpenSnapshotIsolationLevel<T>(string sql, SqlConnection sqlConnection);

		SqlConnection GetConnection();

        void SetCommandTimeout(int commandTimeout);
    }
}
