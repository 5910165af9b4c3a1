using System;

namespace VALNEVIK.OnlinePm.Sync.Client.Status.Interfaces
{
    /// <summary>
    /// Intervals are ushort, so each is at most 65535, in whatever unit the timer uses.
    /// </summary>
    public interface IStatusConfig
    {
        /// <summary>
        /// Sets the tick interval for the worker thread for proper operation.
        /// </summary>
        ushort NormalTickInterval { get; }

        /// <summary>
        /// Sets the error tick interval for the worker thread for worker tick errors.
        /// </summary>
        ushort ErrorTickInterval { get; }

        /// <summary>
        /// Sets the allowable tick interval to refresh the view.
        /// </summary>
        ushort MinUpdateInterval { get; }

        /// <summary>
        /// Sets the help page base Uri
        /// </summary>
        Uri HelpUri { get; }

        /// <summary>
        /// Base address that Sync API requests are built from.
        /// </summary>
        Uri SyncApiBaseUri { get; }
    }
}
