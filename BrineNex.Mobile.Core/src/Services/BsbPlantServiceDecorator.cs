/*
 * Wraps another IPlantService and changes behaviour only for plants whose stored record is flagged
 * IsBsb; every other call and every non-BSB plant goes straight to the wrapped service. For BSB
 * plants, GetHomeData first asks the cache expiration policy whether locally stored plant data is
 * still usable. If it is not, it fetches fresh data through a lazily resolved proxy, maps it with
 * the injected mapper and writes plant, zone and holiday rows inside one database transaction.
 * Metering queries are answered locally or refused for BSB plants. The injected Database must be
 * set before any method that reads the plant record runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using BrineNex.Common.Communications.Models;
using BrineNex.Common.Communications.Models.Remote;
using BrineNex.Mobile.Communications;
using BrineNex.Mobile.Communications.Proxies;
using BrineNex.Mobile.Core.Infrastructure;
using BrineNex.Mobile.Core.Operations;
using BrineNex.Mobile.Core.Services.CachePolicies;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Entities.Repos;
using SQLite.Repos;
using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;
using UtilsLite.Patterns;
namespace BrineNex.Mobile.Core.Services
{
    /// <summary>
    /// Decorator over IPlantService: most members forward unchanged to the wrapped instance, and
    /// only the BSB-aware ones look up the plant record first.
    /// </summary>
    public class BsbPlantServiceDecorator : DiagnosableObject, IPlantService
    {
        #region Dependencies

        /// <summary>
        /// Inner service that receives all non-BSB work; set once in the constructor and checked
        /// there for null.
        /// </summary>
        private readonly IPlantService m_plantService;
        /// <summary>
        /// Resolved on first use of Value, which only happens in GetHomeData for a BSB plant whose
        /// cached data the policy reports as expired.
        /// </summary>
        public readonly LazyInjectable<IBsbPlantDataProxy> m_bsbPlantDataProxyLazy =
            new LazyInjectable<IBsbPlantDataProxy>();

        public readonly Injectable<ICoreObjMapper> CoreObjMapper = new Injectable<ICoreObjMapper>();
        /// <summary>
        /// Local store holding the plant records read for the IsBsb check, plus the BSB plant, zone
        /// and holiday tables that GetHomeData writes.
        /// </summary>
        public readonly Injectable<IDatabase> Database = new Injectable<IDatabase>();
        internal ICoreObjMapper ObjMapper => CoreObjMapper._;

        public BsbPlantServiceDecorator(IPlantService plantService)
        {
            // Rejecting a null inner service here lets every forwarding method below call
            // m_plantService without its own check.
            Check.That<PreCondition>()
                .WithId("161103221011")
                .IsNotNull(plantService);

            m_plantService = plantService;
        }

        #endregion

        public Task<IResultInfo<IList<Plant>>> MyPlants(
            AuthToken authToken,
            Plant currentPlant,
            CancellationToken cancellationToken)
        {
            // Plant lists come from the inner service whatever kind of plant is current.
            return this.m_plantService.MyPlants(authToken, currentPlant, cancellationToken);
        }

        public Task<IResultInfo<bool>> MyPlantsWithErrorCode(
            AuthToken authToken,
            Plant currentPlant,
            CancellationToken cancellationToken)
        {
            return this.m_plantService
                .MyPlantsWithErrorCode(authToken, currentPlant, cancellationToken);
        }

        /// <summary>
        /// Refreshes the locally stored home data for one gateway and returns only success or
        /// failure; callers read the refreshed values from the database afterwards.
        /// </summary>
        public async Task<IResultInfo<Null>> GetHomeData(
            AuthToken authToken,
            string gatewayId,
            int? zoneNum,
            ICacheExpirationPolicy policy,
            bool isFirstRoundTrip,
            AsyncOperationBase requestingOperation,
            CancellationToken cancellationToken)
        {
            // Requires a non-null, authenticated token, a non-empty gateway id and a non-null
            // policy; each check carries its own id for diagnostics.
            Check.That<PreCondition>()
                .WithId("161103220915")
                .IsNotNull(authToken)
                .WithId("161103220919")
                .IsTrue(authToken.Authenticated)
                .WithId("161103220922")
                .IsNotNullOrEmpty(gatewayId)
                .WithId("161103220926")
                .IsNotNull(policy);

            // Reads the plant record for the gateway to decide the path; non-BSB plants hand the
            // whole request, unchanged, to the inner service.
            if (!Database._.Plants.Get(gatewayId).IsBsb)
            {
                return await
                    m_plantService.GetHomeData(
                        authToken,
                        gatewayId,
                        zoneNum,
                        policy,
                        isFirstRoundTrip,
                        requestingOperation,
                        cancellationToken);
            }
            // TryGet is used because a BSB plant may have no cached data yet; the policy receives
            // whatever it returns and decides whether that counts as expired.
            var cachedPlantData = Database._.BsbPlantData.TryGet(gatewayId);
            // When the cached data is still valid the method succeeds without any network call or
            // database write.
            if (!policy.IsExpired(cachedPlantData))
            {
                return ResultInfo.Success();
            }
            // Times the fetch and the database update under a label that includes the gateway id.
            using (CodePerformanceLogger.Create("BsbPlantServiceDecorator.GetHomeData {0}".FormatMe(gatewayId)))
            {
                var httpResult =
                    await
                        m_bsbPlantDataProxyLazy.Value.GetData(
                            authToken,
                            gatewayId,
                            zoneNum,
                            isFirstRoundTrip,
                            cancellationToken);
                // A failed request is passed back with its failure reason, and the stored data is
                // left as it was.
                if (!httpResult.Success)
                {
                    return ResultInfo.Failure(httpResult.FailureReason());
                }
                // All deletes and inserts below share one transaction, so the plant, zone and
                // holiday tables are committed together or not at all.
                using (var scope = Database._.BeginTransaction())
                {
                    if (httpResult.Result != null)
                    {
                        var plantData = ObjMapper.Map(httpResult.Result, new BsbPlantData());
                        // Every write is guarded separately, so a cancellation requested part way
                        // through skips the remaining writes as well as the commit.
                        if (requestingOperation.CancelNotRequested())
                        {
                            Database._.BsbPlantData.AddOrUpdate(plantData);
                        }

                        // Only the first zone entry is stored; for example, a response carrying
                        // zones 1 and 2 writes just the one that enumerates first.
                        if (httpResult.Result.ZoneData.Any())
                        {
                            var pair = httpResult.Result.ZoneData.First();
                            var zoneData = ObjMapper.Map(pair.Value, new BsbZoneData());
                            // The zone row's keys come from the gateway id and the dictionary key,
                            // not from the mapped values.
                            zoneData.GatewayId = gatewayId;
                            zoneData.ZoneNumber = pair.Key;
                            if (requestingOperation.CancelNotRequested())
                            {
                                Database._.BsbZoneData.AddOrUpdate(zoneData);
                                // The zone's old holidays are deleted before the new ones are
                                // added, so a holiday missing from the response does not survive
                                // in the store.
                                Database._.BsbHolidays.RemoveWhere(x => x.GatewayId == gatewayId && x.ZoneNumber == zoneData.ZoneNumber);
                            }
                            // ToArray runs all the mappings before the loop starts adding rows.
                            pair.Value.Holidays.Select(x => ObjMapper.Map(x, new BsbHoliday())).ToArray().Each(holiday =>
                            {
                                holiday.GatewayId = gatewayId;
                                holiday.ZoneNumber = zoneData.ZoneNumber;
                                if (requestingOperation.CancelNotRequested())
                                {
                                    Database._.BsbHolidays.AddOrUpdate(holiday);
                                }
                            });
                        }
                        else if (!zoneNum.HasValue)
                        {
                            // No zones came back and no zone was asked for, so every cached zone
                            // and holiday for the gateway is cleared.
                            if (requestingOperation.CancelNotRequested())
                            {
                                Database._.BsbZoneData.RemoveWhere(x => x.GatewayId == gatewayId);
                                Database._.BsbHolidays.RemoveWhere(x => x.GatewayId == gatewayId);
                            }
                        }
                        else if (zoneNum != -1)
                        {
                            // A specific zone was asked for but none came back, so that zone's row
                            // and holidays are dropped; for example, zoneNum 3 removes zone 3's
                            // data, while zoneNum -1 removes nothing.
                            var cachedZone = Database._.BsbZoneData.TryGet(gatewayId, zoneNum.Value);
                            if (cachedZone != null && requestingOperation.CancelNotRequested())
                            {
                                {
                                    Database._.BsbZoneData.Remove(cachedZone);
                                }
                            }
                            if (requestingOperation.CancelNotRequested())
                            {
                                {
                                    Database._.BsbHolidays.RemoveWhere(x => x.GatewayId == gatewayId && x.ZoneNumber == zoneNum.Value);
                                }
                            }
                        }
                    }
                    else
                    {
                        // A successful response with no payload deletes the cached plant data for
                        // the gateway.
                        if (requestingOperation.CancelNotRequested())
                        {
                            Database._.BsbPlantData.Remove(gatewayId);
                        }
                    }
                    // The commit is skipped when cancellation was requested, so none of the writes
                    // made in this scope are committed.
                    if (requestingOperation.CancelNotRequested())
                    {
                        scope.Commit();
                    }
                    // Success is returned even when the commit was skipped because of
                    // cancellation.
                    return ResultInfo.Success();
                }
            }
        }

        public Task<IResultInfo<Null>> RenamePlant(
            AuthToken authToken,
            string gatewayId,
            string plantName,
            CancellationToken cancellationToken)
        {
            // Renaming is not BSB-specific and goes to the inner service.
            return m_plantService.RenamePlant(authToken, gatewayId, plantName, cancellationToken);
        }

        public
            Task<IResultInfo<IList<ActionHistoryItem>>>
            GetMostRecentActions(
                AuthToken authToken,
                string gatewayId,
                int? zoneNumber,
                int take,
                CancellationToken cancellationToken)
        {
            // The zone filter and the take count reach the inner service unchanged.
            return
                m_plantService.GetMostRecentActions(
                    authToken,
                    gatewayId,
                    zoneNumber,
                    take,
                    cancellationToken);
        }

        public
            Task<IResultInfo<Null>>
            SetConsumptionsSettings(
                AuthToken authToken,
                string gatewayId,
                ConsumptionsSettingsDTO consumptionsSettings,
                CancellationToken cancellationToken)
        {
            return
                m_plantService.SetConsumptionsSettings(
                    authToken,
                    gatewayId,
                    consumptionsSettings,
                    cancellationToken);
        }

        public
            Task<IResultInfo<Null>>
            AcceptRemoteControlRequest(
                AuthToken authToken,
                string gatewayId,
                DateTime requestedOn,
                CancellationToken cancellationToken)
        {
            // Accepting and rejecting remote control requests both pass the request timestamp
            // through to the inner service untouched.
            return
                m_plantService.AcceptRemoteControlRequest(
                    authToken,
                    gatewayId,
                    requestedOn,
                    cancellationToken);
        }

        public
            Task<IResultInfo<Null>>
            RejectRemoteControlRequest(
                AuthToken authToken,
                string gatewayId,
                DateTime requestedOn,
                CancellationToken cancellationToken)
        {
            return
                m_plantService.RejectRemoteControlRequest(
                    authToken,
                    gatewayId,
                    requestedOn,
                    cancellationToken);
        }

        public Task<IResultInfo<Null>> SetDhwMode(
            AuthToken authToken,
            string gatewayId,
            eDhwMode newValue,
            CancellationToken cancellationToken)
        {
            // The hot water and system mode setters that follow all forward to the inner service
            // without checking the plant kind.
            return m_plantService.SetDhwMode(authToken, gatewayId, newValue, cancellationToken);
        }

        public Task<IResultInfo<Null>> SetHpSystemBoostDhw(AuthToken authToken, string gatewayId, bool newValue, CancellationToken cancellationToken)
        {
            return m_plantService.SetHpSystemBoostDhw(authToken, gatewayId, newValue, cancellationToken);
        }

        public Task<IResultInfo<Null>> SetHpSystemQuietMode(AuthToken authToken, string gatewayId, bool newValue, CancellationToken cancellationToken)
        {
            return m_plantService.SetHpSystemQuietMode(authToken, gatewayId, newValue, cancellationToken);
        }

        public Task<IResultInfo<Null>> SetHybridSystemQuietMode(AuthToken authToken, string gatewayId, bool newValue, CancellationToken cancellationToken)
        {
            return m_plantService.SetHybridSystemQuietMode(authToken, gatewayId, newValue, cancellationToken);
        }

        public Task<IResultInfo<Null>> SetHybridSystemHybridMode(AuthToken authToken, string gatewayId, eHybridMode newValue, CancellationToken cancellationToken)
        {
            return m_plantService.SetHybridSystemHybridMode(authToken, gatewayId, newValue, cancellationToken);
        }

        public Task<IResultInfo<Null>> SetHybridSystemTankChargeMode(AuthToken authToken, string gatewayId, eHybridTankChargeMode newValue, CancellationToken cancellationToken)
        {
            return m_plantService.SetHybridSystemTankChargeMode(authToken, gatewayId, newValue, cancellationToken);
        }

        public Task<IResultInfo<Null>> SetLocation(
            AuthToken authToken,
            string gatewayId,
            Location location,
            CancellationToken cancellationToken)
        {
            return m_plantService.SetLocation(authToken, gatewayId, location, cancellationToken);
        }

        public Task<IResultInfo<Null>> RenamePlantEtc(
            AuthToken authToken,
            string gatewayId,
            RenamePlantEtcDTO renamePlantEtc,
            CancellationToken cancellationToken)
        {
            return m_plantService.RenamePlantEtc(authToken, gatewayId, renamePlantEtc, cancellationToken);
        }

        public Task<IResultInfo<PlantFeatures>> Features(
            AuthToken authToken,
            string gatewayId,
            bool eagerMode,
            ICacheExpirationPolicy policy,
            CancellationToken cancellationToken)
        {
            // Features is not intercepted for BSB plants; eagerMode and policy go to the inner
            // service as given.
            return m_plantService.Features(authToken, gatewayId, eagerMode, policy, cancellationToken);
        }
        public bool IsMeteringSupported(string gatewayId)
        {
            // BSB plants report no metering support without consulting the inner service.
            if (Database._.Plants.Get(gatewayId).IsBsb)
            {
                return false;
            }
            return m_plantService.IsMeteringSupported(gatewayId);
        }

        public Task<IResultInfo<ConsumptionSettings>> GetConsumptionsSettings(
            AuthToken authToken,
            string gatewayId,
            ICacheExpirationPolicy policy,
            CancellationToken cancellationToken)
        {
            // This method is not async, so for a BSB plant the exception is thrown directly to the
            // caller instead of coming back in a faulted task.
            if (Database._.Plants.Get(gatewayId).IsBsb)
            {
                throw new NotSupportedException("Metering is not supported by BSB systems");
            }
            return m_plantService.GetConsumptionsSettings(authToken, gatewayId, policy, cancellationToken);
        }

        public Task<IResultInfo<RemoteControl>> RemoteControl(
            AuthToken authToken,
            string gatewayId,
            ICacheExpirationPolicy policy,
            CancellationToken cancellationToken)
        {
            // Remote control state comes from the inner service for every plant kind, under the
            // caller's cache policy.
            return m_plantService.RemoteControl(authToken, gatewayId, policy, cancellationToken);
        }
    }
}
