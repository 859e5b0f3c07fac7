/*
 * Stores and queries data items, each identified by gateway id, zone and item id, on top of the
 * shared repository base. Lookups and removal by those three values build a temporary entity only
 * to get its key. Every query locks the shared database object, filters on the SQLite connection,
 * reads the rows into an array and then converts them to entities. Before a record is saved, it
 * takes the measurement system of the plant with the same gateway id.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UtilsLite.Diagnostics;

using SQLite;

using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Entities.Repos;
using BrineNex.Mobile.Repositories.SQLiteDb.DbRecords;
using BrineNex.Mobile.Repositories.SQLiteDb.Infrastructure;

namespace BrineNex.Mobile.Repositories.SQLiteDb
{
    internal class DataItemRepository : RepositoryBase<DataItem, DataItemRecord>, IDataItemRepository
    {
        internal DataItemRepository(SqlDatabase sqlDatabase, ISqlObjMapper sqlObjMapper, UtilsLite.IClock clock) : base(sqlDatabase, sqlObjMapper, clock) { }

        /// <summary>
        /// The base calls this before writing a record. It copies the measurement system of the
        /// plant with the same gateway id into the record; if no such plant is stored, the record
        /// keeps its current value.
        /// </summary>
        override protected void _OnBeforeSaving(DataItemRecord record, DataItem entity)
        {
            var plant = m_database.Plants.TryGet(record.GatewayId);
            if (null != plant)
                record.MeasurementSystem = plant.MeasurementSystem;
        }

        public void Remove(string gatewayId, int zone, eDataItemId itemId)
        {
            // Only the three key fields are set, because the entity is built just to pass it to
            // the base Remove.
            var item = new DataItem
            {
                GatewayId = gatewayId,
                Zone = zone,
                ItemId = itemId
            };

            Remove(item);
        }

        public DataItem Get(string gatewayId, int zone, eDataItemId itemId)
        {
            var item = new DataItem
            {
                GatewayId = gatewayId,
                Zone = zone,
                ItemId = itemId
            };
            return Get(item.Key);
        }

        public DataItem TryGet(string gatewayId, int zone, eDataItemId itemId)
        {
            var item = new DataItem
            {
                GatewayId = gatewayId,
                Zone = zone,
                ItemId = itemId
            };

            return TryGet(item.Key);
        }

        public IList<DataItem> Where(string gatewayId)
        {
            Check.That<PreCondition>().WithId("181123144217").IsNotNull(gatewayId);

            // The lock serializes this query with other calls that lock the same database object.
            // The first ToArray runs the SQL, so _ToEntity runs in memory and is never translated
            // into SQL.
            lock (m_database)
            {
                return _Connection.Query<DataItemRecord>().Where(rec => rec.GatewayId == gatewayId).ToArray()
                        .Select(rec => _ToEntity(rec)).ToArray();
            }
        }

        public IList<DataItem> Where(string gatewayId, int zone)
        {
            // The gateway id must not be empty and the zone must lie in 0..6. Zone 0 is accepted
            // here, but ZoneItems leaves it out.
            Check.That<PreCondition>().WithId("191018102511").IsNotNullOrEmpty(gatewayId)
                .WithId("191018102537").IsTrue(zone >= 0 && zone <= 6);

            lock (m_database)
            {
                return _Connection.Query<DataItemRecord>()
                        .Where(rec => rec.GatewayId == gatewayId && rec.Zone == zone).ToArray()
                        .Select(rec => _ToEntity(rec)).ToArray();
            }
        }

        public IList<DataItem> Where(string gatewayId, IEnumerable<eDataItemId> items)
        {
            // The item ids go into a hash set once, so each row's membership test is quick. The
            // gateway filter runs in SQL and the item filter runs in memory; an empty sequence
            // gives an empty list.
            var itemIds = items.ToHashSet();

            lock (m_database)
            {
                return _Connection.Query<DataItemRecord>().Where(rec => rec.GatewayId == gatewayId).ToArray()
                        .Where(rec => itemIds.Contains(rec.ItemId))
                        .Select(rec => _ToEntity(rec)).ToArray();
            }
        }

        /// <summary>
        /// This overload checks no range and returns items in that zone for every gateway.
        /// </summary>
        public IList<DataItem> Where(int zone)
        {
            lock (m_database)
            {
                return _Connection.Query<DataItemRecord>().Where(rec => rec.Zone == zone).ToArray()
                        .Select(rec => _ToEntity(rec)).ToArray();
            }
        }

        public IList<string> DistinctPlants()
        {
            lock (m_database)
            {
                return _Connection.Query<DataItemRecord>().Select(rec => rec.GatewayId).Distinct().ToArray();
            }
        }

        public IList<Tuple<string, int>> DistinctZones()
        {
            lock (m_database)
            {
                // Each distinct gateway and zone pair becomes a tuple, sorted by gateway id and
                // then by zone. For example, rows (B,1),(A,2),(A,1),(A,1) give (A,1),(A,2),(B,1).
                return _Connection.Query<DataItemRecord>().Select(rec => new { rec.GatewayId, rec.Zone })
                    .Distinct().ToArray().Select(x => Tuple.Create(x.GatewayId, x.Zone))
                    .OrderBy(x => x.Item1).ThenBy(x => x.Item2).ToArray();
            }
        }

        public IList<DataItem> ZoneItems(string gatewayId)
        {
            Check.That<PreCondition>().WithId("191115122005").IsNotNullOrEmpty(gatewayId);

            lock (m_database)
            {
                // Zone > 0 leaves out zone-0 rows. For a gateway with items in zones 0 and 2, only
                // the zone-2 items are returned.
                return _Connection.Query<DataItemRecord>()
                        .Where(rec => rec.GatewayId == gatewayId && rec.Zone > 0).ToArray()
                        .Select(rec => _ToEntity(rec)).ToArray();
            }
        }

        public IList<DataItem> ZoneItems()
        {
            lock (m_database)
            {
                return _Connection.Query<DataItemRecord>().Where(rec => rec.Zone > 0).ToArray()
                        .Select(rec => _ToEntity(rec)).ToArray();
            }
        }
    }
}
