/*
 * Fetches one time program for a gateway, serving the locally cached copy unless the given
 * expiration policy marks it stale. Otherwise it fetches the program through one of two remote
 * proxies, chosen by the plant's IsBsb flag. A returned packed plan is mapped into a weekly plan,
 * adjusted if needed and stored. If the answer lacks the requested program, any cached copy is
 * removed and success is reported with a null result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using BrineNex.Common.Communications.Models.Remote.TimeProg;
using BrineNex.Common.TimeProg;
using BrineNex.Mobile.Communications;
using BrineNex.Mobile.Communications.Proxies;
using BrineNex.Mobile.Core.Infrastructure;
using BrineNex.Mobile.Core.Services.CachePolicies;
using BrineNex.Mobile.Entities;
using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;
using UtilsLite.Patterns;

namespace BrineNex.Mobile.Core.Services
{
    public class TimeProgService : ServiceBase, ITimeProgService
    {
        /// <summary>
        /// GetTimeProg uses this proxy when the plant's IsBsb is false, and BsbTimeProgProxy when
        /// it is true.
        /// </summary>
        public readonly Injectable<ITimeProgProxy> TimeProgProxy = new Injectable<ITimeProgProxy>();
        public readonly Injectable<IBsbTimeProgProxy> BsbTimeProgProxy = new Injectable<IBsbTimeProgProxy>();
        internal ICoreObjMapper ObjMapper => CoreObjMapper._;

        public async Task<IResultInfo<TimeProg>> GetTimeProg(AuthToken authToken,
                                                             string gatewayId,
                                                             eProgId progId,
                                                             ICacheExpirationPolicy policy,
                                                             CancellationToken cancellationToken)
        {
            Check.That<PreCondition>().WithId("710201000845").IsNotNull(authToken)
                        .WithId("710201000846").IsTrue(authToken.Authenticated)
                        .WithId("710201000847").IsNotNullOrEmpty(gatewayId, true)
                        .WithId("710201000848").IsTrue(progId.IsValid())
                        .WithId("160415093712").IsNotNull(policy);

            // TryGet may yield null when nothing is cached, and the policy below is asked about
            // that value as is.
            var timeProg = Database._.TimeProgs.TryGet(gatewayId, progId);
            if (policy.IsExpired(timeProg) == false) return ResultInfo.Success(timeProg);

            // The plant record is used only to choose which proxy handles the request.
            var plant = Database._.Plants.Get(gatewayId);

            using (var perf = CodePerformanceLogger.Create($"{nameof(TimeProgService)}.{nameof(GetTimeProg)} progId:{progId}"))
            {
                // Both proxies take a sequence of program ids, so the single id is wrapped with
                // Enumerate.
                var proxyResult = plant.IsBsb ?
                                      await BsbTimeProgProxy._.GetTimeProgs(authToken, gatewayId, progId.Enumerate(), cancellationToken) :
                                      await TimeProgProxy._.GetTimeProgs(authToken, gatewayId, progId.Enumerate(), cancellationToken);
                // On failure the cache is left untouched, so any older stored entry stays in
                // place.
                if (!proxyResult.Success) return ResultInfo.Failure<TimeProg>(proxyResult.FailureReason());

                TimeProg result = null;
                // EmptyIfNull treats a null result as empty, and only the entry whose key equals
                // the requested id is kept.
                var progDic = proxyResult.Result.EmptyIfNull().Where(x => x.Key == progId);
                if (progDic.Any())
                {
                    var p = progDic.First();
                    var packedPlan = ObjMapper.Map(p.Value, new PackedWeeklyPlan());
                    result = new TimeProg
                    {
                        GatewayId = gatewayId,
                        ProgId = p.Key,
                        WeeklyPlan = packedPlan.ToWeeklyPlan(null)
                    };
                    // The adjustment runs before AddOrUpdate, so the database holds the adjusted
                    // plan.
                    result.FixExtendedWeeklyPlanIfNeeded(Database._);
                    Database._.TimeProgs.AddOrUpdate(result);
                }
                else
                {
                    // Removal keeps the local store in line with the gateway, which did not return
                    // this program.
                    var timeProgToDelete = Database._.TimeProgs.TryGet(gatewayId, progId);
                    if (timeProgToDelete != null)
                    {
                        Database._.TimeProgs.Remove(timeProgToDelete);
                    }
                }
                // On the removal branch result is still null but the call reports success, so
                // callers must check for null.
                return ResultInfo.Success(result);
            }
        }
    }

    public interface ITimeProgService : IService
    {
        Task<IResultInfo<TimeProg>> GetTimeProg(AuthToken authToken,
                                                string gatewayId,
                                                eProgId progId,
                                                ICacheExpirationPolicy policy,
                                                CancellationToken cancellationToken);
    }
}
