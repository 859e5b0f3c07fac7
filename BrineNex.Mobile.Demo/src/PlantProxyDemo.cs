/*
 * Stands in for the plant proxy when the app runs in demo mode, and otherwise passes each call to
 * the wrapped real proxy unchanged. Every method reads AppState._.DemoMode at call time, so
 * switching the flag changes the path of the next call without rebuilding the object. In demo mode
 * a method waits for the inherited Delay, honoring the cancellation token, then returns a
 * successful 200 result. That result is built either from the local Database singleton, from fixed
 * values, or from a null payload.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

using BrineNex.Common.Communications.Models;
using BrineNex.Common.Communications.Models.Remote;
using BrineNex.Common.UnitOfMeasures;
using BrineNex.Mobile.Communications.Proxies;
using BrineNex.Mobile.Communications;
using BrineNex.Mobile.Demo.Infrastructure;
using BrineNex.Mobile.Entities;

using UtilsLite;
using UtilsLite.Diagnostics;

using Plant = BrineNex.Mobile.Entities.Plant;

namespace BrineNex.Mobile.Demo {
    public class PlantProxyDemo : ProxyDemoBase, IPlantProxy {
        readonly IPlantProxy m_plantProxy;

        /// <summary>
        /// The wrapped proxy is required even in demo mode, because AppState._.DemoMode is read on
        /// every call and can switch the forwarding path back on.
        /// </summary>
        public PlantProxyDemo(IPlantProxy plantProxy) {
            Check.That<PreCondition>().WithId("710201000938").IsNotNull(plantProxy);

            // The field is read only, so a PlantProxyDemo forwards to the same proxy for its whole
            // life.
            m_plantProxy = plantProxy;
        }

        /// <summary>
        /// Returns the shared DemoObjMapper singleton. Features reads DemoObjMapper._ directly
        /// instead, which is the same instance.
        /// </summary>
        internal IDemoObjMapper ObjMapper {
            get { return DemoObjMapper._; }
        }

        /// <summary>
        /// In demo mode, builds one lite DTO per plant stored in the local database. With no stored
        /// plants it still succeeds, with an empty array.
        /// </summary>
        public async Task<ProxyResult<IList<RemoteLitePlantDTO>>> AllMy(AuthToken authToken, CancellationToken cancellationToken) {
            if (AppState._.DemoMode) {
                await TaskEx.Delay(Delay, cancellationToken);

                // The capacity of 1 is only a starting size, and the list grows for any number of
                // plants.
                List<RemoteLitePlantDTO> res = new List<RemoteLitePlantDTO>(1);

                // LinkType is always reported as Wifi, whatever the plant holds. UtcOffset is
                // taken from the device's own time zone at the moment of the call, not from the
                // plant. For example, a device on UTC+2 reports 120 minutes.
                foreach(Plant plant in Database._.Plants.All()) {
                    res.Add(new RemoteLitePlantDTO {
                        GatewayId = plant.GatewayId,
                        GatewaySerial = plant.GatewaySerial,
                        Location = ObjMapper.Map(plant.Location, new LocationDTO()),
                        Name = plant.Name,
                        SystemType = EnumMapper.Map(plant.SystemType).To<eGwSystemTypeDTO>(false),
                        LinkType = eGwLinkTypeDTO.Wifi,
                        UtcOffset = (int) TimeZoneInfo.Local.GetUtcOffset(DateTime.Now).TotalMinutes,
                        MeasurementSystem = EnumMapper.Map(plant.MeasurementSystem).To<eMeasurementSystemDTO>(false),
                        MqttApiVersion = plant.MqttApiVersion
                    });
                }

                // The list is copied to an array before it is returned as the IList payload.
                return new ProxyResult<IList<RemoteLitePlantDTO>>(true, HttpStatusCode.OK, res.ToArray());
            }

            return await m_plantProxy.AllMy(authToken, cancellationToken);
        }

        /// <summary>
        /// The demo path stores nothing in Database, so a later AllMy still returns the old plant
        /// name.
        /// </summary>
        public async Task<ProxyResult<Null>> RenamePlant(AuthToken authToken, string gatewayId, string plantName, CancellationToken cancellationToken) {
            if (AppState._.DemoMode) {
                await TaskEx.Delay(Delay, cancellationToken);

                return new ProxyResult<Null>(true, HttpStatusCode.OK, null);
            }

            return await m_plantProxy.RenamePlant(authToken, gatewayId, plantName, cancellationToken);
        }

        // Demo
        public async Task<ProxyResult<Null>> SetLocation(AuthToken authToken, string gatewayId, LocationDTO location, CancellationToken cancellationToken) {
            if (AppState._.DemoMode) {
                await TaskEx.Delay(Delay, cancellationToken);

                return new ProxyResult<Null>(true, HttpStatusCode.OK, null);
            }

            return await m_plantProxy.SetLocation(authToken, gatewayId, location, cancellationToken);
        }

        /// <summary>
        /// In demo mode the culture and gateway are ignored, and the result is always a one-item
        /// list holding a fixed boiler entry.
        /// </summary>
        public async Task<ProxyResult<List<BusDeviceInfoDTO>>> BusDevices(AuthToken authToken, string gatewayId, System.Globalization.CultureInfo culture,
            CancellationToken cancellationToken) {
            if (AppState._.DemoMode) {
                await TaskEx.Delay(Delay, cancellationToken);
                var list = new List<BusDeviceInfoDTO>();

                list.Add(new BusDeviceInfoDTO() { Code = "code123", InstanceNo = 0, Name = "Boiler", Serial = "sn123", Zone = 0 });

                return new ProxyResult<List<BusDeviceInfoDTO>>(true, HttpStatusCode.OK, list);
            }

            return await m_plantProxy.BusDevices(authToken, gatewayId, culture, cancellationToken);
        }

        // Demo
        public async Task<ProxyResult<Null>> SetConsumptionsSettings(AuthToken authToken, string gatewayId, ConsumptionsSettingsDTO consumptionSettings, CancellationToken cancellationToken) {
            if (AppState._.DemoMode) {
                await TaskEx.Delay(Delay, cancellationToken);

                return new ProxyResult<Null>(true, HttpStatusCode.OK, null);
            }

            return await m_plantProxy.SetConsumptionsSettings(authToken, gatewayId, consumptionSettings, cancellationToken);
        }

        // Demo
        public async Task<ProxyResult<ConsumptionsSettingsDTO>> GetConsumptionsSettings(AuthToken authToken, string gatewayId, RemotePlantFeaturesDTO features, CancellationToken cancellationToken) {
            if (AppState._.DemoMode) {
                await TaskEx.Delay(Delay, cancellationToken);

                // The value is used without a null check, so this relies on Database holding
                // settings for the given gateway id.
                ConsumptionSettings consumptionSettings = Database._.ConsumptionSettings.Get(gatewayId);

                var consumptionSettingsDTO = new ConsumptionsSettingsDTO {
                    Currency = EnumMapper.Map(consumptionSettings.Currency).To<eCurrencyDTO>(false),
                    GasType = EnumMapper.Map(consumptionSettings.GasType).To<eGasTypeDTO>(false),
                    GasEnergyUnit = EnumMapper.Map(consumptionSettings.GasEnergyUnit).To<eGasEnergyUnitDTO>(false),
                    GasCost = consumptionSettings.GasCost,
                    ElectricityCost = consumptionSettings.ElectricityCost
                };

                return new ProxyResult<ConsumptionsSettingsDTO>(true, HttpStatusCode.OK, consumptionSettingsDTO);
            }

            return await m_plantProxy.GetConsumptionsSettings(authToken, gatewayId, features, cancellationToken);
        }

        // Demo
        public async Task<ProxyResult<GatewayInfoDTO>> GatewayInfo(AuthToken authToken, string gatewayId, CancellationToken cancellationToken) {
            if (AppState._.DemoMode) {
                await TaskEx.Delay(Delay, cancellationToken);

                var gwInfo = new GatewayInfoDTO {
                    IsOnline = true
                };

                return new ProxyResult<GatewayInfoDTO>(true, HttpStatusCode.OK, gwInfo);
            }

            return await m_plantProxy.GatewayInfo(authToken, gatewayId, cancellationToken);
        }

        // Demo
        public async Task<ProxyResult<Null>> SetMeasurementSystem(AuthToken authToken, string gatewayId, eMeasurementSystemDTO measurementSystem, CancellationToken cancellationToken) {
            if (AppState._.DemoMode) {
                await TaskEx.Delay(Delay, cancellationToken);

                return new ProxyResult<Null>(true, HttpStatusCode.OK, null); // Just to test
            }

            return await m_plantProxy.SetMeasurementSystem(authToken, gatewayId, measurementSystem, cancellationToken);
        }

        /// <summary>
        /// Any Google Maps data passed in is discarded on the demo path.
        /// </summary>
        public async Task<ProxyResult<Null>> SetGmapsLocation(AuthToken authToken, string gatewayId, GoogleMapsDataDTO GoogleMapsData, CancellationToken cancellationToken) {
            if (AppState._.DemoMode) {
                await TaskEx.Delay(Delay, cancellationToken);

                return new ProxyResult<Null>(true, HttpStatusCode.OK, null); // Just to test
            }

            return await m_plantProxy.SetGmapsLocation(authToken, gatewayId, GoogleMapsData, cancellationToken);
        }

        /// <summary>
        /// Like RenamePlant, the demo path ignores the DTO and always reports success.
        /// </summary>
        public async Task<ProxyResult<Null>> RenamePlantEtc(AuthToken authToken, string gatewayId, RenamePlantEtcDTO renamePlantEtcDTO, CancellationToken cancellationToken) {
            if (AppState._.DemoMode) {
                await TaskEx.Delay(Delay, cancellationToken);

                return new ProxyResult<Null>(true, HttpStatusCode.OK, null); // Just to test
            }

            return await m_plantProxy.RenamePlantEtc(authToken, gatewayId, renamePlantEtcDTO, cancellationToken);
        }

        /// <summary>
        /// In demo mode eagerMode is not used. The features come from GetOrDefault, so a gateway
        /// with no stored features still gets a mapped default.
        /// </summary>
        public async Task<ProxyResult<RemotePlantFeaturesDTO>> Features(AuthToken authToken, string gatewayId, bool eagerMode, CancellationToken cancellationToken) {
            if (AppState._.DemoMode) {
                await TaskEx.Delay(Delay, cancellationToken);

                PlantFeatures plantFeatures = Database._.PlantFeatures.GetOrDefault(gatewayId);
                RemotePlantFeaturesDTO featuresDTO = DemoObjMapper._.Map(plantFeatures, new RemotePlantFeaturesDTO());
                // Zones are queried separately by gateway id and attached to the features DTO,
                // because the features record does not carry them.
                IList<Zone> zones = Database._.Zones.Where(gatewayId);
                featuresDTO.Zones = zones.Select(x => DemoObjMapper._.Map(x, new ZoneDTO())).ToList();

                return new ProxyResult<RemotePlantFeaturesDTO>(true, HttpStatusCode.OK, featuresDTO); // Just to test
            }

            return await m_plantProxy.Features(authToken, gatewayId, eagerMode, cancellationToken);
        }

        // Demo
        public async Task<ProxyResult<Null>> Reset(AuthToken authToken, string gatewayId, eGwResetTypeDTO type, CancellationToken cancellationToken) {
            if(AppState._.DemoMode) {
                await TaskEx.Delay(Delay, cancellationToken);

                return new ProxyResult<Null>(true, HttpStatusCode.OK, null); // Just to test
            }

            return await m_plantProxy.Reset(authToken, gatewayId, type, cancellationToken);
        }
    }
}
