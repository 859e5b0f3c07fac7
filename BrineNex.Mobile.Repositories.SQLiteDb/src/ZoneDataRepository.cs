/*
 * Stores each zone's state as separate DataItem rows in the shared SqlDatabase, keyed by gateway
 * id, zone number and item id, and rebuilds ZoneData objects from those rows. On write, a ZoneData
 * is turned into rows by _DataItems, whose set depends on whether the gateway's plant features
 * report virtual zones. Each row is then compared with the stored row and saved only if it
 * changed. On read, rows are grouped by gateway and zone, and each group goes through _ZoneData,
 * which hands virtual-zone plants to _VirtZoneData. Most public methods lock on the database
 * object; Get and TryUpdate re-enter that lock through TryGet and AddOrUpdate, which C# monitors
 * allow.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BrineNex.Common.TimeProg;
using BrineNex.Common.UnitOfMeasures;
using BrineNex.Mobile.Entities;
using eMeasurementSystem = BrineNex.Mobile.Entities.eMeasurementSystem;
using BrineNex.Mobile.Entities.Infrastructure;
using BrineNex.Mobile.Entities.Repos;
using SQLite.Repos;
using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;
using UtilsLite.Patterns;

namespace BrineNex.Mobile.Repositories.SQLiteDb
{
    internal class ZoneDataRepository : IZoneDataRepository
    {
        private readonly SqlDatabase m_database;
        /// <summary>
        /// Resolved lazily through its _ member; for a virtual zone it names the item id that
        /// carries the zone's knob value, on both the write and the read path.
        /// </summary>
        public readonly LazyInjectable<IVirtualZonesHelper> VirtualZonesHelper = new LazyInjectable<IVirtualZonesHelper>();

        internal ZoneDataRepository(SqlDatabase database)
        {
            // The database is both the store and the lock object for every locked method, so it
            // must be present before any call.
            Check.That<PreCondition>().WithId("190927154659").IsNotNull(database);
            m_database = database;
        }

        #region IRepository

        /// <summary>
        /// Nothing is created here; zone data is kept as rows of the DataItems table.
        /// </summary>
        public void CreateTable()
        {
        }

        public Type EntityType => typeof (ZoneData);

        /// <summary>
        /// Loads the zone's stored rows into a dictionary keyed by ItemId; ToDictionary throws if
        /// two stored rows share an ItemId. Rows with no stored match are inserted. Rows whose
        /// Value and ExpiresOn both equal the stored ones are skipped. Otherwise the stored row is
        /// updated in place, so its other fields stay as they were. Stored rows that _DataItems
        /// does not produce are left untouched.
        /// </summary>
        public void AddOrUpdate(ZoneData entity)
        {
            lock (m_database)
            {
                var dataItems = m_database.DataItems.Where(entity.GatewayId, entity.ZoneNumber).ToDictionary(x => x.ItemId);

                foreach (var itemsToBeSaved in _DataItems(entity).Where(x => x != null))
                {
                    var itemBeingSaved = dataItems.GetValueOrDefault(itemsToBeSaved.ItemId, Null.OfType<DataItem>);

                    if (itemBeingSaved == null)
                    {
                        m_database.DataItems.AddOrUpdate(itemsToBeSaved);
                        continue;
                    }

                    if (itemBeingSaved.Value == itemsToBeSaved.Value && itemBeingSaved.ExpiresOn == itemsToBeSaved.ExpiresOn)
                    {
                        continue;
                    }

                    itemBeingSaved.Value = itemsToBeSaved.Value;
                    itemBeingSaved.ExpiresOn = itemsToBeSaved.ExpiresOn;

                    m_database.DataItems.AddOrUpdate(itemBeingSaved);
                }
            }
        }

        /// <summary>
        /// Deletes every row of the zone and returns true when the sequence fetched for that zone
        /// held any rows.
        /// </summary>
        public bool Remove(ZoneData entity)
        {
            lock (m_database)
            {
                var dataItems = m_database.DataItems.Where(entity.GatewayId, entity.ZoneNumber);

                dataItems.Each(x => m_database.DataItems.Remove(x));

                var result = dataItems.Any();

                return result;
            }
        }

        /// <summary>
        /// The matches are copied into an array before any delete, so the predicate sees ZoneData
        /// rebuilt by All and the enumeration is not changed by the deletes. All takes the same
        /// lock again.
        /// </summary>
        public void RemoveWhere(Func<ZoneData, bool> predicate)
        {
            lock (m_database)
            {
                var removed = All().Where(predicate).ToArray();

                foreach (var item in removed)
                {
                    m_database.DataItems.RemoveWhere(x => x.GatewayId == item.GatewayId && x.Zone == item.ZoneNumber);
                }
            }
        }

        /// <summary>
        /// Each distinct gateway and zone pair among the zone rows becomes one ZoneData, so a zone
        /// with no rows never appears in the list.
        /// </summary>
        public IList<ZoneData> All()
        {
            lock (m_database)
            {
                var result = new List<ZoneData>();

                foreach (var grouping in m_database.DataItems.ZoneItems().GroupBy(x => new
                {
                    x.GatewayId,
                    x.Zone
                }))
                {
                    var zn = _ZoneData(grouping, grouping.Key.GatewayId, grouping.Key.Zone);

                    result.Add(zn);
                }

                return result;
            }
        }

        /// <summary>
        /// The key's string form must be two parts split by '|', for example "A1|3" gives gateway
        /// "A1" and zone 3. A third '|' fails the length check, and a non-numeric zone makes
        /// int.Parse throw. Returns null when the zone has no rows.
        /// </summary>
        public ZoneData TryGet(object primaryKey)
        {
            Check.That<PreCondition>().WithId("190927153241").IsNotNull(primaryKey);

            lock (m_database)
            {
                var strs = primaryKey.ToString().Trim().Split('|');
                Check.That<PreCondition>().WithId("190927153210").IsTrue(strs.Length == 2);

                var gateway = strs[0];
                var zone = int.Parse(strs[1]);

                var dataItems = m_database.DataItems.Where(gateway, zone);

                ZoneData zoneData = null;
                if (dataItems.Any())
                {
                    zoneData = _ZoneData(dataItems, gateway, zone);
                }

                return zoneData;
            }
        }

        /// <summary>
        /// Same lookup as TryGet, but a missing zone breaks the postcondition instead of returning
        /// null.
        /// </summary>
        public ZoneData Get(object primaryKey)
        {
            lock (m_database)
            {
                var result = TryGet(primaryKey);
                Check.That<PostCondition>().WithId("200716175545").IsNotNull(result);
                return result;
            }
        }

        /// <summary>
        /// Read, change and save run under one lock, so no other locked call can interleave. If the
        /// zone has no rows, the action is never called and false is returned.
        /// </summary>
        public bool TryUpdate(object primaryKey, Action<ZoneData> action)
        {
            lock (m_database)
            {
                var target = TryGet(primaryKey);
                if (target == null)
                {
                    return false;
                }

                action(target);

                AddOrUpdate(target);

                return true;
            }
        }

        /// <summary>
        /// Counts distinct zones as reported by DistinctZones, not rows.
        /// </summary>
        public int Count()
        {
            lock (m_database)
            {
                var res = m_database.DataItems.DistinctZones().Count;
                return res;
            }
        }

        /// <summary>
        /// Casts through object so any TRepo type compiles; the cast throws InvalidCastException if
        /// this class is not a TRepo.
        /// </summary>
        public TRepo DownCast<TRepo>() where TRepo : IRepository<ZoneData>
        {
            return (TRepo) (object) this;
        }

        /// <summary>
        /// Only rows with Zone greater than zero are deleted, so rows stored under zone 0 or below
        /// remain. This method does not take the database lock.
        /// </summary>
        public void RemoveAll()
        {
            m_database.DataItems.RemoveWhere(x => x.Zone > 0);
        }

        public IDatastore Database => m_database;

        #endregion

        #region IZoneDataRepository

        public void Remove(string gatewayId, int zoneNumber)
        {
            lock (m_database)
            {
                m_database.DataItems.Where(gatewayId, zoneNumber).Each(x => m_database.DataItems.Remove(x));
            }
        }

        /// <summary>
        /// A throwaway ZoneData is built only to obtain its Key, so the string key is produced by
        /// ZoneData itself rather than assembled here.
        /// </summary>
        public ZoneData TryGet(string gatewayId, int zoneNumber)
        {
            var dummy = new ZoneData
            {GatewayId = gatewayId, ZoneNumber = zoneNumber};
            object key = dummy.Key;

            var zoneSetting = TryGet(key);
            return zoneSetting;
        }

        public ZoneData Get(string gatewayId, int zoneNumber)
        {
            var dummy = new ZoneData
            {GatewayId = gatewayId, ZoneNumber = zoneNumber};
            object key = dummy.Key;

            return Get(key);
        }

        /// <summary>
        /// When the zone has no rows, returns a new ZoneData in Manual mode, with Manual as its
        /// only option. That object is not saved.
        /// </summary>
        public ZoneData GetOrDefault(string gatewayId, int zoneNumber)
        {
            var data = TryGet(gatewayId,zoneNumber);
            if (null!=data)
                return data;

            var newData = new ZoneData
            {
                GatewayId = gatewayId,
                ZoneNumber = zoneNumber,
                Mode = new OptionVariable<eZoneMode>(eZoneMode.Manual, new[] {eZoneMode.Manual})
            };

            return newData;
        }

        /// <summary>
        /// Same grouping as All, limited to the zone rows of one gateway.
        /// </summary>
        public IList<ZoneData> Where(string gatewayId)
        {
            lock (m_database)
            {
                var groupings = m_database.DataItems.ZoneItems(gatewayId).GroupBy(x => new
                {
                    x.GatewayId,
                    x.Zone
                });

                var result = new List<ZoneData>();
                foreach (var grouping in groupings)
                {
                    var zn = _ZoneData(grouping, grouping.Key.GatewayId, grouping.Key.Zone);

                    result.Add(zn);
                }

                return result;
            }
        }

        #endregion

        #region private

        /// <summary>
        /// This is a lazy iterator: PlantFeatures.Get runs when enumeration starts, not when the
        /// method is called. HeatRequest is always yielded first and the Fireplace row always last.
        /// Virtual zones store the knob value under the helper's item id and use the Zone*
        /// temperature ids. Other zones use the plain ComfortTemp and EconomyTemp ids and add
        /// RoomTemp, PilotOn and Deroga rows.
        /// </summary>
        private IEnumerable<DataItem> _DataItems(ZoneData zoneData)
        {
            var key = zoneData.GatewayId;
            var zone = zoneData.ZoneNumber;

            var f = m_database.PlantFeatures.Get(key);

            yield return zoneData.HeatRequest.ToBooleanDataItem().WithKey(key,zone,eDataItemId.HeatRequest);

            if (f.HasVirtualZones)
            {
                var dataItemId = VirtualZonesHelper._.KnobDataItem(key, zone);
                yield return zoneData.VirtComfortTemp.ToDataItem().WithKey(key, zone, dataItemId);

                yield return zoneData.Mode.ToDataItem().WithKey(key, zone, eDataItemId.ZoneMode);
                yield return zoneData.ComfortTemp.ToDataItem().WithKey(key, zone, eDataItemId.ZoneComfortTemp);
                yield return zoneData.EconomyTemp.ToDataItem().WithKey(key, zone, eDataItemId.ZoneEconomyTemp);

                // When the knob id is ZoneComfortTemp or ZoneEconomyTemp, the desired temperature
                // row comes from DesiredRoomTemp. Otherwise it is a read-only copy of the knob
                // value, which matches how _VirtZoneData reads it back.
                if (dataItemId == eDataItemId.ZoneComfortTemp || dataItemId == eDataItemId.ZoneEconomyTemp)
                {
                    yield return zoneData.DesiredRoomTemp.ToReadOnlyDataItem().WithKey(key, zone, eDataItemId.DesiredRoomTemp);
                }
                else
                {
                    yield return zoneData.VirtComfortTemp.ToDataItem().WithKey(key, zone, eDataItemId.DesiredRoomTemp).WithReadOnly(true);
                }
            }
            else
            {
                yield return zoneData.Mode.ToDataItem().WithKey(key, zone, eDataItemId.ZoneMode);
                yield return zoneData.ComfortTemp.ToDataItem().WithKey(key, zone, eDataItemId.ComfortTemp);
                yield return zoneData.EconomyTemp.ToDataItem().WithKey(key, zone, eDataItemId.EconomyTemp);
                yield return zoneData.DesiredRoomTemp.ToReadOnlyDataItem().WithKey(key, zone, eDataItemId.DesiredRoomTemp);
                yield return zoneData.RoomTemp.ToReadOnlyDataItem().WithKey(key, zone, eDataItemId.RoomTemp);
                yield return zoneData.PilotOn.ToBooleanDataItem().WithKey(key, zone, eDataItemId.PilotOn);
                yield return zoneData.Deroga.ToDataItem().WithKey(key, zone, eDataItemId.Deroga);
            }

            // A fireplace deadline is stored as a boolean row whose expiry is the deadline. For
            // example, FireplaceUntil null gives Value 0 and ExpiresOn null, and any set time
            // gives Value 1 with that time.
            yield return new DataItem
            {
                GatewayId = key,
                Zone = zone,
                ItemId = eDataItemId.Fireplace,
                ExpiresOn = zoneData.FireplaceUntil,
                Value = zoneData.FireplaceUntil != null ? 1 : 0,
                Kind = eDataItemKind.Boolean
            };
        }

        /// <summary>
        /// Rebuilds a virtual zone from its rows. RoomTemp is fixed at 0, PilotOn at false and the
        /// system at Metric, and Deroga is left empty because the write path stores no rows for
        /// these. ToDictionary throws if two rows share an ItemId.
        /// </summary>
        private ZoneData _VirtZoneData(IEnumerable<DataItem> items, string gatewayId, int zone)
        {
            var valueDataItemId = VirtualZonesHelper._.KnobDataItem(gatewayId, zone);
            const eMeasurementSystem measurementSystem = eMeasurementSystem.Metric;

            var dictionary = items.ToDictionary(x => x.ItemId);

            var fpDataItem = dictionary.GetValueOrDefault(eDataItemId.Fireplace, Null.OfType<DataItem>);

            var result = new ZoneData
            {
                Mode = dictionary.GetValueOrDefault(eDataItemId.ZoneMode, Null.OfType<DataItem>).ToOptionVariable<eZoneMode>(),
                RoomTemp = 0,
                VirtComfortTemp = dictionary.GetValueOrDefault(valueDataItemId, Null.OfType<DataItem>).ToNumericVariable(),
                ComfortTemp = dictionary.GetValueOrDefault(eDataItemId.ZoneComfortTemp, Null.OfType<DataItem>).ToNumericVariable(),
                EconomyTemp = dictionary.GetValueOrDefault(eDataItemId.ZoneEconomyTemp, Null.OfType<DataItem>).ToNumericVariable(),
                HeatRequest = dictionary.GetValueOrDefault(eDataItemId.HeatRequest, Null.OfType<DataItem>).ToBoolean().ValueOrDefault(),
                PilotOn = false,
                MeasurementSystem = measurementSystem,
                Deroga = new Deroga(),
                GatewayId = gatewayId,
                ZoneNumber = zone,
                FireplaceUntil = fpDataItem?.ExpiresOn
            };

            result.DesiredRoomTemp = result.VirtComfortTemp.Value;
            // Mirrors _DataItems: with a ZoneComfortTemp or ZoneEconomyTemp knob, the desired
            // temperature is read from its own row, with a missing row giving the default.
            // Otherwise it equals the knob value.
            if (valueDataItemId == eDataItemId.ZoneComfortTemp || valueDataItemId == eDataItemId.ZoneEconomyTemp)
            {
                result.DesiredRoomTemp = dictionary.GetValueOrDefault(eDataItemId.DesiredRoomTemp, Null.OfType<DataItem>).ToDouble().ValueOrDefault();
            }
            else
            {
                result.DesiredRoomTemp = result.VirtComfortTemp.Value;
            }

            if (fpDataItem!=null && fpDataItem.IsTruthy())
            {
                result.FireplaceUntil = fpDataItem.ExpiresOn;
            }

            return result;
        }

        /// <summary>
        /// LastUpdate is the oldest LastUpdate among the rows, or the converter's reference time
        /// when there are none. The measurement system is the most frequent one among numeric rows,
        /// defaulting to Metric. For example, three Metric rows and one Imperial row give Metric,
        /// and ties go to the group met first because OrderByDescending is stable.
        /// </summary>
        private ZoneData _ZoneData(IEnumerable<DataItem> items, string gatewayId, int zone)
        {
            var timeRef = items.Any() ? items.Min(x => x.LastUpdate) : DateTimeConverter.Default.TimeReference;
            var measurementSystem = eMeasurementSystem.Metric;
            var grp = items.Where(x => x.Kind == eDataItemKind.Numeric).GroupBy(x => x.MeasurementSystem).OrderByDescending(x => x.Count()).FirstOrDefault();
            if (grp != null)
            {
                measurementSystem = grp.Key;
            }

            // Virtual-zone plants take the other builder, which reports Metric regardless of the
            // majority found above; only LastUpdate is carried over.
            var fRes = m_database.PlantFeatures.Get(gatewayId);
            if (fRes.HasVirtualZones)
            {
                var virtZoneData = _VirtZoneData(items, gatewayId, zone);
                virtZoneData.LastUpdate = timeRef;
                return virtZoneData;
            }

            var dictionary = items.ToDictionary(x => x.ItemId);

            var derogaDataItem = dictionary.GetValueOrDefault(eDataItemId.Deroga, Null.OfType<DataItem>);
            var fpDataItem = dictionary.GetValueOrDefault(eDataItemId.Fireplace, Null.OfType<DataItem>);

            var result = new ZoneData
            {
                Mode = dictionary.GetValueOrDefault(eDataItemId.ZoneMode, Null.OfType<DataItem>).ToOptionVariable<eZoneMode>(),
                RoomTemp = dictionary.GetValueOrDefault(eDataItemId.RoomTemp, Null.OfType<DataItem>).ToDouble().ValueOrDefault(),
                DesiredRoomTemp = dictionary.GetValueOrDefault(eDataItemId.DesiredRoomTemp, Null.OfType<DataItem>).ToDouble().ValueOrDefault(),
                ComfortTemp = dictionary.GetValueOrDefault(eDataItemId.ComfortTemp, Null.OfType<DataItem>).ToNumericVariable(),
                EconomyTemp = dictionary.GetValueOrDefault(eDataItemId.EconomyTemp, Null.OfType<DataItem>).ToNumericVariable(),
                PilotOn = dictionary.GetValueOrDefault(eDataItemId.PilotOn, Null.OfType<DataItem>).ToBoolean().ValueOrDefault(),
                HeatRequest = dictionary.GetValueOrDefault(eDataItemId.HeatRequest, Null.OfType<DataItem>).ToBoolean().ValueOrDefault(),
                LastUpdate = timeRef,
                MeasurementSystem = measurementSystem,
                Deroga = new Deroga(),
                FireplaceUntil = fpDataItem?.ExpiresOn
            };

            // Deroga is filled only when its row exists: Enabled comes from the row's truthiness,
            // Temperature from its Value, and ExpiresOn falls back to the default when the row has
            // none.
            if (derogaDataItem != null)
            {
                result.Deroga.Enabled = derogaDataItem.IsTruthy();
                result.Deroga.Temperature = derogaDataItem.Value;
                result.Deroga.ExpiresOn = derogaDataItem.ExpiresOn.ValueOrDefault();
            }

            if (fpDataItem!=null && fpDataItem.IsTruthy())
            {
                result.FireplaceUntil = fpDataItem.ExpiresOn;
            }

            // Identity comes from the grouping key passed in, not from the rows, so an empty item
            // set still yields the requested gateway and zone.
            result.GatewayId = gatewayId;
            result.ZoneNumber = zone;

            return result;
        }

        #endregion
    }
}
