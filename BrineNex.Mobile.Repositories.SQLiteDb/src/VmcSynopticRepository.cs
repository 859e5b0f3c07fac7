/*
 * Reads VmcSynoptic data keyed by gateway id through the shared repository base. The casts to
 * object select the base TryGet and Get, not these string overloads.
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
    internal class VmcSynopticRepository : RepositoryBase<VmcSynoptic, VmcSynopticRecord>, IVmcSynopticRepository
    {
        internal VmcSynopticRepository(SqlDatabase database, ISqlObjMapper objMapper, UtilsLite.IClock clock)
            : base(database, objMapper, clock) { }

        public VmcSynoptic TryGet(string gatewayId) => TryGet(gatewayId as object);

        public VmcSynoptic Get(string gatewayId) => Get(gatewayId as object);
    }
}
