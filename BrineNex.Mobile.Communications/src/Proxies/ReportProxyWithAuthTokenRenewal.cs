/*
 * Wraps another report proxy so that each report request can recover from a rejected auth token by
 * renewing it and trying once more. Every method first forwards the call with its arguments
 * unchanged. If the status is not MethodNotAllowed (405), that result goes straight back. On 405
 * it calls TryRenewAsync on the same AuthToken instance, using the base class's shared
 * RenewalService, and then repeats the call with that instance. If renewal reports failure, the
 * first 405 result is returned instead.
 */
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using UtilsLite.Diagnostics;
using System.Threading;
using BrineNex.Common.Communications.Models;

namespace BrineNex.Mobile.Communications.Proxies
{
    /// <summary>
    /// Each method calls the wrapped proxy at most twice. The second result is returned as it is,
    /// even when it is another 405, so a request never loops on renewal.
    /// </summary>
    public class ReportProxyWithAuthTokenRenewal : ProxyWithAuthTokenRenewalBase, IReportProxy
    {
        #region Class Members

        /// <summary>
        /// Reference to the decorated IReportProxy.
        /// </summary>
        private readonly IReportProxy m_reportProxy;

        #endregion

        #region C'tors & Finalizer

        /// <summary>
        /// Every method dereferences the wrapped proxy, so the precondition check, tagged with a
        /// fixed id, guards against a null argument here.
        /// </summary>
        public ReportProxyWithAuthTokenRenewal(IReportProxy reportProxy)
        {
            // pre-conditaion validations
            Check.That<PreCondition>().WithId("150918155735").IsNotNull(reportProxy);

            // The wrapped proxy is the only per-instance state. Renewal state lives in the
            // AuthToken passed to each call and in the base class's RenewalService.
            m_reportProxy = reportProxy;
        }

        #endregion

        #region IReportProxy Members

        /// <summary>
        /// Example: the first call returns 405, renewal returns true, and the second call returns
        /// 200; the 200 result is returned. Any first status other than 405, such as 200 or 401, is
        /// returned without renewal. One cancellation token is passed to all three awaited calls.
        /// </summary>
        public async Task<ProxyResult<List<SequenceDTO>>> ProdKwhSequences(AuthToken authToken, string gatewayId, CancellationToken cancellationToken)
        {
            // first use
            ProxyResult<List<SequenceDTO>> firstUseResult = await m_reportProxy.ProdKwhSequences(authToken, gatewayId, cancellationToken);

            // not method-not-allowed? return
            if (firstUseResult.StatusCode != System.Net.HttpStatusCode.MethodNotAllowed)
                return firstUseResult;

            // refresh auth-token
            bool isRenewalSucceeded = await authToken.TryRenewAsync(ProxyWithAuthTokenRenewalBase.RenewalService.Value, cancellationToken);

            // renewal failed? return
            if (!isRenewalSucceeded)
                return firstUseResult;

            // second use
            return await m_reportProxy.ProdKwhSequences(authToken, gatewayId, cancellationToken);
        }

        /// <summary>
        /// The usages sequence and the context are passed to both attempts unchanged, so a retry
        /// sends the same inputs as the first call.
        /// </summary>
        public async Task<ProxyResult<List<SequenceDTO>>> ConsKwhSequences(AuthToken authToken, string gatewayId, IEnumerable<eEnergyUsageDTO> usages, IReportProxyContext context, CancellationToken cancellationToken)
        {
            // first use
            ProxyResult<List<SequenceDTO>> firstUseResult = await m_reportProxy.ConsKwhSequences(authToken, gatewayId, usages, context, cancellationToken);

            // not method-not-allowed? return
            if (firstUseResult.StatusCode != System.Net.HttpStatusCode.MethodNotAllowed)
                return firstUseResult;

            // refresh auth-token
            bool isRenewalSucceeded = await authToken.TryRenewAsync(ProxyWithAuthTokenRenewalBase.RenewalService.Value, cancellationToken);

            // renewal failed? return
            if (!isRenewalSucceeded)
                return firstUseResult;

            // second use
            return await m_reportProxy.ConsKwhSequences(authToken, gatewayId, usages, context, cancellationToken);
        }

