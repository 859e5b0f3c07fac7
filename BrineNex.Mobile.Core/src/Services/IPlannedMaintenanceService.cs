/*
 * Asynchronously reports planned-maintenance status under a cache-expiration policy and a
 * cancellation token; unlike the other services here, it takes no auth token or gateway id.
 */
using BrineNex.Mobile.Core.Services.CachePolicies;
using BrineNex.Mobile.Entities;
using System.Threading;
using System.Threading.Tasks;
using UtilsLite;
using UtilsLite.Diagnostics;
using BrineNex.Mobile.Communications;

namespace BrineNex.Mobile.Core.Services {
    public interface IPlannedMaintenanceService {
        Task<IResultInfo<PlannedMaintenance>> StatusPlannedMaintenanceAsync(ICacheExpirationPolicy policy, CancellationToken cancellationToken);
    }
}
