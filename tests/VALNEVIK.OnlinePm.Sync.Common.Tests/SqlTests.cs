/*
 * Runs SqlHelper and PracticeDbManager against the practice databases from Practices. Practice1
 * holds a provisioning row with Practice1's id, and Practice2 starts with none. The manager tests
 * edit Lookup.xml and provisioning rows while the manager runs. They poll until its timers and
 * file change handling catch up. The file and the rows are restored in finally, so later tests see
 * the starting data.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Threading;
using NLog.Targets;
using VALNEVIK.OnlinePm.Sync.Common.Helpers;
using VALNEVIK.OnlinePm.Sync.Common.Managers;
using VALNEVIK.OnlinePm.Sync.Common.Queries;
using Xunit;

namespace VALNEVIK.OnlinePm.Sync.Common.Tests
{
    public class SqlTests
    {
        private static SqlHelper Helper(string database)
        {
            var helper = new SqlHelper();
            // Initialise comes before any other call. Requesting the connection string also starts
            // the server.
            helper.Initialise(Practices.ConnectionString(database));
            return helper;
        }

        [Fact]
        public void Sql_helper_writes_and_reads_the_sync_status()
        {
            var helper = Helper("Practice1");

            // The plain write and the transactional write both succeed. The reads below must
            // return the value left by the later one.
            helper.ExecuteCommand(Status.SetSyncStatus, helper.GetSyncStatusParameters(SyncStatus.Syncing));
            helper.ExecuteCommandWithTran(Status.SetSyncStatus, helper.GetSyncStatusParameters(SyncStatus.Paused));

            Assert.Equal("Practice1", helper.DatabaseName);
            Assert.Equal("3", helper.ExecuteScalar<string>(Status.GetSyncStatus));
            // The snapshot-transaction read must agree with the plain read.
            Assert.Equal("3", helper.ExecuteScalarWithSnapshotTran<string>(Status.GetSyncStatus));
        }

        [Fact]
        public void Sql_helper_reads_provisioning_and_settings()
        {
            var provisioned = Helper("Practice1");
            var unprovisioned = Helper("Practice2");

            Assert.Equal(Practices.Practice1, provisioned.ExecuteScalar<Guid?>(Init.GetProvisionedDatasetId));
            // Practice2 has no provisioning row, so the nullable scalar is null.
            Assert.Null(unprovisioned.ExecuteScalar<Guid?>(Init.GetProvisionedDatasetId));
            Assert.Equal("True", provisioned.ExecuteReaderWithSnapshotTran<string>(Init.GetSyncEnabled).Single());
            // This overload uses a connection the caller supplies. The caller opens it and
            // disposes it.
            using (var connection = provisioned.GetConnection())
            {
                connection.Open();
                // The settings XML carries the Token element that the XmlHelper test parses.
                Assert.Contains("<Token>crypt</Token>", provisioned.ExecuteScalarWithSnapshotTranWithSnapshotIsolationLevel<string>(Init.GetPracticeMyValnevikSettingsModelXml, connection));
            }
        }

        [Fact]
        public void Practice_db_manager_finds_data_sets_and_follows_the_lookup_file()
        {
            MemoryTarget lines;
            var logger = Practices.Logger(out lines);
            var reported = new List<Guid>();
            var cacheUpdated = new ManualResetEventSlim();
            var newId = Guid.NewGuid();
            var practice2 = Helper("Practice2");
            var lookup = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Lookup.xml");
            var lookupAtStart = System.IO.File.ReadAllText(lookup);
            try
            {
                using (var manager = new PracticeDbManager(logger, new SqlHelper()))
                {
                    // The callback can run on the manager's timer thread, so the list is locked.
                    manager.ProvisionedDataSetIdsUpdated = ids => { lock (reported) reported.AddRange(ids); };
                    manager.DatabaseCacheUpdated += (sender, e) => cacheUpdated.Set();

                    manager.Init();
                    var atStart = manager.GetDataSetIds().ToList();
                    // Inserting a row provisions Practice2. The manager's provisioning check
                    // should report newId.
                    practice2.ExecuteCommand("INSERT INTO [dbo].[AF_OnlineProvisioning] (DataSetId, ProductId) VALUES (@id, 101)", new SqlParameter("@id", newId));
                    // Polls for up to 100 × 100 ms = 10 s.
                    for (var i = 0; i < 100 && reported.Count == 0; i++) Thread.Sleep(100);

                    // At start, only Practice1 is provisioned.
                    Assert.Equal(new[] { Practices.Practice1 }, atStart);
                    Assert.Equal(new[] { newId }, reported);
                    // The connection string for the new id points at Practice2, the database it
                    // was found in.
                    Assert.Contains("Database=Practice2", manager.ConnectionString(newId));

                    // Redirects the lookup from Practice1 to Practice3, in both letter cases. The
                    // expected ids are sorted because the manager's order is not fixed.
                    System.IO.File.WriteAllText(lookup, lookupAtStart.Replace("PRACTICE1", "PRACTICE3").Replace("Practice1", "Practice3"));
                    var expected = new[] { newId, Practices.Practice3 }.OrderBy(id => id).ToList();
                    // Waiting on the event only shows a reload happened. The loop then polls until
                    // the ids match.
                    Assert.True(cacheUpdated.Wait(10000));
                    for (var i = 0; i < 50 && !manager.GetDataSetIds().OrderBy(id => id).SequenceEqual(expected); i++) Thread.Sleep(100);

                    Assert.Equal(expected, manager.GetDataSetIds().OrderBy(id => id));
                    // Practice1 is no longer in the lookup, so it has no connection string.
                    Assert.Null(manager.ConnectionString(Practices.Practice1));
                    Assert.Contains("Database=Practice3", manager.ConnectionString(Practices.Practice3));
                    Assert.Contains(lines.Logs, l => l.Contains("Lookup file changed"));
                }
            }
            finally
            {
                System.IO.File.WriteAllText(lookup, lookupAtStart);
                // Removes all Practice2 rows so other tests see it unprovisioned again.
                practice2.ExecuteCommand("DELETE FROM [dbo].[AF_OnlineProvisioning]");
            }
        }

        [Fact]
        public void Practice_db_manager_goes_on_while_the_lookup_file_is_unreadable()
        {
            MemoryTarget lines;
            var logger = Practices.Logger(out lines);
            var cacheUpdated = new ManualResetEventSlim();
            var newId = Guid.NewGuid();
            var practice1 = Helper("Practice1");
            var practice2 = Helper("Practice2");
            var lookup = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Lookup.xml");
            var lookupAtStart = System.IO.File.ReadAllText(lookup);
            // After the tick that finds the new id and fails to reload the cache, the timer ticks
            // again for Practice1, which is still unprovisioned.
            Func<bool> tickedAfterFailure = () => lines.Logs.ToList().SkipWhile(l => !l.Contains("Newly provisioning dataSetId " + newId))
                .SkipWhile(l => !l.StartsWith("Error")).Any(l => l.Contains("ProvisioningTimerOnElapsed"));
            // Removing Practice1's row leaves it unprovisioned, so the provisioning timer keeps
            // ticking for it. The finally block puts the row back.
            practice1.ExecuteCommand("DELETE FROM [dbo].[AF_OnlineProvisioning]");
            try
            {
                using (var manager = new PracticeDbManager(logger, new SqlHelper()))
                {
                    manager.DatabaseCacheUpdated += (sender, e) => cacheUpdated.Set();
                    manager.Init();

                    // Breaking the "Initial Catalog=" pair makes the lookup unreadable. The test
                    // still waits for DatabaseCacheUpdated after this write.
                    System.IO.File.WriteAllText(lookup, lookupAtStart.Replace("Initial Catalog=Practice1", "Initial Catalog Practice1"));
                    Assert.True(cacheUpdated.Wait(10000));
                    practice2.ExecuteCommand("INSERT INTO [dbo].[AF_OnlineProvisioning] (DataSetId, ProductId) VALUES (@id, 101)", new SqlParameter("@id", newId));
                    // Polls until a provisioning tick is logged after the failed reload, showing
                    // the manager keeps running.
                    for (var i = 0; i < 100 && !tickedAfterFailure(); i++) Thread.Sleep(100);
                    Assert.True(tickedAfterFailure());

                    // Reset so the next Wait only sees the reload from the restored file.
                    cacheUpdated.Reset();
                    System.IO.File.WriteAllText(lookup, lookupAtStart);
                    Assert.True(cacheUpdated.Wait(10000));
                    // Once the lookup is readable again, the manager picks up newId.
                    for (var i = 0; i < 50 && !manager.GetDataSetIds().Contains(newId); i++) Thread.Sleep(100);
                    Assert.Contains(newId, manager.GetDataSetIds());
                }
            }
            finally
            {
                System.IO.File.WriteAllText(lookup, lookupAtStart);
                practice2.ExecuteCommand("DELETE FROM [dbo].[AF_OnlineProvisioning]");
                // Restores Practice1's provisioning row, which other tests expect.
                practice1.ExecuteCommand("INSERT INTO [dbo].[AF_OnlineProvisioning] (DataSetId, ProductId) VALUES (@id, 101)", new SqlParameter("@id", Practices.Practice1));
            }
        }
    }
}
