using System;
using System.Collections.Generic;
using SQLite.Repos;

namespace BrineNex.Mobile.Entities.Repos
{
    /// <summary>
    /// Provides access to the <c>BsbHoliday</c> table.
    /// </summary>
    public interface IBsbHolidayRepository : IRepository<BsbHoliday>
    {
        /// <summary>
        /// A holiday is keyed by gateway, zone and index.
        /// </summary>
        void Remove(string gatewayId, int zoneNumber, int index);
        /// <summary>
        /// Unlike Get, this is the lookup to use when the holiday may be absent.
        /// </summary>
        BsbHoliday TryGet(string gatewayId, int zoneNumber, int index);
        BsbHoliday Get(string gatewayId, int zoneNumber, int index);
        IList<BsbHoliday> Where(string gatewayId, int zoneNumber);
        /// <summary>
        /// Returns the holidays of every zone of the plant.
        /// </summary>
        IList<BsbHoliday> Where(string gatewayId);

        /// <summary>
        /// Tries to find a single active holiday in the specified plant/zone with respect to the specified plant's time.
        /// </summary>
        /// <param name="gatewayId">Gateway id of the plant to search.</param>
        /// <param name="zoneNumber">Zone number of the plant to search.</param>
        /// <param name="plantTime">Current plant time.</param>
        /// <returns>The unique active holiday or <c>null</c> if not found.</returns>
        BsbHoliday TryGetActiveHoliday(string gatewayId, int zoneNumber, DateTime plantTime);
    }
}
