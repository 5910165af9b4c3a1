/*
 * Pairs a tenant id and dataset name with that tenant's migration sync status.
 */
using System;
using VALNEVIK.OnlinePm.Sync.Client.Status.Models;

namespace VALNEVIK.OnlinePm.Sync.Client.Status.Services
{
    public class TenantStatus
    {
        public TenantSyncStatus Status { get; set; }
        public string DatasetName { get; set; }
        public Guid TenantId { get; set; }
    }
}
