/*
 * Decorates a plant data repository keyed by gateway id, forwarding Remove, TryGet and Get to the
 * wrapped repository inside CodePerformanceLogger scopes labelled with their signatures. The
 * generic members come from RepositoryProfilerBase.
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
    public class PlantDataRepositoryProfiler : RepositoryProfilerBase<PlantData>, IPlantDataRepository
    {
        #region Constructors

        public PlantDataRepositoryProfiler(IRepository<PlantData> decoratedObj)
            : base(decoratedObj)
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Cast per access, so the wrapped object must also implement IPlantDataRepository or each
        /// call below throws InvalidCastException.
        /// </summary>
        public IPlantDataRepository DecoratedObj
        {
            get
            {
                return (IPlantDataRepository) m_decoratedObj;
            }
        }

        #endregion

        #region Implementation of IPlantDataRepository

        /// <summary>
        /// Returns the wrapped repository's boolean unchanged; the scope closes before the value
        /// reaches the caller.
        /// </summary>
        public bool Remove(string gatewayId)
        {
            using (CodePerformanceLogger.Create("Remove(string gatewayId)"))
            {
                return DecoratedObj.Remove(gatewayId);
            }
        }

        public PlantData TryGet(string gatewayId)
        {
            using (CodePerformanceLogger.Create("TryGet(string gatewayId)"))
            {
                return DecoratedObj.TryGet(gatewayId);
            }
        }


        public PlantData Get(string gatewayId)
        {
            using (CodePerformanceLogger.Create("Get(string gatewayId)"))
            {
                return DecoratedObj.Get(gatewayId);
            }
        }

        #endregion
    }
}
