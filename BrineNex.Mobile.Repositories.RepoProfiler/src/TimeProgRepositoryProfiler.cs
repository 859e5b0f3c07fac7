/*
 * Adds timing around time-program repository calls keyed by gateway and eProgId: each method opens
 * a CodePerformanceLogger scope, forwards its arguments unchanged to the decorated
 * ITimeProgRepository and returns its result. The using block disposes the scope after the
 * forwarded call returns or throws, so the measured span covers the whole repository call.
 */
using System.Collections.Generic;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Entities.Repos;
using SQLite.Repos;
using UtilsLite.Diagnostics;

namespace BrineNex.Mobile.Repositories.RepoProfiler
{
	public class TimeProgRepositoryProfiler: RepositoryProfilerBase<TimeProg>, ITimeProgRepository
	{
		/// <summary>
		/// The cast runs on each access; a decorated object that is only an
		/// IRepository&lt;TimeProg&gt; throws InvalidCastException on first use.
		/// </summary>
		public ITimeProgRepository DecoratedObj => (ITimeProgRepository)m_decoratedObj;

		public TimeProgRepositoryProfiler(IRepository<TimeProg> decoratedObj) : base(decoratedObj)
		{
		}

		public void Remove(string gatewayId, eProgId progId)
		{
			using (CodePerformanceLogger.Create("Remove(string gatewayId, eProgId progId)"))
			{
				DecoratedObj.Remove(gatewayId, progId);
			}
		}

		public TimeProg TryGet(string gatewayId, eProgId progId)
		{
			using (CodePerformanceLogger.Create("TryGet(string gatewayId, eProgId progId)"))
			{
				return DecoratedObj.TryGet(gatewayId, progId);
			}
		}

		public TimeProg Get(string gatewayId, eProgId progId)
		{
			using (CodePerformanceLogger.Create("Get(string gatewayId, eProgId progId)"))
			{
				return DecoratedObj.Get(gatewayId, progId);
			}
		}

		public IList<TimeProg> Where(string gatewayId)
		{
			using (CodePerformanceLogger.Create("Where(string gatewayId)"))
			{
				return DecoratedObj.Where(gatewayId);
			}
		}

		public TimeProg GetOrDefault(string gatewayId, eProgId progId)
		{
			using (CodePerformanceLogger.Create("GetOrDefault(string gatewayId, eProgId progId, WeeklyPlan weeklyPlan)"))
			{
				return DecoratedObj.GetOrDefault(gatewayId, progId);
			}
		}
	}
}
