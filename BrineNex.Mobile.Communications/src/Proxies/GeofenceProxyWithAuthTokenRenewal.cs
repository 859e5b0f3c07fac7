/*
 * Wraps another geofence proxy and retries each call once when its result carries the
 * expired-token status. Each method makes the inner call. If the status is 405 and
 * `authToken.TryRenew` with the base class's `RenewalService.Value` returns true, it makes the
 * same call again with the same arguments. The second result is returned whatever its status, so
 * no call runs more than twice.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using BrineNex.Common.Communications.Models;
using UtilsLite.Diagnostics;

namespace BrineNex.Mobile.Communications.Proxies
{
    public class GeofenceProxyWithAuthTokenRenewal : ProxyWithAuthTokenRenewalBase, IGeofenceProxy
    {
        /// <summary>
        /// Only this status triggers a renewal attempt; results with any other status are passed
        /// back unchanged.
        /// </summary>
        private const int ExpiredAuthTokenStatusCode = 405;

        private readonly IGeofenceProxy m_geofenceProxy;

        public GeofenceProxyWithAuthTokenRenewal(IGeofenceProxy geofenceProxy)
        {
            // The wrapped proxy is required, since every method forwards to it.
            Check.That<PreCondition>().WithId("180424141835").IsNotNull(geofenceProxy);

            m_geofenceProxy = geofenceProxy;
        }

        public ProxyResult<PushGeofencesResponseDTO> PushSync(AuthToken authToken, List<GeofenceDTO_V2> geofences)
        {
            var result = m_geofenceProxy.PushSync(authToken, geofences);

            // `TryRenew` is evaluated only after a 405, so a successful call never touches the
            // renewal service. The retry reuses the same `authToken` object, so it only differs
            // from the first call if `TryRenew` changed that object.
            if ((int)result.StatusCode == ExpiredAuthTokenStatusCode && authToken.TryRenew(RenewalService.Value))
            {
                result = m_geofenceProxy.PushSync(authToken, geofences);
            }

            return result;
        }

        public async Task<ProxyResult<Dictionary<string,MobileDeviceInfoDTO>>> TrackedMobileDevices(AuthToken authToken, string gatewayId, CancellationToken cancellationToken)
        {
            var result = await m_geofenceProxy.TrackedMobileDevices(authToken, gatewayId, cancellationToken);

            // This follows the same single-retry rule as `PushSync`, awaiting both calls with the
            // caller's cancellation token.
            if ((int)result.StatusCode == ExpiredAuthTokenStatusCode && authToken.TryRenew(RenewalService.Value))
            {
                result = await m_geofenceProxy.TrackedMobileDevices(authToken, gatewayId, cancellationToken);
            }

            return result;
        }
    }
}
