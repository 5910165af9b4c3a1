/*
 * Declares the status model. It takes connection strings keyed by dataset Guid, and
 * RunStatusChecks runs the checks. Info exposes a DatabaseInfo list and OverallStatus a single
 * SyncStatus.
 */
namespace VALNEVIK.OnlinePm.Sync.Client.Status.Interfaces
{
    using System;
    using System.Collections.Generic;
    using VALNEVIK.OnlinePm.Sync.Client.Status.Models;
    using VALNEVIK.OnlinePm.Sync.Common;
    using VALNEVIK.OnlinePm.Sync.Client.Status.Services;

    public interface IStatusModel
    {
        void UpdateConnectionStrings(Dictionary<Guid, string> connectionStrings);

        void RunStatusChecks();

        List<DatabaseInfo> Info { get; }

        SyncStatus OverallStatus { get; }
    }
}
