using System;
using VALNEVIK.OnlinePm.Sync.Common;

namespace VALNEVIK.OnlinePm.Sync.Client.Status.Models
{
    /// <summary>
    /// One practice dataset as read from its database.
    /// </summary>
    public class DatabaseInfo
    {
        public Guid DatasetId { get; set; }
        public string DatasetName { get; set; }
        public string ConnectionString { get; set; }
        public SyncStatus Status { get; set; }
        public bool IsSyncEnabled { get; set; }
        public string RefreshTokenCrypt { get; set; }
    }
}
