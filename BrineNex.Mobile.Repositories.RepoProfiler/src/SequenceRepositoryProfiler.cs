/*
 * Decorates a sequence repository with timing: each Where overload opens a CodePerformanceLogger
 * scope named after its signature, forwards the gateway filter to the decorated repository and
 * returns its list as is.
 */
using System.Collections.Generic;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Entities.Repos;
using SQLite.Repos;
using UtilsLite.Diagnostics;

namespace BrineNex.Mobile.Repositories.RepoProfiler
{
	public class SequenceRepositoryProfiler : RepositoryProfilerBase<Sequence>, ISequenceRepository
	{
		public SequenceRepositoryProfiler(IRepository<Sequence> decoratedObj) : base(decoratedObj)
		{
		}

		/// <summary>
		/// The constructor accepts any IRepository&lt;Sequence&gt;, so one lacking
		/// ISequenceRepository fails here with InvalidCastException at the first query, not at
		/// construction.
		/// </summary>
		public ISequenceRepository DecoratedObj => (ISequenceRepository) m_decoratedObj;


		public IList<Sequence> Where(string gatewayId)
		{
			using (CodePerformanceLogger.Create("Where(string gatewayId)"))
			{
				return DecoratedObj.Where(gatewayId);
			}
		}

		public IList<Sequence> Where(string gatewayId, eSequencePeriod period)
		{
			using (CodePerformanceLogger.Create("Where(string gatewayId, eSequencePeriod period)"))
			{
				return DecoratedObj.Where(gatewayId, period);
			}
		}

		public IList<Sequence> Where(string gatewayId, IEnumerable<eSequenceKind> kinds)
		{
			using (CodePerformanceLogger.Create("Where(string gatewayId, IEnumerable<eSequenceKind> kinds)"))
			{
				return DecoratedObj.Where(gatewayId, kinds);
			}
		}
	}
}
