/*
 * Reads and writes the VirtualZonesVisibilityDTO for one gateway.
 */
using System.Threading;
using System.Threading.Tasks;
using BrineNex.Common.Communications.Models;

namespace BrineNex.Mobile.Communications.Proxies
{
	public interface IVirtualZonesVisibilityProxy
	{
		Task<ProxyResult<VirtualZonesVisibilityDTO>> GetVisibilityStatus(AuthToken authToken, string gatewayId, CancellationToken cancellationToken);
		/// <summary>
		/// The same DTO type is sent and returned, so the reply can replace the caller's copy.
		/// </summary>
		Task<ProxyResult<VirtualZonesVisibilityDTO>> SetVisibilityStatus(AuthToken authToken, string gatewayId, VirtualZonesVisibilityDTO dto, CancellationToken cancellationToken);
	}
}
