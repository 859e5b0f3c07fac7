/*
 * Wraps another IPlantDataProxy and adds one token-renewal retry around each of its calls. Every
 * method forwards its arguments unchanged to the inner proxy. If the reply's StatusCode is
 * MethodNotAllowed (405), the method asks the AuthToken to renew through the base class's
 * RenewalService. Only if that reports success does it repeat the same call once. Any other
 * status, a failed renewal, or the retried reply goes back to the caller as is, so each public
 * call makes at most two inner calls and one renewal attempt. The class holds no state besides the
 * inner proxy reference, which the constructor sets once.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using BrineNex.Common.Communications.Models;
using BrineNex.Common.Communications.Models.Remote;
using BrineNex.Mobile.Entities;
using UtilsLite;
using UtilsLite.Diagnostics;

namespace BrineNex.Mobile.Communications.Proxies
{
    /// <summary>
    /// Implements IPlantDataProxy itself, so an instance can stand wherever the inner proxy would,
    /// and callers need not know that renewal happens.
    /// </summary>
    public class PlantDataProxyWithAuthTokenRenewal : ProxyWithAuthTokenRenewalBase, IPlantDataProxy
    {
        /// <summary>
        /// The proxy that makes the actual requests; readonly and set only in the constructor, so
        /// the first call and the retry always reach the same instance.
        /// </summary>
        private readonly IPlantDataProxy m_plantProxy;

        public PlantDataProxyWithAuthTokenRenewal(IPlantDataProxy plantProxy)
        {
            // The precondition check on plantProxy runs before the assignment; none of the methods
            // below test m_plantProxy for null, they rely on this check.
            Check.That<PreCondition>().WithId("150918151936").IsNotNull(plantProxy);
            m_plantProxy = plantProxy;
        }

        public async Task<ProxyResult<PlantDataDTO>> GetData(AuthToken authToken, string gatewayId, int? zoneNum,
            bool piggyback, bool essentialsOnly, bool useGatewayCache, CancellationToken cancellationToken)
        {
            // First attempt: all seven arguments go through unchanged, including the token as it
            // stands before any renewal.
            var result =
                await
                    m_plantProxy.GetData(authToken, gatewayId, zoneNum, piggyback, essentialsOnly, useGatewayCache,
                        cancellationToken);
            // Only 405 MethodNotAllowed starts a renewal; every other status code, 401 included,
            // returns straight to the caller without touching the token.
            if (result.StatusCode == System.Net.HttpStatusCode.MethodNotAllowed)
            {
                // TryRenewAsync is called on the token instance the caller passed in, and the
                // retry hands over that same instance rather than a new one. If renewal returns
                // false, the caller gets the first 405 result.
                if (await authToken.TryRenewAsync(RenewalService.Value, cancellationToken))
                {
                    // Second and last attempt with identical arguments. Its result replaces the
                    // first even when it is again 405, so there is no loop. Example: 405, renewal
                    // true, then 200 gives the caller 200; 405, renewal true, then 405 gives the
                    // caller 405.
                    result =
                        await
                            m_plantProxy.GetData(authToken, gatewayId, zoneNum, piggyback, essentialsOnly,
                                useGatewayCache, cancellationToken);
                }
            }
            // This is the first reply when it was not 405 or renewal failed, and the retried reply
            // otherwise.
            return result;
        }

        /// <summary>
        /// Same pattern as GetData, for a call whose result carries no payload
        /// (ProxyResult&lt;Null&gt;); newMode and oldMode are both resent unchanged on the retry.
        /// </summary>
        public async Task<ProxyResult<Null>> SetPlantMode(AuthToken authToken, string gatewayId, ePlantMode newMode,
            ePlantMode oldMode, CancellationToken cancellationToken)
        {
            var result =
                await
                    m_plantProxy.SetPlantMode(authToken, gatewayId, newMode, oldMode, cancellationToken);
            if (result.StatusCode == System.Net.HttpStatusCode.MethodNotAllowed)
            {
                // The same cancellationToken is passed to the renewal as well as to both inner
                // calls, so one token governs the whole sequence.
                if (await authToken.TryRenewAsync(RenewalService.Value, cancellationToken))
                {
                    result =
                        await
                            m_plantProxy.SetPlantMode(authToken, gatewayId, newMode, oldMode, cancellationToken);
                }
            }
            return result;
        }

        /// <summary>
        /// newExpiresOn is required while oldExpiresOn may be null; both are forwarded exactly as
        /// given on each attempt, with no conversion here.
        /// </summary>
        public async Task<ProxyResult<Null>> SetHoliday(AuthToken authToken, string gatewayId, DateTime newExpiresOn,
            DateTime? oldExpiresOn, CancellationToken cancellationToken)
        {
            var result =
                await
                    m_plantProxy.SetHoliday(authToken, gatewayId, newExpiresOn, oldExpiresOn, cancellationToken);
            if (result.StatusCode == System.Net.HttpStatusCode.MethodNotAllowed)
            {
                if (await authToken.TryRenewAsync(RenewalService.Value, cancellationToken))
                {
                    result =
                        await
                            m_plantProxy.SetHoliday(authToken, gatewayId, newExpiresOn, oldExpiresOn, cancellationToken);
                }
            }
            return result;
        }

        /// <summary>
        /// Takes only the previous expiry, not a new one; otherwise it follows the same single
        /// renew-and-retry path.
        /// </summary>
        public async Task<ProxyResult<Null>> ResetHoliday(AuthToken authToken, string gatewayId, DateTime? oldExpiresOn,
            CancellationToken cancellationToken)
        {
            var result =
                await
                    m_plantProxy.ResetHoliday(authToken, gatewayId, oldExpiresOn, cancellationToken);
            if (result.StatusCode == System.Net.HttpStatusCode.MethodNotAllowed)
            {
                if (await authToken.TryRenewAsync(RenewalService.Value, cancellationToken))
                {
                    result =
                        await
                            m_plantProxy.ResetHoliday(authToken, gatewayId, oldExpiresOn, cancellationToken);
                }
            }
            return result;
        }

        public async Task<ProxyResult<Null>> SetAutomaticThermoregulation(AuthToken authToken, string gatewayId, bool newValue,
            bool oldValue, CancellationToken cancellationToken)
        {
            var result =
                await
                    m_plantProxy.SetAutomaticThermoregulation(authToken, gatewayId, newValue, oldValue, cancellationToken);
            if (result.StatusCode == System.Net.HttpStatusCode.MethodNotAllowed)
            {
                if (await authToken.TryRenewAsync(RenewalService.Value, cancellationToken))
                {
                    result =
                        await
                            m_plantProxy.SetAutomaticThermoregulation(authToken, gatewayId, newValue, oldValue, cancellationToken);
                }
            }
            return result;
        }

        /// <summary>
        /// This wrapper applies no range check to newTemp or oldTemp; both decimals are forwarded
        /// as given to each attempt.
        /// </summary>
        public async Task<ProxyResult<Null>> SetDhwTemp(AuthToken authToken, string gatewayId, decimal newTemp,
            decimal oldTemp, CancellationToken cancellationToken)
        {
            var result =
                await
                    m_plantProxy.SetDhwTemp(authToken, gatewayId, newTemp, oldTemp, cancellationToken);
            if (result.StatusCode == System.Net.HttpStatusCode.MethodNotAllowed)
            {
                if (await authToken.TryRenewAsync(RenewalService.Value, cancellationToken))
                {
                    result =
                        await
                            m_plantProxy.SetDhwTemp(authToken, gatewayId, newTemp, oldTemp, cancellationToken);
                }
            }
            return result;
        }

        /// <summary>
        /// The TemperaturesDTO references are passed to both attempts, so the retry sends the same
        /// objects the first call received.
        /// </summary>
        public async Task<ProxyResult<Null>> SetDhwTimeProgTemperatures(AuthToken authToken, string gatewayId,
            TemperaturesDTO newTemperatures, TemperaturesDTO oldTemperatures, CancellationToken cancellationToken)
        {
            var result =
                await
                    m_plantProxy.SetDhwTimeProgTemperatures(authToken, gatewayId, newTemperatures, oldTemperatures,
                        cancellationToken);
            if (result.StatusCode == System.Net.HttpStatusCode.MethodNotAllowed)
            {
                if (await authToken.TryRenewAsync(RenewalService.Value, cancellationToken))
                {
                    result =
                        await
                            m_plantProxy.SetDhwTimeProgTemperatures(authToken, gatewayId, newTemperatures, oldTemperatures,
                                cancellationToken);
                }
            }
            return result;
        }

        public async Task<ProxyResult<Null>> SetHybridSystemHybridMode(AuthToken authToken, string gatewayId,
            eHybridMode newMode, eHybridMode oldMode, CancellationToken cancellationToken)
        {
            var result =
                await
                    m_plantProxy.SetHybridSystemHybridMode(authToken, gatewayId, newMode, oldMode, cancellationToken);
            // Like the other setters, a 405 from the hybrid-mode call triggers renewal; any other
            // failure code is returned without a second request.
            if (result.StatusCode == System.Net.HttpStatusCode.MethodNotAllowed)
            {
                if (await authToken.TryRenewAsync(RenewalService.Value, cancellationToken))
                {
                    result =
                        await
                            m_plantProxy.SetHybridSystemHybridMode(authToken, gatewayId, newMode, oldMode, cancellationToken);
                }
            }
            return result;
        }

        public async Task<ProxyResult<Null>> SetHybridSystemTankChargeMode(AuthToken authToken, string gatewayId,
            eHybridTankChargeMode newMode, eHybridTankChargeMode oldMode, CancellationToken cancellationToken)
        {
            var result =
                await
                    m_plantProxy.SetHybridSystemTankChargeMode(authToken, gatewayId, newMode, oldMode, cancellationToken);
            // If renewal succeeds but the retry fails for another reason, that second status is
            // what the caller sees, not the original 405.
            if (result.StatusCode == System.Net.HttpStatusCode.MethodNotAllowed)
            {
                if (await authToken.TryRenewAsync(RenewalService.Value, cancellationToken))
                {
                    result =
                        await
                            m_plantProxy.SetHybridSystemTankChargeMode(authToken, gatewayId, newMode, oldMode,
                                cancellationToken);
                }
            }
            return result;
        }

        public async Task<ProxyResult<Null>> SetHybridSystemQuietMode(AuthToken authToken, string gatewayId, bool newValue,
            bool oldValue, CancellationToken cancellationToken)
        {
            var result =
                await
                    m_plantProxy.SetHybridSystemQuietMode(authToken, gatewayId, newValue, oldValue, cancellationToken);
            if (result.StatusCode == System.Net.HttpStatusCode.MethodNotAllowed)
            {
                if (await authToken.TryRenewAsync(RenewalService.Value, cancellationToken))
                {
                    result =
                        await
                            m_plantProxy.SetHybridSystemQuietMode(authToken, gatewayId, newValue, oldValue,
                                cancellationToken);
                }
            }
            return result;
        }

        /// <summary>
        /// Vmc is used as it stands in the interface; the wrapper adds nothing specific to this
        /// call beyond the shared retry.
        /// </summary>
        public async Task<ProxyResult<Null>> SetVmcBoost(AuthToken authToken, string gatewayId, bool newValue, bool oldValue,
            CancellationToken cancellationToken)
        {
            var result =
                await
                    m_plantProxy.SetVmcBoost(authToken, gatewayId, newValue, oldValue, cancellationToken);
            if (result.StatusCode == System.Net.HttpStatusCode.MethodNotAllowed)
            {
                if (await authToken.TryRenewAsync(RenewalService.Value, cancellationToken))
                {
                    result =
                        await
                            m_plantProxy.SetVmcBoost(authToken, gatewayId, newValue, oldValue, cancellationToken);
                }
            }
            return result;
        }

        /// <summary>
        /// eDhwMode values pass through without mapping; the wrapper never inspects them.
        /// </summary>
        public async Task<ProxyResult<Null>> SetDhwMode(AuthToken authToken, string gatewayId, eDhwMode newMode,
            eDhwMode oldMode, CancellationToken cancellationToken)
        {
            var result =
                await
                    m_plantProxy.SetDhwMode(authToken, gatewayId, newMode, oldMode, cancellationToken);
            if (result.StatusCode == System.Net.HttpStatusCode.MethodNotAllowed)
            {
                if (await authToken.TryRenewAsync(RenewalService.Value, cancellationToken))
                {
                    result =
                        await
                            m_plantProxy.SetDhwMode(authToken, gatewayId, newMode, oldMode, cancellationToken);
                }
            }
            return result;
        }

        public async Task<ProxyResult<Null>> SetHpSystemQuietMode(AuthToken authToken, string gatewayId, bool newValue,
            bool oldValue, CancellationToken cancellationToken)
        {
            var result =
                await
                    m_plantProxy.SetHpSystemQuietMode(authToken, gatewayId, newValue, oldValue, cancellationToken);
            if (result.StatusCode == System.Net.HttpStatusCode.MethodNotAllowed)
            {
                if (await authToken.TryRenewAsync(RenewalService.Value, cancellationToken))
                {
                    result =
                        await
                            m_plantProxy.SetHpSystemQuietMode(authToken, gatewayId, newValue, oldValue, cancellationToken);
                }
            }
            return result;
        }

        /// <summary>
        /// Same two-attempt limit as every other method: one renewal, one retry, then the result is
        /// returned whatever its status.
        /// </summary>
        public async Task<ProxyResult<Null>> SetHpSystemBoostDhw(AuthToken authToken, string gatewayId, bool newValue,
            bool oldValue, CancellationToken cancellationToken)
        {
            var result =
                await
                    m_plantProxy.SetHpSystemBoostDhw(authToken, gatewayId, newValue, oldValue, cancellationToken);
            if (result.StatusCode == System.Net.HttpStatusCode.MethodNotAllowed)
            {
                if (await authToken.TryRenewAsync(RenewalService.Value, cancellationToken))
                {
                    result =
                        await
                            m_plantProxy.SetHpSystemBoostDhw(authToken, gatewayId, newValue, oldValue, cancellationToken);
                }
            }
            return result;
        }

        /// <summary>
        /// Besides GetData, the other method that returns a payload; after a successful renewal the
        /// caller receives the SystemStateDTO from the second reply only.
        /// </summary>
        public async Task<ProxyResult<SystemStateDTO>> GetSystemState(AuthToken authToken, string gatewayId,
            CancellationToken cancellationToken)
        {
            var result =
                await
                    m_plantProxy.GetSystemState(authToken, gatewayId, cancellationToken);
            if (result.StatusCode == System.Net.HttpStatusCode.MethodNotAllowed)
            {
                if (await authToken.TryRenewAsync(RenewalService.Value, cancellationToken))
                {
                    result =
                        await
                            m_plantProxy.GetSystemState(authToken, gatewayId, cancellationToken);
                }
            }
            return result;
        } 
        
        /// <summary>
        /// ChangeValueDTO&lt;PlantSettingsDTO&gt; carries the settings in a single object, and the
        /// same reference goes to both attempts.
        /// </summary>
        public async Task<ProxyResult<Null>> SetPlantSettings(AuthToken authToken, string gatewayId, ChangeValueDTO<PlantSettingsDTO> data,
            CancellationToken cancellationToken)
        {
            var result =
                await
                    m_plantProxy.SetPlantSettings(authToken, gatewayId, data,
                        cancellationToken);
            // This renewal check is written out inline in each method, so changing which status
            // triggers renewal means editing every method in the class.
            if (result.StatusCode == System.Net.HttpStatusCode.MethodNotAllowed)
            {
                if (await authToken.TryRenewAsync(RenewalService.Value, cancellationToken))
                {
                    result =
                        await
                            m_plantProxy.SetPlantSettings(authToken, gatewayId, data,
                                cancellationToken);
                }
            }
            // This is the first reply, or the retried one when the first was 405 and renewal
            // succeeded.
            return result;
        }
    }
}
