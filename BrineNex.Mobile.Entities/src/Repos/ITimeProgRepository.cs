using System.Collections.Generic;
using BrineNex.Common.TimeProg;
using SQLite.Repos;

namespace BrineNex.Mobile.Entities.Repos
{
    /// <summary>
    /// Provides access to the <c>TimeProg</c> table.
    /// </summary>
    public interface ITimeProgRepository : IRepository<TimeProg>
    {
        /// <summary>
        /// Time programs are keyed by gateway and eProgId, whose numbers are fixed.
        /// </summary>
        void Remove(string gatewayId, eProgId progId);
        TimeProg TryGet(string gatewayId, eProgId progId);
        TimeProg Get(string gatewayId, eProgId progId);
        /// <summary>
        /// Returns every time program of one plant.
        /// </summary>
        IList<TimeProg> Where(string gatewayId);

        /// <summary>Retrieves a time prog or a default empty time prog.</summary>
        /// <param name="gatewayId">The gateway id of the plant.</param>
        /// <param name="progId">The time prog id.</param>
        /// <returns>The time prog identified by the specified plant and time prog id, or a default empty time prog if the time prog is not found.</returns>
        TimeProg GetOrDefault(string gatewayId, eProgId progId);
    }
}
