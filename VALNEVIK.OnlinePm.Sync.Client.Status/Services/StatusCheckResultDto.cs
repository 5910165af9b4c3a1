/*
 * Status-check result: a null SyncStatus means not initialised, and LastUpdate stays raw text.
 */
using VALNEVIK.OnlinePm.Sync.Common;

namespace VALNEVIK.OnlinePm.Sync.Client.Status.Services
{
    public class StatusCheckResultDto
    {
        public SyncStatus? SyncStatus { get; set; }

        public string LastUpdate { get; set; }
    }
}
