/*
 * Declares a disposable timer with start, stop, interval setting and a settable TickAction
 * callback.
 */
namespace VALNEVIK.OnlinePm.Sync.Client.Status.Interfaces
{
    using System;

    public interface IStatusTimer : IDisposable
    {
        void Start();
        void Stop();
        void SetInterval(int interval);

        Action TickAction { get; set; }
    }
}
