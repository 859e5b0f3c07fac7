/*
 * Adds lookups and a removal of BSB zone data to the generic repository, keyed by gateway id plus
 * zone number; the list query takes the gateway id alone.
 */
using System.Collections.Generic;
using SQLite.Repos;

namespace BrineNex.Mobile.Entities.Repos
{
    /// <summary>
    /// Provides access to the <c>BsbZoneData</c> table.
    /// </summary>
    public interface IBsbZoneDataRepository : IRepository<BsbZoneData>
    {
        void Remove(string gatewayId, int zoneNumber);
        BsbZoneData TryGet(string gatewayId, int zoneNumber);
        BsbZoneData Get(string gatewayId, int zoneNumber);
        IList<BsbZoneData> Where(string gatewayId);
    }
}
