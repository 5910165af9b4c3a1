/*
 * Serializable ApplicationException carrying only a message, named for an already-running sync
 * client.
 */
using System;

namespace VALNEVIK.OnlinePm.Sync.Common.Utility
{
	[Serializable]
    public class SyncClientAlreadyRunningException : ApplicationException
    {
        public SyncClientAlreadyRunningException(string message)
            : base(message) {}
    }
}
