/*
 * Wraps a geofence repository so that each gateway-keyed lookup runs inside a
 * CodePerformanceLogger scope, then hands the call unchanged to the decorated repository.
 */
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Entities.Repos;
using SQLite.Repos;
using UtilsLite.Diagnostics;

namespace BrineNex.Mobile.Repositories.RepoProfiler
{
	public class GeofenceRepositoryProfiler : RepositoryProfilerBase<Geofence>, IGeofenceRepository
	{
		public GeofenceRepositoryProfiler(IRepository<Geofence> decoratedObj) : base(decoratedObj)
		{
		}

		public IGeofenceRepository DecoratedObj => (IGeofenceRepository) m_decoratedObj;
		
		public Geofence TryGet(string gatewayId)
		{
			using (CodePerformanceLogger.Create("TryGet(string gatewayId)"))
			{
				// The cast routes the call to the IRepository<Geofence> TryGet overload that takes
				// the string key.
				return ((IRepository<Geofence>) DecoratedObj).TryGet(gatewayId);
			}
		}
	  
		public Geofence Get(string gatewayId)
		{
			using (CodePerformanceLogger.Create("Get(string gatewayId)"))
			{
				return ((IRepository<Geofence>) DecoratedObj).Get(gatewayId);
			}
		}
	}
}
