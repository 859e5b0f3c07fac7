/*
 * Decorates a menu item info repository keyed by gateway id and eMenuItem. Each of its five calls
 * is forwarded unchanged to the wrapped repository inside a CodePerformanceLogger scope with a
 * fixed text label. Generic repository members come from RepositoryProfilerBase, so every call
 * reaches the same wrapped instance.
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
    public class MenuItemInfoProfile : RepositoryProfilerBase<MenuItemInfo>, IMenuItemInfoRepository
    {
        #region Constructors

        public MenuItemInfoProfile(IRepository<MenuItemInfo> decoratedObj)
            : base(decoratedObj)
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// The object passed to the constructor must also implement IMenuItemInfoRepository,
        /// because this cast runs on each call.
        /// </summary>
        public IMenuItemInfoRepository DecoratedObj
        {
            get
            {
                return (IMenuItemInfoRepository) m_decoratedObj;
            }
        }

        #endregion

        #region Implementation of IMenuItemInfoRepository

        /// <summary>
        /// Returns nothing, so removal success is not visible through this wrapper; the scope is
        /// disposed whether the call returns or throws.
        /// </summary>
        public void Remove(string gatewayId, eMenuItem menuItem)
        {
            using (CodePerformanceLogger.Create("Remove(string gatewayId, eMenuItem menuItem)"))
            {
                DecoratedObj.Remove(gatewayId, menuItem);
            }
        }

        public MenuItemInfo Get(string gatewayId, eMenuItem menuItem)
        {
            using (CodePerformanceLogger.Create("Get(string gatewayId, eMenuItem menuItem)"))
            {
                return DecoratedObj.Get(gatewayId, menuItem);
            }
        }

        public MenuItemInfo TryGet(string gatewayId, eMenuItem menuItem)
        {
            using (CodePerformanceLogger.Create("Get(string gatewayId, eMenuItem menuItem)"))
            {
                return DecoratedObj.TryGet(gatewayId, menuItem);
            }
        }

        public IList<MenuItemInfo> Where(string gatewayId)
        {
            using (CodePerformanceLogger.Create("Where(string gatewayId)"))
            {
                return DecoratedObj.Where(gatewayId);
            }
        }

        /// <summary>
        /// The label is fixed text, so menuItems is not enumerated here and reaches the wrapped
        /// repository untouched.
        /// </summary>
        public IList<MenuItemInfo> Where(string gatewayId, IEnumerable<eMenuItem> menuItems)
        {
            using (CodePerformanceLogger.Create("Where(string gatewayId, IEnumerable<eMenuItem> menuItems)"))
            {
                    return DecoratedObj.Where(gatewayId, menuItems);
            }
        }

        #endregion
    }
}
