/*
 * Read-only integer settings for auto-update: AutoUpdateIntervalMinutes and
 * AutoUpdateLogCheckForUpdatesMessagePer.
 */
namespace VALNEVIK.OnlinePm.Sync.Common.AutoUpdate
{
    public interface IAutoUpdateConfig
    {
        int AutoUpdateLogCheckForUpdatesMessagePer { get; }
        int AutoUpdateIntervalMinutes { get; }
    }
}
