/*
 * Fetches stored Sequence records for one gateway from the shared SQLite connection, either all of
 * them, those of one period, or those of a set of kinds. Each lookup checks its arguments with
 * preconditions first. It then queries under a lock on m_database and converts the records to
 * entities with _ToEntity.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SQLite;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Entities.Repos;
using BrineNex.Mobile.Repositories.SQLiteDb.DbRecords;
using BrineNex.Mobile.Repositories.SQLiteDb.Infrastructure;
using SQLite.Repos;
using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;

namespace BrineNex.Mobile.Repositories.SQLiteDb
{
    /// <summary>
    /// Cache/DB for Sequence class.
    /// </summary>
    internal class SequenceRepository : RepositoryBase<Sequence, SequenceRecord>, ISequenceRepository
    {
        #region construction and destruction

        /// <summary>
        /// Adds no state of its own; the database, mapper and clock go unchanged to the base
        /// repository.
        /// </summary>
        internal SequenceRepository(SqlDatabase database, ISqlObjMapper objMapper, IClock clock)
            : base(database, objMapper, clock)
        {
        }

        #endregion // construction and destruction

        #region ISequenceRepository implementation

        /// <summary>
        /// Returns all sequences of the gateway, ordered by period. An unknown gateway gives an
        /// empty list.
        /// </summary>
        public IList<Sequence> Where(string gatewayId)
        {
            // Only null is rejected here, so an empty gateway id runs the query and simply matches
            // whatever records carry that id.
            Check.That<PreCondition>().WithId("710201001157")
                .IsNotNull(gatewayId);

            // Locking the same m_database object as the other queries keeps them from using the
            // connection at the same time.
            lock (m_database)
            {
                // The first ToArray runs the SQL query, so _ToEntity is applied in memory to
                // records already fetched.
                return _Connection.Query<SequenceRecord>()
                    .Where(rec => rec.GatewayId == gatewayId)                   
                    .OrderBy(rec => rec.Period)
                    .ToArray()
                    .Select(_ToEntity)
                    .ToArray();
            }
        }

        public IList<Sequence> Where(string gatewayId, eSequencePeriod period)
        {
            // The period must be a defined enum value. Casted integers outside the enum fail the
            // precondition.
            Check
                .That<PreCondition>().WithId("150112130636")
                .IsNotNull(gatewayId).WithId("150112130642")
                .IsTrue(EnumHelper<eSequencePeriod>.Contains(period));
                
            lock (m_database)
            {
                // Both conditions go into the query, and no ordering is requested, unlike the
                // gateway-only overload.
                return _Connection.Query<SequenceRecord>()
                    .Where(rec => rec.GatewayId == gatewayId && rec.Period == period)                   
                    .ToArray()
                    .Select(_ToEntity)
                    .ToArray();
            }
        }

        public IList<Sequence> Where(string gatewayId, IEnumerable<eSequenceKind> kinds)
        {
            // kinds must be non-empty and contain only defined values. Duplicate kinds do not
            // duplicate rows, because each record is tested once.
            Check
                .That<PreCondition>().WithId("150112130406")
                .IsNotNull(gatewayId)
                .WithId("150112130310")
                .IsTrue(!kinds.IsNullOrEmpty<eSequenceKind>())
                .WithId("150112130740")
                .IsTrue(kinds.All(o=>EnumHelper<eSequenceKind>.Contains(o)));
                
            lock (m_database)
            {
                // Only the gateway test goes to SQL; AsEnumerable makes the kinds test run in
                // memory on every record of that gateway, so a gateway with 5 records of which 2
                // match fetches 5 and returns 2.
                return _Connection.Query<SequenceRecord>()
                    .Where(rec => rec.GatewayId == gatewayId)                   
                    .AsEnumerable()
                    .Where(rec => kinds.Any(x=>rec.Kind == x))
                    .ToArray()
                    .Select(_ToEntity)
                    .ToArray();
            }
        }


        #endregion // ISequenceRepository
    }
}
