/*
 * Throttles repeated log entries: ShouldLog returns true only the first time a key is seen within
 * a retry interval, tracked as entries in the process-wide MemoryCache. Init must run first; it
 * reads the interval in seconds once and falls back to 86400 when the setting is missing,
 * unparsable or not positive.
 */
using System;
using NLog;
using System.Configuration;
using System.Runtime.Caching;
using VALNEVIK.Common;
using VALNEVIK.OnlinePm.Sync.Common.Constants;

namespace VALNEVIK.OnlinePm.Sync.Common.Logging
{
    public class LogHelper : Interfaces.ILogHelper
    {
        public const int DefaultRetryLogInterval = 86400;
        public const string CacheKeyPrefix = @"VALNEVIK.OnlinePm.Sync.Common.Logging.LogHelper.";

        protected bool Initialised;
        protected int RetryLogInterval;

        public void Init()
        {
            if (Initialised) return;

            if (!int.TryParse(GetRetryLogInterval(), out RetryLogInterval) || RetryLogInterval <= 0)
            {
                RetryLogInterval = DefaultRetryLogInterval;
            }

            Initialised = true;
        }

        /// <summary>
        /// Returns true if we should continue with logging.
        /// </summary>
        /// <param name="key">Key to use for local logger usage cache</param>
        /// <returns></returns>
        public bool ShouldLog(string key)
        {
            if(!Initialised)
                throw new InvalidOperationException("Not Initialised!");

            // Create key
            string cacheKey = CacheKeyPrefix + key;

            ObjectCache cache = MemoryCache.Default;

            // Get then Add is not atomic, but Add returns false if another caller inserted the key
            // in between, so only one caller gets true.
            if (cache.Get(cacheKey) == null)
            {
                // The entry expires absolutely RetryLogInterval seconds from now; with 3600, for
                // example, the same key is allowed again after an hour.
                if (cache.Add(cacheKey, DateTime.UtcNow, DateTime.UtcNow.AddSeconds(RetryLogInterval)))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns the RetryLogInterval
        /// </summary>
        /// <returns></returns>
        [ExcludeFromCodeCoverage]
        protected virtual string GetRetryLogInterval()
        {
            return ConfigurationManager.AppSettings[AppSettingKeys.RetryLogInterval];
        }
    }
}
