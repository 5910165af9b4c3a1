/*
 * Holds the tenant statuses shown on the status form and reduces them to one OverallStatus. Error
 * outranks Pending, and Pending outranks Success.
 */
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.OnlinePm.Sync.Client.Status.Services;
using VALNEVIK.OnlinePm.Sync.Client.Status.Views;

namespace VALNEVIK.OnlinePm.Sync.Client.Status.Models
{
    public class StatusFormModel
    {
        public IList<TenantStatus> TenantStatuses { get; set; }

        public OverallStatus OverallStatus
        {
            get
            {
                if (TenantStatuses.Any(x => x.Status == TenantSyncStatus.Error))
                {
                    return OverallStatus.Error;
                }

                if (TenantStatuses.Any(x => x.Status == TenantSyncStatus.Pending))
                {
                    return OverallStatus.Pending;
                }

                // All is true for an empty list, so having no tenants gives Success. A mix such as
                // Success and UNDEFINED fails every test and falls through to UNDEFINED.
                if (TenantStatuses.All(x => x.Status == TenantSyncStatus.Success))
                {
                    return OverallStatus.Success;
                }

                return OverallStatus.UNDEFINED;
            }
        }
    }
}
