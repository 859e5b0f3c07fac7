/*
 * Fetches packed weekly plans for several program ids in one call, keyed by eProgId in the result.
 * It replaces one program's plan given its new and old versions.
 */
using System.Threading;
using System.Threading.Tasks;
using BrineNex.Common.Communications.Models.Remote.TimeProg;
using BrineNex.Mobile.Entities;
using UtilsLite;
using System.Collections.Generic;

namespace BrineNex.Mobile.Communications.Proxies
{
    public interface IBsbTimeProgProxy
    {
        Task<ProxyResult<Dictionary<eProgId, PackedWeeklyPlanDTO>>> GetTimeProgs(AuthToken authToken, string gatewayId, IEnumerable<eProgId> progIds, CancellationToken cancellationToken);
        Task<ProxyResult<Null>> SetTimeProg(AuthToken authToken, string gatewayId, eProgId progId,PackedWeeklyPlanDTO newWeeklyPlan, PackedWeeklyPlanDTO oldWeeklyPlan, CancellationToken cancellationToken);
    }
}
