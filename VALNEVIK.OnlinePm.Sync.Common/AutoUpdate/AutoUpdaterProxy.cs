/*
 * Adapts the updater library's backend to IAutoUpdaterProxy so that callers such as
 * AutoUpdateHelper depend only on the interface. Every property, event and method forwards
 * directly to one backend created in the constructor. Event add and remove go straight to the
 * backend, so a handler removed through the proxy is removed from the backend itself. Dispose
 * releases the backend and sets the field to null, after which any member would dereference null.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using wyDay.Controls;

namespace VALNEVIK.OnlinePm.Sync.Common.AutoUpdate
{
	[ExcludeFromCodeCoverage]
	public class AutoUpdaterProxy : IAutoUpdaterProxy, IDisposable
	{
		private AutomaticUpdaterBackend _automaticUpdaterBackend;
		private bool _disposed;

		/// <summary>
		/// The backend is created here but not initialized. Callers set properties such as
		/// UpdateType and then call Initialize and AppLoaded in that order, as AutoUpdateHelper
		/// does.
		/// </summary>
		public AutoUpdaterProxy()
		{
			_automaticUpdaterBackend = new AutomaticUpdaterBackend();
		}

		public string Guid
		{
			get { return _automaticUpdaterBackend.GUID; }
			set { _automaticUpdaterBackend.GUID = value; }
		}

		public UpdateType UpdateType
		{
			get { return _automaticUpdaterBackend.UpdateType; }
			set { _automaticUpdaterBackend.UpdateType = value; }
		}

		public string ServiceName
		{
			get { return _automaticUpdaterBackend.ServiceName; }
			set { _automaticUpdaterBackend.ServiceName = value; }
		}

		public DateTime LastCheckDate { get { return _automaticUpdaterBackend.LastCheckDate; } }

		public event EventHandler ReadyToBeInstalled
		{
			add { _automaticUpdaterBackend.ReadyToBeInstalled += value; }
			remove { _automaticUpdaterBackend.ReadyToBeInstalled -= value; }
		}

		public event SuccessHandler UpdateSuccessful
		{
			add { _automaticUpdaterBackend.UpdateSuccessful += value; }
			remove { _automaticUpdaterBackend.UpdateSuccessful -= value; }
		}


		public event FailHandler CheckingFailed
		{
			add { _automaticUpdaterBackend.CheckingFailed += value; }
			remove { _automaticUpdaterBackend.CheckingFailed -= value; }
		}

		public event FailHandler DownloadingFailed
		{
			add { _automaticUpdaterBackend.DownloadingFailed += value; }
			remove { _automaticUpdaterBackend.DownloadingFailed -= value; }
		}

		public event FailHandler ExtractingFailed
		{
			add { _automaticUpdaterBackend.ExtractingFailed += value; }
			remove { _automaticUpdaterBackend.ExtractingFailed -= value; }
		}

		public event FailHandler UpdateFailed
		{
			add { _automaticUpdaterBackend.UpdateFailed += value; }
			remove { _automaticUpdaterBackend.UpdateFailed -= value; }
		}

		public event EventHandler UpdateAvailable
		{
			add { _automaticUpdaterBackend.UpdateAvailable += value; }
			remove { _automaticUpdaterBackend.UpdateAvailable -= value; }
		}

		public event SuccessHandler UpToDate
		{
			add { _automaticUpdaterBackend.UpToDate += value; }
			remove { _automaticUpdaterBackend.UpToDate -= value; }
		}

		/// <summary>
		/// Read-only view of the backend's current step. AutoUpdateHelper treats Nothing as idle
		/// and UpdateReadyToInstall as the signal to call InstallNow.
		/// </summary>
		public UpdateStepOn UpdateStepOn
		{
			get { return _automaticUpdaterBackend.UpdateStepOn; }
		}

		public virtual bool ClosingForInstall
		{
			get { return _automaticUpdaterBackend.ClosingForInstall; }
		}

		public void Initialize()
		{
			_automaticUpdaterBackend.Initialize();
		}

		public void AppLoaded()
		{
			_automaticUpdaterBackend.AppLoaded();
		}

		public void InstallNow()
		{
			_automaticUpdaterBackend.InstallNow();
		}

		/// <summary>
		/// Forwards the call unchanged. AutoUpdateHelper calls it at startup and on each timer tick
		/// that passes its skip conditions, and catches any exception it throws.
		/// </summary>
		public void ForceCheckForUpdate()
		{
			_automaticUpdaterBackend.ForceCheckForUpdate();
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

			if (disposing && _automaticUpdaterBackend != null)
			{
				_automaticUpdaterBackend.Dispose();
				_automaticUpdaterBackend = null;
			}

			_disposed = true;
		}
	}
}
