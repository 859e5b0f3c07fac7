/*
 * Reads Bsb plant data for a gateway, with an optional zone and a first-round-trip flag. It also
 * sets the Dhw mode, the comfort temperature and the temperatures.
 */
using System.Threading;
using System.Threading.Tasks;
using BrineNex.Common.Communications.Models.Remote;
using BrineNex.Mobile.Entities;
using UtilsLite;

namespace BrineNex.Mobile.Communications.Proxies
{
    public interface IBsbPlantDataProxy
    {
        Task<ProxyResult<BsbPlantDataDTO>> GetData(AuthToken authToken, string gatewayId, int? zoneNum, bool isFirstRoundTrip, CancellationToken cancellationToken);
        /// <summary>
        /// Each setter receives both the new and the old value in one call.
        /// </summary>
        Task<ProxyResult<Null>> SetDhwMode(AuthToken authToken, string gatewayId, eBsbDhwMode newMode, eBsbDhwMode oldMode, CancellationToken cancellationToken);
        Task<ProxyResult<Null>> SetDhwComfortTemp(AuthToken authToken, string gatewayId, decimal newValue, decimal oldValue, CancellationToken cancellationToken);
        Task<ProxyResult<Null>> SetDhwTemperatures(AuthToken authToken, string gatewayId, TemperaturesDTO newTemperatures, TemperaturesDTO oldTemperatures, CancellationToken cancellationToken);
    }
}
