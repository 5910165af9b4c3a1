/*
 * Builds a task that completes after a delay in milliseconds: a one-shot timer's Elapsed handler
 * sets the task result, and zero or negative delays return an already completed task.
 */
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;
using System.Timers;

namespace VALNEVIK.OnlinePm.Sync.Common.Helpers
{
    [ExcludeFromCodeCoverage]
    public static class TaskHelper
    {
        public static Task Delay(double milliseconds)
        {
            var tcs = new TaskCompletionSource<bool>();
            // Timer.Interval throws for values at or below zero.
            if (milliseconds <= 0)
            {
                tcs.TrySetResult(true);
                return tcs.Task;
            }
            var timer = new Timer();
            timer.Elapsed += (obj, args) =>
            {
                tcs.TrySetResult(true);
            };
            timer.Interval = milliseconds;
            timer.AutoReset = false;
            timer.Start();
            return tcs.Task;
        }
    }
}
