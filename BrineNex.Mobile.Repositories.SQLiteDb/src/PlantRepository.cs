/*
 * Stores plants keyed by gateway id and deletes a plant's dependent rows in the other tables of
 * the same SqlDatabase when it is removed. Lookups go through the base by gateway id, by serial
 * over all plants, or by owner, where the owner is matched in its encrypted form. Saving turns
 * blank names into null, and a missing plant on a strict get raises MissingPlantException.
 */
using System.Linq;
using SQLite;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Entities.Repos;
using BrineNex.Mobile.Repositories.SQLiteDb.DbRecords;
using BrineNex.Mobile.Repositories.SQLiteDb.Infrastructure;
using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;
using UtilsLite.Patterns;
using System.Collections.Generic;
using BrineNex.Mobile.Entities.Cryptography;

namespace BrineNex.Mobile.Repositories.SQLiteDb
{
    internal class PlantRepository : RepositoryBase<Plant, PlantRecord>, IPlantRepository
    {
        public readonly LazyInjectable<ICryptoProvider> CryptoProvider = new LazyInjectable<ICryptoProvider>();

        internal PlantRepository(SqlDatabase database, ISqlObjMapper objMapper, IClock clock)
            : base(database, objMapper, clock)
        {
        }

        public override bool Remove(Plant entity)
        {
            // The whole cascade runs under the database lock, so no other call locking the same
            // object sees the plant gone while its zones, data items and other rows remain.
            lock (m_database)
            {
                var removed = base.Remove(entity);

                // Cascade on removal.
                var gatewayId = entity.GatewayId;
                // Each dependent table is cleared by gateway id even when base.Remove returned
                // false, so leftover rows for that id are removed too.
                m_database.Zones.RemoveWhere(x => x.GatewayId == gatewayId);
                m_database.DataItems.RemoveWhere(x => x.GatewayId == gatewayId);
                m_database.TimeProgs.RemoveWhere(x => x.GatewayId == gatewayId);
                m_database.BusErrors.RemoveWhere(x => x.GatewayId == gatewayId);
                m_database.Sequences.RemoveWhere(x => x.GatewayId == gatewayId);
                m_database.VmcSynoptics.RemoveWhere(x => x.GatewayId == gatewayId);
                m_database.BsbHolidays.RemoveWhere(x => x.GatewayId == gatewayId);
                m_database.BsbPlantData.RemoveWhere(x => x.GatewayId == gatewayId);
                m_database.BsbZoneData.RemoveWhere(x => x.GatewayId == gatewayId);
                m_database.PlantPreferences.RemoveWhere(x => x.GatewayId == gatewayId);
                m_database.PlantFeatures.RemoveWhere(x => x.GatewayId == gatewayId);

                return removed;
            }
        }

        public Plant TryGet(string gatewayId)
        {
            return base.TryGet(gatewayId);
        }

        public Plant Get(string gatewayId)
        {
            return base.Get(gatewayId);
        }

        protected override void _DoEnforceGetPostCondition(object primaryKey, Plant entity)
        {
            if (entity == null)
            {
                // A null key is reported as an empty id.
                var gatewayId = primaryKey?.ToString() ?? string.Empty;
                throw new MissingPlantException(gatewayId);
            }
        }

        public Plant TryGetBySerial(string gatewaySerial)
        {
            Check.That<PreCondition>()
                .WithId("170424161445")
                .IsNotNullOrEmpty(gatewaySerial, trim: true);

            // Loads every plant and compares serials case-insensitively against the trimmed
            // argument, so " ab12 " finds a plant stored as "AB12"; the first match wins.
            return All().FirstOrDefault(x => x.GatewaySerial.CaseInsensitiveEquals(gatewaySerial.Trim()));
        }

        public IList<Plant> OwnedBy(string userName)
        {
            Check.That<PreCondition>()
                .WithId("200211150557")
                .IsNotNullOrEmpty(userName, trim: true);
   
            // Only the check trims; the name is encrypted exactly as given, and Owner is compared
            // against that encrypted value.
            var owner = CryptoProviderHelper.EncryptText(CryptoProvider._, userName);

            lock (m_database)
            {
                // The first ToArray runs the filtered query before records are mapped to entities,
                // and the second makes the result a fixed array.
                return _Connection.Query<PlantRecord>()
                    .Where(rec => rec.Owner == owner)
                    .ToArray()
                    .Select(_ToEntity)
                    .ToArray()
                    ;
            }
        }

        protected override void _OnBeforeSaving(PlantRecord record, Plant entity)
        {
            base._OnBeforeSaving(record, entity);

            // Null, empty or whitespace names, such as "  ", are stored as null.
            if ((record.Name ?? string.Empty).Trim() == string.Empty)
                record.Name = null;
        }

        protected override object _DoGetPrimaryKey(PlantRecord record)
        {
            return record.GatewayId;
        }
    }
}
