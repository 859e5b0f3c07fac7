/*
 * Decides whether cached data must be fetched again, with one IsExpired overload for each cached
 * data type. There are 19 overloads, and single TimeProg and collections of TimeProg are handled
 * separately. Because the parameter types differ, a bare null argument is ambiguous and does not
 * compile; a typed variable is needed.
 */
using System.Collections.Generic;
using BrineNex.Mobile.Core.Services;
using BrineNex.Mobile.Entities;

namespace BrineNex.Mobile.Core.Services.CachePolicies
{
	public interface ICacheExpirationPolicy
	{
		/// <summary>
		/// useBsd carries the same flag that IPlantService.GetData receives.
		/// </summary>
		bool IsExpired(PlantData data, bool useBsd);
		bool IsExpired(IEnumerable<BlockingError> data);
		bool IsExpired(IEnumerable<Sequence> data);
		bool IsExpired(IEnumerable<EnergyAccount> data);
		bool IsExpired(CO2Report data);
		bool IsExpired(IEnumerable<TimeProg> data);
		bool IsExpired(ZoneData data);
		bool IsExpired(TimeProg data);
		bool IsExpired(BsbPlantData data);
		bool IsExpired(BsbZoneData data);
		bool IsExpired(VmcSynoptic data);
		bool IsExpired(PlantFeatures data);
		bool IsExpired(DataItem data);
		bool IsExpired(ConsumptionSettings data);
		bool IsExpired(CatProfile data);
		bool IsExpired(RemoteControl data);
		bool IsExpired(IEnumerable<BusError> data);
		bool IsExpired(IEnumerable<BsbHoliday> data);
		bool IsExpired(IEnumerable<MenuItemInfo> data);
	}
}
