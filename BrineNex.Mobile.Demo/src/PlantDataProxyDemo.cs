/*
 * Serves plant data and plant commands either from a real remote proxy or from local demo data,
 * depending on AppState._.DemoMode, which every method reads again on each call. When demo mode is
 * off, each call is forwarded unchanged to the wrapped IPlantDataProxy and its result is returned
 * as is. When it is on, each method waits a short fixed delay that the caller can cancel, then
 * reports success with HTTP 200. GetData builds its answer from the Database plant and zone
 * records plus the HeatRequestManager. The setters store nothing, so later GetData calls still
 * show the database values.
 */
using System;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using BrineNex.Common.Communications.Models;
using BrineNex.Common.Communications.Models.Remote;
using BrineNex.Mobile.Communications;
using BrineNex.Mobile.Communications.Proxies;
using BrineNex.Mobile.Demo.Infrastructure;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Entities.Repos;
using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Patterns;

namespace BrineNex.Mobile.Demo
    {
    public class PlantDataProxyDemo : ProxyDemoBase, IPlantDataProxy
        {
        /// <summary>
        /// Fixed wait in milliseconds before every demo-mode answer, so demo calls finish
        /// asynchronously and can be cancelled during the wait.
        /// </summary>
        private const int k_MockCommsDelayInMs = 100;

        /// <summary>
        /// Set once by the constructor and never null after it; used only when demo mode is off.
        /// </summary>
        private readonly IPlantDataProxy m_plantProxy;

        /// <summary>
        /// Demo heat-request source, reached through its _ member; only GetData uses it, to fill
        /// each zone's heat request and target temperature.
        /// </summary>
        public readonly Injectable<HeatRequestManagerDemo> HeatRequestManager = new Injectable<HeatRequestManagerDemo>();

        public PlantDataProxyDemo(IPlantDataProxy plantProxy)
            {
            // Enforces the one construction rule: the wrapped proxy must be non-null, because
            // every non-demo call is forwarded to it.
            Check.That<PreCondition>().WithId("710201000938").IsNotNull(plantProxy);

            m_plantProxy = plantProxy;
            }

        /// <summary>
        /// Returns the shared DemoObjMapper._ instance on each access; GetData uses it to copy
        /// entity values into DTOs.
        /// </summary>
        internal IDemoObjMapper ObjMapper
            {
            get { return DemoObjMapper._; }
            }

        public async Task<ProxyResult<PlantDataDTO>> GetData(AuthToken authToken, string gatewayId, int? zoneNum, bool piggyback, bool essentialsOnly, bool useGatewayCache, CancellationToken cancellationToken)
            {
            // Demo mode is checked per call, so switching it affects the next request with no
            // rebuild of this proxy.
            if (!AppState._.DemoMode)
                return await m_plantProxy.GetData(authToken, gatewayId, zoneNum, piggyback, essentialsOnly, useGatewayCache, cancellationToken);

            // The plant record is read before the delay, so the snapshot reflects the database as
            // it was when the call started.
            var plantData = Database._.PlantData.Get(gatewayId);

            // A token cancelled during the wait ends the call with a cancellation exception
            // instead of a result, and no DTO is built.
            await TaskEx.Delay(k_MockCommsDelayInMs, cancellationToken);

            var res = new PlantDataDTO();
            // The DTO carries enum values as plain integers. AllowedOptions is converted element
            // by element into a new int array, so options with underlying values 0 and 2 become
            // [0, 2].
            res.DhwMode.Value = (int)plantData.DhwMode.Value;
            res.DhwMode.AllowedOptions = plantData.DhwMode.AllowedOptions.Select(x => (int)x).ToArray();

            res.PlantMode.Value = (int)plantData.PlantMode.Value;
            res.PlantMode.AllowedOptions = plantData.PlantMode.AllowedOptions.Select(x => (int)x).ToArray();

            res.AutomaticThermoregulation = plantData.AutomaticThermoregulation;
            res.DhwComfortTemp = ObjMapper.Map(plantData.DhwComfortTemp, new NumericVariableDTO());

            res.GatewayId = gatewayId;
            res.HolidayUntil = plantData.HolidayUntil;
            // Value is read unconditionally here, unlike DhwStorageTemperature below, where a
            // missing value stays null in the DTO.
            res.OutsideTemp = (decimal)plantData.OutsideTemp.Value;

            // Flame and heating pump are reported as off in every demo answer, whatever the stored
            // plant data holds.
            res.FlameSensor = false;
            res.HeatingPumpOn = false;
            res.DhwStorageTemperature = plantData.DhwStorageTemperature.HasValue ? (decimal)plantData.DhwStorageTemperature.Value : default(decimal?);

            // Each NumericVariableDTO is a fresh object, so the result shares no instances with
            // the database entities.
            res.DhwTimeProgComfortTemp = ObjMapper.Map(plantData.DhwTimeProgComfortTemp, new NumericVariableDTO());
            res.DhwTimeProgEconomyTemp = ObjMapper.Map(plantData.DhwTimeProgEconomyTemp, new NumericVariableDTO());
                
            // With no zone requested, the gateway's first zone as returned by the Zones repository
            // is used instead.
            if (!zoneNum.HasValue)
                zoneNum = Database._.Zones.Where(gatewayId).First().ZoneNumber;

            // A zone number of -1 skips zone data entirely, and the result then carries plant
            // fields only with an empty ZoneData.
            if (zoneNum != -1)
                {
                var zoneData = Database._.ZoneData.Get(gatewayId, zoneNum.Value);

                // An enabled deroga whose expiry has been reached is switched off before mapping.
                // For example, with ExpiresOn at 10:00 and Clock at 10:00 or later, Enabled
                // becomes false, so the DTO never shows an expired override as active.
                if (zoneData.Deroga.Enabled && Clock._.Now >= zoneData.Deroga.ExpiresOn)
                    zoneData.Deroga.Enabled = false; // reset

                // The mapped values for HeatRequest and DesiredRoomTemp are overwritten by the
                // next two lines. In demo mode they come from HeatRequestManager, not from the
                // stored zone record.
                var zoneDataDto = ObjMapper.Map(zoneData, new ZoneDataDTO());
                double targetTemp;
                // The zone number comes from the loaded record, not from zoneNum. The out value is
                // a double target temperature, converted to decimal on the next line.
                zoneDataDto.HeatRequest = HeatRequestManager._.HeatRequestFor(gatewayId, zoneData.ZoneNumber, out targetTemp);
                zoneDataDto.DesiredRoomTemp = (decimal)targetTemp;
                // Results are keyed by the zone number that was requested or chosen, so callers
                // look zones up by number.
                res.ZoneData.Add(zoneNum.Value, zoneDataDto);
                }

            // Demo success always carries true and status 200 together with the built DTO.
            return new ProxyResult<PlantDataDTO>(true, (int)HttpStatusCode.OK, res);
            }
        

        /// <summary>
        /// In demo mode both modes are ignored and nothing is written, so a following GetData still
        /// returns the stored plant mode.
        /// </summary>
        public async Task<ProxyResult<Null>> SetPlantMode(AuthToken authToken, string gatewayId, ePlantMode newMode, ePlantMode oldMode, CancellationToken cancellationToken)
            {
            if (!AppState._.DemoMode)
                return await m_plantProxy.SetPlantMode(authToken, gatewayId, newMode, oldMode, cancellationToken);

            await TaskEx.Delay(k_MockCommsDelayInMs, cancellationToken);

            return new ProxyResult<Null>(true, (int)HttpStatusCode.OK, null);
            }

        /// <summary>
        /// Demo mode does not record the holiday date; HolidayUntil in GetData keeps coming from
        /// the database.
        /// </summary>
        public async Task<ProxyResult<Null>> SetHoliday(AuthToken authToken, string gatewayId, DateTime newExpiresOn, DateTime? oldExpiresOn, CancellationToken cancellationToken)
            {
            if (!AppState._.DemoMode)
                return await m_plantProxy.SetHoliday(authToken, gatewayId, newExpiresOn, oldExpiresOn, cancellationToken);

            await TaskEx.Delay(k_MockCommsDelayInMs, cancellationToken);

            return new ProxyResult<Null>(true, (int)HttpStatusCode.OK, null);
            }

        /// <summary>
        /// The reset is only acknowledged in demo mode; the stored holiday value stays as it is.
        /// </summary>
        public async Task<ProxyResult<Null>> ResetHoliday(AuthToken authToken, string gatewayId, DateTime? oldExpiresOn, CancellationToken cancellationToken)
            {
            if (!AppState._.DemoMode)
                return await m_plantProxy.ResetHoliday(authToken, gatewayId, oldExpiresOn, cancellationToken);

            await TaskEx.Delay(k_MockCommsDelayInMs, cancellationToken);

            return new ProxyResult<Null>(true, (int)HttpStatusCode.OK, null);
            }

        /// <summary>
        /// Demo mode ignores both flag values and only acknowledges the change after the delay.
        /// </summary>
        public async Task<ProxyResult<Null>> SetAutomaticThermoregulation(AuthToken authToken, string gatewayId, bool newValue, bool oldValue, CancellationToken cancellationToken)
            {
            if (!AppState._.DemoMode)
                return await m_plantProxy.SetAutomaticThermoregulation(authToken, gatewayId, newValue, oldValue, cancellationToken);

            await TaskEx.Delay(k_MockCommsDelayInMs, cancellationToken);

            return new ProxyResult<Null>(true, (int)HttpStatusCode.OK, null);
            }

        /// <summary>
        /// The requested temperature is dropped in demo mode; DhwComfortTemp in GetData is
        /// unaffected.
        /// </summary>
        public async Task<ProxyResult<Null>> SetDhwTemp(AuthToken authToken, string gatewayId, decimal newTemp, decimal oldTemp, CancellationToken cancellationToken)
            {
            if (!AppState._.DemoMode)
                return await m_plantProxy.SetDhwTemp(authToken, gatewayId, newTemp, oldTemp, cancellationToken);

            await TaskEx.Delay(k_MockCommsDelayInMs, cancellationToken);

            return new ProxyResult<Null>(true, (int)HttpStatusCode.OK, null);
            }

        /// <summary>
        /// Demo mode ignores both temperature sets, so the time-program temperatures read by
        /// GetData stay as stored.
        /// </summary>
        public async Task<ProxyResult<Null>> SetDhwTimeProgTemperatures(AuthToken authToken, string gatewayId,
            TemperaturesDTO newTemperatures, TemperaturesDTO oldTemperatures, CancellationToken cancellationToken)
            {
            if (!AppState._.DemoMode)
                return await m_plantProxy.SetDhwTimeProgTemperatures(authToken, gatewayId, newTemperatures, oldTemperatures, cancellationToken);

            await TaskEx.Delay(k_MockCommsDelayInMs, cancellationToken);

            return new ProxyResult<Null>(true, (int)HttpStatusCode.OK, null);
            }

        /// <summary>
        /// Both hybrid-mode values are ignored in demo mode; the call only waits and reports
        /// success.
        /// </summary>
        public async Task<ProxyResult<Null>> SetHybridSystemHybridMode(AuthToken authToken, string gatewayId, eHybridMode newMode, eHybridMode oldMode, CancellationToken cancellationToken)
            {
            if (!AppState._.DemoMode)
                return await m_plantProxy.SetHybridSystemHybridMode(authToken, gatewayId, newMode, oldMode, cancellationToken);

            await TaskEx.Delay(k_MockCommsDelayInMs, cancellationToken);

            return new ProxyResult<Null>(true, (int)HttpStatusCode.OK, null);
            }

        /// <summary>
        /// The tank charge mode change is acknowledged in demo mode without being stored.
        /// </summary>
        public async Task<ProxyResult<Null>> SetHybridSystemTankChargeMode(AuthToken authToken, string gatewayId, eHybridTankChargeMode newMode, eHybridTankChargeMode oldMode, CancellationToken cancellationToken)
            {
            if (!AppState._.DemoMode)
                return await m_plantProxy.SetHybridSystemTankChargeMode(authToken, gatewayId, newMode, oldMode, cancellationToken);

            await TaskEx.Delay(k_MockCommsDelayInMs, cancellationToken);

            return new ProxyResult<Null>(true, (int)HttpStatusCode.OK, null);
            }

        /// <summary>
        /// Both quiet-mode flags are ignored in demo mode; the call only waits and succeeds.
        /// </summary>
        public async Task<ProxyResult<Null>> SetHybridSystemQuietMode(AuthToken authToken, string gatewayId, bool newValue, bool oldValue, CancellationToken cancellationToken)
            {
            if (!AppState._.DemoMode)
                return await m_plantProxy.SetHybridSystemQuietMode(authToken, gatewayId, newValue, oldValue, cancellationToken);

            await TaskEx.Delay(k_MockCommsDelayInMs, cancellationToken);

            return new ProxyResult<Null>(true, (int)HttpStatusCode.OK, null);
            }

        /// <summary>
        /// Demo mode acknowledges the boost request and changes no data.
        /// </summary>
        public async Task<ProxyResult<Null>> SetVmcBoost(AuthToken authToken, string gatewayId, bool newValue, bool oldValue, CancellationToken cancellationToken)
            {
            if (!AppState._.DemoMode)
                return await m_plantProxy.SetVmcBoost(authToken, gatewayId, newValue, oldValue, cancellationToken);

            await TaskEx.Delay(k_MockCommsDelayInMs, cancellationToken);

            return new ProxyResult<Null>(true, (int)HttpStatusCode.OK, null);
            }

        /// <summary>
        /// Unlike GetData, nothing here touches the database DhwMode, so the displayed mode stays
        /// as stored.
        /// </summary>
        public async Task<ProxyResult<Null>> SetDhwMode(AuthToken authToken, string gatewayId, eDhwMode newMode, eDhwMode oldMode, CancellationToken cancellationToken)
            {
            if (!AppState._.DemoMode)
                return await m_plantProxy.SetDhwMode(authToken, gatewayId, newMode, oldMode, cancellationToken);

            await TaskEx.Delay(k_MockCommsDelayInMs, cancellationToken);

            return new ProxyResult<Null>(true, (int)HttpStatusCode.OK, null);
            }

        /// <summary>
        /// Both quiet-mode flags are ignored in demo mode; the call only waits and succeeds.
        /// </summary>
        public async Task<ProxyResult<Null>> SetHpSystemQuietMode(AuthToken authToken, string gatewayId, bool newValue, bool oldValue, CancellationToken cancellationToken)
            {
            if (!AppState._.DemoMode)
                return await m_plantProxy.SetHpSystemQuietMode(authToken, gatewayId, newValue, oldValue, cancellationToken);

            await TaskEx.Delay(k_MockCommsDelayInMs, cancellationToken);

            return new ProxyResult<Null>(true, (int)HttpStatusCode.OK, null);
            }

        /// <summary>
        /// The DHW boost is only acknowledged in demo mode and nothing is stored.
        /// </summary>
        public async Task<ProxyResult<Null>> SetHpSystemBoostDhw(AuthToken authToken, string gatewayId, bool newValue, bool oldValue, CancellationToken cancellationToken)
            {
            if (!AppState._.DemoMode)
                return await m_plantProxy.SetHpSystemBoostDhw(authToken, gatewayId, newValue, oldValue, cancellationToken);

            await TaskEx.Delay(k_MockCommsDelayInMs, cancellationToken);

            return new ProxyResult<Null>(true, (int)HttpStatusCode.OK, null);
            }

        /// <summary>
        /// Demo mode answers with a default-constructed SystemStateDTO, so every field keeps its
        /// constructor default.
        /// </summary>
        public async Task<ProxyResult<SystemStateDTO>> GetSystemState(AuthToken authToken, string gatewayId, CancellationToken cancellationToken)
            {
            if (!AppState._.DemoMode)
                return await m_plantProxy.GetSystemState(authToken, gatewayId, cancellationToken);

            await TaskEx.Delay(k_MockCommsDelayInMs, cancellationToken);

            return new ProxyResult<SystemStateDTO>(true, (int)HttpStatusCode.OK, new SystemStateDTO());
            }

        /// <summary>
        /// The change payload is ignored in demo mode, and the call succeeds after the delay
        /// without storing anything.
        /// </summary>
        public async Task<ProxyResult<Null>> SetPlantSettings(AuthToken authToken, string gatewayId, ChangeValueDTO<PlantSettingsDTO> data, CancellationToken cancellationToken)
            {
            if (!AppState._.DemoMode)
                return await m_plantProxy.SetPlantSettings(authToken, gatewayId, data, cancellationToken);

            await TaskEx.Delay(k_MockCommsDelayInMs, cancellationToken);

            return new ProxyResult<Null>(true, (int)HttpStatusCode.OK, null);
            }
        }
    }
