/*
 * Returns a gateway's plant preference, creating and saving a default one when none is stored yet
 * but the gateway has a plant.
 */
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Entities.Repos;
using BrineNex.Mobile.Repositories.RepoCache;
using BrineNex.Mobile.Repositories.SQLiteDb.DbRecords;
using BrineNex.Mobile.Repositories.SQLiteDb.Infrastructure;
using SQLite.Repos;
using UtilsLite;
using UtilsLite.Diagnostics;

namespace BrineNex.Mobile.Repositories.SQLiteDb
{
    internal class PlantPreferenceRepository :
        RepositoryBase<PlantPreference, PlantPreferenceRecord>,
        IPlantPreferenceRepository
    {
        public PlantPreferenceRepository(SqlDatabase database, ISqlObjMapper objMapper, IClock clock) :
            base(database, objMapper, clock)
        {
        }

        public PlantPreference Get(string gatewayId)
        {
            var p = TryGet(gatewayId);
            if (p != null) return p;

            // A preference is only created for a gateway with a known plant. Without one, null is
            // returned and nothing is written.
            var re = ((IRepositoryRegistry)Database).Repository<IPlantRepository>().TryGet(gatewayId);
            if (re == null)
            {
                return null;
            }

            p = new PlantPreference
            {
                GatewayId = gatewayId,                
            };
            // Saving here lets a later Get find this record through TryGet.
            AddOrUpdate(p);
             return p;
        }
    }
}
