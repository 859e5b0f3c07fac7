/*
 * Decorates a holiday repository keyed by gateway id, zone number and index. Each of its six
 * lookups and removals is forwarded unchanged to the wrapped repository inside a
 * CodePerformanceLogger scope whose label is the method signature. Results, nulls and exceptions
 * come back exactly as the wrapped repository produces them, because the using block only disposes
 * the scope. The generic repository members come from RepositoryProfilerBase.
 */
#region

using System;
using System.Collections.Generic;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Entities.Repos;
using SQLite.Repos;
using UtilsLite.Diagnostics;

#endregion

namespace BrineNex.Mobile.Repositories.RepoProfiler
{
    public class BsbHolidayRepositoryProfiler : RepositoryProfilerBase<BsbHoliday>, IBsbHolidayRepository
    {
        #region Constructors

        public BsbHolidayRepositoryProfiler(IRepository<BsbHoliday> decoratedObj)
            : base(decoratedObj)
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// The cast runs on each access, so the object passed to the constructor must also
        /// implement IBsbHolidayRepository, or every holiday-specific call throws
        /// InvalidCastException.
        /// </summary>
        public IBsbHolidayRepository DecoratedObj
        {
            get
            {
                return (IBsbHolidayRepository) m_decoratedObj;
            }
        }

        #endregion

        #region Implementation of IBsbHolidayRepository

        /// <summary>
        /// The using block disposes the scope whether Remove returns or throws, so a failed removal
        /// still closes its scope before the exception propagates.
        /// </summary>
        public void Remove(string gatewayId, int zoneNumber, int index)
        {
            using (CodePerformanceLogger.Create("Remove(string gatewayId, int zoneNumber, int index)"))
            {
                DecoratedObj.Remove(gatewayId, zoneNumber, index);
            }
        }

        /// <summary>
        /// TryGet and Get have separate labels, so the two calls can be told apart in the log even
        /// though both take the same key.
        /// </summary>
        public BsbHoliday TryGet(string gatewayId, int zoneNumber, int index)
        {
            using (CodePerformanceLogger.Create("TryGet(string gatewayId, int zoneNumber, int index)"))
            {
                return DecoratedObj.TryGet(gatewayId, zoneNumber, index);
            }
        }

        public BsbHoliday Get(string gatewayId, int zoneNumber, int index)
        {
            using (CodePerformanceLogger.Create("Get(string gatewayId, int zoneNumber, int index)"))
            {
                return DecoratedObj.Get(gatewayId, zoneNumber, index);
            }
        }

        public IList<BsbHoliday> Where(string gatewayId, int zoneNumber)
        {
            using (CodePerformanceLogger.Create("Where(string gatewayId, int zoneNumber)"))
            {
                return DecoratedObj.Where(gatewayId, zoneNumber);
            }
        }

        public IList<BsbHoliday> Where(string gatewayId)
        {
            using (CodePerformanceLogger.Create("Where(string gatewayId)"))
            {
                return DecoratedObj.Where(gatewayId);
            }
        }

        /// <summary>
        /// plantTime is passed on untouched; which holiday counts as active at that moment is
        /// decided entirely by the wrapped repository.
        /// </summary>
        public BsbHoliday TryGetActiveHoliday(string gatewayId, int zoneNumber, DateTime plantTime)
        {
            using (CodePerformanceLogger.Create("TryGetActiveHoliday(string gatewayId, int zoneNumber, DateTime plantTime)"))
            {
                return DecoratedObj.TryGetActiveHoliday(gatewayId, zoneNumber, plantTime);
            }
        }

        #endregion
    }
}
