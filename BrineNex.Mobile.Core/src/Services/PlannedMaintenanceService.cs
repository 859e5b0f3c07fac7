/*
 * Fetches the planned-maintenance status in two calls: first an OAuth2 token, then a status
 * request sent with that token's access token. On success the status is wrapped in a
 * PlannedMaintenance, stored on the shared AppState and returned. Every failure path, including
 * exceptions, returns a failure result carrying a message and a fresh empty PlannedMaintenance
 * rather than null.
 */
using System.Threading;
using System.Threading.Tasks;
using BrineNex.Mobile.Core.Services.CachePolicies;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Communications.Proxies;
using System;
using UtilsLite;
using UtilsLite.Patterns;

namespace BrineNex.Mobile.Core.Services
{
    public class PlannedMaintenanceService : IPlannedMaintenanceService
    {
        public async Task<IResultInfo<PlannedMaintenance>> StatusPlannedMaintenanceAsync(ICacheExpirationPolicy policy, CancellationToken cancellationToken)
        {
            try
            {
                var token = await OAuth2Proxy.@_.TokenAsync(cancellationToken);
                // Without a token the status call is skipped, and the token response content
                // becomes the failure message.
                if (token.Success)
                {
                    var result = await OAuth2Proxy.@_.StatusAsync(token.Result.AccessToken, cancellationToken);
                    if (result.Success)
                    {
                        var statusPlannedMaintenance = new PlannedMaintenance(result.Result);

                        // AppState is written only on success, so a failed check leaves the
                        // previously stored value in place.
                        new Injectable<AppState>().@_.HasPlannedMaintenance = statusPlannedMaintenance;

                        return ResultInfo.Success<PlannedMaintenance>(statusPlannedMaintenance);
                    }
                    else
                    {
                        return ResultInfo.Failure<PlannedMaintenance>(result.ResponseContent, new PlannedMaintenance());
                    }
                }
                else
                {
                    return ResultInfo.Failure<PlannedMaintenance>(token.ResponseContent, new PlannedMaintenance());
                }
            }
            catch (Exception ex)
            {
                return ResultInfo.Failure<PlannedMaintenance>(ex.Message, new PlannedMaintenance());
            }
        }

        public readonly Injectable<ISyvonoServiceStatus> OAuth2Proxy = new Injectable<ISyvonoServiceStatus>();
    }
}
