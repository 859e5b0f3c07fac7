/*
 * Decorates a CO2 report repository holding reports keyed by gateway id. TryGet, Get and Remove
 * are forwarded unchanged inside CodePerformanceLogger scopes labelled with their signatures, and
 * the generic members come from RepositoryProfilerBase.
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
    public class CO2ReportRepositoryProfiler : RepositoryProfilerBase<CO2Report>, ICO2ReportRepository
    {
        #region Constructors

        public CO2ReportRepositoryProfiler(IRepository<CO2Report> decoratedObj)
            : base(decoratedObj)
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Cast per access, so the wrapped object must also implement ICO2ReportRepository or each
        /// call below throws InvalidCastException.
        /// </summary>
        public ICO2ReportRepository DecoratedObj
        {
            get
            {
                return (ICO2ReportRepository) m_decoratedObj;
            }
        }

        #endregion

        #region Implementation of ICO2ReportRepository

        public CO2Report TryGet(string gatewayId)
        {
            using (CodePerformanceLogger.Create("TryGet(string gatewayId)"))
            {
                return DecoratedObj.TryGet(gatewayId);
            }
        }

        public CO2Report Get(string gatewayId)
        {
            using (CodePerformanceLogger.Create("Get(string gatewayId)"))
            {
                return DecoratedObj.Get(gatewayId);
            }
        }

        /// <summary>
        /// The boolean result comes straight from the wrapped repository.
        /// </summary>
        public bool Remove(string gatewayId)
        {
            using (CodePerformanceLogger.Create("Remove(string gatewayId)"))
            {
                return DecoratedObj.Remove(gatewayId);
            }
        }

        #endregion
    }
}
