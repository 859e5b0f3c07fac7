/*
 * Stores each gateway's plant settings and readings as separate data item rows in zone 0 of the
 * shared SqlDatabase, not in a table of its own. Writing splits a PlantData into one item per
 * field through _DataItems, and only items that are new or whose value, options or expiry differ
 * are written. Reading selects zone 0 items by gateway and rebuilds the PlantData through
 * _PlantData. All public operations except CreateTable, EntityType, DownCast, RemoveAll and
 * Database lock the database instance itself. Get, TryUpdate and RemoveWhere call other locking
 * members while holding that lock, which works because Monitor locks are reentrant.
 */
namespace BrineNex.Mobile.Repositories.SQLiteDb
{
    using BrineNex.Mobile.Entities;
    using BrineNex.Mobile.Entities.Infrastructure;
    using BrineNex.Mobile.Entities.Repos;
    using SQLite.Repos;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using UtilsLite;
    using UtilsLite.Diagnostics;
    using UtilsLite.Extensions;

    /// <summary>
    /// Plant data repository, stored as data items
    /// </summary>
    internal class PlantDataRepository : IPlantDataRepository
    {
        /// <summary>
        /// Constructor
        /// </summary>
        internal PlantDataRepository(SqlDatabase database)
        {
            // Fails through the Check precondition when database is null, so m_database can be
            // dereferenced and locked everywhere else.
            Check.That<PreCondition>().WithId("190927154714").IsNotNull(database);

            m_database = database;
        }

        #region API members

        public bool Remove(string gatewayId)
        {
            Check.That<PreCondition>().WithId("710201001148").IsNotNullOrEmpty(gatewayId);

            lock (m_database)
            {
                // Remove measured data items
                var items = m_database
                    .DataItems
                    .Where(gatewayId, 0);

                foreach (var item in items)
                {
                    m_database.DataItems.Remove(item);
                }

                return items.Any();
            }
        }

        public PlantData TryGet(string gatewayId)
        {
            // The cast to object selects the IRepository overload instead of recursing into this
            // method.
            return TryGet((object)gatewayId);
        }

        public PlantData Get(string gatewayId)
        {
            return Get((object)gatewayId);
        }

        #endregion API members

        #region IRepository members

        /// <summary>
        /// Left empty because plant data has no table of its own and lives in the DataItems store.
        /// </summary>
        public void CreateTable()
        {
        }

        public Type EntityType
        {
            get
            {
                return typeof(PlantData);
            }
        }

        public void AddOrUpdate(PlantData entity)
        {
            lock (m_database)
            {
                // ToDictionary throws if two stored zone 0 items for this gateway share an ItemId.
                var itemsById = m_database
                    .DataItems
                    .Where(entity.GatewayId, 0)
                    .ToDictionary(
                        x => x.ItemId);

                // Null items are skipped, so a field that converts to null is neither added nor
                // cleared in the store.
                foreach (var item in _DataItems(entity).Where(x => x != null))
                {
                    var existingItem = itemsById.GetValueOrDefault(item.ItemId);

                    // Add
                    if (existingItem == null)
                    {
                        m_database.DataItems.AddOrUpdate(item);
                        continue;
                    }

                    // Update value?
                    if (existingItem.Value == item.Value && !_OptionsChanged(existingItem, item))
                    {
                        var existingExpiresOn = existingItem.ExpiresOn;
                        var newExpiresOn = item.ExpiresOn;

                        // With the value and options unchanged, the write is skipped only when
                        // expiry also matches; a holiday item that stays at 1 but gets a new end
                        // date is still rewritten.
                        if (existingExpiresOn == newExpiresOn)
                        {
                            continue;
                        }
                    }

                    // Update
                    existingItem.Value = item.Value;
                    existingItem.Options = item.Options;
                    existingItem.ExpiresOn = item.ExpiresOn;

                    // The stored item is updated in place rather than replaced by the new one, so
                    // it keeps its existing instance.
                    m_database.DataItems.AddOrUpdate(existingItem);
                }
            }
        }

