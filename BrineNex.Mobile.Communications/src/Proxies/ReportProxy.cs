/*
 * Fetches report data for one gateway from paths under v2/remote/reports/{gatewayId}.
 * DailyRoomTemp, ProdKwhSequences, CO2Report and EnergyAccount are plain GETs whose paths carry
 * only the gateway id. ConsKwhSequences also sends a query string built from the requested energy
 * usages and the HasSlp flag of the given context. Reset posts an empty body and reads back a
 * bool. Each method checks the token and gatewayId first and returns the unawaited task from
 * Factory._.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using BrineNex.Common.Communications.Models;
using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;

namespace BrineNex.Mobile.Communications.Proxies
{
    public class ReportProxy : ProxyBase, IReportProxy
    {
        /// <summary>
        /// Reads the daily room temperatures as a plain list of decimals, with no labels attached
        /// to the values.
        /// </summary>
        public Task<ProxyResult<List<decimal>>> DailyRoomTemp(AuthToken authToken, string gatewayId, CancellationToken cancellationToken)
        {
            Check.That<PreCondition>()
                .WithId("710201000531").IsNotNull(authToken)
                .WithId("710201000532").IsTrue(authToken.Authenticated)
                .WithId("710201000533").IsNotNullOrEmpty(gatewayId);
            var uri = @"v2/remote/reports/{0}/dailyRoomTemp".FormatMe(gatewayId);
            return Factory._.Create<List<decimal>>(uri: uri).ExecuteGetAsync(authToken, cancellationToken);
        }

        /// <summary>
        /// Despite the method's name, the request goes to the prodSequencesApi8 path.
        /// </summary>
        public Task<ProxyResult<List<SequenceDTO>>> ProdKwhSequences(AuthToken authToken, string gatewayId, CancellationToken cancellationToken)
        {
            Check.That<PreCondition>()
                .WithId("710201000528").IsNotNull(authToken)
                .WithId("710201000529").IsTrue(authToken.Authenticated)
                .WithId("710201000530").IsNotNullOrEmpty(gatewayId);
            var uri = @"v2/remote/reports/{0}/prodSequencesApi8".FormatMe(gatewayId);
            return Factory._.Create<List<SequenceDTO>>(uri: uri).ExecuteGetAsync(authToken, cancellationToken);
        }

        /// <summary>
        /// The context is required because its HasSlp value goes into the query string, while
        /// usages goes into the query through EnergyUsages().
        /// </summary>
        public Task<ProxyResult<List<SequenceDTO>>> ConsKwhSequences(AuthToken authToken, string gatewayId, IEnumerable<eEnergyUsageDTO> usages, IReportProxyContext context, CancellationToken cancellationToken)
        {
            Check.That<PreCondition>()
                .WithId("710201000531").IsNotNull(authToken)
                .WithId("710201000532").IsTrue(authToken.Authenticated)
                .WithId("710201000533").IsNotNullOrEmpty(gatewayId)
                .WithId("201124112532").IsNotNull(context);

            // The path uses the consSequencesApi8 segment, and the query string follows it
            // directly.
            var uri = $"v2/remote/reports/{gatewayId}/consSequencesApi8{QueryStringBuilder().EnergyUsages(usages).HasSlp(context.HasSlp)}";
            return Factory._.Create<List<SequenceDTO>>(uri: uri).ExecuteGetAsync(authToken, cancellationToken);
        }

        /// <summary>
        /// Reads a single CO2ReportDTO, not a list.
        /// </summary>
        public Task<ProxyResult<CO2ReportDTO>> CO2Report(AuthToken authToken, string gatewayId, CancellationToken cancellationToken)
        {
            Check.That<PreCondition>()
                .WithId("710201000534").IsNotNull(authToken)
                .WithId("710201000535").IsTrue(authToken.Authenticated)
                .WithId("710201000536").IsNotNullOrEmpty(gatewayId);
            var uri = @"v2/remote/reports/{0}/co2Report".FormatMe(gatewayId);
            return Factory._.Create<CO2ReportDTO>(uri: uri).ExecuteGetAsync(authToken, cancellationToken);
        }

        /// <summary>
        /// The result maps each eEnergyAccountPeriodDTO to a list of EnergiesByUsageDTO entries for
        /// that period.
        /// </summary>
        public Task<ProxyResult<Dictionary<eEnergyAccountPeriodDTO, List<EnergiesByUsageDTO>>>> EnergyAccount(AuthToken authToken, string gatewayId, CancellationToken cancellationToken)
        {
            Check.That<PreCondition>()
                .WithId("710201000537").IsNotNull(authToken)
                .WithId("710201000538").IsTrue(authToken.Authenticated)
                .WithId("710201000539").IsNotNullOrEmpty(gatewayId);
            var uri = @"v2/remote/reports/{0}/energyAccount".FormatMe(gatewayId);
            return Factory._.Create<Dictionary<eEnergyAccountPeriodDTO, List<EnergiesByUsageDTO>>>(uri: uri).ExecuteGetAsync(authToken, cancellationToken);
        }
        /// <summary>
        /// Reset is the only report call here that posts; it sends Null.Instance as the body and
        /// reads back a bool.
        /// </summary>
        public Task<ProxyResult<bool>> Reset(AuthToken authToken,string gatewayId, CancellationToken cancellationToken)
        {
            Check.That<PreCondition>()
                .WithId("710201000540").IsNotNull(authToken)
                .WithId("710201000541").IsTrue(authToken.Authenticated)
                .WithId("710201000542").IsNotNullOrEmpty(gatewayId);
            var uri = $"v2/remote/reports/{gatewayId}/reset";
            return Factory._.Create<bool>(uri: uri).ExecutePostAsync(authToken, Null.Instance, cancellationToken);
        }
    }
}
