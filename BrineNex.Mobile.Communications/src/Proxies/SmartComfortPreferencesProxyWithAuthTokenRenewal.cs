/*
 * Wraps another ISmartComfortPreferencesProxy and retries a call once after renewing the auth
 * token. If the inner call returns HTTP 405 MethodNotAllowed, the token is renewed through the
 * base class's RenewalService. The call is repeated with the same arguments only when renewal
 * reports success. The retry passes the same authToken instance, so it sees whatever TryRenewAsync
 * changed on it.
 */
using System.Threading;
using System.Threading.Tasks;
using BrineNex.Common.Communications.Models;
using BrineNex.Common.Communications.Models.Remote;

namespace BrineNex.Mobile.Communications.Proxies
{
    public class SmartComfortPreferencesProxyWithAuthTokenRenewal : ProxyWithAuthTokenRenewalBase, ISmartComfortPreferencesProxy
    {
        /// <summary>
        /// The inner proxy performs the actual requests and is set once in the constructor.
        /// </summary>
        private ISmartComfortPreferencesProxy m_smartComfortPreferencesProxy;

        public SmartComfortPreferencesProxyWithAuthTokenRenewal(ISmartComfortPreferencesProxy _smartComfortPreferencesProxy)
        {
            m_smartComfortPreferencesProxy = _smartComfortPreferencesProxy;
        }

        public async Task<ProxyResult<SmartComfortPreferencesDTO>> GetNotificationPreferenceStatus(AuthToken authToken, string gatewayId, CancellationToken cancellationToken)
        {
            var result = await m_smartComfortPreferencesProxy.GetNotificationPreferenceStatus(authToken, gatewayId, cancellationToken);
            // Because && short-circuits, renewal is tried only on a 405, and any other status is
            // returned unchanged. A second 405 after renewal is returned as it is, with no further
            // retry.
            if (result.StatusCode == System.Net.HttpStatusCode.MethodNotAllowed && await authToken.TryRenewAsync(RenewalService.Value, cancellationToken))
                result = await m_smartComfortPreferencesProxy.GetNotificationPreferenceStatus(authToken, gatewayId, cancellationToken);

            return result;
        }

        /// <summary>
        /// This is the synchronous counterpart: the inner call returns its result directly, and
        /// .Result waits on the renewal task, blocking the calling thread until renewal finishes.
        /// </summary>
        public ProxyResult<SmartComfortPreferencesDTO> SetNotificationPreferenceStatus(AuthToken authToken, string gatewayId, bool notifyOnDerogaGeofencing, bool notifyOnPrediction, CancellationToken cancellationToken)
        {
            var result = m_smartComfortPreferencesProxy.SetNotificationPreferenceStatus(authToken, gatewayId, notifyOnDerogaGeofencing, notifyOnPrediction, cancellationToken);
            if (result.StatusCode == System.Net.HttpStatusCode.MethodNotAllowed && authToken.TryRenewAsync(RenewalService.Value, cancellationToken).Result)
                result = m_smartComfortPreferencesProxy.SetNotificationPreferenceStatus(authToken, gatewayId, notifyOnDerogaGeofencing, notifyOnPrediction, cancellationToken);

            return result;
        }
    }
}
