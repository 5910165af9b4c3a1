/*
 * Shows tenant sync statuses and keeps them current by polling. Run loads the statuses once,
 * points the timer's tick at a refresh, then calls the view's Run. Each refresh stops the timer,
 * gets a worker from a nested container, runs it, gives the result to the view, and restarts the
 * timer. The restart interval depends on whether any tenant reports an error. Dispose stops and
 * detaches the timer, then disposes it and the view.
 */
namespace VALNEVIK.OnlinePm.Sync.Client.Status.Presenters
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using Common.Interfaces;
    using Interfaces;
    using Models;
    using Services;
    using StructureMap;

    public class StatusPresenter : IStatusPresenter, IDisposable
    {
        private readonly IContainer _container;
        private readonly ISyncLogger _logger;
        private readonly IStatusView _view;
        private readonly IStatusConfig _statusConfig;

        private IStatusTimer _statusTimer;

        private bool _disposed;

        public StatusPresenter(IContainer container,
                               ISyncLogger logger, 
                               IStatusView view,
                               IStatusConfig statusConfig,
                               IStatusTimer statusTimer)
        {
            _container = container;
            _logger = logger;
            _view = view;
            _statusConfig = statusConfig;
            _statusTimer = statusTimer;

            _logger.Trace("StatusPresenter: Ctor");
        }

        public void Run()
        {
            _logger.Trace("StatusPresenter: Run");

            // The first refresh runs at once instead of waiting for a tick. It also sets the
            // interval and starts the timer.
            UpdateStatus();

            _statusTimer.TickAction = StatusCheckTimerOnTick;

            _view.Run();
        }

        protected virtual void StatusCheckTimerOnTick()
        {
            _logger.Trace("StatusPresenter: StatusCheckTimerOnTick");
            UpdateStatus();
        }

        private void UpdateStatus()
        {
            _logger.Trace("StatusPresenter: UpdateStatus");

            // The timer stays stopped while the worker runs, so a tick cannot start a refresh that
            // overlaps this one. If worker.Run throws, the timer is never restarted.
            _statusTimer.Stop();
            IList<TenantStatus> tenantStatuses;

            // The nested container scopes the worker and whatever it resolves to this single
            // refresh. All of it is disposed when the using block ends.
            using (IContainer nestedContainer = _container.GetNestedContainer())
            {
                IWorker worker = nestedContainer.GetInstance<IWorker>();
                tenantStatuses = worker.Run();
            }

            StatusFormModel statusFormModel = ToModel(tenantStatuses);

            _view.UpdateForm(statusFormModel);

            ResumeTimer(tenantStatuses);
        }

        private void ResumeTimer(IEnumerable<TenantStatus> tenantStatuses)
        {
            // If even one tenant in the list has Error status, the shorter error interval is used.
            // An empty list makes Any false, so the normal interval applies.
            if (tenantStatuses.Any(s => s.Status == TenantSyncStatus.Error))
            {
                _statusTimer.SetInterval(_statusConfig.ErrorTickInterval);
            }
            else
            {
                _statusTimer.SetInterval(_statusConfig.NormalTickInterval);
            }

            _statusTimer.Start();
        }

        internal StatusFormModel ToModel(IList<TenantStatus> statuses)
        {
            return new StatusFormModel
                   {
                       TenantStatuses = statuses,
                   };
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

            if (disposing)
            {
                if (_statusTimer != null)
                {
                    _statusTimer.Stop();
                    // Clearing TickAction lets the timer no longer call back into this presenter.
                    _statusTimer.TickAction = null;
                    _statusTimer.Dispose();
                    _statusTimer = null;
                }
                if (_view != null)
                {
                    _view.Dispose();
                }
            }
            _disposed = true;
        }
    }
}
