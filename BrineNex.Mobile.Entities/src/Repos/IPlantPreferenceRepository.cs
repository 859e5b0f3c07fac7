using SQLite.Repos;

namespace BrineNex.Mobile.Entities.Repos
{
    /// <summary>
    /// Provides access to the <c>PlantPreference</c> table.
    /// </summary>
    public interface IPlantPreferenceRepository : IRepository<PlantPreference>
    {
        /// <summary>
        /// There is one preference row per gateway.
        /// </summary>
        PlantPreference Get(string gatewayId);
    }
}
