/*
 * Mirrors the System.Timers.Timer surface (Interval, Elapsed, Start, Stop, Dispose) for scheduling
 * auto-update checks.
 */
using System;
using System.Timers;

namespace VALNEVIK.OnlinePm.Sync.Common.AutoUpdate
{
    public interface IAutoUpdateTimer : IDisposable
    {
        double Interval { get; set; }
        event ElapsedEventHandler Elapsed;
        void Start();
        void Stop();
    }
}
