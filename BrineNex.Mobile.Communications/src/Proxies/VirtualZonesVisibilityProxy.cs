/*
 * Gets and posts virtual zone visibility for a gateway. Both methods share one zones-scoped path
 * built from gatewayId and return the Factory request's task without awaiting it.
 */
using System.Threading;
using System.Threading.Tasks;
using BrineNex.Common.Communications.Models;
using UtilsLite.Extensions;

namespace BrineNex.Mobile.Communications.Proxies
{
    public class VirtualZonesVisibilityProxy : ProxyBase, IVirtualZonesVisibilityProxy
    {
        public VirtualZonesVisibilityProxy()
        {
        }

        public Task<ProxyResult<VirtualZonesVisibilityDTO>> GetVisibilityStatus(AuthToken authToken, string gatewayId, CancellationToken cancellationToken)
        {
            string uri = "v2/remote/zones/{0}/virtualZonesVisibility".FormatMe(gatewayId);
            return Factory.Value.Create<VirtualZonesVisibilityDTO>(uri, false).ExecuteGetAsync(authToken, cancellationToken);
        }

        public Task<ProxyResult<VirtualZonesVisibilityDTO>> SetVisibilityStatus(AuthToken authToken, string gatewayId, VirtualZonesVisibilityDTO dto, CancellationToken cancellationToken)
        {
            string uri = "v2/remote/zones/{0}/virtualZonesVisibility".FormatMe(gatewayId);
            // The caller's dictionary is posted unchanged and the response is read back as the
            // same DTO type, so the returned map holds what the server sends.
            return Factory.Value.Create<VirtualZonesVisibilityDTO>(uri, false).ExecutePostAsync<VirtualZonesVisibilityDTO>(authToken, dto, cancellationToken);
        }
    }
}
