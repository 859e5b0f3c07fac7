/*
 * Adds three single-row lookups of consumption settings keyed by gateway id to the generic
 * repository, with no removal by key.
 */
using SQLite.Repos;

namespace BrineNex.Mobile.Entities.Repos
{
    public interface IConsumptionSettingsRepository : IRepository<ConsumptionSettings>
    {
        ConsumptionSettings TryGet(string gatewayId);
        ConsumptionSettings Get(string gatewayId);
        ConsumptionSettings GetOrDefault(string gatewayId);
    }
}
