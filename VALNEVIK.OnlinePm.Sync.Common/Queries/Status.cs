/*
 * SQL for storing and reading sync status as key/value rows in pmo_SyncConfiguration. Writing sets
 * the status and a UTC last-update stamp together; the readers return the status alone, or status
 * plus stamp for the status app. Both key names are shared constants, so the writer and the
 * readers must keep using the same ones.
 */
namespace VALNEVIK.OnlinePm.Sync.Common.Queries
{
	public static class Status
	{
		public const string SyncStatusConfigKeyName = "pmo_sync_SyncStatus";
		public const string LastStatusUpdateSyncStatusConfigKeyName = "pmo_sync_LastStatusUpdate";
		/// <summary>
		/// Returns the database server's UTC time, not the client clock.
		/// </summary>
		public const string GetDbServerUtcTime = "SELECT GETUTCDATE()";

		public static readonly string SetSyncStatus = string.Format(
			@"IF ((SELECT COUNT(*) FROM [dbo].[pmo_SyncConfiguration] WHERE [Keyname] = '{0}') <= 0)
	INSERT INTO [dbo].[pmo_SyncConfiguration]([Keyname], [KeyValue], [KeyHidden]) VALUES ('{0}', {1}, 1)
ELSE
	UPDATE [dbo].[pmo_SyncConfiguration] SET [KeyValue] = {1}, [KeyHidden] = 1 WHERE [KeyName] = '{0}'

IF ((SELECT COUNT(*) FROM [dbo].[pmo_SyncConfiguration] WHERE [Keyname] = '{2}') <= 0)
	INSERT INTO [dbo].[pmo_SyncConfiguration]([Keyname], [KeyValue], [KeyHidden]) VALUES ('{2}', CONVERT(VARCHAR(28), CAST(GETUTCDATE() AS DATETIMEOFFSET), 127), 1)
ELSE
	UPDATE [dbo].[pmo_SyncConfiguration] SET [KeyValue] = CONVERT(VARCHAR(28), CAST(GETUTCDATE() AS DATETIMEOFFSET), 127), [KeyHidden] = 1 WHERE [KeyName] = '{2}'",
			SyncStatusConfigKeyName, Constants.SqlParameters.SyncStatusParameterName, LastStatusUpdateSyncStatusConfigKeyName);

		/// <summary>
		/// Returns the status KeyValue, zero rows if the key is missing, or a single NULL row if
		/// the table is absent.
		/// </summary>
		public static readonly string GetSyncStatus = string.Format(
			@"IF EXISTS (select * from sys.tables where name = 'pmo_SyncConfiguration') 
    SELECT [KeyValue] FROM [dbo].[pmo_SyncConfiguration] WHERE [Keyname] = '{0}'
ELSE
    SELECT NULL",
			SyncStatusConfigKeyName);

		/// <summary>
		/// The comma between the two derived tables is a cross join: one status row and one update
		/// row give one result row, and a missing key on either side gives zero rows. NOLOCK reads
		/// uncommitted data.
		/// </summary>
		public static readonly string GetSyncStatusForStatusApp = string.Format(
			@"IF EXISTS (select * from sys.tables where name = 'pmo_SyncConfiguration') 
    SELECT [status].[KeyValue] AS [SyncStatus], [update].[KeyValue] AS [LastUpdate]
    FROM 
    (
	    SELECT [KeyValue] FROM [dbo].[pmo_SyncConfiguration] (NOLOCK) WHERE KeyName = '{0}'	
    ) [status], 
    (
	    SELECT [KeyValue] FROM [dbo].[pmo_SyncConfiguration] (NOLOCK) WHERE KeyName = '{1}' 
    ) [update]
ELSE
    SELECT NULL",
			SyncStatusConfigKeyName,
			LastStatusUpdateSyncStatusConfigKeyName);
	}
}
