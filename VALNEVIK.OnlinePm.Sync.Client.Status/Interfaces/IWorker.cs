/*
 * Declares a worker whose Run returns a list of TenantStatus.
 */
using System.Collections.Generic;
using VALNEVIK.OnlinePm.Sync.Client.Status.Services;

namespace VALNEVIK.OnlinePm.Sync.Client.Status.Interfaces
{
    public interface IWorker
    {
        IList<TenantStatus> Run();
    }
}
