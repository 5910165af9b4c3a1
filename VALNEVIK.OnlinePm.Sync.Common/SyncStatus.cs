/*
 * Sync states: Stopped is -1 and Unknown is 0; the implicit values then make Migrating 1, Syncing
 * 2 and Paused 3.
 */
namespace VALNEVIK.OnlinePm.Sync.Common
{
	public enum SyncStatus
	{
		Stopped = -1,
		Unknown = 0,
		Migrating,
		Syncing,
		Paused
	}
}
