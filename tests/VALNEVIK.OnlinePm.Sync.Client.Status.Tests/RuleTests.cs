using System;
using System.Collections.Generic;
using System.Linq;
using StructureMap;
using VALNEVIK.OnlinePm.Sync.Client.Status.Interfaces;
using VALNEVIK.OnlinePm.Sync.Client.Status.Models;
using VALNEVIK.OnlinePm.Sync.Client.Status.Services;
using VALNEVIK.OnlinePm.Sync.Common;
using VALNEVIK.OnlinePm.Sync.Common.Exceptions;
using VALNEVIK.OnlinePm.Sync.Common.Interfaces;
using VALNEVIK.Tests;
using Xunit;

namespace VALNEVIK.OnlinePm.Sync.Client.Status.Tests
{
    public class RuleTests
    {
        private const string SyncedTokenCrypt = "pT5n2hLvJJo5LhtR7DeLKTbmQuTQGrEDd6FkhAtDTiU=";

        private class Databases : IDbStatusService
        {
            public IList<DatabaseInfo> Infos;
            public IList<DatabaseInfo> GetSyncEnabledDbsInfo() => Infos;
        }

        private class Queues : ISyncApiService
        {
            public readonly List<Guid> Asked = new List<Guid>();
            public Func<Guid, BrokerProcessingQueueStatus> State;

            public BrokerProcessingQueueStatusDto GetBrokerProcessingQueueStatus(Guid tenantId, string refreshTokenCrypt)
            {
                Asked.Add(tenantId);
                return new BrokerProcessingQueueStatusDto { Status = State(tenantId) };
            }
        }

        [Fact]
        public void Stored_status_and_queue_state_combine_and_one_failure_stops_no_other()
        {
            var ids = Enumerable.Range(1, 6).Select(i => new Guid(i, 0, 0, new byte[8])).ToList();
            var stored = new[] { SyncStatus.Migrating, SyncStatus.Syncing, SyncStatus.Stopped, SyncStatus.Unknown, SyncStatus.Syncing, SyncStatus.Paused };
            var databases = new Databases { Infos = ids.Select((id, i) => new DatabaseInfo { DatasetId = id, DatasetName = "D" + i, Status = stored[i], IsSyncEnabled = true }).ToList() };
            var queues = new Queues { State = id => id == ids[1] ? throw new TimeoutException("Sync API down") : id == ids[4] ? BrokerProcessingQueueStatus.Error : BrokerProcessingQueueStatus.Empty };

            var statuses = new AggregatedStatusService(databases, queues, Samples.Container().GetInstance<ISyncLogger>()).GetMigrationStatuses();

            Assert.Equal(new[] { TenantSyncStatus.Pending, TenantSyncStatus.Error, TenantSyncStatus.Error, TenantSyncStatus.Error, TenantSyncStatus.Error, TenantSyncStatus.Success }, statuses.Select(s => s.Status).ToArray());
            Assert.Equal(ids, statuses.Select(s => s.TenantId));
            Assert.Equal(new[] { ids[0], ids[1], ids[4], ids[5] }, queues.Asked);
        }

        [Fact]
        public void A_practice_whose_sync_service_never_wrote_a_status_is_unknown()
        {
            Samples.Start();
            var container = Samples.Container();
            container.GetInstance<IPracticeDbManager>().Init();

            var infos = container.GetNestedContainer().GetInstance<IDbStatusService>().GetSyncEnabledDbsInfo().ToDictionary(d => d.DatasetId);

            Assert.Equal(SyncStatus.Unknown, infos[Samples.New].Status);
            Assert.Equal(SyncedTokenCrypt, infos[Samples.New].RefreshTokenCrypt);
            Assert.Equal(SyncStatus.Syncing, infos[Samples.Synced].Status);
            Assert.Equal(SyncStatus.Unknown, infos[Samples.Stale].Status);
            Assert.Equal(5, infos.Count);
        }

        [Fact]
        public void Stale_policy_compares_the_last_update_with_the_server_time()
        {
            Samples.Start();
            var container = Samples.Container();
            var policy = container.GetInstance<IStaleSynchronisationPolicy>();
            using (var connection = container.GetInstance<IStatelessSqlHelper>().GetConnection("Data Source=127.0.0.1,14330;Initial Catalog=PracticeSynced;User ID=status;Password=status"))
            {
                Assert.False(policy.IsStale(DateTime.UtcNow.AddMinutes(-5).ToString("o"), connection));
                Assert.True(policy.IsStale(DateTime.UtcNow.AddDays(-1).ToString("o"), connection));
                Assert.True(policy.IsStale("not a date", connection));
                Assert.True(policy.IsStale(null, connection));
            }
        }

        private static T WithSyncApiAt<T>(TestListener syncApi, Func<IContainer, T> use)
        {
            Samples.Start();
            Environment.SetEnvironmentVariable("SyncApiBaseUri", syncApi.Url);
            try
            {
                return use(Samples.Container().GetNestedContainer());
            }
            finally
            {
                Environment.SetEnvironmentVariable("SyncApiBaseUri", null);
            }
        }

        [Fact]
        public void Sync_api_call_refreshes_the_access_token_once_on_401()
        {
            using (var syncApi = new TestListener())
            {
                var calls = 0;
                syncApi.Answer = r => ++calls == 1 ? (401, "") : (200, "{\"Status\":\"Pending\"}");

                var answer = WithSyncApiAt(syncApi, c => c.GetInstance<ISyncApiService>().GetBrokerProcessingQueueStatus(Samples.Synced, SyncedTokenCrypt));

                var requests = syncApi.Requests.ToArray();
                Assert.Equal(BrokerProcessingQueueStatus.Pending, answer.Status);
                Assert.Equal(2, requests.Length);
                Assert.Equal("/tenants/" + Samples.Synced + "/brokerprocessingqueue/status", requests[0].Url);
                Assert.Equal(Samples.Synced.ToString(), requests[1].Headers["x-myobapi-tenantid"]);
                Assert.NotEqual(requests[0].Headers["x-myobapi-accesstoken"], requests[1].Headers["x-myobapi-accesstoken"]);
            }
        }

        [Fact]
        public void Sync_api_still_unauthorized_after_a_refresh_fails_after_the_retries()
        {
            using (var syncApi = new TestListener())
            {
                syncApi.Answer = r => (401, "");

                Assert.Throws<UnauthorizedResponseException>(() => WithSyncApiAt(syncApi, c => c.GetInstance<ISyncApiService>().GetBrokerProcessingQueueStatus(Samples.Synced, SyncedTokenCrypt)));
                Assert.Equal(6, syncApi.Requests.Count);
            }
        }
    }
}
