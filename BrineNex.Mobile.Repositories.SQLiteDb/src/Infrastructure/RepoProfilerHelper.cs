/*
 * Builds, once per process, a lookup from entity type to a factory that wraps an entity's
 * repository in a matching profiler repository, registering the entity types one by one in the
 * static constructor. Profile is an extension on any repository and returns that same repository
 * instance without consulting the lookup.
 */
using System;
using System.Collections.Generic;

using SQLite.Repos;

using BrineNex.Mobile.Repositories.RepoProfiler;

using ENT = BrineNex.Mobile.Entities;
using REPO = BrineNex.Mobile.Repositories;

namespace BrineNex.Mobile.Repositories.SQLiteDb.Infrastructure
{
    internal static class RepoProfilerHelper
    {
        #region Factory

        /// <summary>
        /// Keyed by entity type; each value is a Func&lt;IRepository&lt;T&gt;,
        /// IRepository&lt;T&gt;&gt; stored as Delegate, so a reader must cast it back using the
        /// same T.
        /// </summary>
        private static readonly Dictionary<Type, Delegate> ms_factoryMap;

        /// <summary>
        /// Runs once before first use of the class; registering one entity type twice makes
        /// Dictionary.Add throw, which surfaces as a TypeInitializationException.
        /// </summary>
        static RepoProfilerHelper()
        {
            ms_factoryMap = new Dictionary<Type, Delegate>();

            _Add<ENT.ActionHistoryItem>((x) => new ActionHistoryItemRepositoryProfiler(x));
            _Add<ENT.BusError>((x) => new BusErrorRepositoryProfiler(x));
            _Add<ENT.BsbHoliday>((x) => new BsbHolidayRepositoryProfiler(x));
            _Add<ENT.BsbPlantData>((x) => new BsbPlantDataRepositoryProfiler(x));
            _Add<ENT.BsbZoneData>((x) => new BsbZoneDataRepositoryProfiler(x));
            _Add<ENT.CatProfile>((x) => new CatProfileRepositoryProfiler(x));
            _Add<ENT.CO2Report>((x) => new CO2ReportRepositoryProfiler(x));
            
            _Add<ENT.EnergyAccount>((x) => new EnergyAccountRepositoryProfiler(x));

            _Add<ENT.Login>((x) => new LoginRepositoryProfiler(x));

            _Add<ENT.PlantData>((x) => new PlantDataRepositoryProfiler(x));
            _Add<ENT.Plant>((x) => new PlantRepositoryProfiler(x));
            _Add<ENT.Preference>((x) => new PreferenceRepositoryProfiler(x));
            
            _Add<ENT.Scenario>((x) => new ScenarioRepositoryProfiler(x));

            _Add<ENT.Sequence>((x) => new SequenceRepositoryProfiler(x));
            
            _Add<ENT.TimeProg>((x) => new TimeProgRepositoryProfiler(x));
            _Add<ENT.ZoneData>((x) => new ZoneDataRepositoryProfiler(x));
            _Add<ENT.Zone>((x) => new ZoneRepositoryProfiler(x));
            _Add<ENT.VmcSynoptic>((x) => new VmcSynopticRepositoryProfiler(x));
            _Add<ENT.Geofence>((x) => new GeofenceRepositoryProfiler(x));
            _Add<ENT.MenuItemInfo>((x) => new MenuItemInfoProfile(x));
            _Add<ENT.DataItem>((x) => new DataItemRepositoryProfiler(x));
        }

        /// <summary>
        /// The constraint ties the key typeof(TEntity) to a factory for that same entity type, so
        /// each key matches its delegate's type.
        /// </summary>
        private static void _Add<TEntity>(Func<IRepository<TEntity>, IRepository<TEntity>> factory)
              where TEntity : class, IEntity, new()
        {
            ms_factoryMap.Add(typeof(TEntity), factory);
        }

        #endregion

        /// <summary>
        /// Returns repo itself whatever enabled is.
        /// </summary>
        internal static IRepository<TEntity> Profile<TEntity>(this IRepository<TEntity> repo, bool enabled = true)
            where TEntity : class, IEntity, new()
        {
            return repo;
        }
    }
}
