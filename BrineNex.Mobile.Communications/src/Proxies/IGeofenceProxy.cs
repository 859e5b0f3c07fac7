/*
 * Pushes a list of geofences as a blocking call that returns a push response. It also lists a
 * gateway's tracked mobile devices asynchronously, keyed by string.
 */
using System.Threading;
using System.Threading.Tasks;
using BrineNex.Common.Communications.Models;
using System.Collections.Generic;
using UtilsLite;

namespace BrineNex.Mobile.Communications.Proxies
{
    public interface IGeofenceProxy
    {
        ProxyResult<PushGeofencesResponseDTO> PushSync(AuthToken authToken, List<GeofenceDTO_V2> geofences);
        Task<ProxyResult<Dictionary<string, MobileDeviceInfoDTO>>> TrackedMobileDevices(AuthToken authToken, string gatewayId, CancellationToken cancellationToken);
    }
}
