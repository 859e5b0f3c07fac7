/*
 * Reads remote control data stored for each gateway. Both lookups cast the string id to object so
 * that the call goes to the base overload and does not recurse into the string one.
 */
using System.Linq.Expressions;

using UtilsLite.Diagnostics;

using SQLite;

using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Repositories.SQLiteDb.DbRecords;
using BrineNex.Mobile.Repositories.SQLiteDb.Infrastructure;
using BrineNex.Mobile.Entities.Repos;
using SQLite.Repos;

namespace BrineNex.Mobile.Repositories.SQLiteDb
{
    internal class RemoteControlRepository : RepositoryBase<RemoteControl, RemoteControlRecord>, IRemoteControlRepository
    {
        public RemoteControlRepository(SqlDatabase database, ISqlObjMapper objMapper, UtilsLite.IClock clock)
            : base(database, objMapper, clock) { }

        public RemoteControl TryGet(string gatewayId) => TryGet(gatewayId as object);

        public RemoteControl Get(string gatewayId) => Get(gatewayId as object);
    }
}
