/*
 * Exposes SQLite-backed repositories that map stored records to entities through RepositoryBase,
 * each built from the same database, object mapper and clock. Most query methods first check their
 * arguments with Check preconditions. They then lock the shared database object, run a filtered
 * LINQ query over the records and turn the result into an array. Each record is mapped to an
 * entity with _ToEntity. Single-key repositories build a throwaway entity or pass a boxed key to
 * reuse the base Get, TryGet and Remove. The action history repository also turns database entity
 * events into its own Changed event, which BeginChanging scopes can batch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SQLite;
using UtilsLite;
using UtilsLite.Diagnostics;

using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Entities.Repos;
using BrineNex.Mobile.Repositories.SQLiteDb.DbRecords;
using SQLite.Repos;
using BrineNex.Mobile.Repositories.SQLiteDb.Infrastructure;
using BrineNex.Mobile.Repositories.SQLiteDb;

namespace BrineNex.Mobile.Repositories.SQLiteDb
{
    /// <summary>
    /// Raises Changed whenever an ActionHistoryItem is added, changed or removed in the database,
    /// folding events that arrive inside open BeginChanging scopes into one event.
    /// </summary>
    internal class ActionHistoryItemRepository : RepositoryBase<ActionHistoryItem, ActionHistoryRecord>, IActionHistoryItemRepository
    {
        /// <summary>
        /// Guards m_changingCount and m_changedMeanwhile, which are touched both by scope calls and
        /// by database event handlers.
        /// </summary>
        private readonly object m_changingSync = new object();
        /// <summary>
        /// Number of BeginChanging scopes not yet ended; events are deferred while it is above
        /// zero.
        /// </summary>
        private int m_changingCount;
        /// <summary>
        /// Set when an action history event arrives during an open scope, so the outermost scope
        /// end knows to raise Changed.
        /// </summary>
        private bool m_changedMeanwhile;

        internal ActionHistoryItemRepository(SqlDatabase database, ISqlObjMapper objMapper, IClock clock)
            : base (database, objMapper, clock)
        {
            // All three database events share one handler, which ignores entities that are not
            // ActionHistoryItem.
            database.EntityAdded += _Handle_Database_EntityEvent;
            database.EntityChanged += _Handle_Database_EntityEvent;
            database.EntityRemoved += _Handle_Database_EntityEvent;
        }

        public event EventHandler Changed;

        public IDisposable BeginChanging()
        {
            // The first delegate raises the scope counter and _EndChanging lowers it again.
            // Example: two nested scopes take the count from 0 to 2, and an event in between only
            // sets the flag. The first end brings it to 1 without raising, and the second brings
            // it to 0 and raises Changed once.
            return DisposableAction.Create(() => { lock (m_changingSync) m_changingCount++; }, _EndChanging);
        }

        private void _EndChanging()
        {
            bool raise;
            lock (m_changingSync)
            {
                m_changingCount--;
                // Changed fires only when the last scope ends and something changed meanwhile. The
                // flag is cleared inside the lock, so one deferred change is reported once.
                raise = m_changingCount == 0 && m_changedMeanwhile;
                if (raise)
                    m_changedMeanwhile = false;
            }
            // The event is raised outside the lock, so handlers run without holding
            // m_changingSync.
            if (raise)
                Changed?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// The database raises entity events after a transaction commits, so a rolled back change
        /// raises nothing.
        /// </summary>
        private void _Handle_Database_EntityEvent(object sender, EventArgs<IEntity> e)
        {
            if (!(e.Value is ActionHistoryItem))
                return;
            lock (m_changingSync)
            {
                // Inside a scope the event is only recorded; _EndChanging raises it later.
                if (m_changingCount > 0)
                {
                    m_changedMeanwhile = true;
                    return;
                }
            }
            Changed?.Invoke(this, EventArgs.Empty);
        }

        public IList<ActionHistoryItem> Where(string gatewayId, int zoneNumber)
        {
            // Zone numbers for action history must lie in 1 to 6.
            Check.That<PreCondition>().WithId("160526153656").IsNotNullOrEmpty(gatewayId)
                .WithId("160526153702").IsTrue(zoneNumber >= 1 && zoneNumber <= 6);

            lock (m_database)
            {
                // Records are filtered by gateway and zone and ordered newest first by
                // UtcTimestamp. ToArray runs the query before _ToEntity maps each record, and both
                // happen under the database lock.
                return
                    _Connection.Query<ActionHistoryRecord>().Where(rec => rec.GatewayId == gatewayId && rec.ZoneNumber == zoneNumber)
                                .OrderByDescending(rec => rec.UtcTimestamp).ToArray()
                        .Select(_ToEntity).ToArray();
            }
        }

        public IList<ActionHistoryItem> Where(string gatewayId)
        {
            Check.That<PreCondition>().WithId("191111154651").IsNotNullOrEmpty(gatewayId);
            lock (m_database)
            {
                return
                    _Connection.Query<ActionHistoryRecord>().Where(rec => rec.GatewayId == gatewayId)
                                .OrderByDescending(rec => rec.UtcTimestamp).ToArray()
                        .Select(_ToEntity).ToArray();
            }
        }
    }

    /// <summary>
    /// Holidays are keyed by gateway id, zone number 1 to 3 and index 0 to 7, so each zone holds at
    /// most eight holidays.
    /// </summary>
    internal class BsbHolidayRepository : RepositoryBase<BsbHoliday, BsbHolidayRecord>, IBsbHolidayRepository
    {
        internal BsbHolidayRepository(SqlDatabase database, ISqlObjMapper objMapper, IClock clock)
            : base(database, objMapper, clock)
        { }

        public void Remove(string gatewayId, int zoneNumber, int index)
        {            
            Check.That<PreCondition>().WithId("161027163314").IsNotNull(gatewayId)
                .WithId("161027163316").IsTrue(zoneNumber >= 1 && zoneNumber <= 3)
                .WithId("161027163319").IsTrue(index >= 0 && index <= 7);
            // Only the key fields are set; the entity serves as a key carrier for the
            // entity-taking Remove, whose result is discarded here.
            Remove(new BsbHoliday()
            {
                GatewayId = gatewayId,
                ZoneNumber = zoneNumber,
                Index = index,
            });
        }

        public BsbHoliday TryGet(string gatewayId, int zoneNumber, int index)
        {
            Check.That<PreCondition>().WithId("161027163255").IsNotNull(gatewayId)
                .WithId("161027163258").IsTrue(zoneNumber >= 1 && zoneNumber <= 3)
                .WithId("161027163301").IsTrue(index >= 0 && index <= 7);
            // The Key of a temporary entity with just the three key fields is what the keyed
            // TryGet looks up.
            return TryGet(new BsbHoliday()
            {
                GatewayId = gatewayId,
                ZoneNumber = zoneNumber,
                Index = index,
            }.Key);
        }

        public BsbHoliday Get(string gatewayId, int zoneNumber, int index)
        {
            Check.That<PreCondition>().WithId("161027163237").IsNotNull(gatewayId)
                .WithId("161027163240").IsTrue(zoneNumber >= 1 && zoneNumber <= 3)
                .WithId("161027163219").IsTrue(index >= 0 && index <= 7);
            return Get(new BsbHoliday()
            {
                GatewayId = gatewayId,
                ZoneNumber = zoneNumber,
                Index = index,
            }.Key);
        }

        public IList<BsbHoliday> Where(string gatewayId, int zoneNumber)
        {
            Check.That<PreCondition>().WithId("161027163100").IsNotNull(gatewayId)
                .WithId("161027163128").IsTrue(zoneNumber >= 1 && zoneNumber <= 3);

            lock (m_database)
            {
                // Holidays of one zone come back in index order.
                return
                    _Connection.Query<BsbHolidayRecord>().Where(rec => rec.GatewayId == gatewayId
                                                            && rec.ZoneNumber == zoneNumber)
                                .OrderBy(rec => rec.Index).ToArray()
                        .Select(_ToEntity).ToArray();
            }
        }

        public IList<BsbHoliday> Where(string gatewayId)
        {
            Check.That<PreCondition>().WithId("161102162921").IsNotNull(gatewayId);
            
            lock (m_database)
            {
                // Across all zones of a gateway, results are sorted by zone number and then by
                // index.
                return
                    _Connection.Query<BsbHolidayRecord>().Where(rec => rec.GatewayId == gatewayId)
                                .OrderBy(rec => rec.ZoneNumber).ThenBy(rec => rec.Index).ToArray()
                        .Select(_ToEntity).ToArray();
            }
        }

        /// <summary>
        /// Returns the first in-service holiday of the zone whose period contains plantTime, or
        /// null when none does.
        /// </summary>
        public BsbHoliday TryGetActiveHoliday(string gatewayId, int zoneNumber, DateTime plantTime)
        {
            Check.That<PreCondition>().WithId("161103163411").IsNotNull(gatewayId)
                .WithId("161103163420").IsTrue(zoneNumber >= 1 && zoneNumber <= 3);
            lock (m_database)
            {
                // Out-of-service holidays are excluded in the query. The date test runs in memory
                // after AsEnumerable, and the upper bound gets one extra day. Example: a period
                // ending at midnight on the 10th still matches a plantTime of midnight on the
                // 11th. When periods overlap, the lowest index wins.
                return
                    _Connection.Query<BsbHolidayRecord>().Where(rec => rec.GatewayId == gatewayId && rec.ZoneNumber == zoneNumber
                                    && ! rec.IsOutOfService).OrderBy(rec => rec.Index).AsEnumerable()
                            .Where(rec => plantTime >= rec.Period_LowerBound && plantTime <= rec.Period_UpperBound.AddDays(1))
                                .Select(_ToEntity).FirstOrDefault();
            }
        }
    }

    internal class EnergyAccountRepository : RepositoryBase<EnergyAccount, EnergyAccountRecord>, IEnergyAccountRepository
    {
        internal EnergyAccountRepository(SqlDatabase database, ISqlObjMapper objMapper, IClock clock)
            : base(database, objMapper, clock)
        {            
        }

        public IList<EnergyAccount> Where(string gatewayId, eEnergyAccountPeriod period)
        {
            // The period must be a defined member of eEnergyAccountPeriod.
            Check.That<PreCondition>()
                .WithId("150116145511").IsNotNullOrEmpty(gatewayId)
                .WithId("150116145448").IsTrue(EnumHelper<eEnergyAccountPeriod>.Contains(period));
            lock (m_database)
            {
                // Periods are compared by their underlying integer values, and results keep
                // whatever order the database returns, since no OrderBy is applied.
                return
                    _Connection.Query<EnergyAccountRecord>().Where(rec => rec.GatewayId == gatewayId &&
                                                            (int) rec.Period == (int) period).ToArray()
                        .Select(_ToEntity).ToArray();
            }
        }

        public IList<EnergyAccount> Where(string gatewayId)
        {
            Check.That<PreCondition>()
                .WithId("150119093427").IsNotNullOrEmpty(gatewayId);            
            lock (m_database)
            {
                return
                    _Connection.Query<EnergyAccountRecord>().Where(rec => rec.GatewayId == gatewayId).ToArray()
                        .Select(_ToEntity).ToArray();
            }
        }
    }

    internal class CO2ReportRepository : RepositoryBase<CO2Report, CO2ReportRecord>, ICO2ReportRepository
    {
        internal CO2ReportRepository(SqlDatabase database, ISqlObjMapper objMapper, IClock clock)
            : base(database, objMapper, clock)
        { }
        /// <summary>
        /// CO2 reports are keyed by gateway id alone; the cast picks the base overload that takes
        /// an object key.
        /// </summary>
        public CO2Report TryGet(string gatewayId)
        {
            return base.TryGet((object)gatewayId);
        }

        public CO2Report Get(string gatewayId)
        {
            return base.Get((object)gatewayId);
        }

        public bool Remove(string gatewayId)
        {
            Check.That<PreCondition>().WithId("150119095935").IsNotNullOrEmpty(gatewayId);
            lock (m_database)
            {
                // The removal runs under the database lock with an entity whose only set field is
                // the gateway id key.
                return Remove(new CO2Report() { GatewayId = gatewayId });
            }
        }
    }

    internal class CatProfileRepository : RepositoryBase<CatProfile, CatProfileRecord>, ICatProfileRepository
    {
        internal CatProfileRepository(SqlDatabase database, ISqlObjMapper objMapper, IClock clock)
            : base(database, objMapper, clock)
        { }

        /// <summary>
        /// Catalogue-style single-key lookup by gateway id; the cast selects the object-key base
        /// overload.
        /// </summary>
        public CatProfile TryGet(string gatewayId)
        {
            return base.TryGet((object)gatewayId);
        }

        public CatProfile Get(string gatewayId)
        {
            return base.Get((object)gatewayId);
        }

        public bool Remove(string gatewayId)
        {
            Check.That<PreCondition>().WithId("150121085648").IsNotNullOrEmpty(gatewayId);
            lock (m_database)
            {
                // Removes by key through a throwaway entity carrying only the gateway id, under
                // the database lock.
                return Remove(new CatProfile() { GatewayId = gatewayId });
            }
        }
    }

    internal class BsbPlantDataRepository : RepositoryBase<BsbPlantData, BsbPlantDataRecord>, IBsbPlantDataRepository
    {
        internal BsbPlantDataRepository(SqlDatabase database, ISqlObjMapper objMapper, IClock clock)
            : base (database, objMapper, clock)
        {}

        /// <summary>
        /// Plant data is keyed by gateway id; a null or empty id fails the precondition before any
        /// database access.
        /// </summary>
        public bool Remove(string gatewayId)
        {
            Check.That<PreCondition>().WithId("161027144618").IsNotNullOrEmpty(gatewayId);
            lock (m_database)
            {
                return Remove(new BsbPlantData() { GatewayId = gatewayId });
            }
        }

        public BsbPlantData TryGet(string gatewayId)
        {
            Check.That<PreCondition>().WithId("161027163350").IsNotNullOrEmpty(gatewayId);
            // The gateway id is checked here, unlike the plain pass-through in the other
            // single-key repositories.
            return base.TryGet((object)gatewayId);
        }

        public BsbPlantData Get(string gatewayId)
        {
            Check.That<PreCondition>().WithId("161027163357").IsNotNullOrEmpty(gatewayId);
            return base.Get((object)gatewayId);
        }
    }

    internal class GeofenceRepository : RepositoryBase<Geofence, GeofenceRecord>, IGeofenceRepository
    {
        internal GeofenceRepository(SqlDatabase database, ISqlObjMapper objMapper, IClock clock)
            : base(database, objMapper, clock)
        {}

        /// <summary>
        /// This override does nothing and does not call the base, so no step runs on the record
        /// before it is saved.
        /// </summary>
        protected override void _OnBeforeSaving(GeofenceRecord record, Geofence entity)
        {
        }
    }
}
