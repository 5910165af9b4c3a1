/*
 * Wraps a System.Threading.Timer that stays idle until Start, then runs the current TickAction on
 * a thread-pool thread every interval milliseconds. SetInterval only stores the value, so callers
 * set it before Start, and Start and Stop change the timer under one lock. Dispose stops the
 * timer, drops the action and releases the timer once.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using VALNEVIK.OnlinePm.Sync.Client.Status.Interfaces;
using VALNEVIK.OnlinePm.Sync.Common.Interfaces;

namespace VALNEVIK.OnlinePm.Sync.Client.Status.Utility
{
    [ExcludeFromCodeCoverage]
    public class StatusTimer : IStatusTimer, IDisposable
    {
        private readonly ISyncLogger _logger;
        private Timer _timer;
        private int _interval;
        private bool _disposed;

        private readonly object _timerLock = new object();

        public StatusTimer(ISyncLogger logger)
        {
            _logger = logger;
            _logger.Trace("StatusTimer: Ctor");
            // Infinite due time and period create the timer disarmed, so nothing ticks until
            // Start.
            _timer = new Timer(TimerOnTick, null, Timeout.Infinite, Timeout.Infinite);
        }

        private void TimerOnTick(object state)
        {
            _logger.Trace("StatusTimer: Tick");
            // Read once, since Dispose may clear it on another thread.
            var tickAction = TickAction;
            if (tickAction != null)
            {
                tickAction();
            }
        }

        public void Start()
        {
            _logger.Trace("StatusTimer: Start");
            lock (_timerLock)
            {
                // With an interval of 5000, the first tick comes after 5 s and then every 5 s.
                _timer.Change(_interval, _interval);
            }
        }

        public void Stop()
        {
            _logger.Trace("StatusTimer: Stop");
            lock (_timerLock)
            {
                // An infinite due time disarms the timer, so the period passed here has no effect.
                _timer.Change(Timeout.Infinite, _interval);
            }
        }
  
        public void SetInterval(int interval)
        {
            _logger.Trace("StatusTimer: SetInterval = " + interval);
            // A running timer keeps its old period until Start is called again.
            _interval = interval;
        }

        public Action TickAction { get; set; }

        [ExcludeFromCodeCoverage]
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        [ExcludeFromCodeCoverage]
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed) { return; }
            // Stop must run before the timer is nulled, since it calls Change on it.
            if (disposing && (_timer != null))
            {
                Stop();
                TickAction = null;
                _timer.Dispose();
                _timer = null;
            }
            _disposed = true;
        }
    }
}
