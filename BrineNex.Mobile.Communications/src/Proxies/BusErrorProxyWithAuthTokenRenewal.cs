/*
 * Wraps another bus error proxy and retries each of its three calls once after trying to renew the
 * auth token. Every method passes its arguments to the wrapped proxy. Only a reply with
 * HttpStatusCode.MethodNotAllowed makes it ask the token to renew through RenewalService.Value.
 * Only a renewal that reports success leads to the same call being repeated with the same token
 * object. The second result is returned whatever its status, so each call reaches the wrapped
 * proxy at most twice.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using BrineNex.Common.Communications.Models;
using UtilsLite;
using UtilsLite.Diagnostics;

namespace BrineNex.Mobile.Communications.Proxies
{
    public class BusErrorProxyWithAuthTokenRenewal : ProxyWithAuthTokenRenewalBase, IBusErrorProxy
    {
        readonly IBusErrorProxy m_busErrorProxy;

        public BusErrorProxyWithAuthTokenRenewal(IBusErrorProxy busErrorProxy)
        {
            // The wrapped proxy is required, and a null one fails this precondition at
            // construction.
            Check.That<PreCondition>().WithId("150922110317").IsNotNull(busErrorProxy);

            m_busErrorProxy = busErrorProxy;
        }

        public async Task<ProxyResult<List<BusErrorDTO>>> All( AuthToken authToken, string gatewayId, 
            CultureInfo systemCulture, CancellationToken cancellationToken)
        {
            ProxyResult<List<BusErrorDTO>> proxyResult = await m_busErrorProxy.All(authToken, gatewayId, systemCulture, cancellationToken);

            // The && short-circuits, so renewal is only attempted after MethodNotAllowed, and any
            // other status, success included, is returned from the first call unchanged.
            if (proxyResult.StatusCode == HttpStatusCode.MethodNotAllowed && 
                await authToken.TryRenewAsync(RenewalService.Value, cancellationToken))
            {
                // The same authToken instance that TryRenewAsync was called on is passed again, so
                // the retry uses whatever state the renewal left on it.
                proxyResult = await m_busErrorProxy.All(authToken, gatewayId, systemCulture, cancellationToken);
            }

            return proxyResult;
        }

        public async Task<ProxyResult<Null>> Reset(AuthToken authToken, string gatewayId,
            int faultIndex, byte multiplicity, CancellationToken cancellationToken)
        {
            ProxyResult<Null> proxyResult = await m_busErrorProxy.Reset(authToken, gatewayId, faultIndex, multiplicity, cancellationToken);

            if (proxyResult.StatusCode == HttpStatusCode.MethodNotAllowed &&
                await authToken.TryRenewAsync(RenewalService.Value, cancellationToken))
            {
                // If renewal reports failure, this line is skipped and the first MethodNotAllowed
                // result is what the caller gets.
                proxyResult = await m_busErrorProxy.Reset(authToken, gatewayId, faultIndex, multiplicity, cancellationToken);
            }

            return proxyResult;
        }

        public async Task<ProxyResult<List<ErrorEventDTO>>> History( AuthToken authToken, string gatewayId,
            CultureInfo systemCulture, CancellationToken cancellationToken)
        {
            ProxyResult<List<ErrorEventDTO>> proxyResult = await m_busErrorProxy.History(authToken, gatewayId, systemCulture, cancellationToken);

            if (proxyResult.StatusCode == HttpStatusCode.MethodNotAllowed &&
                await authToken.TryRenewAsync(RenewalService.Value, cancellationToken))
            {
                // No further retry follows, even if this second call also returns
                // MethodNotAllowed.
                proxyResult = await m_busErrorProxy.History(authToken, gatewayId, systemCulture, cancellationToken);
            }

            return proxyResult;
        }
    }
}
