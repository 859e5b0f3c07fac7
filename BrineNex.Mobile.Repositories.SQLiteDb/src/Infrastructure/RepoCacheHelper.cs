/*
 * Maps each entity type to a factory that wraps a repository for that type in its repository
 * cache. The static constructor fills the map once. Cache then looks up the entry for TEntity and
 * applies it to the given repository.
 */
using System;
using System.Collections.Generic;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Repositories.RepoCache;
using SQLite.Repos;

namespace BrineNex.Mobile.Repositories.SQLiteDb.Infrastructure
{
    /// <summary>
    /// NOTE: Introduce a repository cache for each entity that needs it
    /// </summary>
    internal static class RepoCacheHelper
    {

        static readonly Dictionary<Type, Delegate> ms_factoryMap = new Dictionary<Type, Delegate>();
        static RepoCacheHelper()
        {
            // Nine entity types are registered. Calling Cache for any other type throws
            // KeyNotFoundException from the dictionary lookup.
            _Add<Plant>(x => new PlantRepositoryCache(x));
            _Add<PlantData>(x => new PlantDataRepositoryCache(x));
            _Add<Zone>(x => new ZoneRepositoryCache(x));
            _Add<ZoneData>(x => new ZoneDataRepositoryCache(x));
            _Add<BsbPlantData>(x => new BsbPlantDataRepositoryCache(x));
            _Add<BsbZoneData>(x => new BsbZoneDataRepositoryCache(x));
            _Add<TimeProg>(x => new TimeProgRepositoryCache(x));
            _Add<PlantFeatures>(x => new PlantFeaturesRepositoryCache(x));
            _Add<Login>(x => new LoginRepositoryCache(x));
        }
        static void _Add<TEntity>(Func<IRepository<TEntity>, IRepository<TEntity>> factory)
            where TEntity : class, IEntity, new()
        {
            // Dictionary.Add throws if the same entity type is registered twice.
            ms_factoryMap.Add(typeof(TEntity), factory);
        }
        internal static IRepository<TEntity> Cache<TEntity>(this IRepository<TEntity> repo) where TEntity : class, IEntity, new()
        {
            // The cast always matches, because _Add stores only a factory of exactly this Func
            // type under typeof(TEntity).
            return ((Func<IRepository<TEntity>, IRepository<TEntity>>)ms_factoryMap[typeof(TEntity)])(repo);
        }

    }

}
