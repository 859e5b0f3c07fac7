/*
 * Adds token renewal on top of another remote-control proxy, which does the actual calls. Each
 * method forwards its arguments to that inner proxy. If the response status is 405
 * (MethodNotAllowed), it asks the auth token to renew itself through the base class's renewal
 * service. Only if renewal succeeds does it repeat the same call once with the same token
 * instance.
 */
using System.Threading;
using System.Threading.Tasks;
using BrineNex.Common.Communications.Models;
using UtilsLite;
using UtilsLite.Diagnostics;

namespace BrineNex.Mobile.Communications.Proxies
{
    public class RemoteControlProxyWithAuthTokenRenewal : ProxyWithAuthTokenRenewalBase, IRemoteControlProxy
    {
        public RemoteControlProxyWithAuthTokenRenewal(IRemoteControlProxy remoteControlProxy)
        {
            // A null inner proxy fails this precondition check, so no call can reach a missing
            // proxy.
            Check.That<PreCondition>().WithId("170914131347").IsNotNull(remoteControlProxy);
            
            m_remoteControlProxy = remoteControlProxy;
        }

        public async Task<ProxyResult<AcceptedRemoteControlRequestDTO>> AcceptRequest(AuthToken authToken, string gatewayId, long requestedOn, CancellationToken cancellationToken)
        {
            var result = await m_remoteControlProxy.AcceptRequest(authToken, gatewayId, requestedOn, cancellationToken);

            // Only a 405 starts renewal; any other status, success included, is returned
            // unchanged. If renewal fails, the caller gets the original 405 result.
            if (result.StatusCode == System.Net.HttpStatusCode.MethodNotAllowed)
            {
                if (await authToken.TryRenewAsync(RenewalService.Value, cancellationToken))
                {
                    // Retried at most once; the second result is returned whatever its status,
                    // even another 405.
                    result = await m_remoteControlProxy.AcceptRequest(authToken, gatewayId, requestedOn, cancellationToken);
                }
            }

            return result;
        }

        public async Task<ProxyResult<Null>> RejectRequest(AuthToken authToken, string gatewayId, long requestedOn, CancellationToken cancellationToken)
        {
            var result = await m_remoteControlProxy.RejectRequest(authToken, gatewayId, requestedOn, cancellationToken);

            if (result.StatusCode == System.Net.HttpStatusCode.MethodNotAllowed)
            {
                // Renewal receives the caller's cancellation token too, so cancelling can stop the
                // renewal as well as the calls.
                if (await authToken.TryRenewAsync(RenewalService.Value, cancellationToken))
                {
                    result = await m_remoteControlProxy.RejectRequest(authToken, gatewayId, requestedOn, cancellationToken);
                }
            }

            return result;
        }

        public async Task<ProxyResult<RemoteControlDTO>> Get(AuthToken authToken, string gatewayId, CancellationToken cancellationToken)
        {
            var result = await m_remoteControlProxy.Get(authToken, gatewayId, cancellationToken);

            if (result.StatusCode == System.Net.HttpStatusCode.MethodNotAllowed)
            {
                if (await authToken.TryRenewAsync(RenewalService.Value, cancellationToken))
                {
                    result = await m_remoteControlProxy.Get(authToken, gatewayId, cancellationToken);
                }
            }

            return result;
        }

        /// <summary>
        /// Set once in the constructor and never replaced.
        /// </summary>
        private readonly IRemoteControlProxy m_remoteControlProxy;
    }
}
