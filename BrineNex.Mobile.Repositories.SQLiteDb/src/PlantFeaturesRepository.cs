/*
 * Reads plant features stored for each gateway id. GetOrDefault falls back to defaults when no
 * features are stored and does not save them.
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
    internal class PlantFeaturesRepository : RepositoryBase<PlantFeatures, PlantFeaturesRecord>, IPlantFeaturesRepository
    {
        internal PlantFeaturesRepository(SqlDatabase database, ISqlObjMapper objMapper, UtilsLite.IClock clock) 
            : base(database, objMapper, clock) { }

        public PlantFeatures TryGet(string gatewayId) => TryGet(gatewayId as object);

        public PlantFeatures Get(string gatewayId) => Get(gatewayId as object);

        public PlantFeatures GetOrDefault(string gatewayId)
        {
            var plantFeatures = m_database.PlantFeatures.TryGet(gatewayId);
            // With no stored features, the defaults come from the plant with the same gateway id.
            // If that plant is also missing, the result has only GatewayId set. Neither fallback
            // is written to the database.
            if(null == plantFeatures)
            {
                var plant = m_database.Plants.TryGet(gatewayId);
                if (null == plant)
                    return new PlantFeatures() { GatewayId = gatewayId };
                
                plantFeatures = PlantFeatures.DefaultFor(plant);
            }
            return plantFeatures;
        }
    }
}
