/*
 * Extends the shared ILogger with a Trace call taking a message string.
 */
using VALNEVIK.Common.Logging;

namespace VALNEVIK.OnlinePm.Sync.Common.Interfaces
{
    public interface ISyncLogger : ILogger
    {
        void Trace(string message);
    }
}
