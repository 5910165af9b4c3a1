/*
 * Drives periodic self-updating through an updater proxy and a timer, and logs each outcome the
 * updater reports. The constructor turns the configured minutes into the timer interval, hooks all
 * updater events and initializes the updater, but runs no check. Start runs one check and then
 * starts the timer, and each timer tick calls CheckForUpdate. When the updater reports an update
 * ready to install, the optional cleanup action runs before installation. Dispose takes the same
 * lock as the tick handler.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Timers;

namespace VALNEVIK.OnlinePm.Sync.Common.AutoUpdate
{
	public class AutoUpdateHelper : IAutoUpdateHelper, IDisposable
	{
		private readonly Interfaces.ISyncLogger _logger;
		private readonly IAutoUpdateConfig _autoUpdateConfig;
		private IAutoUpdateTimer _autoUpdateTimer;
		private IAutoUpdaterProxy _autoUpdaterProxy;
		/// <summary>
		/// Counts only the checks that get past the skip conditions in CheckForUpdate, and is used
		/// only to thin out the "Checking for Update" log line.
		/// </summary>
		private int _autoUpdateLogCount;
		private bool _started;
		private bool _disposed;
		/// <summary>
		/// Optional hooks: PreInstallationCleanup runs just before InstallNow, and UpToDate runs
		/// when the updater reports no newer version; each is skipped when null.
		/// </summary>
		public Action PreInstallationCleanup { get; set; }
		public Action UpToDate { get; set; }
		private readonly object _autoUpdateTimerLock = new object();
		/// <summary>
		/// Start sets this when the updater is already closing for an install, so the startup check
		/// was skipped; nothing in this class clears it.
		/// </summary>
		public bool StartupUpdateCheckNotPerformed { get; set; }

		public AutoUpdateHelper(Interfaces.ISyncLogger logger, IAutoUpdateConfig autoUpdateConfig, IAutoUpdaterProxy autoUpdaterProxy, IAutoUpdateTimer autoUpdateTimer)
		{
			_logger = logger;
			_autoUpdateConfig = autoUpdateConfig;
			_autoUpdaterProxy = autoUpdaterProxy;
			_autoUpdateTimer = autoUpdateTimer;

			// Converts minutes to milliseconds; for example, 15 minutes gives 900000.
			_autoUpdateTimer.Interval = new TimeSpan(0, 0, _autoUpdateConfig.AutoUpdateIntervalMinutes, 0).TotalMilliseconds;
			_autoUpdateTimer.Elapsed += OnAutoUpdateTimerElapsed;

			_autoUpdaterProxy.UpdateType = wyDay.Controls.UpdateType.Automatic;
			_autoUpdaterProxy.ReadyToBeInstalled += OnReadyToBeInstalled;
			_autoUpdaterProxy.UpdateSuccessful += OnUpdateSuccessful;
			_autoUpdaterProxy.CheckingFailed += OnCheckingFailed;
			_autoUpdaterProxy.DownloadingFailed += OnDownloadingFailed;
			_autoUpdaterProxy.ExtractingFailed += OnExtractingFailed;
			_autoUpdaterProxy.UpdateFailed += OnUpdateFailed;
			_autoUpdaterProxy.UpdateAvailable += OnUpdateAvailable;
			_autoUpdaterProxy.UpToDate += OnUpToDate;
			_autoUpdaterProxy.Initialize();
			_autoUpdaterProxy.AppLoaded();

		}

		/// <summary>
		/// Start may be called only once, and a second call throws. If the updater is closing for
		/// install, the initial check is skipped and flagged, but the timer starts in either case.
		/// </summary>
		public void Start()
		{
			_logger.Info("AutoUpdateHelper: Start");

			if (_started)
			{
				throw new ApplicationException("AutoUpdateHelper has already been started");
			}

			_logger.Info(string.Format("AutoUpdate last update check was {0}", _autoUpdaterProxy.LastCheckDate));

			if (!_autoUpdaterProxy.ClosingForInstall)
			{
				CheckForUpdate();
			}
			else
			{
				StartupUpdateCheckNotPerformed = true;
			}

			_autoUpdateTimer.Start();

			_logger.Info(string.Format("AutoUpdate scheduled for every {0} minutes", _autoUpdateConfig.AutoUpdateIntervalMinutes));

			_started = true;
		}

		private void OnAutoUpdateTimerElapsed(object sender, EventArgs e)
		{
			// Don't attempt auto-update once this instance of AutoUpdateHelper has been disposed.
			lock (_autoUpdateTimerLock)
			{
				if (!_disposed)
				{
					CheckForUpdate();
				}
			}
		}

		private void OnUpdateFailed(object sender, wyDay.Controls.FailArgs e)
		{
			_logger.Warn(string.Format("AutoUpdate FAILED during Update: {0}", e.ErrorMessage));
		}

		private void OnExtractingFailed(object sender, wyDay.Controls.FailArgs e)
		{
			_logger.Warn(string.Format("AutoUpdate FAILED during Extraction: {0}", e.ErrorMessage));
		}

		private void OnDownloadingFailed(object sender, wyDay.Controls.FailArgs e)
		{
			_logger.Warn(string.Format("AutoUpdate FAILED during download: {0}", e.ErrorMessage));
		}

		private void OnCheckingFailed(object sender, wyDay.Controls.FailArgs e)
		{
			_logger.Warn(string.Format("AutoUpdate FAILED during Update checking: {0}", e.ErrorMessage));
		}

		private void OnUpdateSuccessful(object sender, wyDay.Controls.SuccessArgs e)
		{
			_logger.Info(string.Format("AutoUpdate SUCCEEDED to version {0}", e.Version));
		}

		private void OnUpdateAvailable(object sender, EventArgs e)
		{
			_logger.Info("AutoUpdate Update Available");
		}

		private void OnUpToDate(object sender, wyDay.Controls.SuccessArgs e)
		{
			_logger.Info("AutoUpdate Up To Date");

			if (UpToDate != null)
			{
				_logger.Info("AutoUpdate running up-to-date action");
				UpToDate();
			}
		}

		/// <summary>
		/// Does nothing unless the updater's step is UpdateReadyToInstall. Any exception from the
		/// cleanup or from InstallNow is logged inside an ApplicationException, and that exception
		/// is rethrown to the code raising the event.
		/// </summary>
		private void OnReadyToBeInstalled(object sender, EventArgs e)
		{
			try
			{
				if (_autoUpdaterProxy.UpdateStepOn != wyDay.Controls.UpdateStepOn.UpdateReadyToInstall)
				{
					return;
				}

				_logger.Info("AutoUpdate ready to install new version");

				if (PreInstallationCleanup != null)
				{
					_logger.Info("AutoUpdate running pre-installation cleanup");
					PreInstallationCleanup();
				}

				_logger.Info("AutoUpdate installing now");

				_autoUpdaterProxy.InstallNow();
			}
			catch (Exception ex)
			{
				var appException = new ApplicationException("Error while installing update", ex);
				_logger.Error(appException);
				throw appException;
			}
		}

		/// <summary>
		/// Returns without checking while the updater is closing for install or is on any step
		/// other than Nothing, so a check is forced only when the updater is idle.
		/// </summary>
		protected virtual void CheckForUpdate()
		{
			if (_autoUpdaterProxy.ClosingForInstall)
			{
				_logger.Info("Skipping AutoUpdate check, closing for install");
				return;
			}

			if (_autoUpdaterProxy.UpdateStepOn != wyDay.Controls.UpdateStepOn.Nothing)
			{
				_logger.Info(string.Format("Skipping AutoUpdate check, update pending: {0}", _autoUpdaterProxy.UpdateStepOn));
				return;
			}

			// The divisor must be positive. With 10, the message is logged on the 1st, 11th and
			// 21st eligible check, because the count is tested before it is incremented.
			if (_autoUpdateLogCount % _autoUpdateConfig.AutoUpdateLogCheckForUpdatesMessagePer == 0)
			{
				_logger.Info("AutoUpdate Checking for Update");
			}

			_autoUpdateLogCount++;

			// A failure from the forced check is logged but not rethrown.
			try
			{
				_autoUpdaterProxy.ForceCheckForUpdate();
			}
			catch (Exception ex)
			{
				_logger.Error(new ApplicationException("AutoUpdate Check for Update failed", ex));
			}
		}

		[ExcludeFromCodeCoverage]
		public void Dispose()
		{
			// Waits for a running tick, which checks _disposed under the same lock.
			lock (_autoUpdateTimerLock)
			{
				Dispose(true);
			}
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Removes every handler from the updater and drops the reference without disposing the
		/// updater, then unhooks and disposes the timer. _disposed is set even when disposing is
		/// false, and repeated calls return early.
		/// </summary>
		[ExcludeFromCodeCoverage]
		protected virtual void Dispose(bool disposing)
		{
			if (_disposed)
			{
				return;
			}

			if (disposing)
			{
				if (_autoUpdaterProxy != null)
				{
					_autoUpdaterProxy.ReadyToBeInstalled -= OnReadyToBeInstalled;
					_autoUpdaterProxy.UpdateSuccessful -= OnUpdateSuccessful;
					_autoUpdaterProxy.CheckingFailed -= OnCheckingFailed;
					_autoUpdaterProxy.DownloadingFailed -= OnDownloadingFailed;
					_autoUpdaterProxy.ExtractingFailed -= OnExtractingFailed;
					_autoUpdaterProxy.UpdateFailed -= OnUpdateFailed;
					_autoUpdaterProxy.UpdateAvailable -= OnUpdateAvailable;
					_autoUpdaterProxy.UpToDate -= OnUpToDate;

					_autoUpdaterProxy = null;
				}

				if (_autoUpdateTimer != null)
				{
					_autoUpdateTimer.Elapsed -= OnAutoUpdateTimerElapsed;
					_autoUpdateTimer.Dispose();
					_autoUpdateTimer = null;
				}
			}

			_disposed = true;
		}
	}
}
