using SQLite.Repos;

namespace BrineNex.Mobile.Entities.Repos
{
    /// <summary>
    /// Provides access to the <c>Geofence</c> table.
    /// </summary>
    public interface IGeofenceRepository : IRepository<Geofence>
    {
    }
}
