/*
 * Extends the generic bus error repository with two list queries, both keyed by gateway id.
 */
using SQLite.Repos;
using System.Collections.Generic;

namespace BrineNex.Mobile.Entities.Repos
{
    public interface IBusErrorRepository : IRepository<BusError>
    {
        IList<BusError> Where(string gatewayId);
        IList<BusError> WhereIncludingShim(string gatewayId);
    }
}
