/*
 * Reads consumption settings stored for each gateway through the shared repository base, with the
 * gateway id as the only key. GetOrDefault does not return null for a missing row: it builds a
 * settings object with fixed defaults and does not save it.
 */
using System.Linq.Expressions;

using UtilsLite.Diagnostics;

using SQLite;

using BrineNex.Common.UnitOfMeasures;

using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Repositories.SQLiteDb.DbRecords;
using BrineNex.Mobile.Repositories.SQLiteDb.Infrastructure;
using BrineNex.Mobile.Entities.Repos;
using SQLite.Repos;

namespace BrineNex.Mobile.Repositories.SQLiteDb
{
    internal class ConsumptionSettingsRepository : RepositoryBase<ConsumptionSettings, ConsumptionSettingsRecord>, IConsumptionSettingsRepository
    {
        internal ConsumptionSettingsRepository(SqlDatabase database, ISqlObjMapper objMapper, UtilsLite.IClock clock)
            : base(database, objMapper, clock) { }

        /// <summary>
        /// The cast to object makes the compiler choose the base TryGet, not this string overload,
        /// which would otherwise call itself forever. Get below uses the same cast.
        /// </summary>
        public ConsumptionSettings TryGet(string gatewayId) => TryGet(gatewayId as object);

        public ConsumptionSettings Get(string gatewayId) => Get(gatewayId as object);

        public ConsumptionSettings GetOrDefault(string gatewayId)
        {
            var settings = TryGet(gatewayId);
            if(null == settings)
            {
                settings = new ConsumptionSettings();
                settings.GatewayId = gatewayId;
                settings.Currency = eCurrency.Euro;
                settings.GasEnergyUnit = eGasEnergyUnit.Smc;
                settings.GasType = eGasType.NaturalGas;
            }
            return settings;
        }
    }
}
