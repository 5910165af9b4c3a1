/*
 * Loads the status client's intervals and URIs once, at construction. The first missing or
 * unparsable setting throws ApplicationException, so a bad configuration never yields an instance.
 * Only SyncApiBaseUri can be overridden by an environment variable of the same name.
 */
using System;
using System.Configuration;
using System.Diagnostics.CodeAnalysis;
using VALNEVIK.OnlinePm.Sync.Client.Status.Interfaces;

namespace VALNEVIK.OnlinePm.Sync.Client.Status.Utility
{
    [ExcludeFromCodeCoverage]
    public class StatusConfig : IStatusConfig
    {
        public StatusConfig()
        {
            ushort normalTickInterval;
            // Each interval must parse as an unsigned 16-bit value from 0 to 65535; a missing key
            // parses as failure.
            if (!UInt16.TryParse(ConfigurationManager.AppSettings["NormalTickInterval"], out normalTickInterval))
                throw new ApplicationException("Couldn't parse config value for key = NormalTickInterval");
            NormalTickInterval = normalTickInterval;

            ushort errorTickInterval;
            if (!UInt16.TryParse(ConfigurationManager.AppSettings["ErrorTickInterval"], out errorTickInterval))
                throw new ApplicationException("Couldn't parse config value for key = ErrorTickInterval");
            ErrorTickInterval = errorTickInterval;

            ushort minUpdateInterval;
            if (!UInt16.TryParse(ConfigurationManager.AppSettings["MinUpdateInterval"], out minUpdateInterval))
                throw new ApplicationException("Couldn't parse config value for key = MinUpdateInterval");
            MinUpdateInterval = minUpdateInterval;
            
            Uri helpUri;
            // UriKind.Absolute requires a scheme, so a relative value such as help/index is
            // rejected.
            if (!Uri.TryCreate(ConfigurationManager.AppSettings["HelpUri"], UriKind.Absolute, out helpUri))
                throw new ApplicationException("Couldn't parse config value for key = HelpUri");
            HelpUri = helpUri;

            Uri syncApiBaseUri;
            // This is the only key read through GetConfigValue.
            if (!Uri.TryCreate(GetConfigValue("SyncApiBaseUri"), UriKind.Absolute, out syncApiBaseUri))
                throw new ApplicationException("Couldn't parse config value for key = SyncApiBaseUri");
            SyncApiBaseUri = syncApiBaseUri;
        }

        /// <summary>
        /// An environment variable with this key takes precedence, and appSettings is used only
        /// when that variable is not set. If both are null, the URI parse above fails.
        /// </summary>
        private string GetConfigValue(string key)
        {
            return Environment.GetEnvironmentVariable(key) ?? ConfigurationManager.AppSettings[key];
        } 

        #region IStatusConfig Members

        public ushort NormalTickInterval { get; private set; }
        public ushort ErrorTickInterval { get; private set; }
        public ushort MinUpdateInterval { get; private set; }

        public Uri HelpUri { get; private set; }

        public Uri SyncApiBaseUri { get; private set; }

        #endregion
    }
}
