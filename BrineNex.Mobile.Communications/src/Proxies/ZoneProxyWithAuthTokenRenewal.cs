/*
 * Wraps another zone proxy so that a zone call can be repeated once after its auth token is
 * renewed. Every method forwards its arguments unchanged to the wrapped proxy. If the result's
 * status code is MethodNotAllowed, the method asks the token to renew itself through the base
 * class's RenewalService. Only when that renewal reports success does it repeat the same call
 * once. The retry passes the same AuthToken object, so it differs from the first attempt only
 * through whatever TryRenewAsync changed on that instance. Apart from what the base class holds,
 * the only state is the wrapped proxy.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using BrineNex.Common.Communications.Models.Remote;
using BrineNex.Mobile.Entities;
using UtilsLite;
using UtilsLite.Diagnostics;
using HttpStatusCode = System.Net.HttpStatusCode;

namespace BrineNex.Mobile.Communications.Proxies
{
    /// <summary>
    /// Implements IZoneProxy itself, so it can stand in wherever the wrapped proxy was used, with
    /// callers unaware of the retry.
    /// </summary>
    public class ZoneProxyWithAuthTokenRenewal : ProxyWithAuthTokenRenewalBase, IZoneProxy
    {
        /// <summary>
        /// Proxy that performs the real requests; assigned once in the constructor and never
        /// replaced.
        /// </summary>
        private readonly IZoneProxy m_zoneProxy;

        public ZoneProxyWithAuthTokenRenewal(IZoneProxy zoneProxy)
        {
            // Rejects a null inner proxy at construction, so the methods below dereference
            // m_zoneProxy without their own checks.
            Check.That<PreCondition>().WithId("150918154455").IsNotNull(zoneProxy);

            m_zoneProxy = zoneProxy;
        }

        public async Task<ProxyResult<ZoneDataDTO>> GetData(AuthToken authToken, String gatewayId, Int32 zoneNumber, CancellationToken cancellationToken)
        {
            // First attempt, made with the token exactly as the caller passed it.
            ProxyResult<ZoneDataDTO> proxyResult = await m_zoneProxy.GetData(authToken, gatewayId, zoneNumber, cancellationToken);
            // Only MethodNotAllowed starts a renewal; any other status, success or error, is
            // returned to the caller as is. If TryRenewAsync returns false, the original
            // MethodNotAllowed result is returned. If it returns true, the second result replaces
            // the first whatever its status. So each call makes at most two requests and at most
            // one renewal attempt.
            if (proxyResult.StatusCode == HttpStatusCode.MethodNotAllowed)
                if (await authToken.TryRenewAsync(RenewalService.Value, cancellationToken))
                    proxyResult = await m_zoneProxy.GetData(authToken, gatewayId, zoneNumber, cancellationToken);
            return proxyResult;
        }

        public async Task<ProxyResult<Null>> SetMode(AuthToken authToken, String gatewayId, Int32 zoneNumber, eZoneMode newMode, eZoneMode oldMode, CancellationToken cancellationToken)
        {
            ProxyResult<Null> proxyResult = await m_zoneProxy.SetMode(authToken, gatewayId, zoneNumber, newMode, oldMode, cancellationToken);
            // Same renew-and-retry step as GetData; newMode and oldMode are sent again unchanged
            // on the retry.
            if (proxyResult.StatusCode == HttpStatusCode.MethodNotAllowed)
                if (await authToken.TryRenewAsync(RenewalService.Value, cancellationToken))
                    proxyResult = await m_zoneProxy.SetMode(authToken, gatewayId, zoneNumber, newMode, oldMode, cancellationToken);
            return proxyResult;
        }


        public async Task<ProxyResult<Null>> SetTemperatures(AuthToken authToken, String gatewayId, Int32 zoneNumber, TemperaturesDTO newTemperatures, TemperaturesDTO oldTemperatures, CancellationToken cancellationToken)
        {
            ProxyResult<Null> proxyResult = await m_zoneProxy.SetTemperatures(authToken, gatewayId, zoneNumber, newTemperatures, oldTemperatures, cancellationToken);
            // The retry resends both temperature objects exactly as they were passed to the first
            // attempt.
            if (proxyResult.StatusCode == HttpStatusCode.MethodNotAllowed)
                if (await authToken.TryRenewAsync(RenewalService.Value, cancellationToken))
                    proxyResult = await m_zoneProxy.SetTemperatures(authToken, gatewayId, zoneNumber, newTemperatures, oldTemperatures, cancellationToken);
            return proxyResult;
        }

        public async Task<ProxyResult<Null>> SetDeroga(AuthToken authToken, String gatewayId, Int32 zoneNumber, DerogaDTO newDeroga, DerogaDTO oldDeroga, CancellationToken cancellationToken)
        {
            ProxyResult<Null> proxyResult = await m_zoneProxy.SetDeroga(authToken, gatewayId, zoneNumber, newDeroga, oldDeroga, cancellationToken);
            // A second MethodNotAllowed after a successful renewal is not retried again; it is
            // returned as the result.
            if (proxyResult.StatusCode == HttpStatusCode.MethodNotAllowed)
                if (await authToken.TryRenewAsync(RenewalService.Value, cancellationToken))
                    proxyResult = await m_zoneProxy.SetDeroga(authToken, gatewayId, zoneNumber, newDeroga, oldDeroga, cancellationToken);
            return proxyResult;
        }

        public async Task<ProxyResult<Null>> RenameZone(AuthToken authToken, String gatewayId, Int32 zoneNumber, String zoneName, CancellationToken cancellationToken)
        {
            ProxyResult<Null> proxyResult = await m_zoneProxy.RenameZone(authToken, gatewayId, zoneNumber, zoneName, cancellationToken);
            if (proxyResult.StatusCode == HttpStatusCode.MethodNotAllowed)
                if (await authToken.TryRenewAsync(RenewalService.Value, cancellationToken))
                    proxyResult = await m_zoneProxy.RenameZone(authToken, gatewayId, zoneNumber, zoneName, cancellationToken);
            return proxyResult;
        }

        /// <summary>
        /// A property read rather than a remote call, so no renewal applies and the value comes
        /// straight from the wrapped proxy.
        /// </summary>
        public SettableOnce<string> Brand { get { return m_zoneProxy.Brand; } }

        public async Task<ProxyResult<Null>> SetFireplace(AuthToken authToken, String gatewayId, Int32 zoneNumber, DateTime? newExpiresOn, DateTime? oldExpiresOn, CancellationToken cancellationToken)
        {
            ProxyResult<Null> proxyResult = await m_zoneProxy.SetFireplace(authToken, gatewayId, zoneNumber, newExpiresOn, oldExpiresOn, cancellationToken);
            // The same cancellation token is passed to the first call, the renewal and the retry.
            if (proxyResult.StatusCode == HttpStatusCode.MethodNotAllowed)
                if (await authToken.TryRenewAsync(RenewalService.Value, cancellationToken))
                    proxyResult = await m_zoneProxy.SetFireplace(authToken, gatewayId, zoneNumber, newExpiresOn, oldExpiresOn, cancellationToken);
            return proxyResult;
        }

        public async Task<ProxyResult<Null>> SetPilot(AuthToken authToken, String gatewayId, Int32 zoneNumber, Boolean on, CancellationToken cancellationToken)
        {
            ProxyResult<Null> proxyResult = await m_zoneProxy.SetPilot(authToken, gatewayId, zoneNumber, on, cancellationToken);
            // The on flag is reused unchanged if the call is repeated after renewal.
            if (proxyResult.StatusCode == HttpStatusCode.MethodNotAllowed)
                if (await authToken.TryRenewAsync(RenewalService.Value, cancellationToken))
                    proxyResult = await m_zoneProxy.SetPilot(authToken, gatewayId, zoneNumber, on, cancellationToken);
            return proxyResult;
        }

        public async Task<ProxyResult<Null>> EnableOrDisableGeofenceDeroga(AuthToken authToken, String gatewayId, Int32 zoneNumber, Boolean enabled, CancellationToken cancellationToken)
        {
            ProxyResult<Null> proxyResult = await m_zoneProxy.EnableOrDisableGeofenceDeroga(authToken, gatewayId, zoneNumber, enabled, cancellationToken);
            if (proxyResult.StatusCode == HttpStatusCode.MethodNotAllowed)
                if (await authToken.TryRenewAsync(RenewalService.Value, cancellationToken))
                    proxyResult = await m_zoneProxy.EnableOrDisableGeofenceDeroga(authToken, gatewayId, zoneNumber, enabled, cancellationToken);
            return proxyResult;
        }

        public async Task<ProxyResult<List<String>>> NameOptions(AuthToken authToken, String gatewayId, CultureInfo culture, CancellationToken cancellationToken)
        {
            ProxyResult<List<String>> proxyResult = await m_zoneProxy.NameOptions(authToken, gatewayId, culture, cancellationToken);
            // The culture goes to the retry as well, so a repeated request is made with the same
            // culture as the first.
            if (proxyResult.StatusCode == HttpStatusCode.MethodNotAllowed)
                if (await authToken.TryRenewAsync(RenewalService.Value, cancellationToken))
                    proxyResult = await m_zoneProxy.NameOptions(authToken, gatewayId, culture, cancellationToken);
            return proxyResult;
        }
    }
}
