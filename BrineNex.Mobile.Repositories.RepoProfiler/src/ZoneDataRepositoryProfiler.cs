/*
 * Decorates a zone-data repository, whose entries are addressed by gateway id plus zone number, so
 * that removal, lookups and the per-gateway list are timed. Each method opens a
 * CodePerformanceLogger scope labelled with a signature string, forwards to the decorated
 * IZoneDataRepository and returns its result unchanged; no argument is checked here.
 */
using System.Collections.Generic;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Entities.Repos;
using SQLite.Repos;
using UtilsLite.Diagnostics;

namespace BrineNex.Mobile.Repositories.RepoProfiler
{
	public class ZoneDataRepositoryProfiler : RepositoryProfilerBase<ZoneData>, IZoneDataRepository
	{
		public ZoneDataRepositoryProfiler(IRepository<ZoneData> decoratedObj) : base(decoratedObj)
		{
		}

		/// <summary>
		/// The cast happens on every access, so a decorated object that is not an
		/// IZoneDataRepository throws InvalidCastException at its first call.
		/// </summary>
		public IZoneDataRepository DecoratedObj => (IZoneDataRepository) m_decoratedObj;

		public void Remove(string gatewayId, int zoneNumber)
		{
			using (CodePerformanceLogger.Create("Remove(string gatewayId, int zoneNumber)"))
			{
				DecoratedObj.Remove(gatewayId, zoneNumber);
			}
		}

		public ZoneData TryGet(string gatewayId, int zoneNumber)
		{
			using (CodePerformanceLogger.Create("TryGet(string gatewayId, int zoneNumber)"))
			{
				return DecoratedObj.TryGet(gatewayId, zoneNumber);
			}
		}

		public ZoneData Get(string gatewayId, int zoneNumber)
		{
			using (CodePerformanceLogger.Create("Get(string gatewayId, int zoneNumber)"))
			{
				return DecoratedObj.Get(gatewayId, zoneNumber);
			}
		}

		public ZoneData GetOrDefault(string gatewayId, int zoneNumber)
		{
			using (CodePerformanceLogger.Create("GetOrDefaultGet(string gatewayId, int zoneNumber)"))
			{
				return DecoratedObj.GetOrDefault(gatewayId, zoneNumber);
			}
		}

		public IList<ZoneData> Where(string gatewayId)
		{
			using (CodePerformanceLogger.Create("Where(string gatewayId)"))
			{
				return DecoratedObj.Where(gatewayId);
			}
		}
	}
}
