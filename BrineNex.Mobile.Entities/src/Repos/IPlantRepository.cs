using System.Collections.Generic;
using SQLite.Repos;

namespace BrineNex.Mobile.Entities.Repos
{
    /// <summary>
    /// Provides access to the <c>Plant</c> table.
    /// </summary>
    public interface IPlantRepository : IRepository<Plant>
    {
        Plant TryGet(string gatewayId);
        Plant Get(string gatewayId);

        /// <summary>>
        /// Attempts to find a plant by its serial.
        /// </summary>
        /// <param name="gatewaySerial">Gateway serial of the plant.</param>
        /// <returns>A valid plant if the serial number matches, othwerwise an invalid plant.</returns>
        Plant TryGetBySerial(string gatewaySerial);
        /// <summary>
        /// Returns the plants listed under the given user name.
        /// </summary>
        IList<Plant> OwnedBy(string userName);
    }
}
