/*
 * Decorates an energy account repository, forwarding its two gateway queries, one of them also
 * filtered by eEnergyAccountPeriod, to the wrapped repository inside CodePerformanceLogger scopes
 * labelled with their signatures. Generic repository members come from RepositoryProfilerBase.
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
    public class EnergyAccountRepositoryProfiler : RepositoryProfilerBase<EnergyAccount>, IEnergyAccountRepository
    {
        #region Constructors

        public EnergyAccountRepositoryProfiler(IRepository<EnergyAccount> decoratedObj)
            : base(decoratedObj)
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// The cast runs per access, so the wrapped object must also implement
        /// IEnergyAccountRepository or each query below throws InvalidCastException.
        /// </summary>
        public IEnergyAccountRepository DecoratedObj
        {
            get
            {
                return (IEnergyAccountRepository) m_decoratedObj;
            }
        }

        #endregion

        #region Implementation of IEnergyAccountRepository

        /// <summary>
        /// The period is passed on untouched; the label names the parameter, not its value.
        /// </summary>
        public IList<EnergyAccount> Where(string gatewayId, eEnergyAccountPeriod period)
        {
            using (CodePerformanceLogger.Create("Where(string gatewayId, eEnergyAccountPeriod period)"))
            {
                return DecoratedObj.Where(gatewayId, period);
            }
        }

        public IList<EnergyAccount> Where(string gatewayId)
        {
            using (CodePerformanceLogger.Create("Where(string gatewayId)"))
            {
                return DecoratedObj.Where(gatewayId);
            }
        }

        #endregion
    }
}
