/*
 * Decorates a repository of profiles keyed by gateway id. TryGet, Get and Remove are forwarded
 * unchanged inside CodePerformanceLogger scopes labelled with their signatures, and the generic
 * members come from RepositoryProfilerBase.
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
    public class CatProfileRepositoryProfiler : RepositoryProfilerBase<CatProfile>, ICatProfileRepository
    {
        #region Constructors

        public CatProfileRepositoryProfiler(IRepository<CatProfile> decoratedObj)
            : base(decoratedObj)
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// The cast runs on each access, so the wrapped object must also implement
        /// ICatProfileRepository or these calls throw InvalidCastException.
        /// </summary>
        public ICatProfileRepository DecoratedObj
        {
            get
            {
                return (ICatProfileRepository) m_decoratedObj;
            }
        }

        #endregion

        #region Implementation of ICatProfileRepository

        public CatProfile TryGet(string gatewayId)
        {
            using (CodePerformanceLogger.Create("TryGet(string gatewayId)"))
            {
                return DecoratedObj.TryGet(gatewayId);
            }
        }

        public CatProfile Get(string gatewayId)
        {
            using (CodePerformanceLogger.Create("Get(string gatewayId)"))
            {
                return DecoratedObj.Get(gatewayId);
            }
        }

        /// <summary>
        /// The boolean result is the wrapped repository's answer, returned unchanged.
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
