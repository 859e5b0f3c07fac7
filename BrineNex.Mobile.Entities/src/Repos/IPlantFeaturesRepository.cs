/*
 * Adds three lookups of a plant's features by gateway id, with no removal by key.
 */
using SQLite.Repos;

namespace BrineNex.Mobile.Entities.Repos
{
    public interface IPlantFeaturesRepository : IRepository<PlantFeatures>
    {
        PlantFeatures TryGet(string gatewayId);
        PlantFeatures Get(string gatewayId);
        PlantFeatures GetOrDefault(string gatewayId);
    }
}
