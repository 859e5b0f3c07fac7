using System;
using System.Collections.Generic;
using SQLite.Repos;

namespace BrineNex.Mobile.Entities.Repos
{
    /// <summary>
    /// Provides access to the <c>DataItem</c> table.
    /// </summary>
    public interface IDataItemRepository : IRepository<DataItem>
    {
        /// <summary>
        /// A data item is keyed by gateway, zone and item id, with zone 0 holding global items.
        /// </summary>
        void Remove(string gatewayId, int zone, eDataItemId itemId);

        /// <summary>Gets the data item, if any, which matches the specified keys.</summary>
        /// <param name="gatewayId">The gateway id, a key element.</param>
        /// <param name="zone">The zone number, a key element.</param>
        /// <param name="itemId">The item id, a key element.</param>
        /// <returns>The data item, if any, which matches the specified keys, otherwise an invalid data item.</returns>
        DataItem Get(string gatewayId, int zone, eDataItemId itemId);

        /// <summary>
        /// Unlike Get, this is the lookup to use when the key may not exist.
        /// </summary>
        DataItem TryGet(string gatewayId, int zone, eDataItemId itemId);

        /// <summary>
        /// Gets all <c>DataItem</c> objects relative to the plant specified by <paramref name="gatewayId"/>,
        /// including the global (zone <c>0</c>) ones.
        /// </summary>
        /// <param name="gatewayId">Gateway id of the plant.</param>
        /// <returns>All data items of the specified plant.</returns>
        IList<DataItem> Where(string gatewayId);
        /// <summary>
        /// Use zone 0 to get only the global items.
        /// </summary>
        IList<DataItem> Where(string gatewayId, int zone);
        IList<DataItem> Where(string gatewayId, IEnumerable<eDataItemId> items);
        /// <summary>
        /// Returns items for this zone number across all plants.
        /// </summary>
        IList<DataItem> Where(int zone);
        /// <summary>
        /// Returns each gateway id that has data items once.
        /// </summary>
        IList<String> DistinctPlants();
        /// <summary>
        /// Returns each gateway and zone pair that has data items once.
        /// </summary>
        IList<Tuple<String, int>> DistinctZones();

        /// <summary>Retrieves data items of heating zones.</summary>
        /// <param name="gatewayId">Gateway id of the plant.</param>
        /// <returns>All data items of the heating zones of <c>gatewayId</c>.</returns>
        IList<DataItem> ZoneItems(string gatewayId);

        /// <summary>Retrieves data items of all heating zones in <b>all plants</b>.</summary>
        /// <returns>All data of the heating zones of all plants.</returns>
        IList<DataItem> ZoneItems();
    }
}
