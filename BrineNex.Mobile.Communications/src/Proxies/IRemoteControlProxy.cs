/*
 * Declares the remote-control calls against one gateway; each takes an AuthToken, gateway id and
 * CancellationToken and resolves to a ProxyResult.
 */
using System.Threading.Tasks;
using UtilsLite;
using System.Threading;
using BrineNex.Common.Communications.Models;
using BrineNex.Common.Communications.Models.Remote;
using BrineNex.Mobile.Entities;

namespace BrineNex.Mobile.Communications.Proxies
{
	public interface IRemoteControlProxy
	{
		/// <summary>
		/// Accept and reject both pick out the request by the same long requestedOn value, and only
		/// acceptance returns a DTO; rejection yields Null.
		/// </summary>
		Task<ProxyResult<AcceptedRemoteControlRequestDTO>> AcceptRequest(AuthToken authToken, string gatewayId, long requestedOn, CancellationToken cancellationToken);
		Task<ProxyResult<Null>> RejectRequest(AuthToken authToken, string gatewayId, long requestedOn, CancellationToken cancellationToken);
		Task<ProxyResult<RemoteControlDTO>> Get(AuthToken authToken, string gatewayId, CancellationToken cancellationToken);
	}
}
