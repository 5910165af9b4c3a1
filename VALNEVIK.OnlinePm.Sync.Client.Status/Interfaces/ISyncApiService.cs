/*
 * Declares a call that fetches a tenant's broker processing-queue status, given the tenant id and
 * refresh token crypt.
 */
using System;
using VALNEVIK.OnlinePm.Sync.Client.Status.Services;

namespace VALNEVIK.OnlinePm.Sync.Client.Status.Interfaces
{
    public interface ISyncApiService
    {
        BrokerProcessingQueueStatusDto GetBrokerProcessingQueueStatus(Guid tenantId, string refreshTokenCrypt);
    }
}