        /// <summary>
        /// Follows the same sequence of first call, 405 check, renewal and single retry as
        /// ProdKwhSequences, here for the CO2 report.
        /// </summary>
        public async Task<ProxyResult<CO2ReportDTO>> CO2Report(AuthToken authToken, string gatewayId, CancellationToken cancellationToken)
        {
            // first use
            ProxyResult<CO2ReportDTO> firstUseResult = await m_reportProxy.CO2Report(authToken, gatewayId, cancellationToken);

            // not method-not-allowed? return
            if (firstUseResult.StatusCode != System.Net.HttpStatusCode.MethodNotAllowed)
                return firstUseResult;

            // refresh auth-token
            bool isRenewalSucceeded = await authToken.TryRenewAsync(ProxyWithAuthTokenRenewalBase.RenewalService.Value, cancellationToken);

            // renewal failed? return
            if (!isRenewalSucceeded)
                return firstUseResult;

            // second use
            return await m_reportProxy.CO2Report(authToken, gatewayId, cancellationToken);
        }

        /// <summary>
        /// The dictionary result from the wrapped proxy is returned without being read; only its
        /// status code decides whether to renew and retry.
        /// </summary>
        public async Task<ProxyResult<Dictionary<eEnergyAccountPeriodDTO, List<EnergiesByUsageDTO>>>> EnergyAccount(AuthToken authToken, string gatewayId, CancellationToken cancellationToken)
        {
            // first use
            ProxyResult<Dictionary<eEnergyAccountPeriodDTO, List<EnergiesByUsageDTO>>> firstUseResult = await m_reportProxy.EnergyAccount(authToken, gatewayId, cancellationToken);

            // not method-not-allowed? return
            if (firstUseResult.StatusCode != System.Net.HttpStatusCode.MethodNotAllowed)
                return firstUseResult;

            // refresh auth-token
            bool isRenewalSucceeded = await authToken.TryRenewAsync(ProxyWithAuthTokenRenewalBase.RenewalService.Value, cancellationToken);

            // renewal failed? return
            if (!isRenewalSucceeded)
                return firstUseResult;

            // second use
            return await m_reportProxy.EnergyAccount(authToken, gatewayId, cancellationToken);
        }

        /// <summary>
        /// When the first attempt returns 405 and renewal succeeds, the reset request reaches the
        /// wrapped proxy a second time.
        /// </summary>
        public async Task<ProxyResult<Boolean>> Reset(AuthToken authToken, string gatewayId, CancellationToken cancellationToken)
        {
            // first use
            ProxyResult<bool> firstUseResult = await m_reportProxy.Reset(authToken, gatewayId, cancellationToken);

            // not method-not-allowed? return
            if (firstUseResult.StatusCode != System.Net.HttpStatusCode.MethodNotAllowed)
                return firstUseResult;

            // refresh auth-token
            bool isRenewalSucceeded = await authToken.TryRenewAsync(ProxyWithAuthTokenRenewalBase.RenewalService.Value, cancellationToken);

            // renewal failed? return
            if (!isRenewalSucceeded)
                return firstUseResult;

            // second use
            return await m_reportProxy.Reset(authToken, gatewayId, cancellationToken);
        }

        /// <summary>
        /// Ends with the same pattern: a non-405 result or a failed renewal returns the first
        /// result, otherwise the retry's result is returned.
        /// </summary>
        public async Task<ProxyResult<List<decimal>>> DailyRoomTemp(AuthToken authToken, string gatewayId, CancellationToken cancellationToken)
        {
            // first use
            ProxyResult<List<decimal>> firstUseResult = await m_reportProxy.DailyRoomTemp(authToken, gatewayId, cancellationToken);

            // not method-not-allowed? return
            if (firstUseResult.StatusCode != System.Net.HttpStatusCode.MethodNotAllowed)
                return firstUseResult;

            // refresh auth-token
            bool isRenewalSucceeded = await authToken.TryRenewAsync(ProxyWithAuthTokenRenewalBase.RenewalService.Value, cancellationToken);

            // renewal failed? return
            if (!isRenewalSucceeded)
                return firstUseResult;

            // second use
            return await m_reportProxy.DailyRoomTemp(authToken, gatewayId, cancellationToken);
        }

        #endregion
    }
}
