/*
 * Declares the asynchronous calls the app makes for a whole plant, identified by a gateway id.
 * Each call takes an AuthToken first and a CancellationToken last, and returns an IResultInfo
 * wrapper. Commands that change the plant return IResultInfo<Null>, so they carry only success or
 * failure. The two reads, GetData and GetBlockingErrors, also take an ICacheExpirationPolicy,
 * which has an IsExpired overload for each of their result types.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using BrineNex.Mobile.Communications;
using BrineNex.Mobile.Core.Services.CachePolicies;
using BrineNex.Mobile.Entities;
using UtilsLite;

namespace BrineNex.Mobile.Core.Services
{
	public interface IPlantService
	{
		/// <summary>
		/// Identifies the plants by appId and the token rather than by a gateway id.
		/// </summary>
		Task<IResultInfo<IList<Plant>>> MyPlants(AuthToken authToken, string appId, CancellationToken cancellationToken);

		/// <summary>
		/// zoneNum is nullable here, while GetTopTenActions takes a plain int zone number; useBsd
		/// matches the second parameter of ICacheExpirationPolicy.IsExpired(PlantData, bool).
		/// </summary>
		Task<IResultInfo<PlantData>> GetData(AuthToken authToken, string gatewayId, int? zoneNum,
			ICacheExpirationPolicy policy, bool useBsd, CancellationToken cancellationToken);

		Task<IResultInfo<Null>> SetPlantMode(AuthToken authToken, string gatewayId,
			ePlantMode mode, CancellationToken cancellationToken);

		Task<IResultInfo<Null>> SetHoliday(AuthToken authToken, string gatewayId, DateTime expiresOn, CancellationToken cancellationToken);
		Task<IResultInfo<Null>> SetAutomaticThermoregulation(AuthToken authToken, string gatewayId, bool active, CancellationToken cancellationToken);
		Task<IResultInfo<Null>> SetDhwTemp(AuthToken authToken, string gatewayId, decimal temperature, CancellationToken cancellationToken);

		/// <summary>
		/// The systemCulture parameter makes the culture an explicit input of this call.
		/// </summary>
		Task<IResultInfo<IList<BlockingError>>> GetBlockingErrors(AuthToken authToken, string gatewayId,
			CultureInfo systemCulture, ICacheExpirationPolicy policy, CancellationToken cancellationToken);

		Task<IResultInfo<Null>> RenamePlant(AuthToken authToken, string gatewayId, string plantName, CancellationToken cancellationToken);

		Task<IResultInfo<Null>> ResetHoliday(AuthToken authToken, string gatewayId, CancellationToken cancellationToken);

		Task<IResultInfo<IList<ActionHistoryItem>>> GetTopTenActions(AuthToken authToken, string gatewayId, int zoneNumber, CancellationToken cancellationToken);

		Task<IResultInfo<Null>> SetHybridSystemHybridMode(AuthToken authToken, string gatewayId, eHybridMode newMode, CancellationToken cancellationToken);

		Task<IResultInfo<Null>> SetHybridSystemTankChargeMode(AuthToken authToken, string gatewayId, eHybridTankChargeMode newMode, CancellationToken cancellationToken);

		Task<IResultInfo<Null>> SetHybridSystemQuietMode(AuthToken authToken, string gatewayId, bool newValue, CancellationToken cancellationToken);

		Task<IResultInfo<Null>> SetHpSystemQuietMode(AuthToken authToken, string gatewayId, bool newValue, CancellationToken cancellationToken);

		Task<IResultInfo<Null>> SetHpSystemBoostDhw(AuthToken authToken, string gatewayId, bool newValue, CancellationToken cancellationToken);
	}
}
