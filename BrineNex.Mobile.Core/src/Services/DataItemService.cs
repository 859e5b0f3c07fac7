/*
 * Keeps the local database's copy of a gateway's data items in step with the remote service
 * through an injected proxy. Read paths choose identifiers from plant features and zones: a fixed
 * home set, everything else requestable, or a caller's list expanded per zone. _CreateGetRequest
 * then drops the identifiers the plant cannot serve and those the cache policy still deems fresh,
 * and the rest go out in one proxy call. _ProcessReply stores the returned features, virtual-zone
 * details and items, and writes hidden placeholders for requested items the reply left out. The
 * expiry checks reuse the same identifier producers with no network call, and writes send
 * SetDataItem lists and then store what was sent.
 */
namespace BrineNex.Mobile.Core.Services
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Text;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Threading;
    using System.Threading.Tasks;

    using UtilsLite;
    using UtilsLite.Diagnostics;
    using UtilsLite.Extensions;
    using UtilsLite.Patterns;

    using Entities;
    using Entities.Infrastructure;

    using SQLite.Repos;

    using Communications;
    using BrineNex.Common.Communications.Models;
    using BrineNex.Common.Communications.Models.Remote;
    using Communications.Proxies;

    using CachePolicies;
    using Operations;

    /// <summary>
    /// The only field declared here is the proxy; every method otherwise reads and writes through
    /// Database._ and CoreObjMapper._.
    /// </summary>
    public class DataItemService:
        ServiceBase,
        IDataItemService
    {
        #region Public static/const

        /// <summary>
        /// Resolved through its _ member at each call, and both GetDataItems and SetDataItems go
        /// through it, so it must be supplied before any request or set method runs.
        /// </summary>
        public readonly Injectable<Communications.Proxies.IDataItemProxy> DataItemItemProxy = new Injectable<Communications.Proxies.IDataItemProxy>();

        #endregion


        #region Public methods

        public bool IsCoolingSupported(string gatewayId)
        {
            Check.That<PreCondition>()
                 .WithId("191202172727").IsNotNullOrEmpty(gatewayId);
            // Zone 0 addresses the plant-level copy of PlantMode. Its Options strings are parsed
            // to ePlantMode, and the method answers true as soon as one parses to a cooling mode,
            // so a PlantMode with no options yields false.
            var item = Database._.DataItems.Get(gatewayId, 0, eDataItemId.PlantMode);
            var coolModes = item.Options.EmptyIfNull()
                                .Select(EnumHelper<ePlantMode>.ParseOrInvalid)
                                .Where(x => x.IsCooling());

            return coolModes.Any();
        }

        #region Scale

        /// <summary>
        /// Answers without any network call whether a home request would be needed: home items for
        /// the filtered zones are narrowed to those the plant can request, then checked against the
        /// policy, and Any stops at the first expired one.
        /// </summary>
        public bool AnyHomeItemExpired(
            string gatewayId,
            Func<IEnumerable<Zone>, IEnumerable<Zone>> zoneFilter,
            ICacheExpirationPolicy policy)
        {
            var zones = Database._.Zones.Where(gatewayId);
            var feats = Database._.PlantFeatures.Get(gatewayId);
            var plant = Database._.Plants.Get(gatewayId);

            // BSB plants draw on a different requestable list; the same choice is made in
            // _CreateGetRequest, so this check matches what a real request would ask for.
            var validItems = Enumerable.ToHashSet(
                (plant.IsBsb ? feats.BsbRequestableItems()
                             : feats.RequestableItems()));

            var homeItems = _HomeItems(feats, zoneFilter(zones))
                            .Where(x => validItems.Contains(x.Id));

            return _ExpiredItems(homeItems, gatewayId, policy).Any();
        }

        public bool AnyItemExpired(
            string gatewayId,
            IEnumerable<eDataItemId> items,
            Func<IEnumerable<Zone>, IEnumerable<Zone>> zoneFilter,
            ICacheExpirationPolicy policy)
        {
            var zones = Database._.Zones.Where(gatewayId);
            var zonesData = zoneFilter(zones).Select(x => x.ZoneNumber).ToArray();

            // The count only sizes the list; zoned ids can add more entries than this.
            var newItems = new List<DataItemIdentifier>(items.Count());
            // A zoned id expands to one identifier per filtered zone and a plant id to a single
            // identifier, so a zoned Z and a plant P with zones 1 and 2 give Z@1, Z@2 and P. A
            // filter that returns no zones drops every zoned id. Unlike AnyHomeItemExpired, no
            // requestable-item filter is applied here.
            foreach (var item in items)
            {
                if (item.HasZone())
                {
                    foreach (var zone in zonesData)
                        newItems.Add(item.Zone(zone));
                }
                else
                {
                    newItems.Add(item.Plant());
                }
            }

            return _ExpiredItems(newItems, gatewayId, policy).Any();
        }

        #endregion


        #region Request

        public Task<IResultInfo<Null>> GetFirstZoneHomeItems(AuthToken authToken,
                                                                    string gatewayId,
                                                                    ICacheExpirationPolicy policy,
                                                                    bool useRemoteCache,
                                                                    AsyncOperationBase requestingOperation,
                                                                    CancellationToken cancellationToken)
        {
            // Keeps only the lowest-numbered zone; with zones 3, 1 and 2, home items are built for
            // zone 1 alone.
            IEnumerable<Zone> ZoneFilter(IEnumerable<Zone> zones)
            {
                return zones.OrderBy(x => x.ZoneNumber).Take(1);
            }


            return _GetItems(authToken, gatewayId, _HomeItems, ZoneFilter, policy, useRemoteCache, requestingOperation, cancellationToken);
        }

        public Task<IResultInfo<Null>> GetHomeItems(AuthToken authToken,
                                                           string gatewayId,
                                                           Func<IEnumerable<Zone>, IEnumerable<Zone>> zoneFilter,
                                                           ICacheExpirationPolicy policy,
                                                           bool useRemoteCache,
                                                           AsyncOperationBase requestingOperation,
                                                           CancellationToken cancellationToken)
        {
            return _GetItems(authToken, gatewayId, _HomeItems, zoneFilter, policy, useRemoteCache, requestingOperation, cancellationToken);
        }

        public Task<IResultInfo<Null>> GetAllButHomeItems(AuthToken authToken,
                                                                 string gatewayId,
                                                                 ICacheExpirationPolicy policy,
                                                                 bool useRemoteCache,
                                                                 AsyncOperationBase requestingOperation,
                                                                 CancellationToken cancellationToken)
        {
            // The identity filter passes every zone of the gateway to the producer.
            return _GetItems(authToken, gatewayId, _AllButHomeItems, zones => zones, policy, useRemoteCache, requestingOperation, cancellationToken);
        }

        public Task<IResultInfo<Null>> GetAllButHomeItems(AuthToken authToken,
                                                                 string gatewayId,
                                                                 Func<IEnumerable<Zone>, IEnumerable<Zone>> zoneFilter,
                                                                 ICacheExpirationPolicy policy,
                                                                 bool useRemoteCache,
                                                                 AsyncOperationBase requestingOperation,
                                                                 CancellationToken cancellationToken)
        {
            return _GetItems(authToken, gatewayId, _AllButHomeItems, zoneFilter, policy, useRemoteCache, requestingOperation, cancellationToken);
        }

        public async Task<IResultInfo<Null>> GetItems(AuthToken authToken,
                                                             string gatewayId,
                                                             IEnumerable<eDataItemId> items,
                                                             Func<IEnumerable<Zone>, IEnumerable<Zone>> zoneFilter,
                                                             ICacheExpirationPolicy policy,
                                                             bool useRemoteCache,
                                                             AsyncOperationBase requestingOperation,
                                                             CancellationToken cancellationToken)
        {
            // Runs lazily inside _GetItems and ignores the features, so the caller's ids are
            // narrowed only later, by the requestable and expiry filters in _CreateGetRequest.
            IEnumerable<DataItemIdentifier> ItemsProvider(PlantFeatures feats, IEnumerable<Zone> zones)
            {
                foreach (var item in items)
                {
                    if (item.HasZone())
                    {
                        foreach (var zone in zones)
                            yield return item.Zone(zone.ZoneNumber);
                    }
                    else
                    {
                        yield return item.Plant();
                    }
                }
            }


            return await _GetItems(authToken, gatewayId, ItemsProvider, zoneFilter, policy, useRemoteCache, requestingOperation, cancellationToken);
        }

        #endregion


        #region Set

        public async Task<IResultInfo<Null>> SetItems(AuthToken authToken,
                                                             String gatewayId,
                                                             IEnumerable<SetDataItem> items,
                                                             CancellationToken cancellationToken)
        {
            Check.That<PreCondition>()
                 .WithId("191003105743").IsNotNull(authToken)
                 .WithId("191003105754").IsTrue(authToken.Authenticated)
                 .WithId("191003105804").IsNotNullOrEmpty(gatewayId);

            // Setup data

            var zones = Database._.Zones.Where(gatewayId);
            // The set request carries the features and every zone of the gateway, mapped to DTOs,
            // alongside the items.
            var features = Database._.PlantFeatures.Get(gatewayId);

            var request = _CreateSetRequest(items, features, zones);
            // An empty item list returns success without calling the proxy.
            if (request.Items.IsEmpty())
                return ResultInfo.Success();

            // Perform the request and receive reply

            var proxyResult = await DataItemItemProxy._.SetDataItems(authToken, gatewayId, request, cancellationToken);
            // On failure nothing is written locally.
            if (!proxyResult.Success)
                return ResultInfo.Failure(proxyResult.FailureReason());

            // Update the local database from the reply

            foreach (var setItem in request.Items)
            {
                // Local rows are built from the values that were sent, cast to DataItemDTO, not
                // from the proxy's reply, which is only checked for success. Each row is tied back
                // to this gateway before AddOrUpdate, and no transaction wraps these writes.
                var dataItem = CoreObjMapper._.Map((DataItemDTO)setItem, new DataItem());
                dataItem.GatewayId = gatewayId;
                Database._.DataItems.AddOrUpdate(dataItem);
            }

            return ResultInfo.Success();
        }

        #endregion

        #endregion


        #region Private methods

        #region Helpers

        // - Produce items when feats
        // - Perform the query
        // - Handle errors

        // Creates a request from a list of item identifier and current information about the plant
        private async Task<IResultInfo<Null>> _GetItems(AuthToken authToken,
                                                               String gatewayId,
                                                               Func<PlantFeatures, IEnumerable<Zone>, IEnumerable<DataItemIdentifier>> itemsProvider,
                                                               Func<IEnumerable<Zone>, IEnumerable<Zone>> zoneFilter,
                                                               ICacheExpirationPolicy policy,
                                                               bool useRemoteCache,
                                                               AsyncOperationBase requestingOperation,
                                                               CancellationToken cancellationToken)
        {
            // Shared by all Get methods. The provider receives the features and the filtered
            // zones, while _CreateGetRequest receives every zone of the gateway, so the features
            // DTO and the added ZoneName ids cover all zones even when the filter narrows the
            // requested items.
            Check.That<PreCondition>()
                 .WithId("191003105743").IsNotNull(authToken)
                 .WithId("191003105754").IsTrue(authToken.Authenticated)
                 .WithId("191003105804").IsNotNullOrEmpty(gatewayId)
                 .WithId("191230111413").IsNotNull(zoneFilter)
                 .WithId("191003105814").IsNotNull(policy)
                 .WithId("191003162930").IsNotNull(itemsProvider);

            // Setup data

            var zones = Database._.Zones.Where(gatewayId);
            var features = Database._.PlantFeatures.Get(gatewayId);
            var items = itemsProvider(features, zoneFilter(zones));

            var request = _CreateGetRequest(items, features, zones, policy, useRemoteCache);
            // Returns success with no network call when nothing survives the requestable and
            // expiry filters.
            if (request.Items.IsEmpty())
                return ResultInfo.Success();

            // request.Items is already a materialised list, so logging it does not re-run the
            // expiry filter.
            var builder = new StringBuilder("Requesting DataItems:");
            foreach (var item in request.Items)
                builder.AppendLine(item.ToString());
            Logger.WriteDebug(builder.ToString());

            // Perform the request and receive reply

            var proxyResult = await DataItemItemProxy._.GetDataItems(authToken, gatewayId, request, cancellationToken);
            // A failed call returns its reason and leaves the database untouched.
            if (!proxyResult.Success)
                return ResultInfo.Failure(proxyResult.FailureReason());

            // Update the local database from the reply

            _ProcessReply(proxyResult.Result, gatewayId, request, requestingOperation);

            return ResultInfo.Success();
        }

        #endregion


        #region Expiration filtering

        /// <summary>
        /// Lazy iterator: local rows are read only when enumeration starts, and each new
        /// enumeration reads them again. A null or empty input yields nothing.
        /// </summary>
        private IEnumerable<DataItemIdentifier> _ExpiredItems(IEnumerable<DataItemIdentifier> items,
                                                              String gatewayId,
                                                              ICacheExpirationPolicy policy)
        {
            if (items.IsNullOrEmpty())
                yield break;

            var localItems = Database._.DataItems.Where(gatewayId);
            // ToDictionary throws if two local rows share the same (ItemId, Zone) pair, so that
            // pair must be unique per gateway.
            var localItemsMap = localItems.ToDictionary(x => Tuple.Create(x.ItemId, x.Zone));

            foreach (var item in items)
            {
                // Ids that do not parse to a known eDataItemId are skipped, so they never count as
                // expired.
                var itemAsEnum = EnumHelper<eDataItemId>.ParseOrInvalid(item.Id);
                if (itemAsEnum.IsInvalid())
                    continue;

                if (itemAsEnum.HasZone())
                {
                    // An item with no local row is judged through a fresh DataItem whose
                    // LastUpdate is the converter's time reference, so items never fetched still
                    // go to the policy instead of being skipped.
                    var dataItem = DictionaryEx.GetValueOrDefault(localItemsMap, Tuple.Create(itemAsEnum, item.Zone), new DataItem
                    {
                        GatewayId = gatewayId,
                        Zone = item.Zone,
                        ItemId = itemAsEnum,
                        LastUpdate = DateTimeConverter.Default.TimeReference
                    });

                    if (policy.IsExpired(dataItem))
                        yield return item;
                }
                else
                {
                    // Plant-level items are always looked up under zone 0, whatever zone the
                    // identifier carries.
                    var dataItem = DictionaryEx.GetValueOrDefault(localItemsMap, Tuple.Create(itemAsEnum, 0), new DataItem
                    {
                        GatewayId = gatewayId,
                        Zone = 0,
                        ItemId = itemAsEnum,
                        LastUpdate = DateTimeConverter.Default.TimeReference
                    });

                    if (policy.IsExpired(dataItem))
                        yield return item;
                }
            }
        }

        #endregion


        #region Reply handling

        /// <summary>
        /// Features and virtual-zone updates are written before and outside the transaction below,
        /// so they stay saved even when the item writes are not committed.
        /// </summary>
        private void _ProcessReply(GetDataItemsReply reply, String gatewayId, GetDataItemsRequest_V2 request, AsyncOperationBase requestingOperation)
        {
            var culture = request.Culture;
            // Save features

            if (reply.Features != null)
            {
                var feats = CoreObjMapper._.Map(reply.Features, new PlantFeatures());
                feats.GatewayId = gatewayId;
                Database._.PlantFeatures.AddOrUpdate(feats);

                if (feats.HasVirtualZones)
                {
                    var zonesMap = Database._.Zones.Where(gatewayId).ToDictionary(x => x.ZoneNumber);

                    // Reply zone data is applied only while some local virtual zone still has
                    // missing or undefined VirtualInfo; once every virtual zone is defined, later
                    // replies leave the zones alone.
                    if (zonesMap.Values.Any(x => x.IsVirtual && (x.VirtualInfo == null || x.VirtualInfo.IsUndefined)))
                    {
                        // The assertion expects the reply to list exactly three zones in this
                        // case.
                        Check.That<Assertion>().WithId("191218114905").IsTrue(reply.Features.Zones.EmptyIfNull().Count() == 3);

                        foreach (var replyZone in reply.Features.Zones.EmptyIfNull())
                        {
                            // The indexer throws if the reply names a zone number that has no
                            // local row.
                            var dbZone = zonesMap[replyZone.Number];

                            dbZone.IsVirtual = true;
                            dbZone.VirtualInfo = CoreObjMapper._.Map(replyZone.VirtualInfo, new VirtualZoneInfo());
                            // A reply zone without VirtualInfo is marked undefined, which makes
                            // the block above run again on a later reply.
                            dbZone.VirtualInfo.IsUndefined = replyZone.VirtualInfo == null;

                            Check.That<Assertion>().WithId("191218115430").IsNotNull(dbZone.VirtualInfo);

                            Database._.Zones.AddOrUpdate(dbZone);
                        }
                    }
                }
            }


            // Save data items

            var dataItems = reply.Items.EmptyIfNull()
                                       .Select(x => CoreObjMapper._.Map(x, new DataItem()))
                                       .ToList();

            // A reply with no items returns here, before the transaction, so no placeholders are
            // written for the requested ids either.
            if (dataItems.IsEmpty())
                return;

            // Starts with every requested (id string, zone) pair, and each returned item removes
            // its own pair by comparing the enum name with the request's string id. Requesting
            // Mode@1 and Mode@2 and getting back only Mode@1 leaves Mode@2, which is saved below
            // as a hidden numeric item.
            var itemsNotPresent = Enumerable.ToHashSet(request.Items.Select(x => Tuple.Create(x.Id, x.Zone)));

            using (var transaction = Database._.BeginTransaction())
            {
                foreach (var dataItem in dataItems)
                {
                    itemsNotPresent.Remove(Tuple.Create(dataItem.ItemId.ToString(), dataItem.Zone));

                    dataItem.GatewayId = gatewayId;
                    // Every stored item is tagged with the culture the request was made in.
                    dataItem.Culture = culture;
                    Database._.DataItems.AddOrUpdate(dataItem);
                }

                if (itemsNotPresent.Any())
                {
                    // Parse is used without the OrInvalid fallback; these strings come from ids
                    // the request itself produced with ToString.
                    itemsNotPresent.Select(x => new DataItem
                                   {
                                       GatewayId = gatewayId,
                                       ItemId = EnumHelper<eDataItemId>.Parse(x.Item1),
                                       Zone = x.Item2,
                                       Culture = culture,
                                       Kind = eDataItemKind.Numeric,
                                       IsHidden = true
                                   })
                                   .Each(x => Database._.DataItems.AddOrUpdate(x));
                }

                // Commits only if the requesting operation has not been cancelled; otherwise the
                // transaction is disposed without commit.
                if (AsyncOperationHelper.CancelNotRequested(requestingOperation))
                    transaction.Commit();
            }
        }

        /// <summary>
        /// Order matters here: ZoneList pruning, then the requestable filter, then the expiry
        /// filter, then the ZoneName additions, which bypass both filters.
        /// </summary>
        private GetDataItemsRequest_V2 _CreateGetRequest(IEnumerable<DataItemIdentifier> items, PlantFeatures features, IEnumerable<Zone> zoneObjs, ICacheExpirationPolicy policy, bool useCache)
        {
            var itemsList = items.EmptyIfNull().ToList();

            // ZoneList is kept only for the lowest-numbered local zone, or zone 0 if there are
            // none; with ZoneList asked for zones 1 and 3, only ZoneList@1 remains.
            if(itemsList.Any(x => x.Id == eDataItemId.ZoneList))
            {
                var firstZone = Database._.Zones.Where(features.GatewayId).Select(x => x.ZoneNumber).OrderBy(x => x).FirstOrDefault();
                var wasItemRemoved = itemsList.RemoveWhere(x => x.Id == eDataItemId.ZoneList && x.Zone != firstZone);
                // Without a ZoneList id, items keeps the caller's sequence and is enumerated again
                // below.
                items = itemsList;
            }

            var featsDTO = CoreObjMapper._.Map(features, new RemotePlantFeaturesDTO());
            featsDTO.Zones = zoneObjs.Select(x => CoreObjMapper._.Map(x, new ZoneDTO())).ToList();

            var plant = Database._.Plants.Get(features.GatewayId);
            var validItems = plant.IsBsb ? Enumerable.ToHashSet(features.BsbRequestableItems())
                                         : Enumerable.ToHashSet(features.RequestableItems());
            // Both filter steps are deferred, so the expiry sequence, and with it the local-item
            // read, runs again for each Any call in the loop below and once more when Items is
            // built.
            items = items.Where(x => validItems.Contains(x.Id));
            items = _ExpiredItems(items, features.GatewayId, policy);

            if (features.HasZoneNames)
            {
                foreach (var zone in zoneObjs)
                {
                    // Every zone without a ZoneName id gets one, whether or not it passed the
                    // filters. So with zone names and at least one zone, the request is never
                    // empty and _GetItems always calls the proxy.
                    if(!items.Any(x => x.Zone == zone.ZoneNumber && x.Id == eDataItemId.ZoneName))
                        items = items.Concat(new DataItemIdentifier(eDataItemId.ZoneName, zone.ZoneNumber));
                }
            }

            // Ids go over the wire as enum names, and Culture is the system culture, which
            // _ProcessReply later stores on each item.
            return new GetDataItemsRequest_V2
            {
                Features = featsDTO,
                Items = items.Select(x => new DataItemIdentifierDTO { Id = x.Id.ToString(), Zone = x.Zone })
                             .ToList(),
                UseCache = useCache,
                Culture = AppEnvirorment._.SystemCultureName
            };
        }

        #endregion


        #region Request Producers

        // From features and zone objects, this method creates plant data items
        private IEnumerable<DataItemIdentifier> _HomeItems(
            PlantFeatures features,
            IEnumerable<Zone> zones)
        {
            // Yields plant-level items first, then a block per zone. With no optional features and
            // zones 1 and 2, it yields GWRealTime, PlantMode, OutdoorTemp, DHWPresent and DHWTemp,
            // then Mode, Status, HeatRequest, Temp, EconomyTemp and HSetPoint for each zone: 17
            // identifiers.
            yield return eDataItemId.GWRealTime.Plant();

            if (features.WeatherProvider != eWeatherProvider.None)
                yield return eDataItemId.PWMinTemp.Plant();

            yield return eDataItemId.PlantMode.Plant();

            yield return eDataItemId.OutdoorTemp.Plant();

            if (features.HasVirtualZones || features.HasAutomaticThermoregulation)
                yield return eDataItemId.OutdoorTempAtm.Plant();

            yield return eDataItemId.DHWPresent.Plant();

            yield return eDataItemId.DHWTemp.Plant();

            // The pilot zone is the lowest-numbered zone of the whole gateway, not of the zones
            // passed in, so pilot-only items appear only when that zone is among them. The read
            // happens lazily, when enumeration reaches this point.
            var pilotZone = Database._.Zones.Where(features.GatewayId).Select(x => x.ZoneNumber).OrderBy(x => x).FirstOrDefault();

            // The following items should always be included for all zones in plant feats even
            // if the plant does not supports them indeed.
            // This is becouse these items used in the features analysis. 
            foreach (var zone in zones)
            {
                var zoneNo = zone.ZoneNumber;

                yield return eDataItemId.Mode.Zone(zoneNo);
                yield return eDataItemId.Status.Zone(zoneNo);
                yield return eDataItemId.HeatRequest.Zone(zoneNo);

                if (features.PreHeatingSupported && zoneNo == pilotZone)
                {
                    yield return eDataItemId.PreHeatingEnabled.Zone(zoneNo);
                    yield return eDataItemId.PreHeatingTemp.Zone(zoneNo);
                }

                if (features.HasZoneNames)
                    yield return eDataItemId.ZoneName.Zone(zoneNo);

                // Virtual zones replace the ordinary temperature and setpoint items with the
                // Virtual group.
                if (features.HasVirtualZones)
                {
                    yield return eDataItemId.VirtualConfig.Zone(zoneNo);
                    yield return eDataItemId.VirtualComfortTemp.Zone(zoneNo);
                    yield return eDataItemId.VirtualReducedTemp.Zone(zoneNo);
                    yield return eDataItemId.VirtualHeatingCurve.Zone(zoneNo);
                    yield return eDataItemId.VirtualHeatingOffset.Zone(zoneNo);
                    yield return eDataItemId.VirtualTempOffset.Zone(zoneNo);
                }
                else
                {
                    yield return eDataItemId.Temp.Zone(zoneNo);
                    yield return eDataItemId.EconomyTemp.Zone(zoneNo);

                    if (features.HasFireplace)
                        yield return eDataItemId.Fireplace.Zone(zoneNo);

                    yield return eDataItemId.HSetPoint.Zone(zoneNo);

                    if (features.HasDistinctHeatCoolSetpoints)
                        yield return eDataItemId.CSetPoint.Zone(zoneNo);

                    if (features.IsPilotSupported && zone.ZoneNumber == pilotZone)
                        yield return eDataItemId.ZoneList.Zone(zoneNo);
                }

                // Thermoregulation items are added per zone in both the virtual and the ordinary
                // branch.
                if (features.HasAutomaticThermoregulation)
                {
                    yield return eDataItemId.SetAutomaticThermoregulation.Zone(zoneNo);
                    yield return eDataItemId.AutoThermoregulationType.Zone(zoneNo);
                    yield return eDataItemId.HeatingCurveSlope.Zone(zoneNo);
                    yield return eDataItemId.HeatingCurveOffset.Zone(zoneNo);
                }
            }
        }

        // From features and zone objects, this method creates all non plant items,
        // excluding home items
        private IEnumerable<DataItemIdentifier> _AllButHomeItems(
            PlantFeatures features,
            IEnumerable<Zone> zones)
        {
            // homeSet is a deferred Distinct rather than a stored set, so each Contains call below
            // re-runs _HomeItems, including its zone read.
            var homeSet = _HomeItems(features, zones).Select(x => x.Id).Distinct();

            // Excludes ids whose semantic is SlowChangingMeasure or Setting, and any id found in
            // the home set.
            Func<eDataItemId, Boolean> isntPlantOrHome = item => item.Semantic() != eDataItemSemantic.SlowChangingMeasure &&
                                                                 item.Semantic() != eDataItemSemantic.Setting &&
                                                                 !homeSet.Contains(item); 

            // Uses RequestableItems even for BSB plants; _CreateGetRequest later narrows the
            // result to the BSB list where needed.
            var items = features.RequestableItems().Where(isntPlantOrHome);

            foreach (var item in items)
            {
                if (item.HasZone())
                {
                    foreach (var zone in zones)
                        yield return item.Zone(zone.ZoneNumber);
                }
                else
                {
                    yield return item.Plant();
                }
            }
        }

        /// <summary>
        /// Maps items one to one with no requestable or expiry filtering; an empty input gives an
        /// empty Items list, which SetItems treats as nothing to send.
        /// </summary>
        private SetDataItemsRequest _CreateSetRequest(IEnumerable<SetDataItem> items, PlantFeatures features, IEnumerable<Zone> zoneObjs)
        {
            var featsDTO = CoreObjMapper._.Map(features, new RemotePlantFeaturesDTO());
            featsDTO.Zones = zoneObjs.Select(x => CoreObjMapper._.Map(x, new ZoneDTO())).ToList();

            var dataItemsRequests = items.Select(x => CoreObjMapper._.Map(x, new SetDataItemDTO())).ToList();

            return new SetDataItemsRequest { Features = featsDTO, Items = dataItemsRequests };
        }

        #endregion

        #endregion
    }
}
