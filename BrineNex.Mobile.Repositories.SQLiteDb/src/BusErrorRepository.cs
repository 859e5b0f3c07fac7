/*
 * Reads the bus error records of one gateway from the SQLite store and turns them into entities.
 * Both queries take a lock on the shared database object, so reading and converting never overlap
 * with other users of that lock. Where sorts the rows and drops shim errors. WhereIncludingShim
 * keeps every row and does not sort them.
 */
using System.Linq;
using SQLite;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Entities.Repos;
using UtilsLite.Diagnostics;
using UtilsLite;
using BrineNex.Mobile.Repositories.SQLiteDb.Infrastructure;
using BrineNex.Mobile.Repositories.SQLiteDb.DbRecords;
using System.Collections.Generic;

namespace BrineNex.Mobile.Repositories.SQLiteDb
{
    internal class BusErrorRepository :
        RepositoryBase<BusError, BusErrorRecord>,
        IBusErrorRepository
    {
        internal BusErrorRepository(SqlDatabase database, ISqlObjMapper objMapper, IClock clock) :
            base(database, objMapper, clock)
        { }
        public IList<BusError> Where(string gatewayId)
        {
            // A null or empty gateway id fails this precondition before any query runs.
            Check.That<PreCondition>().WithId("710201001142").IsNotNullOrEmpty(gatewayId);
            lock (m_database)
            {
                // The rows are ordered by IsBlocking descending, then Priority and then
                // UtcTimestamp ascending. ToArray loads them before _ToEntity runs, so the
                // conversion and the IsShim filter work in memory rather than in SQL.
                return _Connection.Query<BusErrorRecord>()
                    .Where(rec => rec.GatewayId == gatewayId)
                    .OrderByDescending(rec => rec.IsBlocking)
                    .ThenBy(rec => rec.Priority)
                    .ThenBy(rec => rec.UtcTimestamp)
                    .ToArray()
                .Select(_ToEntity)
                .Where(x => !x.IsShim())
                .ToArray();
            }
        }
        public IList<BusError> WhereIncludingShim(string gatewayId)
        {
            Check.That<PreCondition>().WithId("191217105548").IsNotNullOrEmpty(gatewayId);
            lock (m_database)
            {
                // Row order here is whatever the store returns.
                return _Connection.Query<BusErrorRecord>()
                    .Where(rec => rec.GatewayId == gatewayId)
                    .ToArray()
                .Select(_ToEntity)
                .ToArray();
            }
        }
    }
}
