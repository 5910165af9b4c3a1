using System;
using System.Threading;
using VALNEVIK.OnlinePm.Sync.Common.Interfaces;

namespace VALNEVIK.OnlinePm.Sync.Common.Helpers
{
    /// <summary>
    /// Runs an action and, when it throws, waits and tries again up to maxRetries times: the n-th
    /// retry waits n sleep units (milliseconds). The last error is thrown. Retry log lines are
    /// throttled per caller by ILogHelper.
    /// </summary>
    public class RetryHelper : IRetryHelper
    {
        private const int DefaultSleepUnit = 1000;

        private readonly ISyncLogger _logger;
        private readonly ILogHelper _logHelper;

        public RetryHelper(ISyncLogger logger, ILogHelper logHelper)
        {
            _logger = logger;
            _logHelper = logHelper;
            _logHelper.Init();
        }

        public void ExecuteWithRetry(Action action, string callerName, int maxRetries)
        {
            ExecuteWithRetry(action, callerName, maxRetries, DefaultSleepUnit);
        }

        public void ExecuteWithRetry(Action action, string callerName, int maxRetries, int sleepUnit)
        {
            for (var retry = 0; ; retry++)
            {
                try
                {
                    action();
                    return;
                }
                catch (Exception ex) when (retry < maxRetries)
                {
                    if (_logHelper.ShouldLog(callerName))
                    {
                        _logger.Warn(string.Format("{0} failed, retry {1} of {2}: {3}", callerName, retry + 1, maxRetries, ex.Message));
                    }

                    Thread.Sleep(sleepUnit * (retry + 1));
                }
            }
        }
    }
}
