/*
 * Declares the report queries for one gateway, each resolving to a ProxyResult.
 * IReportProxyContext is passed only to ConsKwhSequences, which also takes the usages to include;
 * the other queries need just the token, gateway id and cancellation token.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using BrineNex.Common.Communications.Models;

namespace BrineNex.Mobile.Communications.Proxies
{
	public interface IReportProxy
	{
		Task<ProxyResult<List<SequenceDTO>>> ProdKwhSequences(AuthToken authToken, string gatewayId, CancellationToken cancellationToken);
		/// <summary>
		/// Unlike ProdKwhSequences, this call is filtered by the given usages and also reads the
		/// caller's context.
		/// </summary>
		Task<ProxyResult<List<SequenceDTO>>> ConsKwhSequences(AuthToken authToken, string gatewayId, IEnumerable<eEnergyUsageDTO> usages, IReportProxyContext context, CancellationToken cancellationToken);
		Task<ProxyResult<CO2ReportDTO>> CO2Report(AuthToken authToken, string gatewayId, CancellationToken cancellationToken);
		/// <summary>
		/// The result groups the EnergiesByUsageDTO lists under each eEnergyAccountPeriodDTO key.
		/// </summary>
		Task<ProxyResult<Dictionary<eEnergyAccountPeriodDTO, List<EnergiesByUsageDTO>>>> EnergyAccount(AuthToken authToken, string gatewayId, CancellationToken cancellationToken);
		Task<ProxyResult<bool>> Reset(AuthToken authToken, string gatewayId, CancellationToken cancellationToken);
		Task<ProxyResult<List<decimal>>> DailyRoomTemp(AuthToken authToken, string gatewayId, CancellationToken cancellationToken);
	}

	/// <summary>
	/// The caller implements this and exposes HasSlp read-only, so ConsKwhSequences can read it but
	/// not change it.
	/// </summary>
	public interface IReportProxyContext
	{
		bool HasSlp
		{
			get;
		}
	}
}
