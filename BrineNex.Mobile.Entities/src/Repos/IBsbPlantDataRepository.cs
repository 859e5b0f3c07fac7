using SQLite.Repos;

namespace BrineNex.Mobile.Entities.Repos
{
    /// <summary>
    /// Provides access to the <c>BsbPlantData</c> table.
    /// </summary>
    public interface IBsbPlantDataRepository : IRepository<BsbPlantData>
    {
        /// <summary>
        /// The result reports whether a row for the gateway was removed.
        /// </summary>
        bool Remove(string gatewayId);
        BsbPlantData TryGet(string gatewayId);
        /// <summary>
        /// Keyed by gateway id alone, so there is one row per plant.
        /// </summary>
        BsbPlantData Get(string gatewayId);
    }
}
