/*
 * Fetches one tenant's broker queue status in three steps: it decrypts the tenant's refresh token,
 * gets a new access token, then sends a GET for the status resource. A token is requested on every
 * call, so checking n datasets costs n token requests.
 */
using System;
using RestSharp;
using VALNEVIK.OnlinePm.Sync.Client.Status.Interfaces;
using VALNEVIK.OnlinePm.Sync.Client.Status.Utility;
using VALNEVIK.OnlinePm.Sync.Common.Interfaces;

namespace VALNEVIK.OnlinePm.Sync.Client.Status.Services
{
    /// <summary>
    /// Reads a tenant's broker processing queue status from the Sync API with an access token
    /// issued for the practice's refresh token.
    /// </summary>
    public class SyncApiService : ISyncApiService
    {
        /// <summary>
        /// AddUrlSegment fills {tenantId}; the path is relative to SyncApiBaseUri.
        /// </summary>
        public const string BrokerProcessingQueueStatusResource = "tenants/{tenantId}/brokerprocessingqueue/status";

        private readonly IStatusRestClientHelper _restClientHelper;
        private readonly IStsTokenHelper _stsTokenHelper;
        private readonly IStatusConfig _statusConfig;

        public SyncApiService(IStatusRestClientHelper restClientHelper, IStsTokenHelper stsTokenHelper, IStatusConfig statusConfig)
        {
            _restClientHelper = restClientHelper;
            _stsTokenHelper = stsTokenHelper;
            _statusConfig = statusConfig;
        }

        public BrokerProcessingQueueStatusDto GetBrokerProcessingQueueStatus(Guid tenantId, string refreshTokenCrypt)
        {
            // Initialise must come first: it clears the previous tenant's access token before
            // RefreshAccessToken fetches one for this token.
            _stsTokenHelper.Initialise(refreshTokenCrypt);
            _stsTokenHelper.RefreshAccessToken();
            var request = new RestRequest(BrokerProcessingQueueStatusResource, Method.GET);
            request.AddUrlSegment("tenantId", tenantId.ToString());
            _restClientHelper.AddRequestHeaders(request, tenantId);
            // A new client per call, so no client state carries over between tenants.
            return _restClientHelper.DoRestRequest<BrokerProcessingQueueStatusDto>(new RestClient(_statusConfig.SyncApiBaseUri), request);
        }
    }
}
