/*
 * Calls the version 2 geofencing endpoints: a synchronous POST that pushes a list of geofences,
 * and an async GET that returns a gateway's tracked mobile devices keyed by string. Both require a
 * present, authenticated token.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using BrineNex.Common.Communications.Models;
using UtilsLite.Extensions;
using UtilsLite.Diagnostics;

namespace BrineNex.Mobile.Communications.Proxies
{
    public class GeofenceProxy : ProxyBase, IGeofenceProxy
    {
        public ProxyResult<PushGeofencesResponseDTO> PushSync(AuthToken authToken, List<GeofenceDTO_V2> geofences)
        {
            // An empty geofence list fails this check just as null does, so a push always carries
            // at least one geofence.
            Check.That<PreCondition>().WithId("180426153702").IsNotNull(authToken)
                .WithId("180426153705").IsTrue(authToken.Authenticated)
                .WithId("180426153708").IsNotNullOrEmpty(geofences);
            string url = "v2/geofencing/push";
            // ExecutePost blocks the calling thread and takes no cancellation token, unlike the
            // async GET below.
            return Factory.@_.Create<PushGeofencesResponseDTO>(url).ExecutePost(authToken, geofences);
        }

        public Task<ProxyResult<Dictionary<string, MobileDeviceInfoDTO>>> TrackedMobileDevices(AuthToken authToken,
            string gatewayId, CancellationToken cancellationToken)
        {
            Check.That<PreCondition>().WithId("180808111930").IsNotNull(authToken)
                .WithId("180808111935").IsTrue(authToken.Authenticated)
                .WithId("180808112016").IsNotNullOrEmpty(gatewayId);

            string url = "v2/geofencing/{0}/trackedMobileDevices".FormatMe(gatewayId);
            return Factory.@_.Create<Dictionary<string, MobileDeviceInfoDTO>>(url).ExecuteGetAsync(authToken, cancellationToken);
        }
    }
}
