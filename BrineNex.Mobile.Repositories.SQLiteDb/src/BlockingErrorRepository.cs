/*
 * Reads the blocking errors stored for one gateway from SQLite and maps each row onto a new
 * BlockingError, holding the database lock while querying.
 */
using System.Linq;
using SQLite;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Entities.Repos;
using BrineNex.Mobile.Repositories.SQLiteDb.DbRecords;
using BrineNex.Mobile.Repositories.SQLiteDb.Infrastructure;
using UtilsLite;
using UtilsLite.Diagnostics;

namespace BrineNex.Mobile.Repositories.SQLiteDb
{
    internal class BlockingErrorRepository : RepositoryBase<BlockingError, BlockingErrorRecord>, IBlockingErrorRepository
    {
        internal BlockingErrorRepository(SqlDatabase database, ISqlObjMapper objMapper, IClock clock)
            : base(database, objMapper, clock)
        {
        }

        public System.Collections.Generic.IList<BlockingError> Where(string gatewayId)
        {
            // A null or empty gateway id fails this precondition before any query runs.
            Check.That<PreCondition>().WithId("710201001142").IsNotNullOrEmpty(gatewayId);

            lock (m_database)
            {

                BlockingErrorRecord[] reccords =
                    m_database.Connection.Query<BlockingErrorRecord>()
                        .Where(rec => rec.GatewayId == gatewayId)
                        .OrderBy(rec => rec.Priority)
                        .ThenByDescending(rec => rec.UtcTimestampAsInt64)
                        .ToArray();

                return reccords.Select(err => m_objMapper.Map(err, new BlockingError())).ToArray();
            }
        }
    }
}
