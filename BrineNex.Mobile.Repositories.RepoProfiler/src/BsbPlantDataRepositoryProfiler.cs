#region

using System.Collections.Generic;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Entities.Repos;
using SQLite.Repos;
using UtilsLite.Diagnostics;

#endregion

namespace BrineNex.Mobile.Repositories.RepoProfiler
{
    /// <summary>
    /// Decorator that times plant data lookups and removals by gateway id.
    /// </summary>
    public class BsbPlantDataRepositoryProfiler : RepositoryProfilerBase<BsbPlantData>, IBsbPlantDataRepository
    {
        #region Constructors

        public BsbPlantDataRepositoryProfiler(IRepository<BsbPlantData> decoratedObj)
            : base(decoratedObj)
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// This cast is evaluated on each property read. A mismatched wrapped type fails at first
        /// use.
        /// </summary>
        public IBsbPlantDataRepository DecoratedObj
        {
            get { return (IBsbPlantDataRepository) m_decoratedObj; }
        }

        #endregion

        #region Implementation of IBsbPlantDataRepository

        /// <summary>
        /// The inner repository's boolean result is returned untouched to the caller.
        /// </summary>
        public bool Remove(string gatewayId)
        {
            using (CodePerformanceLogger.Create("Remove(string gatewayId)"))
            {
                return DecoratedObj.Remove(gatewayId);
            }
        }

        public BsbPlantData TryGet(string gatewayId)
        {
            using (CodePerformanceLogger.Create("TryGet(string gatewayId)"))
            {
                return DecoratedObj.TryGet(gatewayId);
            }
        }

        /// <summary>
        /// This method times under the "Get" label and returns whatever DecoratedObj.Get gives
        /// for this key.
        /// </summary>
        public BsbPlantData Get(string gatewayId)
        {
            using (CodePerformanceLogger.Create("Get(string gatewayId)"))
            {
                // DecoratedObj is typed as the plant data repository, so this resolves to
                // Get(string gatewayId) and keeps the inner Get contract.
                return DecoratedObj.Get(gatewayId);
            }
        }

        #endregion
    }
}
