/*
 * Reads a gateway's plant data and system state and changes single plant settings: plant and Dhw
 * modes, holiday, automatic thermoregulation, Dhw temperatures, hybrid and Hp system options, and
 * Vmc boost. Most setters take the new value and the old one it replaces as separate arguments;
 * SetPlantSettings instead wraps both in a ChangeValueDTO. Every call returns a ProxyResult, with
 * Null where there is no payload.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using BrineNex.Common.Communications.Models;
using BrineNex.Common.Communications.Models.Remote;
using BrineNex.Mobile.Entities;
using UtilsLite;


namespace BrineNex.Mobile.Communications.Proxies
{
    public interface IPlantDataProxy
    {
        /// <summary>
        /// The piggyback, essentialsOnly and useGatewayCache flags are passed with an optional
        /// zone; a null zoneNum leaves the zone unspecified.
        /// </summary>
        Task<ProxyResult<PlantDataDTO>> GetData(AuthToken authToken, string gatewayId, int? zoneNum, bool piggyback, bool essentialsOnly, bool useGatewayCache, CancellationToken cancellationToken);
        Task<ProxyResult<Null>> SetPlantMode(AuthToken authToken, string gatewayId, ePlantMode newMode, ePlantMode oldMode,  CancellationToken cancellationToken);
        /// <summary>
        /// Only the old expiry may be null; a new expiry is always required, and ResetHoliday takes
        /// just the old one.
        /// </summary>
        Task<ProxyResult<Null>> SetHoliday(AuthToken authToken, string gatewayId, DateTime newExpiresOn, DateTime? oldExpiresOn, CancellationToken cancellationToken);
        Task<ProxyResult<Null>> ResetHoliday(AuthToken authToken, string gatewayId, DateTime? oldExpiresOn, CancellationToken cancellationToken);
        Task<ProxyResult<Null>> SetAutomaticThermoregulation(AuthToken authToken, string gatewayId, bool newValue, bool oldValue, CancellationToken cancellationToken);
        Task<ProxyResult<Null>> SetDhwTemp(AuthToken authToken, string gatewayId, decimal newTemp, decimal oldTemp, CancellationToken cancellationToken);
        Task<ProxyResult<Null>> SetDhwTimeProgTemperatures(AuthToken authToken, string gatewayId, TemperaturesDTO newTemperatures, TemperaturesDTO oldTemperatures, CancellationToken cancellationToken);
        Task<ProxyResult<Null>> SetHybridSystemHybridMode(AuthToken authToken, string gatewayId, eHybridMode newMode, eHybridMode oldMode,  CancellationToken cancellationToken);
        Task<ProxyResult<Null>> SetHybridSystemTankChargeMode(AuthToken authToken, string gatewayId, eHybridTankChargeMode newMode, eHybridTankChargeMode oldMode,  CancellationToken cancellationToken);
        Task<ProxyResult<Null>> SetHpSystemQuietMode(AuthToken authToken, string gatewayId, bool newValue, bool oldValue, CancellationToken cancellationToken);
        Task<ProxyResult<Null>> SetHpSystemBoostDhw(AuthToken authToken, string gatewayId, bool newValue, bool oldValue, CancellationToken cancellationToken);
        Task<ProxyResult<Null>> SetHybridSystemQuietMode(AuthToken authToken, string gatewayId, bool newValue, bool oldValue, CancellationToken cancellationToken);
        Task<ProxyResult<Null>> SetVmcBoost(AuthToken authToken, string gatewayId, bool newValue, bool oldValue, CancellationToken cancellationToken);
        Task<ProxyResult<Null>> SetDhwMode(AuthToken authToken, string gatewayId, eDhwMode newMode, eDhwMode oldMode, CancellationToken cancellationToken);
        /// <summary>
        /// The only getter besides GetData; it returns a SystemStateDTO.
        /// </summary>
        Task<ProxyResult<SystemStateDTO>> GetSystemState(AuthToken authToken, string gatewayId, CancellationToken cancellationToken);
        Task<ProxyResult<Null>> SetPlantSettings(AuthToken authToken, string gatewayId, ChangeValueDTO<PlantSettingsDTO> data, CancellationToken cancellationToken);
    }
}
