/*
 * Decorates a bus error repository, forwarding its two gateway queries to the wrapped repository
 * inside CodePerformanceLogger scopes labelled with their signatures. All other repository calls
 * come from RepositoryProfilerBase.
 */
#region

using System.Collections.Generic;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Entities.Repos;
using SQLite.Repos;
using UtilsLite.Diagnostics;

#endregion

namespace BrineNex.Mobile.Repositories.RepoProfiler
{
    public class BusErrorRepositoryProfiler : RepositoryProfilerBase<BusError>, IBusErrorRepository
    {
        #region Constructors

        public BusErrorRepositoryProfiler(IRepository<BusError> decoratedObj)
            : base(decoratedObj)
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// The object given to the constructor must also implement IBusErrorRepository, because
        /// this cast runs on each call.
        /// </summary>
        public IBusErrorRepository DecoratedObj
        {
            get
            {
                return (IBusErrorRepository) m_decoratedObj;
            }
        }

        #endregion

        #region Implementation of IBusErrorRepository

        public IList<BusError> Where(string gatewayId)
        {
            using (CodePerformanceLogger.Create("Where(string gatewayId)"))
            {
                return DecoratedObj.Where(gatewayId);
            }
        }

        /// <summary>
        /// Uses its own label, so its cost is logged apart from Where(string gatewayId) even though
        /// both take only a gateway id.
        /// </summary>
        public IList<BusError> WhereIncludingShim(string gatewayId)
        {
            using (CodePerformanceLogger.Create("WhereIncludingShim(string gatewayId)"))
            {
                return DecoratedObj.WhereIncludingShim(gatewayId);
            }
        }

        #endregion
    }
}
