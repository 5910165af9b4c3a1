/*
 * Tracks practice data sets by Guid and gives the connection string for each; after Init, changes
 * reach subscribers through DatabaseCacheUpdated or the ProvisionedDataSetIdsUpdated callback.
 */
using System;
using System.Collections.Generic;

namespace VALNEVIK.OnlinePm.Sync.Common.Interfaces
{
    public interface IPracticeDbManager : IDisposable
    {
        event EventHandler DatabaseCacheUpdated;
        Action<List<Guid>> ProvisionedDataSetIdsUpdated { get; set; }
        void Init();

		IEnumerable<Guid> GetDataSetIds();

        string ConnectionString(Guid dataSetId);
    }
}
