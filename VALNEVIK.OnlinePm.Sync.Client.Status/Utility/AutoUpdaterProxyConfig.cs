/*
 * Reads the auto-update service id from appSettings once, at construction. A missing key leaves it
 * null rather than throwing.
 */
using System.Diagnostics.CodeAnalysis;
using VALNEVIK.OnlinePm.Sync.Client.Status.Interfaces;

namespace VALNEVIK.OnlinePm.Sync.Client.Status.Utility
{
    [ExcludeFromCodeCoverage]
    public class AutoUpdaterProxyConfig : IAutoUpdaterProxyConfig
    {
        public AutoUpdaterProxyConfig()
        {
            AutoUpdateServiceId = System.Configuration.ConfigurationManager.AppSettings["AutoUpdateServiceId"];
        }

        public string AutoUpdateServiceId { get; private set; }
    }
}
