/*
 * Tests AutoUpdateHelper against a feed file beside the test binaries, a timer the test ticks
 * itself, and an AutoUpdaterProxy keyed by the Guid constant. Publish writes a one-entry feed and
 * removes the .installed marker, so each test starts with no install recorded. Start checks once
 * at once and starts the timer. Each Tick checks again unless the app is closing for install or an
 * update is still pending.
 */
using System;
using System.IO;
using System.Linq;
using System.Timers;
using NLog.Targets;
using VALNEVIK.OnlinePm.Sync.Common.AutoUpdate;
using Xunit;

namespace VALNEVIK.OnlinePm.Sync.Common.Tests
{
    public class AutoUpdateTests
    {
        /// <summary>
        /// Shadows System.Guid inside this class. The feed entry and the proxy must carry this same
        /// value.
        /// </summary>
        private const string Guid = "status-app";

        private class Config : IAutoUpdateConfig
        {
            /// <summary>
            /// With 2, three checks log "Checking for Update" only twice.
            /// </summary>
            public int AutoUpdateLogCheckForUpdatesMessagePer => 2;
            /// <summary>
            /// 30 minutes becomes a timer interval of 30 × 60 × 1000 = 1800000 ms.
            /// </summary>
            public int AutoUpdateIntervalMinutes => 30;
        }

        /// <summary>
        /// A timer the test ticks by hand.
        /// </summary>
        private class ManualTimer : IAutoUpdateTimer
        {
            public double Interval { get; set; }
            public event ElapsedEventHandler Elapsed;
            public bool Started;
            public void Start() => Started = true;
            public void Stop() => Started = false;
            public void Dispose() { }
            /// <summary>
            /// The handler receives null event arguments.
            /// </summary>
            public void Tick() => Elapsed?.Invoke(this, null);
        }

        private static string Feed => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "update-feed.xml");

        private static void Publish(string version, string package)
        {
            File.WriteAllText(Feed, $"<feed><update guid='{Guid}' version='{version}' package='{package}' /></feed>");
            // Removing the marker means no earlier run counts as installed.
            File.Delete(Feed + ".installed");
        }

        private static AutoUpdateHelper Helper(out MemoryTarget lines, out ManualTimer timer, out AutoUpdaterProxy proxy)
        {
            timer = new ManualTimer();
            proxy = new AutoUpdaterProxy { Guid = Guid };
            return new AutoUpdateHelper(Practices.Logger(out lines), new Config(), proxy, timer);
        }

        [Fact]
        public void Ready_update_is_installed_after_the_cleanup_and_later_checks_skip()
        {
            // Writes the package file that the published feed entry names.
            File.WriteAllBytes(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "update.zip"), new byte[] { (byte)'P', (byte)'K', 3, 4 });
            Publish("99.0.0.0", "update.zip");
            MemoryTarget lines;
            ManualTimer timer;
            AutoUpdaterProxy proxy;
            var helper = Helper(out lines, out timer, out proxy);
            var cleanedUp = false;
            // Records whether ClosingForInstall was still false when cleanup ran. A true result
            // therefore proves cleanup came before the proxy started closing.
            helper.PreInstallationCleanup = () => cleanedUp = !proxy.ClosingForInstall;

            helper.Start();
            timer.Tick();

            Assert.True(cleanedUp);
            Assert.True(proxy.ClosingForInstall);
            Assert.True(timer.Started);
            Assert.Equal(1800000, timer.Interval);
            Assert.Contains("Info|AutoUpdate installing now|VALNEVIK Client Status", lines.Logs);
            // After install, the next tick only logs a skip. The marker holds the installed
            // version, and a second Start throws.
            Assert.Equal("Info|Skipping AutoUpdate check, closing for install|VALNEVIK Client Status", lines.Logs.Last());
            Assert.Equal("99.0.0.0", File.ReadAllText(Feed + ".installed"));
            Assert.Throws<ApplicationException>(() => helper.Start());
        }

        [Fact]
        public void Up_to_date_runs_its_action_and_checks_go_on_each_tick()
        {
            Publish("0.0.0.1", "none.zip");
            MemoryTarget lines;
            ManualTimer timer;
            AutoUpdaterProxy proxy;
            var helper = Helper(out lines, out timer, out proxy);
            var upToDate = 0;
            helper.UpToDate = () => upToDate++;

            helper.Start();
            timer.Tick();
            timer.Tick();

            // One check from Start plus one per tick gives 3.
            Assert.Equal(3, upToDate);
            Assert.Equal(2, lines.Logs.Count(l => l.Contains("AutoUpdate Checking for Update")));
        }

        [Fact]
        public void An_unreadable_feed_is_logged_as_a_failed_check()
        {
            // With no feed, the check fails and is logged as a warning, yet Start still starts the
            // timer.
            File.Delete(Feed);
            MemoryTarget lines;
            ManualTimer timer;
            AutoUpdaterProxy proxy;
            var helper = Helper(out lines, out timer, out proxy);

            helper.Start();

            Assert.Contains(lines.Logs, l => l.StartsWith("Warn|AutoUpdate FAILED during Update checking:"));
            Assert.True(timer.Started);
        }

        [Fact]
        public void Pending_update_skips_the_next_check()
        {
            // The feed names a package that does not exist, so the download fails and the state
            // stays UpdateAvailable. The next tick skips its check.
            Publish("99.0.0.0", "missing.zip");
            MemoryTarget lines;
            ManualTimer timer;
            AutoUpdaterProxy proxy;
            var helper = Helper(out lines, out timer, out proxy);

            helper.Start();
            timer.Tick();

            Assert.Contains(lines.Logs, l => l.StartsWith("Warn|AutoUpdate FAILED during download: The update package"));
            Assert.Equal("Info|Skipping AutoUpdate check, update pending: UpdateAvailable|VALNEVIK Client Status", lines.Logs.Last());
        }
    }
}
