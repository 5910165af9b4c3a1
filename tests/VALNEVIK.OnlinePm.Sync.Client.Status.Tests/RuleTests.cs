/*
 * Checks how the status client reads the sample practices' sync state and how its sync API client
 * reacts when access is refused. The API tests point the client at a local listener through the
 * SyncApiBaseUri environment variable and count the requests it records.
 */
using System;
using System.Linq;
using StructureMap;
using VALNEVIK.OnlinePm.Sync.Client.Status.Interfaces;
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
        /// <summary>
        /// The refresh token stored for the sample practices, passed as-is to the API calls below.
        /// </summary>
        private const string SyncedTokenCrypt = "pT5n2hLvJJo5LhtR7DeLKTbmQuTQGrEDd6FkhAtDTiU=";

        [Fact]
        public void A_practice_whose_sync_service_never_wrote_a_status_is_unknown()
        {
            Samples.Start();
            var container = Samples.Container();
            container.GetInstance<IPracticeDbManager>().Init();

            var infos = container.GetNestedContainer().GetInstance<IDbStatusService>().GetSyncEnabledDbsInfo().ToDictionary(d => d.DatasetId);

            // A practice with no written status reads Unknown, yet its stored refresh token is
            // still returned.
            Assert.Equal(SyncStatus.Unknown, infos[Samples.New].Status);
            Assert.Equal(SyncedTokenCrypt, infos[Samples.New].RefreshTokenCrypt);
            Assert.Equal(SyncStatus.Syncing, infos[Samples.Synced].Status);
            Assert.Equal(SyncStatus.Unknown, infos[Samples.Stale].Status);
            Assert.Equal(5, infos.Count);
        }

        /// <summary>
        /// Sets the API address only for the duration of the call and clears it in finally, so a
        /// failing call can't leave it behind. The nested container is built inside, after the
        /// variable is set.
        /// </summary>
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
                // The first request gets 401, and every later one succeeds with a Pending status.
                syncApi.Answer = r => ++calls == 1 ? (401, "") : (200, "{\"Status\":\"Pending\"}");

                var answer = WithSyncApiAt(syncApi, c => c.GetInstance<ISyncApiService>().GetBrokerProcessingQueueStatus(Samples.Synced, SyncedTokenCrypt));

                var requests = syncApi.Requests.ToArray();
                Assert.Equal(BrokerProcessingQueueStatus.Pending, answer.Status);
                // Two requests means one retry after the 401, and it carries a different access
                // token, so the token was refreshed once in between.
                Assert.Equal(2, requests.Length);
                Assert.Equal("/tenants/" + Samples.Synced + "/brokerprocessingqueue/status", requests[0].Url);
                // The tenant id travels in a header as well as in the URL path.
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
                // Six requests reached the listener before the UnauthorizedResponseException, so
                // the retries stop after a fixed number.
                Assert.Equal(6, syncApi.Requests.Count);
            }
        }
    }
}
