/*
 * Decorates an IMobileAppProxy so that calls carrying an AuthToken recover from one rejected
 * request. Every call is first forwarded unchanged to the wrapped proxy. If an authenticated call
 * comes back with HTTP 405 (MethodNotAllowed), the token is renewed through the base class's
 * RenewalService. If that renewal succeeds, the same call is sent once more with the same
 * arguments. Calls that take no token are passed straight through. The only state is the wrapped
 * proxy, fixed at construction.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using BrineNex.Common.Communications.Models;
using UtilsLite;
using UtilsLite.Diagnostics;

namespace BrineNex.Mobile.Communications.Proxies
{
    /// <summary>
    /// Satisfies IMobileAppProxy itself, so it can stand in wherever the inner proxy was used.
    /// Callers see at most one retry per authenticated call.
    /// </summary>
    public class MobileAppProxyWithAuthTokenRenewal : ProxyWithAuthTokenRenewalBase, IMobileAppProxy
    {
        /// <summary>
        /// Inner proxy that performs the real requests; every method here delegates to it.
        /// </summary>
        private readonly IMobileAppProxy m_mobileAppProxy;

        public MobileAppProxyWithAuthTokenRenewal(IMobileAppProxy mobileAppProxy)
        {
            // A null inner proxy is rejected as a precondition failure here rather than failing on
            // the first call.
            Check.That<PreCondition>().WithId("151006103954").IsNotNull(mobileAppProxy);
            m_mobileAppProxy = mobileAppProxy;
        }

        /// <summary>
        /// Takes no AuthToken, so there is nothing to renew and the inner result is returned as is.
        /// </summary>
        public Task<ProxyResult<bool>> CheckVersion(eMobileOperatingSystemDTO operatingSystem, Version appVersion, string appId, CancellationToken cancellationToken)
        {
            return m_mobileAppProxy.CheckVersion(operatingSystem, appVersion, appId, cancellationToken);
        }

        public async Task<ProxyResult<Null>> Register(AuthToken authToken, MobileAppRegistrationDTO registrationDTO, CancellationToken cancellationToken)
        {
            var result = await m_mobileAppProxy.Register(authToken, registrationDTO, cancellationToken).ConfigureAwait(false);
            // Because of the short-circuit &&, renewal is only attempted when the status is 405.
            // If TryRenewAsync returns false, the first 405 result is returned unchanged. The
            // retry passes the same authToken instance, so it uses whatever the renewal changed in
            // it.
            if (result.StatusCode == System.Net.HttpStatusCode.MethodNotAllowed && await authToken.TryRenewAsync(RenewalService.Value, cancellationToken).ConfigureAwait(false))
                result = await m_mobileAppProxy.Register(authToken, registrationDTO, cancellationToken).ConfigureAwait(false);
            // At most two inner calls happen. A 405 on the retry is returned without another
            // renewal.
            return result;
        }

        public async Task<ProxyResult<Null>> Unregister(AuthToken authToken, string registrationId, CancellationToken cancellationToken)
        {
            var result = await m_mobileAppProxy.Unregister(authToken, registrationId, cancellationToken).ConfigureAwait(false);
            // Same renew-and-retry-once rule as Register, applied with the registration id.
            if (result.StatusCode == System.Net.HttpStatusCode.MethodNotAllowed && await authToken.TryRenewAsync(RenewalService.Value, cancellationToken).ConfigureAwait(false))
                result = await m_mobileAppProxy.Unregister(authToken, registrationId, cancellationToken).ConfigureAwait(false);
            return result;
        }

        /// <summary>
        /// Unauthenticated pass-through, like CheckVersion.
        /// </summary>
        public Task<ProxyResult<MobileDebugPropertiesDTO>> MobileDebugProperties(CancellationToken cancellationToken)
        {
            return m_mobileAppProxy.MobileDebugProperties(cancellationToken);
        }

        public async Task<ProxyResult<AppRatingStateResponseDTO>> AppRatingState(
            AuthToken authToken,
            string appVersion,
            eBrandDTO brand,
            eMobileOperatingSystemDTO os,
            string osVersion,
            string deviceManufacturer,
            string deviceModel,
            string currentGatewayId,
            CancellationToken cancellationToken)
        {
            var result = await m_mobileAppProxy
                .AppRatingState(authToken, appVersion, brand, os, osVersion, deviceManufacturer, deviceModel, currentGatewayId, cancellationToken)
                .ConfigureAwait(false);
            // For example, a 405 followed by a successful renewal leads to a second AppRatingState
            // call with all eight arguments repeated. Its result replaces the first one.
            if (result.StatusCode == System.Net.HttpStatusCode.MethodNotAllowed && await authToken.TryRenewAsync(RenewalService.Value, cancellationToken).ConfigureAwait(false))
            {
                result = await m_mobileAppProxy.AppRatingState(
                    authToken, appVersion, brand, os, osVersion, deviceManufacturer, deviceModel, currentGatewayId, cancellationToken).ConfigureAwait(false);
            }
            return result;
        }

        public async Task<ProxyResult<Null>> AppRatingWorkflowRun(AuthToken authToken, AppRatingWorkflowRunDTO dto, CancellationToken cancellationToken)
        {
            var result = await m_mobileAppProxy.AppRatingWorkflowRun(authToken, dto, cancellationToken).ConfigureAwait(false);
            // The same dto object is sent on both attempts.
            if (result.StatusCode == System.Net.HttpStatusCode.MethodNotAllowed && await authToken.TryRenewAsync(RenewalService.Value, cancellationToken).ConfigureAwait(false))
                result = await m_mobileAppProxy.AppRatingWorkflowRun(authToken, dto, cancellationToken).ConfigureAwait(false);
            return result;
        }

        public async Task<ProxyResult<Null>> AppRatingSendSoftGating(
            AuthToken authToken,
            string appVersion,
            eBrandDTO brand,
            eMobileOperatingSystemDTO os,
            string osVersion,
            string deviceManufacturer,
            string deviceModel,
            string systemLanguage,
            string correlationId,
            bool like,
            string review,
            CancellationToken cancellationToken)
        {
            var result = await m_mobileAppProxy
                .AppRatingSendSoftGating(authToken, appVersion, brand, os, osVersion, deviceManufacturer, deviceModel, systemLanguage, correlationId, like, review, cancellationToken)
                .ConfigureAwait(false);
            // Renewal and retry follow Register. Every argument, including like, review and
            // correlationId, is resent unchanged on the retry.
            if (result.StatusCode == System.Net.HttpStatusCode.MethodNotAllowed && await authToken.TryRenewAsync(RenewalService.Value, cancellationToken).ConfigureAwait(false))
                result = await m_mobileAppProxy.AppRatingSendSoftGating(
                    authToken, appVersion, brand, os, osVersion, deviceManufacturer, deviceModel, systemLanguage, correlationId, like, review, cancellationToken).ConfigureAwait(false);
            return result;
        }
    }
}
