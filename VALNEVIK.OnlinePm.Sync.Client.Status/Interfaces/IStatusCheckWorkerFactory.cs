/*
 * Declares creating a status-check worker from a dataset id and connection string.
 */
using System;

namespace VALNEVIK.OnlinePm.Sync.Client.Status.Interfaces
{
    public interface IStatusCheckWorkerFactory
    {
        IStatusCheckWorker GetInstance(Guid datasetId, string connectionString);
    }
}
