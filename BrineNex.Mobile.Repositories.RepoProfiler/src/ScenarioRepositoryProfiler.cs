/*
 * Decorates a scenario repository keyed by name, forwarding name lookups, removal and the
 * standard, user-defined and matching queries to the wrapped repository inside
 * CodePerformanceLogger scopes labelled with fixed text. Generic repository members come from
 * RepositoryProfilerBase, so every call reaches the same wrapped instance.
 */
#region

using System.Collections.Generic;
using BrineNex.Common.TimeProg;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Entities.Repos;
using SQLite.Repos;
using UtilsLite.Diagnostics;

#endregion

namespace BrineNex.Mobile.Repositories.RepoProfiler
{
    public class ScenarioRepositoryProfiler : RepositoryProfilerBase<Scenario>, IScenarioRepository
    {
        #region Constructors

        public ScenarioRepositoryProfiler(IRepository<Scenario> decoratedObj)
            : base(decoratedObj)
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Cast on every access, so the object passed to the constructor must also implement
        /// IScenarioRepository or each scenario call throws InvalidCastException.
        /// </summary>
        public IScenarioRepository DecoratedObj
        {
            get
            {
                return (IScenarioRepository) m_decoratedObj;
            }
        }

        #endregion

        #region Implementation of IScenarioRepository

        /// <summary>
        /// Keyed by scenario name; the boolean comes straight from the wrapped repository.
        /// </summary>
        public bool Remove(string name)
        {
            using (CodePerformanceLogger.Create("Remove(string name)"))
            {
                return DecoratedObj.Remove(name);
            }
        }

        public Scenario TryGet(string name)
        {
            using (CodePerformanceLogger.Create("TryGet(string name)"))
            {
                return DecoratedObj.TryGet(name);
            }
        }

        public Scenario Get(string name)
        {
            using (CodePerformanceLogger.Create("Get(string name)"))
            {
                return DecoratedObj.Get(name);
            }
        }

        /// <summary>
        /// Standard, UserDefined and StandardAndUserDefined each open their own scope, so a
        /// combined query is logged as one entry, not as the two separate ones.
        /// </summary>
        public IList<Scenario> Standard()
        {
            using (CodePerformanceLogger.Create("Standard()"))
            {
                return DecoratedObj.Standard();
            }
        }

        public IList<Scenario> UserDefined()
        {
            using (CodePerformanceLogger.Create("UserDefined()"))
            {
                return DecoratedObj.UserDefined();
            }
        }

        /// <summary>
        /// Both weeklyPlan and measurementSystem are passed on untouched; matching is done entirely
        /// by the wrapped repository.
        /// </summary>
        public IList<Scenario> Matching(WeeklyPlan weeklyPlan, eMeasurementSystem measurementSystem)
        {
            using (CodePerformanceLogger.Create("Matching(WeeklyPlan weeklyPlan)"))
            {
                return DecoratedObj.Matching(weeklyPlan, measurementSystem);
            }
        }

        public IList<Scenario> StandardAndUserDefined()
        {
            using (CodePerformanceLogger.Create("StandardAndUserDefined()"))
            {
                return DecoratedObj.StandardAndUserDefined();
            }
        }

        #endregion
    }
}
