/*
 * Init sets up the helper; ShouldLog decides, per key, whether to log.
 */
namespace VALNEVIK.OnlinePm.Sync.Common.Interfaces
{
    public interface ILogHelper
    {
        void Init();
        bool ShouldLog(string key);
    }
}