        /// <summary>
        /// Yields nine zone 0 items: five settings through ToDataItem, two measured temperatures
        /// through ToReadOnlyDataItem, and two booleans. Weather is not among them, so AddOrUpdate
        /// leaves any stored weather item untouched.
        /// </summary>
        private static IEnumerable<DataItem> _DataItems(PlantData plantData)
        {
            yield return plantData.PlantMode.ToDataItem().WithKey(plantData.GatewayId, 0, eDataItemId.PlantMode);
            yield return plantData.DhwMode.ToDataItem().WithKey(plantData.GatewayId, 0, eDataItemId.DHWMode);
            yield return plantData.DhwComfortTemp.ToDataItem().WithKey(plantData.GatewayId, 0, eDataItemId.DHWComfortTemperature);
            yield return plantData.DhwTimeProgComfortTemp.ToDataItem().WithKey(plantData.GatewayId, 0, eDataItemId.DHWTimeProgComfortTemperature);
            yield return plantData.DhwTimeProgEconomyTemp.ToDataItem().WithKey(plantData.GatewayId, 0, eDataItemId.DHWTimeProgEconomyTemperature);

            yield return plantData.DhwStorageTemperature.ToReadOnlyDataItem().WithKey(plantData.GatewayId, 0, eDataItemId.DHWStorageTemperature);
            yield return plantData.OutsideTemp.ToReadOnlyDataItem().WithKey(plantData.GatewayId, 0, eDataItemId.OutsideTemperature);

            yield return plantData.AutomaticThermoregulation.ToBooleanDataItem().WithKey(plantData.GatewayId, 0, eDataItemId.AutomaticThermoregulation);
            // HolidayUntil is encoded as a boolean whose value is 1 when a date is set and 0
            // otherwise, with the date carried in ExpiresOn; _PlantData reverses this.
            yield return new DataItem
            {
                GatewayId = plantData.GatewayId,
                Zone = 0,
                ItemId = eDataItemId.HolidayStatus,
                ExpiresOn = plantData.HolidayUntil,
                Kind = eDataItemKind.Boolean,
                Value = plantData.HolidayUntil.HasValue ? 1 : 0,
            };
        }

        /// <summary>
        /// The options are compared after sorting, so the order does not matter but repeats do:
        /// {2,1} equals {1,2}, but {1,1,2} differs from {1,2}.
        /// </summary>
        private static bool _OptionsChanged(DataItem existing, DataItem dataItem)
        {
            var existingOptions = existing.Options.EmptyIfNull()
                .OrderBy(x => x);

            var newOptions = dataItem.Options.EmptyIfNull()
                .OrderBy(x => x);

            return !existingOptions.SequenceEqual(newOptions);
        }

        /// <summary>
        /// Unlike Remove(string), this filters by gateway only, without the zone argument.
        /// </summary>
        public bool Remove(PlantData entity)
        {
            lock (m_database)
            {
                // Get data items to remove
                var items = m_database
                    .DataItems
                    .Where(entity.GatewayId);

                // Remove data items
                items.Each(x =>
                    {
                        m_database.DataItems.Remove(x);
                    });

                return items.Any();
            }
        }

        public void RemoveWhere(Func<PlantData, bool> predicate)
        {
            lock (m_database)
            {
                // Get plant data items to remove
                var plantDatas = All()
                    .Where(predicate)
                    .ToArray();

                // Remove them
                foreach (var plantData in plantDatas)
                {
                    // Removes every item of the matched gateway, whatever its zone, even though
                    // All only built plants from zone 0 items.
                    m_database
                        .DataItems
                        .RemoveWhere(x => x.GatewayId == plantData.GatewayId);
                }
            }
        }

        public IList<PlantData> All()
        {
            lock (m_database)
            {
                var list = new List<PlantData>();

                // Only zone 0 items are grouped here by gateway, as in TryGet, so non-zero zone
                // items do not feed into each plant.
                foreach (var grouping in m_database.DataItems.All().Where(x => x.Zone == 0).GroupBy(x => x.GatewayId))
                {
                    var plantData = _PlantData(
                        grouping,
                        gatewayId: grouping.Key);

                    list.Add(plantData);
                }

                return list;
            }
        }

        public PlantData TryGet(object primaryKey)
        {
            Check.That<PreCondition>().WithId("190927123048").IsNotNull(primaryKey);

            lock (m_database)
            {
                var gatewayId = primaryKey.ToString().Trim();

                var items = m_database
                    .DataItems
                    .Where(gatewayId, 0);

                // Build plant data
                PlantData plantData = null;

                if (items.Any())
                {
                    plantData = _PlantData(
                        items,
                        gatewayId: gatewayId);
                }

                return plantData;
            }
        }

        /// <summary>
        /// If TryGet finds no items, the PostCondition check fails instead of returning null.
        /// </summary>
        public PlantData Get(object primaryKey)
        {
            lock (m_database)
            {
                var value = TryGet(primaryKey);
                Check.That<PostCondition>().WithId("190927123924").IsNotNull(value);

                return value;
            }
        }

