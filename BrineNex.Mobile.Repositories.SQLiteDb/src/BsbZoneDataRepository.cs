using System;
using System.Collections.Generic;
using System.Linq;
using SQLite;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Entities.Repos;
using BrineNex.Mobile.Repositories.SQLiteDb.DbRecords;
using UtilsLite;
using UtilsLite.Diagnostics;
using BrineNex.Mobile.Repositories.SQLiteDb.Infrastructure;

namespace BrineNex.Mobile.Repositories.SQLiteDb
{
    /// <summary>
    /// BsbZoneData repository class.
    /// </summary>
    internal class BsbZoneDataRepository : RepositoryBase<BsbZoneData, BsbZoneDataRecord>, IBsbZoneDataRepository
    {
        #region Public methods

        /// <summary>
        /// Instantiate the BsbZoneData repository.
        /// </summary>
        /// <param name="database">The database to access data.</param>
        /// <param name="objMapper">The object mapper to be used for entities conversion.</param>
        /// <param name="clock">The clock object.</param>
        internal BsbZoneDataRepository(SqlDatabase database, ISqlObjMapper objMapper, IClock clock) : base(database, objMapper, clock) {}

        /// <summary>
        /// Remove the specified bsb zone data.
        /// </summary>
        /// <param name="gatewayId">Gateway identifier the zone data belongs to.</param>
        /// <param name="zoneNumber">Zone number.</param>
        /// <exception cref="ArgumentException">Thrown when precondition checks fail.</exception>
        public void Remove(string gatewayId, int zoneNumber)
        {
            // Zone numbers are limited to 1..3; 0 or 4 fails the precondition before the database
            // is touched.
            Check.That<PreCondition>().WithId("161027163457").IsNotNull(gatewayId)
                                      .WithId("161027163500").IsTrue(zoneNumber >= 1 && zoneNumber <= 3);

            // The entity carries only the gateway and zone number, the fields Remove needs to find
            // the stored record; other fields stay at their defaults.
            var entity = new BsbZoneData();
            entity.GatewayId = gatewayId;
            entity.ZoneNumber = zoneNumber;
            Remove(entity);

        }

        /// <summary>
        /// Tries to get the bsb data belonging to a specified gateway and zone.
        /// </summary>
        /// <param name="gatewayId">The gateway identifier the data belongs to.</param>
        /// <param name="zoneNumber">The zone number.</param>
        /// <returns>The requested data.</returns>
        /// <exception cref="ArgumentException">Thrown when precondition checks fail.</exception>
        public BsbZoneData TryGet(string gatewayId, int zoneNumber)
        {
            Check.That<PreCondition>().WithId("161027163504").IsNotNull(gatewayId)
                                      .WithId("161027163508").IsTrue(zoneNumber >= 1 && zoneNumber <= 3);

            // A ZoneData is built only to get the key it forms from gateway and zone number; the
            // lookup itself is for BsbZoneData.
            var temp = new ZoneData();
            temp.GatewayId = gatewayId;
            temp.ZoneNumber = zoneNumber;

            // Returns whatever the base TryGet gives when no record matches the key, with no
            // exception raised here.
            return TryGet(temp.Key);
        }

        /// <summary>
        /// Gets the bsb data belonging to a specified gateway and zone.
        /// </summary>
        /// <param name="gatewayId">The gateway identifier the data belongs to.</param>
        /// <param name="zoneNumber">The zone number.</param>
        /// <returns>The requested data.</returns>
        /// <exception cref="ArgumentException">Thrown when precondition checks fail.</exception>
        public BsbZoneData Get(string gatewayId, int zoneNumber)
        {
            Check.That<PreCondition>().WithId("161027163516").IsNotNull(gatewayId)
                                      .WithId("161027163519").IsTrue(zoneNumber >= 1 && zoneNumber <= 3);

            var temp = new ZoneData();
            temp.GatewayId = gatewayId;
            temp.ZoneNumber = zoneNumber;

            return Get(temp.Key);
        }

        /// <summary>
        /// Returns the list of all BsbZoneData of a gateway retrieved from the data source.
        /// </summary>
        /// <param name="gatewayId">The gateway identifier.</param>
        public IList<BsbZoneData> Where(String gatewayId)
        {
            // A null gateway fails here; a gateway with no records gives an empty list.
            Check.That<PreCondition>().WithId("161027153917").IsNotNull(gatewayId);

            IList<BsbZoneData> elements;

            // Queries on the shared connection are serialized on m_database; the result is copied
            // into an array before the lock is released.
            lock (m_database)
            {
                // ToArray runs the query before the mapping, so _ToEntity is applied to the
                // fetched records in memory and not translated into the SQLite query; all of it
                // stays inside the lock.
                elements = _Connection.Query< BsbZoneDataRecord>().Where(rec => rec.GatewayId == gatewayId).ToArray().Select(_ToEntity).ToArray();
            }
            
            return elements;
        }

        #endregion

    }
}
