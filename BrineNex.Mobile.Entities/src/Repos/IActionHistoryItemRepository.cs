using SQLite.Repos;
using System;
using System.Collections.Generic;

namespace BrineNex.Mobile.Entities.Repos
{
    /// <summary>
    /// Repository for the <c>ActionHistoryItem</c> table.
    /// </summary>
    public interface IActionHistoryItemRepository : IRepository<ActionHistoryItem>
    {
        /// <summary>Retrieves all entries from the history of a given zone of a plant.</summary>
        /// <param name="gatewayId">Gateway id of the plant.</param>
        /// <param name="zoneNumber">The zone number.</param>
        /// <returns>All entries from the history of the specified zone of the plant.</returns>
        IList<ActionHistoryItem> Where(string gatewayId, int zoneNumber);

        /// <summary>Returns all entries from the global history of a plant.</summary>
        /// <param name="gatewayId">Gateway id of the plant.</param>
        /// <returns>All entries from the global history of a plant.</returns>
        /// <remarks>Entries from the global history are those entries with 
        /// <c>ActionHistoryItem.ZoneNumber = 0</c>.</remarks>
        IList<ActionHistoryItem> Where(string gatewayId);

        /// <summary>
        /// Until the returned object is disposed, Changed is held back; it is then raised once if
        /// anything changed meanwhile.
        /// </summary>
        IDisposable BeginChanging();

        /// <summary>Raised after action history items are added, changed or removed.</summary>
        event EventHandler Changed;
    }
}
