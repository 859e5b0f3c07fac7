/*
 * Keeps per-plant menu item settings on the generic repository, each keyed by gateway id plus an
 * eMenuItem; the single lookups and the removal take both keys.
 */
using SQLite.Repos;
using System.Collections.Generic;

namespace BrineNex.Mobile.Entities.Repos
{
    /// <summary>
    /// Provides access to the <c>MenuItemInfo</c> table.
    /// </summary>
    public interface IMenuItemInfoRepository : IRepository<MenuItemInfo>
    {
        void Remove(string gatewayId, eMenuItem menuItem);
        MenuItemInfo Get(string gatewayId, eMenuItem menuItem);
        MenuItemInfo TryGet(string gatewayId, eMenuItem menuItem);
        IList<MenuItemInfo> Where(string gatewayId);
        /// <summary>
        /// This overload narrows the plant's list to only the menu items passed in.
        /// </summary>
        IList<MenuItemInfo> Where(string gatewayId, IEnumerable<eMenuItem> menuItems);
    }
}
