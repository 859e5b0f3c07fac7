/*
 * Stores and queries menu item information for each gateway, with each entry identified by gateway
 * id and menu item. Remove, Get and TryGet build a temporary entity only to get its key. The Where
 * queries lock the shared database object, filter by gateway in SQL and convert the fetched rows
 * to entities.
 */
using System.Linq;
using System.Linq.Expressions;
using System.Collections.Generic;

using UtilsLite.Diagnostics;

using SQLite;


using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Repositories.SQLiteDb.DbRecords;
using BrineNex.Mobile.Repositories.SQLiteDb.Infrastructure;
using BrineNex.Mobile.Entities.Repos;
using SQLite.Repos;

namespace BrineNex.Mobile.Repositories.SQLiteDb
{
    internal class MenuItemInfoRepository : RepositoryBase<MenuItemInfo, MenuItemInfoRecord>, IMenuItemInfoRepository
    {
        internal MenuItemInfoRepository(SqlDatabase sqlDatabase, ISqlObjMapper sqlObjMapper, UtilsLite.IClock clock) : base(sqlDatabase, sqlObjMapper, clock) { }

        public void Remove(string gatewayId, eMenuItem menuItem)
        {
            var item = new MenuItemInfo();
            item.GatewayId = gatewayId;
            item.MenuItem = menuItem;

            Remove(item);
        }

        public MenuItemInfo Get(string gatewayId, eMenuItem menuItem)
        {
            var item = new MenuItemInfo();
            item.GatewayId = gatewayId;
            item.MenuItem = menuItem;

            return Get(item.Key);
        }

        public MenuItemInfo TryGet(string gatewayId, eMenuItem menuItem)
        {
            var item = new MenuItemInfo();
            item.GatewayId = gatewayId;
            item.MenuItem = menuItem;

            return TryGet(item.Key);
        }

        public IList<MenuItemInfo> Where(string gatewayId)
        {
            Check.That<PreCondition>().WithId("181123144217").IsNotNull(gatewayId);

            lock (m_database)
            {
                // ToArray runs the SQL query while the lock is held, so _ToEntity works in memory
                // on the records already fetched.
                return _Connection.Query<MenuItemInfoRecord>().Where(rec => rec.GatewayId == gatewayId).ToArray()
                        .Select(rec => _ToEntity(rec)).ToArray();
            }
        }

        public IList<MenuItemInfo> Where(string gatewayId, IEnumerable<eMenuItem> menuItems)
        {
            // The requested menu items go into a hash set. Rows are filtered by gateway in SQL,
            // then kept only if their menu item is in the set. An empty sequence gives an empty
            // list, and a null sequence throws from ToHashSet.
            var items = menuItems.ToHashSet();

            lock (m_database)
            {
                return _Connection.Query<MenuItemInfoRecord>().Where(rec => rec.GatewayId == gatewayId).ToArray()
                        .Where(rec => items.Contains(rec.MenuItem))
                        .Select(rec => _ToEntity(rec)).ToArray();
            }
        }
    }
}
