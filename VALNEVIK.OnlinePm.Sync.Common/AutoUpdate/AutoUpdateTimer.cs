/*
 * Wraps a System.Timers.Timer behind IAutoUpdateTimer and forwards Interval, Start, Stop and
 * Elapsed subscriptions straight to it, so handlers attach to the inner timer and run on
 * thread-pool threads.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Timers;

namespace VALNEVIK.OnlinePm.Sync.Common.AutoUpdate
{
	[ExcludeFromCodeCoverage]
	public class AutoUpdateTimer : IAutoUpdateTimer, IDisposable
	{
		private readonly Timer _timer;
		private bool _disposed;
		public double Interval { get { return _timer.Interval; } set { _timer.Interval = value; } }

		public AutoUpdateTimer()
		{
			_timer = new Timer();
		}

		public event ElapsedEventHandler Elapsed
		{
			add { _timer.Elapsed += value; }
			remove { _timer.Elapsed -= value; }
		}

		public void Start()
		{
			_timer.Start();
		}

		public void Stop()
		{
			_timer.Stop();
		}

		[ExcludeFromCodeCoverage]
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		[ExcludeFromCodeCoverage]
		protected virtual void Dispose(bool disposing)
		{
			if (_disposed)
			{
				return;
			}

			if (disposing && _timer != null)
			{
				_timer.Dispose();
			}

			_disposed = true;
		}
	}
}
