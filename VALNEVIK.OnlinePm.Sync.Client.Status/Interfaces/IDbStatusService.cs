/*
 * Declares a service that lists DatabaseInfo for databases with sync enabled.
 */
using System.Collections.Generic;
using VALNEVIK.OnlinePm.Sync.Client.Status.Models;

namespace VALNEVIK.OnlinePm.Sync.Client.Status.Interfaces
{
    public interface IDbStatusService
    {
        IList<DatabaseInfo> GetSyncEnabledDbsInfo();
    }
}
