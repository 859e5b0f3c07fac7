/*
 * Decorates a zone data repository keyed by gateway id and zone number, forwarding each
 * zone-specific call to the wrapped repository inside a CodePerformanceLogger scope labelled with
 * the method signature. The generic repository members are inherited from RepositoryProfilerBase
 * and reach the same wrapped instance through the shared base field.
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
    public class BsbZoneDataRepositoryProfiler : RepositoryProfilerBase<BsbZoneData>, IBsbZoneDataRepository
    {
        #region Constructors

        public BsbZoneDataRepositoryProfiler(IRepository<BsbZoneData> decoratedObj)
            : base(decoratedObj)
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Cast per access: a wrapped repository that lacks IBsbZoneDataRepository is accepted by
        /// the constructor but makes each call below throw InvalidCastException.
        /// </summary>
        public IBsbZoneDataRepository DecoratedObj
        {
            get
            {
                return (IBsbZoneDataRepository) m_decoratedObj;
            }
        }

        #endregion

        #region Implementation of IBsbZoneDataRepository

        /// <summary>
        /// Returns nothing, so a caller cannot learn from this wrapper whether a zone was removed;
        /// any exception from the wrapped call still leaves the scope disposed.
        /// </summary>
        public void Remove(string gatewayId, int zoneNumber)
        {
            using (CodePerformanceLogger.Create("Remove(string gatewayId, int zoneNumber)"))
            {
                DecoratedObj.Remove(gatewayId, zoneNumber);
            }
        }

        public BsbZoneData TryGet(string gatewayId, int zoneNumber)
        {
            using (CodePerformanceLogger.Create("TryGet(string gatewayId, int zoneNumber)"))
            {
                return DecoratedObj.TryGet(gatewayId, zoneNumber);
            }
        }

        public BsbZoneData Get(string gatewayId, int zoneNumber)
        {
            using (CodePerformanceLogger.Create("Get(string gatewayId, int zoneNumber)"))
            {
                return DecoratedObj.Get(gatewayId, zoneNumber);
            }
        }

        /// <summary>
        /// The returned list comes straight from the wrapped repository.
        /// </summary>
        public IList<BsbZoneData> Where(string gatewayId)
        {
            using (CodePerformanceLogger.Create("Where(string gatewayId)"))
            {
                return DecoratedObj.Where(gatewayId);
            }
        }

        #endregion
    }
}
