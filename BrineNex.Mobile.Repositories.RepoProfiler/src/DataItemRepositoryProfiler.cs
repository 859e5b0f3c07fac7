/*
 * Decorates a data item repository queried by gateway id, zone number and item id. Unlike most
 * sibling wrappers, it builds each scope label with string.Format from the actual arguments, so
 * every log entry carries the concrete key; Get("gw1", 2, x), for example, yields a label starting
 * "Get(gw1, 2, ". The label is built before the wrapped call, so the formatting cost is paid even
 * when the call then fails. Generic repository members come from RepositoryProfilerBase.
 */
#region

using System;
using System.Collections.Generic;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Entities.Repos;
using SQLite.Repos;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;

#endregion

namespace BrineNex.Mobile.Repositories.RepoProfiler
{
    public class DataItemRepositoryProfiler : RepositoryProfilerBase<DataItem>, IDataItemRepository
    {
        #region Constructors

        public DataItemRepositoryProfiler(IRepository<DataItem> decoratedObj)
            : base(decoratedObj)
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Cast on every access; the object passed to the constructor must also implement
        /// IDataItemRepository, or each data item call throws InvalidCastException.
        /// </summary>
        public IDataItemRepository DecoratedObj
        {
            get
            {
                return (IDataItemRepository) m_decoratedObj;
            }
        }

        #endregion

        #region Implementation of IDataItemRepository

        public void Remove(string gatewayId, int zone, eDataItemId itemId)
        {
            // An eDataItemId formats as its member name, so the label shows the item by name
            // rather than by number.
            using (CodePerformanceLogger.Create(string.Format("Remove({0}, {1}, {2})", gatewayId, zone, itemId)))
            {
                DecoratedObj.Remove(gatewayId, zone, itemId);
            }
        }

        public DataItem Get(string gatewayId, int zone, eDataItemId itemId)
        {
            using (CodePerformanceLogger.Create(string.Format("Get({0}, {1}, {2})", gatewayId, zone, itemId)))
            {
                return DecoratedObj.Get(gatewayId, zone, itemId);
            }
        }

        public DataItem TryGet(string gatewayId, int zone, eDataItemId itemId)
        {
            using (CodePerformanceLogger.Create(string.Format("TryGet({0}, {1}, {2})", gatewayId, zone, itemId)))
            {
                return DecoratedObj.TryGet(gatewayId, zone, itemId);
            }
        }

        public IList<DataItem> Where(string gatewayId)
        {
            using (CodePerformanceLogger.Create(string.Format("Where({0})", gatewayId)))
            {
                return DecoratedObj.Where(gatewayId);
            }
        }

        public IList<DataItem> Where(string gatewayId, int zone)
        {
            using (CodePerformanceLogger.Create(string.Format("Where({0}, {1})", gatewayId, zone)))
            {
                return DecoratedObj.Where(gatewayId, zone);
            }
        }

        /// <summary>
        /// ToCommaSeparatedString runs over items to build the label before the same sequence is
        /// passed to the wrapped Where, so the sequence is read here as well as by the wrapped
        /// repository.
        /// </summary>
        public IList<DataItem> Where(string gatewayId, IEnumerable<eDataItemId> items)
        {
            using (CodePerformanceLogger.Create(string.Format("Where({0}, {1})", gatewayId, items.ToCommaSeparatedString())))
            {
                return DecoratedObj.Where(gatewayId, items);
            }
        }

        /// <summary>
        /// Filters by zone alone across all gateways; the label carries only the zone value.
        /// </summary>
        public IList<DataItem> Where(int zone)
        {
            using (CodePerformanceLogger.Create(string.Format("Where({0}", zone)))
            {
                return DecoratedObj.Where(zone);
            }
        }

        public IList<string> DistinctPlants()
        {
            using (CodePerformanceLogger.Create("DistinctPlants()"))
            {
                return DecoratedObj.DistinctPlants();
            }
        }

        /// <summary>
        /// Each tuple pairs a gateway id with a zone number, as produced by the wrapped repository.
        /// </summary>
        public IList<Tuple<string, int>> DistinctZones()
        {
            using (CodePerformanceLogger.Create("DistinctZones()"))
            {
                return DecoratedObj.DistinctZones();
            }
        }

        public IList<DataItem> ZoneItems(string gatewayId)
        {
            using (CodePerformanceLogger.Create(string.Format("ZoneItems({0})", gatewayId)))
            {
                return DecoratedObj.ZoneItems(gatewayId);
            }
        }

        /// <summary>
        /// string.Format with no arguments returns the format text, so this label is fixed, unlike
        /// the gateway overload above.
        /// </summary>
        public IList<DataItem> ZoneItems()
        {
            using (CodePerformanceLogger.Create(string.Format("ZoneItems()")))
            {
                return DecoratedObj.ZoneItems();
            }
        }

        #endregion
    }
}
