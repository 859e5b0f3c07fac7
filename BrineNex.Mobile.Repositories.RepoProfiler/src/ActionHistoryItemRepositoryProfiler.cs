/*
 * Wraps an action history repository so that its two gateway queries run inside a
 * CodePerformanceLogger scope labelled with the method signature. BeginChanging and the Changed
 * event go straight to the wrapped repository with no scope, and the generic repository calls come
 * from RepositoryProfilerBase, so all calls end at the same wrapped instance.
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
    public class ActionHistoryItemRepositoryProfiler : RepositoryProfilerBase<ActionHistoryItem>, IActionHistoryItemRepository
    {
        #region Constructors

        public ActionHistoryItemRepositoryProfiler(IRepository<ActionHistoryItem> decoratedObj)
            : base(decoratedObj)
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// The base field is cast on every read, so the repository given to the constructor must
        /// also implement IActionHistoryItemRepository or each use throws InvalidCastException.
        /// </summary>
        public IActionHistoryItemRepository DecoratedObj
        {
            get
            {
                return (IActionHistoryItemRepository) m_decoratedObj;
            }
        }

        #endregion

        #region Implementation of IActionHistoryItemRepository

        public IList<ActionHistoryItem> Where(string gatewayId, int zoneNumber)
        {
            using (CodePerformanceLogger.Create("Where(string gatewayId, int zoneNumber)"))
            {
                return DecoratedObj.Where(gatewayId, zoneNumber);
            }
        }

        public IList<ActionHistoryItem> Where(string gatewayId)
        {
            using (CodePerformanceLogger.Create("Where(string gatewayId)"))
            {
                return DecoratedObj.Where(gatewayId);
            }
        }

        /// <summary>
        /// Returns the wrapped repository's disposable unchanged; no logging scope covers either
        /// this call or the lifetime of the returned object.
        /// </summary>
        public IDisposable BeginChanging()
        {
            return DecoratedObj.BeginChanging();
        }

        /// <summary>
        /// Handlers are attached to and removed from the wrapped repository, so the sender they
        /// receive is whatever that repository passes.
        /// </summary>
        public event EventHandler Changed
        {
            add { DecoratedObj.Changed += value; }
            remove { DecoratedObj.Changed -= value; }
        }

        #endregion
    }
}
