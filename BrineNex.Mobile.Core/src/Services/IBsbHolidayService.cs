/*
 * Holiday access for one gateway zone: an async fetch governed by a cache expiration policy, plus
 * synchronous queries for the active holiday.
 */
using BrineNex.Mobile.Communications;
using BrineNex.Mobile.Core.Services.CachePolicies;
using BrineNex.Mobile.Entities;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using UtilsLite;

namespace BrineNex.Mobile.Core.Services
{
	public interface IBsbHolidayService
	{
		Task<IResultInfo<IList<BsbHoliday>>> GetHolidays(AuthToken authToken, string gatewayId, int zoneNumber, ICacheExpirationPolicy policy, CancellationToken cancellationToken);
		BsbHoliday TryGetActiveHoliday(string gatewayId, int zoneNumber);
		BsbHoliday GetActiveHoliday(string gatewayId, int zoneNumber);
		bool AnyActiveHoliday(string gatewayId, int zoneNumber);
	}
}
