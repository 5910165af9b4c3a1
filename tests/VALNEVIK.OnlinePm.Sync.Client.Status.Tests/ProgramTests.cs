/*
 * Runs the status client against the shared sample practices in two ways. As a separate Mono
 * process, its log file is watched to prove the program stays up and logs its checks. In-process,
 * its worker is resolved from the sample container to pin the status each of the five sample
 * practices receives.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using VALNEVIK.OnlinePm.Sync.Client.Status.Interfaces;
using VALNEVIK.OnlinePm.Sync.Client.Status.Models;
using VALNEVIK.OnlinePm.Sync.Common.Interfaces;
using Xunit;

namespace VALNEVIK.OnlinePm.Sync.Client.Status.Tests
{
    public class ProgramTests
    {
        [Fact]
        public void Program_starts_checks_the_sample_practices_and_keeps_running()
        {
            Samples.Start();
            // Climbs from the test output folder to the status program's own Debug net48 output,
            // so the program must already be built there.
            var folder = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../../VALNEVIK.OnlinePm.Sync.Client.Status/bin/Debug/net48"));
            var log = Path.Combine(folder, "logs", "status.log");
            // Deleting the old log means the wait below only sees lines written by this run.
            File.Delete(log);
            var start = new ProcessStartInfo("mono", "VALNEVIK.OnlinePm.Sync.Client.Status.exe") { WorkingDirectory = folder, UseShellExecute = false };
            using (var program = Process.Start(start))
            {
                try
                {
                    // Waits up to 200 × 100 ms, about 20 seconds, for the stale practice's
                    // message. The loop ends early once it appears, and the assertions run either
                    // way.
                    for (var i = 0; i < 200 && !(File.Exists(log) && File.ReadAllText(log).Contains("MinUpdateInterval for DatasetId = " + Samples.Stale)); i++) Thread.Sleep(100);

                    Assert.False(program.HasExited);
                    var lines = File.ReadAllText(log);
                    Assert.Contains("AutoUpdate Up To Date", lines);
                    Assert.Contains("Last Status Update has elapsed MinUpdateInterval for DatasetId = " + Samples.Stale, lines);
                }
                finally
                {
                    // Killing the process in finally stops it even when an assertion fails.
                    program.Kill();
                }
            }
        }

        [Fact]
        public void Worker_combines_each_practice_status_with_its_broker_queue()
        {
            Samples.Start();
            var container = Samples.Container();
            // Init runs on the manager from the root container before any nested container is
            // built. The last assertion shows nested containers share that same instance.
            container.GetInstance<IPracticeDbManager>().Init();

            using (var check = container.GetNestedContainer())
            {
                var statuses = check.GetInstance<IWorker>().Run().ToDictionary(s => s.TenantId);

                Assert.Equal(5, statuses.Count);
                Assert.Equal(TenantSyncStatus.Success, statuses[Samples.Synced].Status);
                Assert.Equal("PracticeSynced", statuses[Samples.Synced].DatasetName);
                Assert.Equal(TenantSyncStatus.Pending, statuses[Samples.Pending].Status);
                Assert.Equal(TenantSyncStatus.Error, statuses[Samples.Error].Status);
                // A stale practice and a new one count as errors, the same as a practice that
                // failed.
                Assert.Equal(TenantSyncStatus.Error, statuses[Samples.Stale].Status);
                Assert.Equal(TenantSyncStatus.Error, statuses[Samples.New].Status);
            }

            Assert.Same(container.GetInstance<IPracticeDbManager>(), container.GetNestedContainer().GetInstance<IPracticeDbManager>());
        }
    }
}
