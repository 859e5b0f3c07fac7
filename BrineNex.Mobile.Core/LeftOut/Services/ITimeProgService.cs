/*
 * Declares the time program calls for a gateway. GetTimeProgs fetches several programs at once,
 * named by eProgId, and is checked against a cache policy. SetTimeProg writes a whole WeeklyPlan
 * for one program at a time.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using BrineNex.Common.TimeProg;
using BrineNex.Mobile.Communications;
using BrineNex.Mobile.Core.Services.CachePolicies;
using BrineNex.Mobile.Entities;
using UtilsLite;

namespace BrineNex.Mobile.Core.Services
{
	public interface ITimeProgService
	{
		Task<IResultInfo<IList<TimeProg>>> GetTimeProgs(AuthToken authToken, string gatewayId, IEnumerable<eProgId> progIds,
			ICacheExpirationPolicy policy, CancellationToken cancellationToken);

		Task<IResultInfo<Null>> SetTimeProg(AuthToken authToken, string gatewayId, eProgId progId,
			WeeklyPlan weeklyPlan, CancellationToken cancellationToken);
	}
}
