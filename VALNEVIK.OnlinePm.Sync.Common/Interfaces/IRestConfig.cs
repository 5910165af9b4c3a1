/*
 * Exposes the maximum REST retry count as a byte, so it ranges from 0 to 255.
 */
namespace VALNEVIK.OnlinePm.Sync.Common.Interfaces
{
    public interface IRestConfig
    {
		byte RestMaxRetryCount { get; }
    }
}
