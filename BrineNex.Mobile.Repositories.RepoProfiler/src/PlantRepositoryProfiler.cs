/*
 * Decorates a plant repository, forwarding lookups by gateway id, by gateway serial and by owning
 * user name to the wrapped repository inside CodePerformanceLogger scopes labelled with their
 * signatures. Generic repository members come from RepositoryProfilerBase.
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
    public class PlantRepositoryProfiler : RepositoryProfilerBase<Plant>, IPlantRepository
    {
        #region Constructors

        public PlantRepositoryProfiler(IRepository<Plant> decoratedObj)
            : base(decoratedObj)
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Cast on every access, so the wrapped object must also implement IPlantRepository or each
        /// plant-specific call throws InvalidCastException.
        /// </summary>
        public IPlantRepository DecoratedObj
        {
            get
            {
                return (IPlantRepository) m_decoratedObj;
            }
        }

        #endregion

        #region Implementation of IPlantRepository

        public Plant TryGet(string gatewayId)
        {
            using (CodePerformanceLogger.Create("TryGet(string gatewayId)"))
            {
                return DecoratedObj.TryGet(gatewayId);
            }
        }

        public Plant Get(string gatewayId)
        {
            using (CodePerformanceLogger.Create("Get(string gatewayId)"))
            {
                return DecoratedObj.Get(gatewayId);
            }
        }

        /// <summary>
        /// Looks up by serial rather than by gateway id; a null result from the wrapped repository
        /// is passed back unchanged.
        /// </summary>
        public Plant TryGetBySerial(string gatewaySerial)
        {
            using (CodePerformanceLogger.Create("TryGetBySerial(string gatewaySerial)"))
            {
                return DecoratedObj.TryGetBySerial(gatewaySerial);
            }
        }

        /// <summary>
        /// The list is whatever the wrapped repository builds for that user name; the label does
        /// not include the name itself.
        /// </summary>
        public IList<Plant> OwnedBy(string userName)
        {
            using (CodePerformanceLogger.Create("OwnedBy(string userName)"))
            {
                return DecoratedObj.OwnedBy(userName);
            }
        }

        #endregion
    }
}
