/*
 * Decorates an IVirtualZonesVisibilityProxy with one retry after token renewal. Each call goes to
 * the wrapped proxy. If the response status is 405 MethodNotAllowed and TryRenewAsync on the token
 * succeeds, the call is repeated once with identical arguments, and that second result is
 * returned.
 */
using System.Threading;
using System.Threading.Tasks;
using BrineNex.Common.Communications.Models;

namespace BrineNex.Mobile.Communications.Proxies
{
    public class VirtualZonesVisibilityProxyWithAuthTokenRenewal : ProxyWithAuthTokenRenewalBase, IVirtualZonesVisibilityProxy
    {
        private IVirtualZonesVisibilityProxy _VirtualZonesVisibilityProxy;

        public VirtualZonesVisibilityProxyWithAuthTokenRenewal(IVirtualZonesVisibilityProxy _virtualZonesVisibilityProxy)
        {
            _VirtualZonesVisibilityProxy = _virtualZonesVisibilityProxy;
        }

        public async Task<ProxyResult<VirtualZonesVisibilityDTO>> GetVisibilityStatus(AuthToken authToken, string gatewayId, CancellationToken cancellationToken)
        {
            var result = await _VirtualZonesVisibilityProxy.GetVisibilityStatus(authToken, gatewayId, cancellationToken);
            // The short-circuiting && means renewal runs only after a 405, and any other outcome
            // skips it.
            if (result.StatusCode == System.Net.HttpStatusCode.MethodNotAllowed && await authToken.TryRenewAsync(RenewalService.Value, cancellationToken))
                result = await _VirtualZonesVisibilityProxy.GetVisibilityStatus(authToken, gatewayId, cancellationToken);

            return result;
        }

        public async Task<ProxyResult<VirtualZonesVisibilityDTO>> SetVisibilityStatus(AuthToken authToken, string gatewayId, VirtualZonesVisibilityDTO dto, CancellationToken cancellationToken)
        {
            var result = await _VirtualZonesVisibilityProxy.SetVisibilityStatus(authToken, gatewayId, dto, cancellationToken);
            // Unlike the getter, this method reads the renewal result with .Result inside an async
            // method, blocking the thread until renewal completes instead of awaiting it.
            if (result.StatusCode == System.Net.HttpStatusCode.MethodNotAllowed && authToken.TryRenewAsync(RenewalService.Value, cancellationToken).Result)
                result = await _VirtualZonesVisibilityProxy.SetVisibilityStatus(authToken, gatewayId, dto, cancellationToken);

            return result;
        }
    }
}
