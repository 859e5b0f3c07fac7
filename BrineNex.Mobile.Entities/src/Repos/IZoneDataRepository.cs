using System.Collections.Generic;
using SQLite.Repos;

namespace BrineNex.Mobile.Entities.Repos
{
    /// <summary>
    /// Provides access to the <c>ZoneData</c> table.
    /// </summary>
    public interface IZoneDataRepository : IRepository<ZoneData>
    {
        /// <summary>
        /// Zone data is keyed by gateway and zone number.
        /// </summary>
        void Remove(string gatewayId, int zoneNumber);
        ZoneData TryGet(string gatewayId, int zoneNumber);
        ZoneData Get(string gatewayId, int zoneNumber);

        /// <summary>Retrieves a <c>ZoneData</c> object for the specified plant/zone combination or a default/empty one.</summary>
        /// <param name="gatewayId">Gateway id of the plant.</param>
        /// <param name="zoneNumber">Zone number of the plant to search.</param>
        /// <returns><c>ZoneData</c> for the specified plant/zone combination of a default/empty one.</returns>
        ZoneData GetOrDefault(string gatewayId, int zoneNumber);
        /// <summary>
        /// Returns every zone data row of one plant.
        /// </summary>
        IList<ZoneData> Where(string gatewayId);
    }
}
