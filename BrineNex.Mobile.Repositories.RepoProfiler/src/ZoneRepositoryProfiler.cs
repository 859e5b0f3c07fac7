/*
 * Times the zone repository's gateway-and-zone-number operations (Remove, TryGet, Get) and the
 * per-gateway Where by running each forwarded call inside a CodePerformanceLogger scope.
 */
using System.Collections.Generic;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Entities.Repos;
using SQLite.Repos;
using UtilsLite.Diagnostics;

namespace BrineNex.Mobile.Repositories.RepoProfiler
{
	public class ZoneRepositoryProfiler : RepositoryProfilerBase<Zone>, IZoneRepository
	{
		public ZoneRepositoryProfiler(IRepository<Zone> decoratedObj) : base(decoratedObj)
		{
		}

		public IZoneRepository DecoratedObj => (IZoneRepository) m_decoratedObj;

		/// <summary>
		/// Zero, negative or unknown zone numbers are passed through as given; any handling or
		/// exception comes from the decorated repository, and the scope is still disposed if it
		/// throws.
		/// </summary>
		public void Remove(string gatewayId, int zoneNumber)
		{
			using (CodePerformanceLogger.Create("Remove(string gatewayId, int zoneNumber)"))
			{
				DecoratedObj.Remove(gatewayId, zoneNumber);
			}
		}

		public IList<Zone> Where(string gatewayId)
		{
			using (CodePerformanceLogger.Create("Where(string gatewayId)"))
			{
				return DecoratedObj.Where(gatewayId);
			}
		}

		public Zone TryGet(string gatewayId, int zoneNumber)
		{
			using (CodePerformanceLogger.Create("TryGet(string gatewayId, int zoneNumber)"))
			{
				return DecoratedObj.TryGet(gatewayId, zoneNumber);
			}
		}

		public Zone Get(string gatewayId, int zoneNumber)
		{
		    using (CodePerformanceLogger.Create("Get(string gatewayId, int zoneNumber)"))
		    {
		        return DecoratedObj.Get(gatewayId, zoneNumber);
		    }
		}
	}
}
