/*
 * Plant-level calls: lists all the caller's plants. Per gateway, it sets location, name,
 * measurement system and consumption settings; reads bus devices, gateway info, features and
 * consumption settings; and resets the gateway.
 */
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using BrineNex.Common.Communications.Models;
using BrineNex.Common.Communications.Models.Remote;
using UtilsLite;
using System.Collections.Generic;

namespace BrineNex.Mobile.Communications.Proxies
{
    public interface IPlantProxy
    {
        /// <summary>
        /// Takes no gateway id, unlike the other calls here; plants come back as RemoteLitePlantDTO
        /// items.
        /// </summary>
        Task<ProxyResult<IList<RemoteLitePlantDTO>>> AllMy(AuthToken authToken, CancellationToken cancellationToken);

        Task<ProxyResult<Null>> SetLocation(AuthToken authToken, string gatewayId, LocationDTO location, CancellationToken cancellationToken);
        Task<ProxyResult<Null>> RenamePlant (AuthToken authToken, string gatewayId, string plantName, CancellationToken cancellationToken);
        Task<ProxyResult<List<BusDeviceInfoDTO>>> BusDevices(AuthToken authToken, string gatewayId, CultureInfo culture, CancellationToken cancellationToken);
        Task<ProxyResult<Null>> SetConsumptionsSettings(AuthToken authToken, string gatewayId, ConsumptionsSettingsDTO consumptionSettings, CancellationToken cancellationToken);
        /// <summary>
        /// Requires a RemotePlantFeaturesDTO, such as the one Features returns.
        /// </summary>
        Task<ProxyResult<ConsumptionsSettingsDTO>> GetConsumptionsSettings(AuthToken authToken, string gatewayId, RemotePlantFeaturesDTO features, CancellationToken cancellationToken);
        Task<ProxyResult<GatewayInfoDTO>> GatewayInfo(AuthToken authToken, string gatewayId, CancellationToken cancellationToken);
        Task<ProxyResult<Null>> SetMeasurementSystem(AuthToken authToken, string gatewayId, eMeasurementSystemDTO measurementSystem, CancellationToken cancellationToken);
        /// <summary>
        /// Location can be set from a LocationDTO or from Google Maps data. RenamePlantEtc covers a
        /// rename along with further fields in one DTO.
        /// </summary>
        Task<ProxyResult<Null>> SetGmapsLocation(AuthToken authToken, string gatewayId,
            GoogleMapsDataDTO GoogleMapsData, CancellationToken cancellationToken);

        Task<ProxyResult<Null>> RenamePlantEtc(AuthToken authToken, string gatewayId, RenamePlantEtcDTO renamePlantEtc, CancellationToken cancellationToken);  
        Task<ProxyResult<RemotePlantFeaturesDTO>> Features(AuthToken authToken, string gatewayId, bool eagerMode, CancellationToken cancellationToken);
        /// <summary>
        /// The kind of reset is selected by the eGwResetTypeDTO value.
        /// </summary>
        Task<ProxyResult<Null>> Reset(AuthToken authToken, string gatewayId, eGwResetTypeDTO type, CancellationToken cancellationToken);
    }
}
