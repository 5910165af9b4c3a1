/*
 * Serializable ApplicationException carrying only a message, named for sync not being opted in.
 */
using System;

namespace VALNEVIK.OnlinePm.Sync.Common.Utility
{
    [Serializable]
    public class SyncNotOptedInException : ApplicationException
    {
        public SyncNotOptedInException(string message)
            : base(message) { }
    }
}
