/*
 * Reads two positive integers from appSettings when the object is built, and throws if either is
 * missing, not a number or not above zero.
 */
using System;
using System.Configuration;
using VALNEVIK.OnlinePm.Sync.Common.AutoUpdate;

namespace VALNEVIK.OnlinePm.Sync.Client.Status.Utility
{
    public class AutoUpdateConfig : IAutoUpdateConfig
    {
        public AutoUpdateConfig()
        {
            int value;
            // A missing key gives null, which TryParse rejects. "0" or "-5" parse but fail the
            // range check, so they throw too.
            if (!int.TryParse(ConfigurationManager.AppSettings["AutoUpdateLogCheckForUpdatesMessagePer"], out value) || value <= 0)
                throw new ApplicationException("Couldn't parse config value for key = AutoUpdateLogCheckForUpdatesMessagePer");
            AutoUpdateLogCheckForUpdatesMessagePer = value;

            if (!int.TryParse(ConfigurationManager.AppSettings["AutoUpdateIntervalMinutes"], out value) || value <= 0)
                throw new ApplicationException("Couldn't parse config value for key = AutoUpdateIntervalMinutes");
            AutoUpdateIntervalMinutes = value;
        }

        public int AutoUpdateLogCheckForUpdatesMessagePer { get; private set; }

        public int AutoUpdateIntervalMinutes { get; private set; }
    }
}
