/*
 * Adds two single-row lookups and a removal of a CO2 report, keyed by gateway id.
 */
using SQLite.Repos;

namespace BrineNex.Mobile.Entities.Repos
{
    public interface ICO2ReportRepository : IRepository<CO2Report>
    {
        CO2Report TryGet(string gatewayId);
        CO2Report Get(string gatewayId);
        bool Remove(string gatewayId);
    }
}
