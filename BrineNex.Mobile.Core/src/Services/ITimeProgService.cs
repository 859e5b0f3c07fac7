/*
 * Fetches the time program identified by an eProgId for one gateway, governed by a cache
 * expiration policy and cancellable by token.
 */
using BrineNex.Mobile.Communications;
using BrineNex.Mobile.Core.Services.CachePolicies;
using BrineNex.Mobile.Entities;
using System.Threading;
using System.Threading.Tasks;
using UtilsLite;

namespace BrineNex.Mobile.Core.Services
{
	public interface ITimeProgService
	{
		Task<IResultInfo<TimeProg>> GetTimeProg(AuthToken authToken, string gatewayId, eProgId progId, ICacheExpirationPolicy policy, CancellationToken cancellationToken);
	}
}
