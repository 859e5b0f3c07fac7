/*
 * Wraps a time-program proxy for demo mode: each call checks the shared AppState demo flag and,
 * when it is off, passes straight to the wrapped proxy. In demo mode it first waits the base-class
 * Delay, which the cancellation token can cut short, then answers locally. Reads build plans from
 * the in-memory Database, and writes are accepted without being stored.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

using BrineNex.Common.Communications.Models.Remote.TimeProg;
using BrineNex.Common.TimeProg;

using BrineNex.Mobile.Communications;
using BrineNex.Mobile.Communications.Proxies;
using BrineNex.Mobile.Entities;

using UtilsLite.Diagnostics;

namespace BrineNex.Mobile.Demo
{
    public class TimeProgProxyDemo : ProxyDemoBase, ITimeProgProxy
    {
        private readonly ITimeProgProxy m_timeProgProxy;

        public TimeProgProxyDemo(ITimeProgProxy timeProgProxy)
        {
            // The wrapped proxy must not be null, because every call outside demo mode goes to it.
            Check.That<PreCondition>().WithId("710201000943").IsNotNull(timeProgProxy);

            m_timeProgProxy = timeProgProxy;
        }

        internal Demo.Infrastructure.IDemoObjMapper ObjMapper { get { return DemoObjMapper.Value; } }

        public async Task<ProxyResult<Dictionary<eProgId, PackedWeeklyPlanDTO>>> GetTimeProgs(AuthToken authToken, string gatewayId, IEnumerable<eProgId> progIds, CancellationToken cancellationToken)
        {
            if (!AppState.Value.DemoMode) return await m_timeProgProxy.GetTimeProgs(authToken, gatewayId, progIds, cancellationToken);

            await TaskEx.Delay(Delay, cancellationToken);

            var tpMap = new Dictionary<eProgId, PackedWeeklyPlanDTO>();

            foreach(var progId in progIds)
            {
                var timeProg = Database.Value.TimeProgs.TryGet(gatewayId, progId);
                // Ids with no stored program are skipped, so the map can hold fewer entries than
                // requested, or none.
                if (timeProg == null) continue;

                var packedWp = PackedWeeklyPlan.FromWeeklyPlan(timeProg.WeeklyPlan);
                // Dictionary.Add throws if progIds repeats an id that has a stored program.
                tpMap.Add(progId, ObjMapper.Map(packedWp, new PackedWeeklyPlanDTO()));
            }

            return new ProxyResult<Dictionary<eProgId, PackedWeeklyPlanDTO>>(true, 200, tpMap);
        }

        public async Task<ProxyResult<UtilsLite.Null>> SetTimeProg(AuthToken authToken, string gatewayId, eProgId progId, PackedWeeklyPlanDTO packedWeeklyPlan, CancellationToken cancellationToken)
        {
            if (!AppState.Value.DemoMode) return await m_timeProgProxy.SetTimeProg(authToken, gatewayId, progId, packedWeeklyPlan, cancellationToken);

            await TaskEx.Delay(Delay, cancellationToken);

            // Nothing is saved, so a later GetTimeProgs still returns the plan from the Database.
            return new ProxyResult<UtilsLite.Null>(true, 200, null);
        }
    }
}
