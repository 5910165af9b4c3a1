/*
 * Declares a status checker for one dataset: Init takes a dataset id and connection string, and
 * RunStatusCheck returns a DatabaseInfo.
 */
using System;
using System.Data.SqlClient;
using VALNEVIK.OnlinePm.Sync.Client.Status.Models;
using VALNEVIK.OnlinePm.Sync.Client.Status.Services;

namespace VALNEVIK.OnlinePm.Sync.Client.Status.Interfaces
{
    public interface IStatusCheckWorker
    {
        Guid DatasetId { get; }
        string DatasetName { get; }

        void Init(Guid datasetId, string connectionString);
        DatabaseInfo RunStatusCheck();
    }
}
