/*
 * Serves holidays for one gateway zone, answering from the local database when the expiration
 * policy accepts the cached rows and otherwise fetching them from the remote proxy. A refresh
 * replaces that gateway and zone's stored holidays inside one transaction. The active-holiday
 * lookups all go through TryGetActiveHoliday, which checks against the plant's local time.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using BrineNex.Mobile.Communications;
using BrineNex.Mobile.Communications.Proxies;
using BrineNex.Mobile.Core.Infrastructure;
using BrineNex.Mobile.Core.Services.CachePolicies;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Entities.Repos;
using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;
using UtilsLite.Patterns;

namespace BrineNex.Mobile.Core.Services
{
    public class BsbHolidayService : ServiceBase, IBsbHolidayService
    {
        public readonly Injectable<IBsbHolidayProxy> BsbHolidayProxy = new Injectable<IBsbHolidayProxy>();
        public readonly Injectable<ReadOnlyAppState> ReadOnlyAppState = new Injectable<ReadOnlyAppState>();
        internal ICoreObjMapper ObjMapper { get { return CoreObjMapper._; } }

        public async Task<IResultInfo<IList<BsbHoliday>>> GetHolidays(AuthToken authToken, string gatewayId, int zoneNumber, ICacheExpirationPolicy policy, CancellationToken cancellationToken)
        {
            // Zones are limited to 1 through 3, so zone 0 or 4 fails here before any database
            // access.
            Check.That<PreCondition>()
                .WithId("161103223733").IsNotNull(authToken)
                .WithId("161103223736").IsTrue(authToken.Authenticated)
                .WithId("161103223739").IsNotNullOrEmpty(gatewayId, true)
                .WithId("161103223742").IsTrue(zoneNumber >= 1 && zoneNumber <= 3)
                .WithId("161103223747").IsNotNull(policy);

            var cached = Database._.BsbHolidays.Where(gatewayId, zoneNumber);
            // The policy judges the cached rows as a set, so one stale cache triggers a full
            // refetch for this gateway and zone.
            if (!policy.IsExpired(cached)) return ResultInfo.Success(cached.ToArray());

            var remoteResult = await BsbHolidayProxy._.GetHolidays(authToken, gatewayId, zoneNumber, cancellationToken);
            // On remote failure the cached rows are neither returned nor changed.
            if (!remoteResult.Success) return ResultInfo.Failure<IList<BsbHoliday>>();

            using (var tx = Database._.BeginTransaction())
            {
                // Deleting first means holidays the server no longer lists disappear locally
                // instead of lingering beside the new set.
                Database._.BsbHolidays.RemoveWhere(x => x.GatewayId == gatewayId && x.ZoneNumber == zoneNumber);
                var holidays = remoteResult.Result
                    .Select(x => ObjMapper.Map(x, new BsbHoliday()))
                    .ToArray();

                // Each mapped holiday is stamped with the gateway and zone so that later Where and
                // RemoveWhere calls for this key find it.
                holidays.Each(holiday =>
                {
                    holiday.GatewayId = gatewayId;
                    holiday.ZoneNumber = zoneNumber;
                    Database._.BsbHolidays.AddOrUpdate(holiday);
                });

                // Commit before returning so the replacement becomes visible as a whole.
                tx.Commit();
                return ResultInfo.Success(holidays);
            }
        }

        public BsbHoliday TryGetActiveHoliday(string gatewayId, int zoneNumber)
        {
            Check.That<PreCondition>()
                .WithId("161103175431").IsNotNullOrEmpty(gatewayId, true)
                .WithId("161103175434").IsTrue(zoneNumber >= 1 && zoneNumber <= 3);

            // Active is judged by the plant's local time, not device UTC.
            var now = Database._.Plants.Get(gatewayId).LocalTime(Clock._);

            return Database._.BsbHolidays.TryGetActiveHoliday(gatewayId, zoneNumber, now);
        }

        public BsbHoliday GetActiveHoliday(string gatewayId, int zoneNumber)
        {
            var holiday = TryGetActiveHoliday(gatewayId, zoneNumber);
            // Postcondition requiring an active holiday; callers unsure of one should use
            // TryGetActiveHoliday or AnyActiveHoliday.
            Check.That<PostCondition>().WithId("161103210731").IsNotNull(holiday);
            return holiday;
        }

        public bool AnyActiveHoliday(string gatewayId, int zoneNumber)
        {
            return TryGetActiveHoliday(gatewayId, zoneNumber) != null;
        }
    }
}
