/*
 * Keeps a local database of plants, zones and plant readings in step with a remote plant proxy.
 * The read methods return cached rows while an expiration policy says they are fresh. Otherwise
 * they call the proxy and rewrite the local rows, in a database transaction when several rows
 * change together. Most write methods send the proxy the new value along with the old value read
 * from the cached PlantData row, and change that row only after the proxy reports success. So
 * those setters depend on GetData having stored a row for the gateway first.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using BrineNex.Common.Communications.Models;
using BrineNex.Common.Communications.Models.Remote;
using BrineNex.Mobile.Communications;
using BrineNex.Mobile.Communications.Proxies;
using BrineNex.Mobile.Core.Infrastructure;
using BrineNex.Mobile.Core.Services.CachePolicies;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Entities.Repos;
using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;

namespace BrineNex.Mobile.Core.Services
{
    /// <summary>
    /// Proxy failures become failure results through the status code's ToFailureReason mapping, and
    /// the local database is left as it was.
    /// </summary>
    public class PlantService : DiagnosableObject, IPlantService
    {
        #region Constructors

        /// <summary>
        /// Both dependencies are required; the precondition check rejects a null proxy or database
        /// before any field is set.
        /// </summary>
        public PlantService(IPlantProxy plantProxy, IDatabase database)
        {
            Check.That<PreCondition>()
                .WithId( "710201000756" ).IsNotNull(plantProxy)
                .WithId( "710201000757" ).IsNotNull(database);

            m_plantProxy = plantProxy;
            m_database = database;
            // The mapper is created here, but the internal settable property lets code in the same
            // assembly swap it before any call that maps.
            ObjMapper = new ObjMapper();
        }

        #endregion

        #region Implementation of IPlantService

        /// <summary>
        /// Fetches every plant the token's account owns and makes the local Plants and Zones
        /// repositories match that list. Plants or zones that the server no longer returns are
        /// deleted locally.
        /// </summary>
        public async Task<IResultInfo<IList<Plant>>> MyPlants(AuthToken authToken, string appId, CancellationToken cancellationToken)
        {
            Check.That<PreCondition>()
                .WithId( "710201000803" ).IsNotNull(authToken)
                .WithId( "710201000804" ).IsTrue(authToken.Authenticated);

            // appId is passed through unchecked; only the token is validated above.
            var plants = await m_plantProxy.AllMy(authToken, appId, cancellationToken);
            if (!plants.Success)
            {
                return ResultInfo.Failure<IList<Plant>>(plants.StatusCode.ToFailureReason());
            }

            // Mapping happens before the transaction opens, so a mapping error leaves the database
            // untouched.
            var sp = plants.Result.Select(MapPlant).ToArray();

            // Plants and zones are written in one transaction and committed together, after every
            // plant's zones have been processed.
            using (var transaction = m_database.BeginTransaction())
            {
                _UpdatePlantRepository(sp);
                // Zones are read from the remote DTOs, not from the mapped plants, because the
                // DTOs carry the zone lists.
                foreach (var plant in plants.Result)
                {
                    _UpdateZoneRepository(plant);
                }

                transaction.Commit();
                return ResultInfo.Success(sp);
            }
        }

        /// <summary>
        /// Returns the gateway's PlantData, from cache when fresh or else from the proxy, and
        /// updates the cached PlantData and ZoneData rows from the reply. A success result can
        /// carry null when the server reports no configuration.
        /// </summary>
        public async Task<IResultInfo<PlantData>> GetData(AuthToken authToken, string gatewayId, int? zoneNum, ICacheExpirationPolicy policy, bool useBsd, CancellationToken cancellationToken)
        {
            Check.That<PreCondition>()
                .WithId( "710201000805" ).IsNotNull(authToken)
                .WithId( "710201000806" ).IsTrue(authToken.Authenticated)
                .WithId( "710201000807" ).IsNotNullOrEmpty(gatewayId)
                .WithId( "160414152152" ).IsNotNull(policy);

            #region Try get data from local cache

            // TryGet may yield no row; the policy receives it together with useBsd and alone
            // decides whether a fetch is needed.
            var plantData = m_database.PlantData.TryGet(gatewayId);
            if (!policy.IsExpired(plantData, useBsd))
            {
                return ResultInfo.Success(plantData);  // Return from cache
            }

            #endregion

            // The performance logger scope covers the remote call and every database write that
            // follows.
            using (CodePerformanceLogger.Create("PlantService.GetData {0}".FormatMe(gatewayId)))
            {
                var proxyResult = await m_plantProxy.GetData(authToken, gatewayId, zoneNum, useBsd, cancellationToken);
                if (!proxyResult.Success)
                {
                    return ResultInfo.Failure<PlantData>(proxyResult.StatusCode.ToFailureReason());
                }

                PlantData result = null;

                // A null result means the gateway has no configuration, so the cached row is
                // removed (below) and a success carrying null is returned.
                if (proxyResult.Result != null)     // config exists
                {
                    result = ObjMapper.Map(proxyResult.Result, new PlantData());
                    // FromBsd records which source filled the row, so a later policy check can
                    // compare it with the useBsd it is asked about.
                    result.FromBsd = useBsd;
                    m_database.PlantData.AddOrUpdate(result);

                    // Only the first entry of the zone data dictionary is stored; any further
                    // entries in the reply are ignored.
                    if (proxyResult.Result.ZoneData.Any())
                    {
                        var zd = proxyResult.Result.ZoneData.First();
                        var zoneData = ObjMapper.Map(zd.Value, new ZoneData());
                        zoneData.GatewayId = gatewayId;
                        zoneData.ZoneNumber = zd.Key;
                        zoneData.FromBsd = useBsd;
                        m_database.ZoneData.AddOrUpdate(zoneData);
                    }
                    else if (zoneNum == null)
                    {
                        var toRemove = m_database.ZoneData.Where(gatewayId);
                        toRemove.Each(zd => m_database.ZoneData.Remove(zd));
                    }
                    else
                    {
                        // A zone number of -1 deletes nothing. Any other number deletes only that
                        // zone's row; for example, zoneNum 2 with empty zone data removes the
                        // gateway's zone 2 row if one exists.
                        if (zoneNum != -1)
                        {
                            var toRemove = m_database.ZoneData.TryGet(gatewayId, zoneNum.Value);
                            if (toRemove != null)
                            {
                                m_database.ZoneData.Remove(toRemove);
                            }
                        }
                    }
                }
                else
                {
                    m_database.PlantData.Remove(gatewayId);
                }

                return ResultInfo.Success(result);
            }
        }

        /// <summary>
        /// Sends the new mode with the cached current mode, then on success stores the new mode and
        /// clears HolidayUntil. The enum check rejects values that are not declared members of
        /// ePlantMode.
        /// </summary>
        public async Task<IResultInfo<Null>> SetPlantMode(AuthToken authToken, string gatewayId, ePlantMode mode, CancellationToken cancellationToken)
        {
            Check.That<PreCondition>()
                .WithId( "710201000808" ).IsNotNull(authToken)
                .WithId( "710201000809" ).IsTrue(authToken.Authenticated)
                .WithId( "710201000810" ).IsNotNullOrEmpty(gatewayId)
                .WithId( "710201000811" ).IsTrue(EnumHelper<ePlantMode>.Contains(mode));

            // The cached row supplies the old mode, so it is read before the proxy call.
            var plantData = m_database.PlantData.Get(gatewayId);
            var httpResult = await m_plantProxy.SetPlantMode(authToken, gatewayId, mode, plantData.PlantMode.Value, cancellationToken);
            if (!httpResult.Success)
            {
                return ResultInfo.Failure(httpResult.StatusCode.ToFailureReason());
            }

            plantData.PlantMode.Value = mode;
            // Changing the plant mode also drops any holiday end time held locally.
            plantData.HolidayUntil = null;
            m_database.PlantData.AddOrUpdate(plantData);
            return ResultInfo.Success();
        }

        /// <summary>
        /// Has no precondition checks, unlike most setters; the cached HolidayUntil, possibly null,
        /// is sent as the previous value.
        /// </summary>
        public async Task<IResultInfo<Null>> SetHoliday(AuthToken authToken, string gatewayId, DateTime expiresOn, CancellationToken cancellationToken)
        {
            var plantData = m_database.PlantData.Get(gatewayId);
            var httpResult = await m_plantProxy.SetHoliday(authToken, gatewayId, expiresOn, plantData.HolidayUntil, cancellationToken);
            if (!httpResult.Success)
            {
                return ResultInfo.Failure(httpResult.StatusCode.ToFailureReason());
            }

            plantData.HolidayUntil = expiresOn;
            m_database.PlantData.AddOrUpdate(plantData);
            return ResultInfo.Success();
        }

        /// <summary>
        /// Unlike the other setters, no old value is sent to the proxy, and the cached row is read
        /// only after the proxy succeeds.
        /// </summary>
        public async Task<IResultInfo<Null>> SetAutomaticThermoregulation(AuthToken authToken, string gatewayId, bool active, CancellationToken cancellationToken)
        {
            var httpResult = await m_plantProxy.SetAutomaticThermoregulation(authToken, gatewayId, active, cancellationToken);
            if (!httpResult.Success)
            {
                return ResultInfo.Failure(httpResult.StatusCode.ToFailureReason());
            }

            var plantData = m_database.PlantData.Get(gatewayId);
            plantData.AutomaticThermoregulation = active;
            m_database.PlantData.AddOrUpdate(plantData);
            return ResultInfo.Success();
        }

        /// <summary>
        /// The cache stores the DHW comfort temperature as a double while the proxy takes decimals,
        /// so values are cast both ways. For example, a cached 45.5 is sent as 45.5m, and a new 48m
        /// is stored back as 48.0.
        /// </summary>
        public async Task<IResultInfo<Null>> SetDhwTemp(AuthToken authToken, string gatewayId, decimal newTemp, CancellationToken cancellationToken)
        {
            Check.That<PreCondition>()
                .WithId( "710201000812" ).IsNotNull(authToken)
                .WithId( "710201000813" ).IsTrue(authToken.Authenticated)
                .WithId( "710201000814" ).IsNotNullOrEmpty(gatewayId);

            var plantData = m_database.PlantData.Get(gatewayId);
            
            var httpResult = await m_plantProxy.SetDhwTemp(authToken, gatewayId, newTemp, (decimal)plantData.DhwComfortTemp.Value, cancellationToken);
            if (!httpResult.Success)
            {
                return ResultInfo.Failure(httpResult.StatusCode.ToFailureReason());
            }

            plantData.DhwComfortTemp.Value = (double)newTemp;
            m_database.PlantData.AddOrUpdate(plantData);
            return ResultInfo.Success();
        }

        /// <summary>
        /// Returns the gateway's blocking errors, from cache while the policy says they are fresh,
        /// otherwise replacing all cached errors for the gateway with the server's list inside one
        /// transaction.
        /// </summary>
        public async Task<IResultInfo<IList<BlockingError>>> GetBlockingErrors(AuthToken authToken, string gatewayId, CultureInfo systemCulture, ICacheExpirationPolicy policy, CancellationToken cancellationToken)
        {
            Check.That<PreCondition>()
                .WithId( "710201000815" ).IsNotNull(authToken)
                .WithId( "710201000816" ).IsTrue(authToken.Authenticated)
                .WithId( "710201000817" ).IsNotNullOrEmpty(gatewayId)
                .WithId( "710201000818" ).IsNotNull(systemCulture)
                .WithId( "160415083850" ).IsNotNull(policy);

            // Unlike GetData, the policy here is asked about the whole list and gets no useBsd
            // flag.
            var cache = m_database.BlockingErrors.Where(gatewayId);
            if (!policy.IsExpired(cache))
            {
                return ResultInfo.Success(cache);  // Return from cache
            }

            // This mutable result is filled in only on the success path at the end.
            var result = new MutableResultInfo<IList<BlockingError>>();
            // Not found in cache - request new one
            var bErrs = await m_plantProxy.GetBlockingErrors(authToken, gatewayId, systemCulture, cancellationToken);
            if (!bErrs.Success)
            {
                // On proxy failure the new result object is returned without setting Result or
                // Success, and the cached errors stay as they were.
                return result; // Fail
            }

            IList<BlockingError> sRes;
            // Deleting and re-adding in one transaction means the gateway's errors are replaced as
            // a whole when the commit runs.
            using (var t = m_database.BeginTransaction())
            {
                // Remove all
                var remove = m_database.BlockingErrors.Where(gatewayId);
                foreach (var r in remove)
                {
                    var deleted = m_database.BlockingErrors.Remove(r);
                    // Each removal is asserted to succeed, since the row was just read from the
                    // same repository.
                    Check.That<Assertion>().WithId( "150120114937" ).IsTrue(deleted);
                }

                //Mapping
                sRes = bErrs.Result.Select(x => ObjMapper.Map(x, new BlockingError())).ToArray();

                // The debug line is written only when the server returned at least one error; an
                // empty list still clears the cache.
                if (sRes.Any())
                {
                    Logger.WriteDebug("+++ New BlockinErrors");
                }

                // Add new from server
                sRes.Each(err => m_database.BlockingErrors.AddOrUpdate(err));
                t.Commit();
            }

            // The returned list is the mapped server list, not a fresh read from the database.
            result.Result = sRes;
            result.Success = true;
            return result;
        }

        /// <summary>
        /// Renames on the server, then updates the Name in the Plants repository rather than in
        /// PlantData. plantName itself is not validated.
        /// </summary>
        public async Task<IResultInfo<Null>> RenamePlant(AuthToken authToken, string gatewayId, string plantName, CancellationToken cancellationToken)
        {
            Check.That<PreCondition>()
                .WithId( "710201000820" ).IsNotNull(authToken)
                .WithId( "710201000821" ).IsTrue(authToken.Authenticated)
                .WithId( "710201000822" ).IsNotNullOrEmpty(gatewayId);

            var httpResult = await m_plantProxy.RenamePlant(authToken, gatewayId, plantName, cancellationToken);
            if (!httpResult.Success)
            {
                return ResultInfo.Failure(httpResult.StatusCode.ToFailureReason());
            }

            var plant = m_database.Plants.Get(gatewayId);
            plant.Name = plantName;
            m_database.Plants.AddOrUpdate(plant);
            return ResultInfo.Success();
        }

        /// <summary>
        /// Has no precondition checks; the cached HolidayUntil is sent as the value being cleared,
        /// and it is set to null locally only after success.
        /// </summary>
        public async Task<IResultInfo<Null>> ResetHoliday(AuthToken authToken, string gatewayId, CancellationToken cancellationToken)
        {
            var plantData = m_database.PlantData.Get(gatewayId);
            var httpResult = await m_plantProxy.ResetHoliday(authToken, gatewayId, plantData.HolidayUntil, cancellationToken);
            if (!httpResult.Success)
            {
                return ResultInfo.Failure(httpResult.StatusCode.ToFailureReason());
            }

            plantData.HolidayUntil = null;
            m_database.PlantData.AddOrUpdate(plantData);
            return ResultInfo.Success();
        }

        /// <summary>
        /// Replaces the cached action history for one gateway and zone with the proxy's list. A
        /// proxy failure returns a failure result without a reason taken from the status code.
        /// </summary>
        public async Task<IResultInfo<IList<ActionHistoryItem>>> GetTopTenActions(AuthToken authToken,
                                                                                  string gatewayId,
                                                                                  int zoneNumber,
                                                                                  CancellationToken cancellationToken)
        {
            var httpResult = await m_plantProxy.GetTopTenActions(authToken, gatewayId, zoneNumber, cancellationToken);
            if (!httpResult.Success)
            {
                return ResultInfo.Failure<IList<ActionHistoryItem>>();
            }

            // The repository's changing scope encloses the transaction, so it is disposed after
            // the transaction.
            using (m_database.ActionHistory.BeginChanging())
            using (var transaction = m_database.BeginTransaction())
            {
                // Only rows matching both the gateway and the zone number are removed; other
                // zones' history is kept.
                var oldActions = m_database.ActionHistory.Where(gatewayId, zoneNumber);
                oldActions.Each(a => m_database.ActionHistory.Remove(a));

                // The capacity of 10 is only an initial size; the list grows if the proxy returns
                // more items.
                IList<ActionHistoryItem> res = new List<ActionHistoryItem>(10);
                foreach (var ha in httpResult.Result)
                {
                    var item = new ActionHistoryItem
                    {
                        GatewayId = gatewayId,
                        ZoneNumber = zoneNumber,
                        UtcTimestamp = ha.UtcTimestamp,
                        ActionKind =  ha.Kind.Map().To<eActionKind>(),
                    };

                    res.Add(item);
                }

                // Rows are added only after the whole list is built, so a mapping error stops the
                // process before any new row is written.
                res.Each(a => m_database.ActionHistory.AddOrUpdate(a));

                transaction.Commit();
                return ResultInfo.Success(res);
            }
        }

        /// <summary>
        /// Sends the new hybrid mode with the cached current mode, and stores the new mode on
        /// success.
        /// </summary>
        public async Task<IResultInfo<Null>> SetHybridSystemHybridMode(AuthToken authToken, string gatewayId, eHybridMode newMode, CancellationToken cancellationToken)
        {
            Check.That<PreCondition>()
                .WithId( "160607133446" ).IsNotNull(authToken)
                .WithId( "160607133448" ).IsTrue(authToken.Authenticated)
                .WithId( "160607133452" ).IsNotNullOrEmpty(gatewayId);

            var plantData = m_database.PlantData.Get(gatewayId);
            var httpRresult = await m_plantProxy.SetHybridSystemHybridMode(authToken, gatewayId, newMode, plantData.HybridMode.Value, cancellationToken);
            if (!httpRresult.Success)
            {
                return ResultInfo.Failure(httpRresult.StatusCode.ToFailureReason());
            }

            plantData.HybridMode.Value = newMode;
            m_database.PlantData.AddOrUpdate(plantData);
            return ResultInfo.Success();
        }

        /// <summary>
        /// Same pattern as the hybrid mode setter, using the cached tank charge mode as the old
        /// value.
        /// </summary>
        public async Task<IResultInfo<Null>> SetHybridSystemTankChargeMode(AuthToken authToken, string gatewayId, eHybridTankChargeMode newMode, CancellationToken cancellationToken)
        {
            Check.That<PreCondition>()
                .WithId( "160607133502" ).IsNotNull(authToken)
                .WithId( "160607133505" ).IsTrue(authToken.Authenticated)
                .WithId( "160607133508" ).IsNotNullOrEmpty(gatewayId);

            var plantData = m_database.PlantData.Get(gatewayId);
            var httpResult = await m_plantProxy.SetHybridSystemTankChargeMode(authToken, gatewayId, newMode, plantData.HybridTankChargeMode.Value, cancellationToken);
            if (!httpResult.Success)
            {
                return ResultInfo.Failure(httpResult.StatusCode.ToFailureReason());
            }

            plantData.HybridTankChargeMode.Value = newMode;
            m_database.PlantData.AddOrUpdate(plantData);
            return ResultInfo.Success();
        }

        /// <summary>
        /// Sends the cached HybridQuiet flag as the previous value and stores the new flag after
        /// success.
        /// </summary>
        public async Task<IResultInfo<Null>> SetHybridSystemQuietMode(AuthToken authToken, string gatewayId, bool newValue, CancellationToken cancellationToken)
        {
            Check.That<PreCondition>()
                .WithId( "160607133446" ).IsNotNull(authToken)
                .WithId( "160607133448" ).IsTrue(authToken.Authenticated)
                .WithId( "160607133452" ).IsNotNullOrEmpty(gatewayId);

            var plantData = m_database.PlantData.Get(gatewayId);
            var httpResult = await m_plantProxy.SetHybridSystemQuietMode(authToken, gatewayId, newValue, plantData.HybridQuiet, cancellationToken);
            if (!httpResult.Success)
            {
                return ResultInfo.Failure(httpResult.StatusCode.ToFailureReason());
            }

            plantData.HybridQuiet = newValue;
            m_database.PlantData.AddOrUpdate(plantData);
            return ResultInfo.Success();
        }

        /// <summary>
        /// Same pattern for the heat pump quiet flag, using the cached HeatingPumpQuiet value as
        /// the previous value.
        /// </summary>
        public async Task<IResultInfo<Null>> SetHpSystemQuietMode(AuthToken authToken, string gatewayId, bool newValue, CancellationToken cancellationToken)
        {
            Check.That<PreCondition>()
                .WithId( "160607133202" ).IsNotNull(authToken)
                .WithId( "160607133205" ).IsTrue(authToken.Authenticated)
                .WithId( "160607133210" ).IsNotNullOrEmpty(gatewayId);

            var plantData = m_database.PlantData.Get(gatewayId);
            var httpResult = await m_plantProxy.SetHpSystemQuietMode(authToken, gatewayId, newValue, plantData.HeatingPumpQuiet, cancellationToken);
            if (!httpResult.Success)
            {
                return ResultInfo.Failure(httpResult.StatusCode.ToFailureReason());
            }

            plantData.HeatingPumpQuiet = newValue;
            m_database.PlantData.AddOrUpdate(plantData);
            return ResultInfo.Success();
        }

        /// <summary>
        /// Same pattern for the heat pump DHW boost flag, using the cached HeatingPumpBoostDhw
        /// value as the previous value.
        /// </summary>
        public async Task<IResultInfo<Null>> SetHpSystemBoostDhw(AuthToken authToken, string gatewayId, bool newValue, CancellationToken cancellationToken)
        {
            Check.That<PreCondition>()
                .WithId( "160607132927" ).IsNotNull(authToken)
                .WithId( "160607132932" ).IsTrue(authToken.Authenticated)
                .WithId( "160607132936" ).IsNotNullOrEmpty(gatewayId);

            var plantData = m_database.PlantData.Get(gatewayId);
            var httpResult = await m_plantProxy.SetHpSystemBoostDhw(authToken, gatewayId, newValue, plantData.HeatingPumpBoostDhw, cancellationToken);
            if (!httpResult.Success)
            {
                return ResultInfo.Failure(httpResult.StatusCode.ToFailureReason());
            }

            plantData.HeatingPumpBoostDhw = newValue;
            m_database.PlantData.AddOrUpdate(plantData);
            return ResultInfo.Success();
        }

        #endregion

        #region  private methods

        /// <summary>
        /// Used as the Select projector in MyPlants; it maps each DTO onto a fresh Plant.
        /// </summary>
        private Plant MapPlant(RemotePlantDTO r)
        {
            return ObjMapper.Map(r, new Plant());
        }

        /// <summary>
        /// Makes the gateway's cached zones match the DTO's zone list. For example, with local
        /// zones 1, 2 and 3 and server zones 1 and 4, zone 1 is updated, zone 4 is added, and zones
        /// 2 and 3 are deleted.
        /// </summary>
        private void _UpdateZoneRepository(RemotePlantDTO plantDTO)
        {
            Check.That<PreCondition>().WithId("710201000801").IsNotNull(plantDTO);

            // Keyed by zone number; ToDictionary throws if the repository holds two zones with the
            // same number for this gateway.
            var oldZones = m_database.Zones.Where(plantDTO.GatewayId).ToDictionary(z => z.ZoneNumber);

            foreach (var zone in plantDTO.Zones)
            {
                Zone dbZone;
                // An existing zone keeps its row object and only Name and HasRoomSensor change.
                if (oldZones.TryGetValue(zone.Number, out dbZone))
                {
                    dbZone.Name = zone.Name;
                    dbZone.HasRoomSensor = zone.HasRoomSensor;
                }
                else
                {
                    dbZone = new Zone
                    {
                        GatewayId = plantDTO.GatewayId,
                        ZoneNumber = zone.Number,
                        Name = zone.Name,
                        HasRoomSensor = zone.HasRoomSensor
                    };
                }
                m_database.Zones.AddOrUpdate(dbZone);
                // Remove from delete list
                oldZones.Remove(dbZone.ZoneNumber);
            }

            // if there are some zones in repository but not received from server - remove
            oldZones.Values.Each(z => m_database.Zones.Remove(z));
        }

        /// <summary>
        /// Makes the Plants repository equal to the given list across all gateways, deleting any
        /// stored plant whose GatewayId is absent. For example, stored A, B and given B, C leave B
        /// and C, with A removed.
        /// </summary>
        protected void _UpdatePlantRepository(IList<Plant> plants)
        {
            Check.That<PreCondition>().WithId("710201000802").IsNotNull(plants);

            // Keyed by GatewayId; duplicate stored GatewayIds would make ToDictionary throw.
            var oldPlants = m_database.Plants.All().ToDictionary(x => x.GatewayId);

            foreach (var plant in plants)
            {
                // Removing the key first marks the plant as still present, so it is not deleted
                // later.
                oldPlants.Remove(plant.GatewayId);
                m_database.Plants.AddOrUpdate(plant);
            }

            // if there is some plants in repository but not received from server - remove
            oldPlants.Values.Each(p => m_database.Plants.Remove(p));
        }

        #endregion

        /// <summary>
        /// Shared by every mapping in this class.
        /// </summary>
        internal IObjMapper ObjMapper { get; set; }

        /// <summary>
        /// Source of all remote reads and writes.
        /// </summary>
        private readonly IPlantProxy m_plantProxy;
        /// <summary>
        /// Holds the cached repositories and provides the transactions used above.
        /// </summary>
        private readonly IDatabase m_database;
    }
}
