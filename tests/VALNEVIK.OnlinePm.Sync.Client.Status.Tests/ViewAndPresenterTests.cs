/*
 * Drives the client status window and its presenter. StatusForm, resolved from the sample
 * container, is fed models through UpdateForm, and its private event handlers are called through
 * reflection. StatusPresenter runs against recording fakes for the view and the timer, and against
 * a worker that replays queued results. The presenter test checks that Run does one check at once,
 * then picks the timer interval from each result. The configuration test sets SyncApiBaseUri in
 * the environment before building StatusConfig, and always clears it afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using StructureMap;
using VALNEVIK.OnlinePm.Sync.Client.Status.Controls;
using VALNEVIK.OnlinePm.Sync.Client.Status.Interfaces;
using VALNEVIK.OnlinePm.Sync.Client.Status.Models;
using VALNEVIK.OnlinePm.Sync.Client.Status.Presenters;
using VALNEVIK.OnlinePm.Sync.Client.Status.Services;
using VALNEVIK.OnlinePm.Sync.Client.Status.Utility;
using VALNEVIK.OnlinePm.Sync.Client.Status.Views;
using VALNEVIK.OnlinePm.Sync.Common.Interfaces;
using Xunit;

namespace VALNEVIK.OnlinePm.Sync.Client.Status.Tests
{
    public class ViewAndPresenterTests
    {
        /// <summary>
        /// Builds a mutable TenantStatus, so a test can change Status on the same object and pass
        /// it to a later update.
        /// </summary>
        private static TenantStatus Tenant(Guid id, string name, TenantSyncStatus status) => new TenantStatus { TenantId = id, DatasetName = name, Status = status };

        /// <summary>
        /// Calls a non-public instance handler by name, with the form as sender and
        /// EventArgs.Empty. A misspelled name makes GetMethod return null, and Invoke then throws
        /// NullReferenceException.
        /// </summary>
        private static void Raise(Form form, string handler) =>
            form.GetType().GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, new object[] { form, EventArgs.Empty });

        [Fact]
        public void Panel_shows_a_row_per_dataset_and_the_tray_shows_the_overall_status()
        {
            var container = Samples.Container();
            // Cast to the concrete form because the assertions read PnlInfo and StatusNotifyIcon,
            // which the interface does not expose.
            using (var form = (StatusForm)container.GetInstance<IStatusView>())
            {
                var synced = Tenant(Samples.Synced, "Synced", TenantSyncStatus.Success);
                var failing = Tenant(Samples.Error, "Failing", TenantSyncStatus.Error);
                form.Run();
                // Processes pending window messages once, so anything Run queued is handled before
                // the first UpdateForm.
                Application.DoEvents();

                form.UpdateForm(new StatusFormModel { TenantStatuses = new[] { synced, failing } });
                // Row messages and tooltip are captured now because the next update changes both.
                var rowsAfterFirst = form.PnlInfo.Controls.Cast<DatasetStatusControl>().Select(r => r.Message).ToList();
                var tooltipAfterFirst = form.StatusNotifyIcon.Text;
                // The same object is mutated, so the second update must read the current Status.
                // One changed tenant plus one added tenant are both Pending, which gives the later
                // count of 2.
                failing.Status = TenantSyncStatus.Pending;
                form.UpdateForm(new StatusFormModel { TenantStatuses = new[] { synced, failing, Tenant(Samples.Pending, "Added", TenantSyncStatus.Pending) } });
                var rows = form.PnlInfo.Controls.Cast<DatasetStatusControl>().ToList();

                Assert.Equal(new[] { "Synced - All contacts synced", "Failing - Sync Error" }, rowsAfterFirst);
                // Of the two tenants, only one is Error, so the tooltip count is 1.
                Assert.Equal("VALNEVIK Contacts Migration - Sync Error: 1", tooltipAfterFirst);
                Assert.Equal(new[] { "Synced - All contacts synced", "Failing - Syncing...", "Added - Syncing..." }, rows.Select(r => r.Message));
                // Rows stack with no gap: the row added on the second update starts where the
                // previous row ends.
                Assert.Equal(rows[1].Top + rows[1].Height, rows[2].Top);
                Assert.Equal("VALNEVIK Contacts Migration - Syncing: 2", form.StatusNotifyIcon.Text);
                Assert.True(form.StatusNotifyIcon.Visible);
                // Updates show the tray icon but never the form itself.
                Assert.False(form.Visible);

                // A click shows the form. Deactivate hides it again. An empty tenant list then
                // hides the tray icon as well.
                Raise(form, "statusNotifyIcon_Click");
                var shownByClick = form.Visible;
                Raise(form, "StatusForm_Deactivate");
                form.UpdateForm(new StatusFormModel { TenantStatuses = new TenantStatus[0] });

                Assert.True(shownByClick);
                Assert.False(form.Visible);
                Assert.False(form.StatusNotifyIcon.Visible);
            }
        }

        /// <summary>
        /// Timer fake. Intervals keeps every SetInterval call in order, Started reflects the last
        /// Start or Stop, and the test fires TickAction, which the presenter assigns.
        /// </summary>
        private class RecordingTimer : IStatusTimer
        {
            public readonly List<int> Intervals = new List<int>();
            public bool Started;
            public Action TickAction { get; set; }
            public void Start() => Started = true;
            public void Stop() => Started = false;
            public void SetInterval(int interval) => Intervals.Add(interval);
            public void Dispose() { }
        }

        /// <summary>
        /// View fake that keeps every model passed to UpdateForm, in order.
        /// </summary>
        private class RecordingView : IStatusView
        {
            public readonly List<StatusFormModel> Models = new List<StatusFormModel>();
            public bool Running;
            public void Run() => Running = true;
            public void UpdateForm(StatusFormModel model) => Models.Add(model);
            public void Dispose() { }
        }

        private class QueueWorker : IWorker
        {
            /// <summary>
            /// Static because the container creates the worker, not the test. Each Run dequeues one
            /// result, and a Run on an empty queue throws InvalidOperationException.
            /// </summary>
            public static readonly Queue<IList<TenantStatus>> Results = new Queue<IList<TenantStatus>>();
            public IList<TenantStatus> Run() => Results.Dequeue();
        }

        [Fact]
        public void Presenter_checks_at_once_and_then_on_the_normal_or_error_interval()
        {
            // The presenter resolves IWorker from this container, so it gets the queue-backed
            // worker.
            var container = new Container(x => x.For<IWorker>().Use<QueueWorker>());
            var config = new StatusConfig();
            var timer = new RecordingTimer();
            var view = new RecordingView();
            // The first queued result (Success) serves the immediate check in Run. The second
            // (Error) serves the tick.
            QueueWorker.Results.Enqueue(new[] { Tenant(Samples.Synced, "Synced", TenantSyncStatus.Success) });
            QueueWorker.Results.Enqueue(new[] { Tenant(Samples.Error, "Failing", TenantSyncStatus.Error) });
            var presenter = new StatusPresenter(container, Samples.Container().GetInstance<ISyncLogger>(), view, config, timer);

            presenter.Run();
            var afterRun = view.Models.Count;
            // TickAction is only set once Run has executed. Invoking it performs the second check.
            timer.TickAction();

            Assert.Equal(1, afterRun);
            Assert.True(view.Running);
            // Success leads to NormalTickInterval after Run. Error leads to ErrorTickInterval
            // after the tick.
            Assert.Equal(new int[] { config.NormalTickInterval, config.ErrorTickInterval }, timer.Intervals);
            Assert.Equal(OverallStatus.Error, view.Models.Last().OverallStatus);
            Assert.True(timer.Started);
        }

        [Fact]
        public void Configuration_is_read_at_start_and_checked()
        {
            // The constructor reads the environment, so an unparsable value makes new
            // StatusConfig() throw.
            Environment.SetEnvironmentVariable("SyncApiBaseUri", "not an address");
            try
            {
                Assert.Equal("Couldn't parse config value for key = SyncApiBaseUri", Assert.Throws<ApplicationException>(() => new StatusConfig()).Message);
                Environment.SetEnvironmentVariable("SyncApiBaseUri", "http://127.0.0.1:9/other/");
                Assert.Equal(new Uri("http://127.0.0.1:9/other/"), new StatusConfig().SyncApiBaseUri);
            }
            finally
            {
                // Cleared in finally so the variable does not leak into later tests in the same
                // process.
                Environment.SetEnvironmentVariable("SyncApiBaseUri", null);
            }
        }
    }
}
