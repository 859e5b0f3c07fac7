/*
 * Checks predictive maintenance for a gateway and returns a list of PredictiveMaintenanceDTO
 * items.
 */
using System.Threading;
using System.Threading.Tasks;
using BrineNex.Common.Communications.Models;
using UtilsLite;
using System.Collections.Generic;


namespace BrineNex.Mobile.Communications.Proxies
{
    public interface IPredictiveMaintenanceProxy
    {
        Task<ProxyResult<IList<PredictiveMaintenanceDTO>>> CheckAsync(AuthToken authToken, string gatewayId, CancellationToken cancellationToken);
    }
}
