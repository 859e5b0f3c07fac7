/*
 * Fetches VMC synoptic data for one gateway in one async call, governed by a cache expiration
 * policy and cancellable by token.
 */
using BrineNex.Mobile.Communications;
using BrineNex.Mobile.Core.Services.CachePolicies;
using BrineNex.Mobile.Entities;
using System.Threading;
using System.Threading.Tasks;
using UtilsLite;

namespace BrineNex.Mobile.Core.Services
{
	public interface IVmcService
	{
		Task<IResultInfo<VmcSynoptic>> GetSynopticData(AuthToken authToken, string gatewayId, ICacheExpirationPolicy policy, CancellationToken cancellationToken);
	}
}
