/*
 * Times the gateway-keyed TryGet and Get of the VmcSynoptic repository, wrapping each forwarded
 * call in a CodePerformanceLogger scope.
 */
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Entities.Repos;
using SQLite.Repos;
using UtilsLite.Diagnostics;

namespace BrineNex.Mobile.Repositories.RepoProfiler
{
	public class VmcSynopticRepositoryProfiler : RepositoryProfilerBase<VmcSynoptic>, IVmcSynopticRepository
	{
		public VmcSynopticRepositoryProfiler(IRepository<VmcSynoptic> decoratedObj) : base(decoratedObj)
		{
		}
		
		public IVmcSynopticRepository DecoratedObj => (IVmcSynopticRepository) m_decoratedObj;

		public VmcSynoptic TryGet(string gatewayId)
		{
			using (CodePerformanceLogger.Create("TryGet(string gatewayId)"))
			{
				// Unlike the geofence wrapper, this calls the IVmcSynopticRepository overload
				// directly, with no cast to IRepository<VmcSynoptic>.
				return DecoratedObj.TryGet(gatewayId);
			}
		}

		public VmcSynoptic Get(string gatewayId)
		{
			using (CodePerformanceLogger.Create("Get(string gatewayId)"))
			{
				return DecoratedObj.Get(gatewayId);
			}
		}
	}
}
