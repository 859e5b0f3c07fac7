/*
 * Contract for plant-level operations on a gateway. It covers listing the user's plants, loading
 * home data, and renaming. It also reads recent action history and sets consumption, DHW, heat
 * pump and hybrid system options and location. Remote control requests can be accepted or
 * rejected. Most methods take an auth token and a gateway id, but the plant list methods take the
 * current plant instead. Async methods take a cancellation token and return an IResultInfo
 * wrapper, and several getters also take a cache expiration policy.
 */
using BrineNex.Common.Communications.Models;
using BrineNex.Mobile.Communications;
using BrineNex.Mobile.Core.Operations;
using BrineNex.Mobile.Core.Services.CachePolicies;
using BrineNex.Mobile.Entities;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using UtilsLite;

namespace BrineNex.Mobile.Core.Services
{
	public interface IPlantService
	{
		Task<IResultInfo<IList<Plant>>> MyPlants(AuthToken authToken, Plant currentPlant, CancellationToken cancellationToken);
		/// <summary>
		/// zoneNum is nullable, so home data can be requested without naming a zone.
		/// </summary>
		Task<IResultInfo<Null>> GetHomeData(AuthToken authToken, string gatewayId, int? zoneNum, ICacheExpirationPolicy policy, bool isFirstRoundTrip, AsyncOperationBase requestingOperation, CancellationToken cancellationToken);
		Task<IResultInfo<Null>> RenamePlant(AuthToken authToken, string gatewayId, string plantName, CancellationToken cancellationToken);
		/// <summary>
		/// take sets how many recent actions are requested; zoneNumber is nullable, so history need
		/// not be tied to one zone.
		/// </summary>
		Task<IResultInfo<IList<ActionHistoryItem>>> GetMostRecentActions(AuthToken authToken, string gatewayId, int? zoneNumber, int take, CancellationToken cancellationToken);
		Task<IResultInfo<Null>> SetConsumptionsSettings(AuthToken authToken, string gatewayId, ConsumptionsSettingsDTO consumptionsSettings, CancellationToken cancellationToken);
		/// <summary>
		/// A remote control request is identified by its requestedOn timestamp, and accept and
		/// reject take the same arguments.
		/// </summary>
		Task<IResultInfo<Null>> AcceptRemoteControlRequest(AuthToken authToken, string gatewayId, DateTime requestedOn, CancellationToken cancellationToken);
		Task<IResultInfo<Null>> RejectRemoteControlRequest(AuthToken authToken, string gatewayId, DateTime requestedOn, CancellationToken cancellationToken);
		Task<IResultInfo<Null>> SetDhwMode(AuthToken authToken, string gatewayId, eDhwMode newValue, CancellationToken cancellationToken);
		Task<IResultInfo<Null>> SetHpSystemBoostDhw(AuthToken authToken, string gatewayId, bool newValue, CancellationToken cancellationToken);
		Task<IResultInfo<Null>> SetHpSystemQuietMode(AuthToken authToken, string gatewayId, bool newValue, CancellationToken cancellationToken);
		Task<IResultInfo<Null>> SetHybridSystemQuietMode(AuthToken authToken, string gatewayId, bool newValue, CancellationToken cancellationToken);
		Task<IResultInfo<Null>> SetHybridSystemHybridMode(AuthToken authToken, string gatewayId, eHybridMode newValue, CancellationToken cancellationToken);
		Task<IResultInfo<Null>> SetHybridSystemTankChargeMode(AuthToken authToken, string gatewayId, eHybridTankChargeMode newValue, CancellationToken cancellationToken);
		Task<IResultInfo<Null>> SetLocation(AuthToken authToken, string gatewayId, Location location, CancellationToken cancellationToken);
		Task<IResultInfo<Null>> RenamePlantEtc(AuthToken authToken, string gatewayId, RenamePlantEtcDTO renamePlantEtcDTO, CancellationToken cancellationToken);

		/// <summary>
		/// IsMeteringSupported below is synchronous and takes no auth token or cancellation token.
		/// </summary>
		Task<IResultInfo<PlantFeatures>> Features(AuthToken authToken, string gatewayId, bool eagerMode, ICacheExpirationPolicy policy, CancellationToken cancellationToken);
		bool IsMeteringSupported(string gatewayId);
		Task<IResultInfo<ConsumptionSettings>> GetConsumptionsSettings(AuthToken authToken, string gatewayId, ICacheExpirationPolicy policy, CancellationToken cancellationToken);
		Task<IResultInfo<RemoteControl>> RemoteControl(AuthToken authToken, string gatewayId, ICacheExpirationPolicy policy, CancellationToken cancellationToken);
		/// <summary>
		/// Takes the same input as MyPlants but yields a bool instead of a plant list.
		/// </summary>
		Task<IResultInfo<bool>> MyPlantsWithErrorCode(AuthToken authToken, Plant currentPlant, CancellationToken cancellationToken);
	}
}
