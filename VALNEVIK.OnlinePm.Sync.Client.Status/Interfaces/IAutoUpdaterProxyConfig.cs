/*
 * Exposes the identifier of the auto-update service as read-only configuration.
 */
using VALNEVIK.OnlinePm.Sync.Common.AutoUpdate;
namespace VALNEVIK.OnlinePm.Sync.Client.Status.Interfaces
{
    public interface IAutoUpdaterProxyConfig
    {
        string AutoUpdateServiceId { get; }
    }
}