        /// <summary>
        /// Returns false without calling action when the gateway has no plant data. Otherwise the
        /// changed entity goes through AddOrUpdate, which writes only the items that differ.
        /// </summary>
        public bool TryUpdate(object primaryKey, Action<PlantData> action)
        {
            lock (m_database)
            {
                var value = TryGet(primaryKey);
                if (value == null)
                {
                    return false;
                }

                action(value);
                AddOrUpdate(value);

                return true;
            }
        }

        public int Count()
        {
            lock (m_database)
            {
                return m_database
                    .DataItems
                    .DistinctPlants()
                    .Count;
            }
        }

        public TRepo DownCast<TRepo>()
            where TRepo : IRepository<PlantData>
        {
            // The cast goes through object because C# does not allow a direct cast from a class to
            // a type parameter. It throws InvalidCastException when this does not implement TRepo.
            return (TRepo)(object)this;
        }

        public void RemoveAll()
        {
            // Deletes zone 0 items for every gateway and, unlike the other writers, does not take
            // the database lock.
            m_database.DataItems.RemoveWhere(x => x.Zone == 0);
        }

        public IDatastore Database
        {
            get
            {
                return m_database;
            }
        }

        private static PlantData _PlantData(IEnumerable<DataItem> items, string gatewayId)
        {
            // The time reference stays as LastUpdate when there are no items.
            var lastUpdate = DateTimeConverter.Default.TimeReference;

            var measurementSystem = eMeasurementSystem.Metric ;

            if (items.Any())
            {
                // The earliest LastUpdate is used, so the plant is reported as old as its stalest
                // item: items updated at 10:00 and 10:05 give 10:00.
                lastUpdate = items
                    .Select(x => x.LastUpdate)
                    .Min();

                // Picks the measurement system shared by the most numeric items. For example, five
                // Metric and two Imperial items give Metric. On a tie, the group GroupBy produced
                // first wins because OrderByDescending is stable. Metric stays when there are no
                // numeric items.
                var existingItemGroup = items
                        .Where(x => x.Kind == eDataItemKind.Numeric)
                        .GroupBy(x => x.MeasurementSystem)
                        .OrderByDescending(x => x.Count()) // the bigger group will be returned first
                        .FirstOrDefault();
                if (existingItemGroup != null)
                {
                    measurementSystem = existingItemGroup.Key;
                }
            }

            // Build plant data
            var itemsById = items
                .ToDictionary(x => x.ItemId);

            // The stored numeric value is truncated to int, then narrowed to byte, before becoming
            // an eWeather.
            var weather = (eWeather)(byte)(int)itemsById.GetValueOrDefault(eDataItemId.WeatherPrediction).ToDouble().ValueOrDefault();
            var holdayStatus = itemsById.GetValueOrDefault(eDataItemId.HolidayStatus);

            var plantData = new PlantData
            {
                PlantMode = itemsById.GetValueOrDefault(eDataItemId.PlantMode).ToOptionVariable<ePlantMode>(),
                AutomaticThermoregulation = itemsById.GetValueOrDefault(eDataItemId.AutomaticThermoregulation).IsTruthy(),
                DhwMode = itemsById.GetValueOrDefault(eDataItemId.DHWMode).ToOptionVariable<eDhwMode>(),
                DhwComfortTemp = itemsById.GetValueOrDefault(eDataItemId.DHWComfortTemperature).ToNumericVariable(),
                OutsideTemp = itemsById.GetValueOrDefault(eDataItemId.OutsideTemperature).ToDouble(),
                DhwStorageTemperature = itemsById.GetValueOrDefault(eDataItemId.DHWStorageTemperature).ToDouble(),
                DhwTimeProgComfortTemp = itemsById.GetValueOrDefault(eDataItemId.DHWTimeProgComfortTemperature).ToNumericVariable(),
                DhwTimeProgEconomyTemp = itemsById.GetValueOrDefault(eDataItemId.DHWTimeProgEconomyTemperature).ToNumericVariable(),
                Weather = weather,
                LastUpdate = lastUpdate,
                MeasurementSystem = measurementSystem,
                HolidayUntil = null,
            };

            // HolidayUntil stays null unless a holiday item exists and is truthy; its expiry then
            // becomes the holiday end.
            if (holdayStatus != null && holdayStatus.IsTruthy())
            {
                plantData.HolidayUntil = holdayStatus.ExpiresOn;
            }

            // The gateway comes from the argument rather than from the items, so TryGet's trimmed
            // key is what the caller sees.
            plantData.GatewayId = gatewayId;

            return plantData;
        }

        #endregion IRepository members

        #region Fields

        /// <summary>
        /// It is both the data store and the lock object for every synchronized operation here.
        /// </summary>
        private readonly SqlDatabase m_database;
        
        #endregion Fields
    }
}
