/*
 * Adds two lookups and a removal of a plant's data row, keyed by gateway id.
 */
using SQLite.Repos;

namespace BrineNex.Mobile.Entities.Repos
{
    public interface IPlantDataRepository : IRepository<PlantData>
    {
        bool Remove(string gatewayId);
        PlantData TryGet(string gatewayId);
        PlantData Get(string gatewayId);
    }
}
