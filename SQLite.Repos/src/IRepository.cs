using System;
using System.Collections.Generic;
using UtilsLite;

namespace SQLite.Repos
{
    public interface IRepository
    {
        void CreateTable();
        Type EntityType { get; }
    }

    /// <summary>
    /// Repository lookup either by entity type or by a repository interface type.
    /// </summary>
    public interface IRepositoryRegistry
    {
        IRepository<T> RepositoryFor<T>() where T : class, IEntity, new();
        TRepos Repository<TRepos>() where TRepos : class, IRepository;
    }

    public interface IRepository<TEntity> : IRepository
        where TEntity : class, IEntity, new()
    {
        /// <summary>
        /// Will add/replace, depending on the existence of the primary key
        /// </summary>
        void AddOrUpdate(TEntity entity);

        /// <summary>
        /// Removal by instance
        /// </summary>
        /// <param name="entity"></param>
        bool Remove(TEntity entity);

        /// <summary>
        /// Remove all entities that satisfy a given predicate
        /// </summary>
        void RemoveWhere(Func<TEntity, bool> predicate);

        /// <summary>
        /// Will return all entities of the expected type
        /// </summary>
        IList<TEntity> All();

        /// <summary>
        /// Will try to get an entity based on the provided primary key
        /// </summary>
        /// <param name="primaryKey"></param>
        TEntity TryGet(object primaryKey);

        /// <summary>
        /// Will try to get an entity based on the provided primary key
        /// Potentially will throw <see cref="InvalidPostConditionException"/>
        /// </summary>
        TEntity Get(object primaryKey);

        IDatastore Database { get; }

        /// <summary>
        /// Will get the entity with the provided primary key 
        /// and will pass it through the provided acction. 
        /// The instance is then re-saved and true is returned.
        /// If the specified primary key cannot be found, then
        /// false is returned
        /// </summary>
        bool TryUpdate(object primaryKey, Action<TEntity> action);

        int Count();

        TRepo DownCast<TRepo>()
            where TRepo : IRepository<TEntity>;

        void RemoveAll();
    }
}
