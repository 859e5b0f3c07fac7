/*
 * Stores heating zones keyed by gateway and zone number, from 1 to 6. Removing a zone also removes
 * its zone data and two time programs. The whole removal runs under the database lock, so other
 * code that locks the database cannot run between the steps. Removal by key builds a dummy zone
 * and goes through the same chain. Before saving, a blank or whitespace-only name is stored as
 * null.
 */
using System;
using System.Linq;
using SQLite;
using System.Collections.Generic;
using UtilsLite.Diagnostics;
using BrineNex.Common.TimeProg;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Entities.Repos;
using BrineNex.Mobile.Repositories.SQLiteDb.Infrastructure;
using BrineNex.Mobile.Repositories.SQLiteDb.DbRecords;
using BrineNex.Mobile.Entities.Infrastructure;

namespace BrineNex.Mobile.Repositories.SQLiteDb
{
    ///Thread-safe and Repository-pattern-compliant class used to access Zone entities.
    internal class ZoneRepository : RepositoryBase<Zone, ZoneRecord>, IZoneRepository
    {
        internal ZoneRepository(SqlDatabase database, ISqlObjMapper objMapper, UtilsLite.IClock clock) :
            base(database, objMapper, clock)
        {
        }

        #region IZoneRepository impl

        public override bool Remove(Zone entity)
        {
            lock (m_database)
            {
                // The dependent removals run even when the base call returns false, so leftover
                // zone data and programs are cleared for a zone record that was not stored.
                bool ret = base.Remove(entity);

                //the zone data
                m_database.ZoneData.Remove(entity.GatewayId, entity.ZoneNumber);

                //the time progs
                m_database.TimeProgs.Remove(entity.GatewayId, eProgId.ChZn1 + entity.ZoneNumber - (int)eHeatZone.Zone1);
                // Each program id is offset from its zone 1 id by the zone's distance from Zone1.
                // For example, if eHeatZone.Zone1 is 1, zone number 3 removes ChZn1 + 2 and Dhw +
                // 2.
                m_database.TimeProgs.Remove(entity.GatewayId, eProgId.Dhw + entity.ZoneNumber - (int)eHeatZone.Zone1);

                return ret;
            }
        }

        /// <summary>
        /// Goes through the overridden Remove, so removing by key also deletes the zone data and
        /// both time programs.
        /// </summary>
        public void Remove(string gatewayId, int zoneNumber)
        {
            var dummy = new Zone();
            dummy.GatewayId = gatewayId;
            dummy.ZoneNumber = zoneNumber;

            Remove(dummy);
        }

        /// <summary>
        /// Filters by gateway, sorts by ZoneNumber and builds the array inside the lock, in the
        /// same way as the time-program query.
        /// </summary>
        public IList<Zone> Where(string gatewayId)
        {
            Check.That<PreCondition>().WithId("710201001210").IsNotNull(gatewayId);

            lock (m_database)
            {
                return _Connection
                    .Query<ZoneRecord>()
                    .Where(rec => rec.GatewayId == gatewayId)
                    .OrderBy(rec => rec.ZoneNumber)
                    .ToArray()
                    .Select(_ToEntity)
                    .ToArray();
            }
        }

        public Zone TryGet(string gatewayId, int zoneNumber)
        {
            Check.That<PreCondition>().WithId("710201001211").IsNotNullOrEmpty(gatewayId);
            // Zone numbers outside 1 to 6 fail before any key is built. An empty gateway id also
            // fails here, while Where rejects only null.
            Check.That<PreCondition>().WithId("710201001212").IsTrue((zoneNumber >= 1) && (zoneNumber <= 6));
            var pk = Zone.MakeKey(gatewayId, zoneNumber);
            return TryGet(pk);
        }

        public Zone Get(string gatewayId, int zoneNumber)
        {
            Check.That<PreCondition>().WithId("710201001213").IsNotNullOrEmpty(gatewayId);
            Check.That<PreCondition>().WithId("710201001214").IsTrue((zoneNumber >= 1) && (zoneNumber <= 6));
            var pk = Zone.MakeKey(gatewayId, zoneNumber);
            return Get(pk);
        }

        #endregion //IZoneRepository impl

        #region RepositoryBase impl

        protected override void _OnBeforeSaving(ZoneRecord record, Zone entity)
        {
            //1. Base processing
            base._OnBeforeSaving(record, entity);

            //2. Name
            if ((record.Name ?? string.Empty).Trim() == string.Empty)
            {
                record.Name = null;
            }
        }

        #endregion //RepositoryBase impl
    }
}
