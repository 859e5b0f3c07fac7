/*
 * Fetches energy reports for a gateway. Each read takes an ICacheExpirationPolicy, which has a
 * matching IsExpired overload for sequences, energy accounts and CO2Report. Reset is the one
 * write, and it returns IResultInfo<bool> rather than IResultInfo<Null>, so it yields a value as
 * well as success or failure.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using BrineNex.Mobile.Communications;
using BrineNex.Mobile.Core.Services.CachePolicies;
using BrineNex.Mobile.Entities;
using UtilsLite;

namespace BrineNex.Mobile.Core.Services
{
	public interface IReportService
	{
		Task<IResultInfo<IList<Sequence>>> ProdKwhSequences(AuthToken authToken, string gatewayId,
			ICacheExpirationPolicy policy, CancellationToken cancellationToken);

		Task<IResultInfo<IList<Sequence>>> ConsKwhSequences(AuthToken authToken, string gatewayId,
			ICacheExpirationPolicy policy, CancellationToken cancellationToken);

		Task<IResultInfo<IList<EnergyAccount>>> EnergyAccount(AuthToken authToken, string gatewayId,
			ICacheExpirationPolicy policy, CancellationToken cancellationToken);

		Task<IResultInfo<CO2Report>> CO2Report(AuthToken authToken, string gatewayId,
			ICacheExpirationPolicy policy, CancellationToken cancellationToken);

		Task<IResultInfo<bool>> Reset(AuthToken authToken, string gatewayId, CancellationToken cancellationToken);
	}
}
