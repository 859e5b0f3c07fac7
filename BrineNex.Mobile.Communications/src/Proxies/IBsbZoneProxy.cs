/*
 * Reads a zone's data for a gateway and sets its mode or temperatures. Setters take an isCooling
 * flag plus new and old values, so one call pairs the change with what it replaces.
 */
using System.Threading;
using System.Threading.Tasks;
using BrineNex.Common.Communications.Models.Remote;
using BrineNex.Mobile.Entities;
using UtilsLite;

namespace BrineNex.Mobile.Communications.Proxies
{
    public interface IBsbZoneProxy
    {
        Task<ProxyResult<BsbZoneDataDTO>> GetData(AuthToken authToken, string gatewayId, int zoneNumber, CancellationToken cancellationToken);
        Task<ProxyResult<Null>> SetMode(AuthToken authToken, string gatewayId, int zoneNumber, bool isCooling, eBsbZoneMode newMode, eBsbZoneMode oldMode, CancellationToken cancellationToken);
        Task<ProxyResult<Null>> SetTemperatures(AuthToken authToken, string gatewayId, int zoneNumber, bool isCooling, TemperaturesDTO newTemperatures, TemperaturesDTO oldTemperatures, CancellationToken cancellationToken);
    }
}
