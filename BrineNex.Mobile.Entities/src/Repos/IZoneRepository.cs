using System.Collections.Generic;
using SQLite.Repos;

namespace BrineNex.Mobile.Entities.Repos
{
    /// <summary>
    /// Provides access to the <c>Zone</c> table.
    /// </summary>
    public interface IZoneRepository : IRepository<Zone>
    {
        /// <summary>
        /// Zones are keyed by gateway and zone number.
        /// </summary>
        void Remove(string gatewayId, int zoneNumber);
        IList<Zone> Where(string gatewayId);

        /// <summary>Tries to find an expected zone.</summary>
        /// <param name="gatewayId">Gateway id of the zone.</param>
        /// <param name="zoneNumber">Zone number.</param>
        /// <returns>A valid zone if found, otherwise an invalid zone.</returns>
        Zone TryGet(string gatewayId, int zoneNumber);

        /// <summary>Expects to find a valid zone in the database.</summary>
        /// <param name="gatewayId">Gateway id of the zone.</param>
        /// <param name="zoneNumber">Zone number.</param>
        /// <returns>A valid zone.</returns>
        Zone Get(string gatewayId, int zoneNumber);
    }
}
