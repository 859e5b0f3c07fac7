/*
 * Fetches recent actions for a gateway, up to take entries; a null zoneNum leaves the zone
 * unspecified.
 */
using System.Threading;
using System.Threading.Tasks;
using BrineNex.Common.Communications.Models;
using System.Collections.Generic;

namespace BrineNex.Mobile.Communications.Proxies
{
    public interface IActionProxy
    {
        Task<ProxyResult<IList<ActionDTO>>> GetMostRecent (AuthToken authToken, string gatewayId, int? zoneNum, int take, CancellationToken cancellationToken);
    }
}
