/*
 * Runs an action under a retry policy bounded by maxRetries, tagged with callerName, with an
 * optional sleepUnit.
 */
using System;

namespace VALNEVIK.OnlinePm.Sync.Common.Interfaces
{
	public interface IRetryHelper
	{
		void ExecuteWithRetry(Action action, string callerName, int maxRetries);
        void ExecuteWithRetry(Action action, string callerName, int maxRetries, int sleepUnit);
	}
}
