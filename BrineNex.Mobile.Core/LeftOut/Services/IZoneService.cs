/*
 * Declares the per-zone calls, each addressed by a gateway id plus an int zone number, which
 * matches CurrentGatewayId and CurrentZoneNumber on IReadOnlyAppState. Only GetData is a read, and
 * it takes an ICacheExpirationPolicy, which has an IsExpired(ZoneData) overload. Every setter
 * returns IResultInfo<Null>.
 */
using System.Threading;
using System.Threading.Tasks;
using BrineNex.Mobile.Communications;
using BrineNex.Mobile.Core.Services.CachePolicies;
using BrineNex.Mobile.Entities;
using UtilsLite;

namespace BrineNex.Mobile.Core.Services
{
	public interface IZoneService
	{
		Task<IResultInfo<ZoneData>> GetData(AuthToken authToken, string gatewayId,
			int zoneNumber, ICacheExpirationPolicy policy, CancellationToken cancellationToken);

		Task<IResultInfo<Null>> SetMode(AuthToken authToken, string gatewayId, int zoneNumber,
			eZoneMode mode, CancellationToken cancellationToken);

		/// <summary>
		/// Both temperatures are required in one call, so a caller changing only one must pass the
		/// current value of the other.
		/// </summary>
		Task<IResultInfo<Null>> SetTemperatures(AuthToken authToken, string gatewayId, int zoneNumber, 
			decimal comfortTemp, decimal economyTemp, CancellationToken cancellationToken);

		Task<IResultInfo<Null>> SetDeroga(AuthToken authToken, string gatewayId, int zoneNumber,
			Deroga deroga, CancellationToken cancellationToken);

		Task<IResultInfo<Null>> RenameZone(AuthToken authToken, string gatewayId, int zoneNumber,
			string zoneName, CancellationToken cancellationToken);
	}
}
