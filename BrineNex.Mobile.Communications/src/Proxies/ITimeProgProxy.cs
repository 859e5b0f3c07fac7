/*
 * Reads and writes weekly plans, each identified by an eProgId and carried as a
 * PackedWeeklyPlanDTO. Several plans can be read in one call, but only one is written at a time.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using UtilsLite;
using BrineNex.Common.Communications.Models;
using BrineNex.Common.Communications.Models.Remote.TimeProg;
using BrineNex.Mobile.Entities;

namespace BrineNex.Mobile.Communications.Proxies
{
	public interface ITimeProgProxy
	{
		/// <summary>
		/// The result is keyed by eProgId, so each plan can be matched to the id that was asked
		/// for.
		/// </summary>
		Task<ProxyResult<Dictionary<eProgId, PackedWeeklyPlanDTO>>> GetTimeProgs(AuthToken authToken, string gatewayId, IEnumerable<eProgId> progIds, CancellationToken cancellationToken);
		Task<ProxyResult<Null>> SetTimeProg(AuthToken authToken, string gatewayId, eProgId progId, PackedWeeklyPlanDTO packedWeeklyPlan, CancellationToken cancellationToken);
	}
}
