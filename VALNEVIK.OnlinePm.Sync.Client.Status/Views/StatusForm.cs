/*
 * Shows a status window in the bottom-right corner of the primary screen's working area, with one
 * row per tenant dataset and a tray icon that summarises them all. Run attaches the lifetime
 * handlers and shows the form, and the first OnShown hides it again, so at start only the tray
 * icon is visible. UpdateForm takes a StatusFormModel, creates or refreshes a DatasetStatusControl
 * per tenant in pnlInfo, and sets the tray icon's image and tooltip. Clicking the tray icon shows
 * and activates the form, losing focus hides it, and closing it exits the application.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using VALNEVIK.OnlinePm.Sync.Client.Status.Controls;
using VALNEVIK.OnlinePm.Sync.Client.Status.Interfaces;
using VALNEVIK.OnlinePm.Sync.Client.Status.Models;
using VALNEVIK.OnlinePm.Sync.Client.Status.Properties;
using VALNEVIK.OnlinePm.Sync.Client.Status.Services;
using VALNEVIK.OnlinePm.Sync.Common.Interfaces;

namespace VALNEVIK.OnlinePm.Sync.Client.Status.Views
{
    public partial class StatusForm : Form, IStatusView
    {
        private readonly ISyncLogger _logger;
        private readonly IStatusConfig _config;

        /// <summary>
        /// Held while rows are matched and added to pnlInfo, so calls into UpdateFormItems run one
        /// at a time.
        /// </summary>
        private readonly object _updateFormLock = new object();

        /// <summary>
        /// Cleared by the first OnShown, which hides the form once, so the Show in Run only creates
        /// the window.
        /// </summary>
        private bool _firstShow = true;
        /// <summary>
        /// Set once the window handle exists; from then on UpdateForm marshals its work through
        /// Invoke.
        /// </summary>
        private bool _initialised;
        /// <summary>
        /// Once OnClosing sets this, UpdateForm ignores every further model.
        /// </summary>
        private bool _closing;
        private int _lastDeactivateTick;
        /// <summary>
        /// Stays false until the first deactivation, so statusNotifyIcon_Click never compares
        /// against the unset tick of zero.
        /// </summary>
        private bool _lastDeactivateValid;

        internal NotifyIcon StatusNotifyIcon { get { return statusNotifyIcon; } }
        internal Panel PnlInfo { get { return pnlInfo; } }

        public StatusForm(ISyncLogger logger, IStatusConfig config)
        {
            _logger = logger;
            _config = config;
            _logger.Trace("StatusForm: Ctor");

            InitializeComponent();

            Font = SystemFonts.MessageBoxFont;
            foreach (Control control in Controls)
            {
                control.Font = SystemFonts.MessageBoxFont;
            }
            
            titleLabel.Font = new Font(titleLabel.Font, FontStyle.Bold);

            // The working area excludes the taskbar. For example, a 1920x1040 working area and a
            // 293x184 form give a location of (1627, 856).
            var screen = Screen.PrimaryScreen.WorkingArea;
            var vPosition = screen.Bottom - Height;
            var hPosition = screen.Right - Width;
            Location = new Point(hPosition, vPosition);
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);

            if (_firstShow)
            {
                _firstShow = false;
                Hide();
            }
        }

        public void Run()
        {
            _logger.Trace("StatusForm: Run");

            // Handlers are attached before Show so that the handle created by Show reaches
            // OnHandleCreated; each handler detaches itself after its one run.
            HandleCreated += OnHandleCreated;
            Closing += OnClosing;
            Closed += OnClosed;
            Show();
        }

        private void OnHandleCreated(object sender, EventArgs eventArgs)
        {
            _logger.Trace("StatusForm: OnHandleCreated");

            _initialised = true;

            HandleCreated -= OnHandleCreated;
        }

        private void OnClosing(object sender, CancelEventArgs cancelEventArgs)
        {
            _closing = true;
            Closing -= OnClosing;
        }

        private void OnClosed(object sender, EventArgs eventArgs)
        {
            Closed -= OnClosed;
            // Closing this window ends the whole application, not just the form.
            Application.Exit();
        }

        public void UpdateForm(StatusFormModel model)
        {
            if (_closing)
            {
                return;
            }

            // Invoke needs a window handle and blocks until the delegate has run on the UI thread;
            // before the handle exists, the controls are updated directly on the caller's thread.
            if (_initialised)
            {
                Invoke((MethodInvoker)(() => { UpdateFormItems(model.TenantStatuses); }));
                Invoke((MethodInvoker)(() => { UpdateOverallStatusIcon(model); }));
            }
            else
            {
                UpdateFormItems(model.TenantStatuses);
                UpdateOverallStatusIcon(model);
            }
        }

        private void UpdateFormItems(IEnumerable<TenantStatus> statuses)
        {
            _logger.Trace("StatusForm: UpdateFormImpl");

            lock (_updateFormLock)
            {
                // The query is deferred, so Count and ToArray each call GetStatusControl for every
                // status, and only the controls produced by ToArray are added.
                var mappedStatuses = statuses.Select((s, i) => GetStatusControl(s, i));
                if (mappedStatuses.Count() > 0)
                {
                    pnlInfo.Controls.AddRange(mappedStatuses.ToArray());
                }
            }
        }

        /// <summary>
        /// Matches an existing row by its DatasetId against TenantId and updates that row's icon
        /// and text in place; otherwise it builds a new row. The caller adds either kind with
        /// AddRange. A pending dataset named Sales gets the text "Sales - Syncing...".
        /// </summary>
        private DatasetStatusControl GetStatusControl(TenantStatus status, int index)
        {
            var image = GetStatusIcon(status.Status);
            var imageText = string.Format("{0} - {1}", status.DatasetName, GetStatusText(status.Status));
            var existing = pnlInfo.Controls.Cast<DatasetStatusControl>().FirstOrDefault(dsc => dsc.DatasetId == status.TenantId);

            if (existing == null) {
                var newControl = new DatasetStatusControl(status.TenantId, image, imageText);
                // A new row is placed at its index in the list. For example, a dataset added
                // third, after 2 rows in the panel, moves down by 2 row heights.
                newControl.Top += index * newControl.Height;
                return newControl;
            }

            existing.Update(image, imageText);

            return existing;
        }

        private void UpdateOverallStatusIcon(StatusFormModel model)
        {
            _logger.Trace("StatusForm: UpdateNotifyIconImpl");

            // With no tenants the tray icon is hidden and OverallStatus is not read.
            if (!model.TenantStatuses.Any())
            {
                statusNotifyIcon.Visible = false;
                return;
            }

            statusNotifyIcon.Icon = GetOverallStatusIcon(model.OverallStatus);
            statusNotifyIcon.Visible = true;
            statusNotifyIcon.Text = GetOverallStatusText(model.TenantStatuses);
        }

        private Icon GetOverallStatusIcon(OverallStatus status)
        {
            switch (status)
            {
                case OverallStatus.Error: return Resources.icon_stopped;
                case OverallStatus.Pending: return Resources.icon_migrate;
                default: return Resources.icon_sync;
            }
        }

        private string GetOverallStatusText(IEnumerable<TenantStatus> statuses)
        {
            // The most severe state decides the text: any error beats pending, which beats
            // success. For example, 3 successes, 1 pending and 0 errors give "Syncing: 1".
            var successCount = statuses.Count(s => s.Status == TenantSyncStatus.Success);
            var pendingCount = statuses.Count(s => s.Status == TenantSyncStatus.Pending);
            var errorCount = statuses.Count(s => s.Status == TenantSyncStatus.Error);

            if (errorCount > 0) return string.Format("VALNEVIK Contacts Migration - Sync Error: {0}", errorCount);
            if (pendingCount > 0) return string.Format("VALNEVIK Contacts Migration - Syncing: {0}", pendingCount);
            return string.Format("VALNEVIK Contacts Migration - Synced: {0}", successCount);
        }

        /// <summary>
        /// Any value other than Success or Pending gets the stopped icon, just as GetStatusText
        /// gives it "Sync Error".
        /// </summary>
        private Icon GetStatusIcon(TenantSyncStatus status)
        {
            switch (status)
            {
                case TenantSyncStatus.Success: return Resources.icon_sync;
                case TenantSyncStatus.Pending: return Resources.icon_migrate;
                default: return Resources.icon_stopped;
            }
        }

        private string GetStatusText(TenantSyncStatus status)
        {
            switch (status)
            {
                case TenantSyncStatus.Success: return "All contacts synced";
                case TenantSyncStatus.Pending: return "Syncing...";
                default: return "Sync Error";
            }
        }

        private void troubleLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Opens HelpUri through the shell; any exception, including one from a null HelpUri,
            // is swallowed, so the click then does nothing.
            try
            {
                var uriString = _config.HelpUri.ToString();
                Process.Start(uriString);
            }
            catch { }
        }

        private void statusNotifyIcon_Click(object sender, EventArgs e)
        {
            // A deactivation at tick 10000 and a click at 10300 give 300, which is under 500, so
            // the form stays hidden. Unchecked int subtraction keeps the difference right when
            // TickCount wraps.
            if (_lastDeactivateValid && Environment.TickCount - _lastDeactivateTick < 500)
            {
                // Probably a click on the icon that also deactivated the form, so it will reappear
                return;
            }

            Show();
            Activate();
        }

        private void StatusForm_Deactivate(object sender, EventArgs e)
        {
            // Any loss of focus, such as clicking elsewhere, hides the form and records the tick
            // that statusNotifyIcon_Click checks.
            _lastDeactivateTick = Environment.TickCount;
            _lastDeactivateValid = true;
            Hide();
        }
    }
}
