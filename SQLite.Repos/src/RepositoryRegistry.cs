/*
 * Holds repositories in two concurrent maps, one keyed by entity type for RepositoryFor and one
 * keyed by repository interface for Repository<T>. Register fills both. When Repository<T> misses,
 * it finds a registered IRepository<X> key that the requested interface implements and caches that
 * repository under the requested interface.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UtilsLite;
using UtilsLite.Collections;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;

namespace SQLite.Repos
{
    public class RepositoryRegistry : IRepositoryRegistry
    {
        /// <summary>
        /// Shared by all registries; the constructor reads it, so it has to be set before the first
        /// registry is created.
        /// </summary>
        public static readonly SettableOnce<IConcurrentMapFactory> MapFactory = new SettableOnce<IConcurrentMapFactory>();

        readonly IConcurrentMap<Type, IRepository> m_entityTypeMap;
        readonly IConcurrentMap<Type, IRepository> m_repositoryMap;

        public RepositoryRegistry()
        {
            m_entityTypeMap = MapFactory.@_.Create<Type, IRepository>();

            m_repositoryMap = MapFactory.@_.Create<Type, IRepository>();
        }

        public RepositoryRegistry Register(IRepository repository, bool throwIfAlreadyRegistered = true)
        {
            Check.That<PreCondition>().WithId("190418091200").IsNotNull(repository);

            // Example: a repository for Animal is keyed as IRepository<Animal> in the interface
            // map.
            var key = typeof(IRepository<>).MakeGenericType(repository.EntityType);
            if (throwIfAlreadyRegistered)
            {
                var r1 = m_entityTypeMap.TryAdd(repository.EntityType, repository);
                var r2 = m_repositoryMap.TryAdd(key, repository);
                // The non-short-circuit & makes both TryAdd calls run before the assertion checks
                // that neither key already existed.
                Check.That<Assertion>().WithId("191222153239").IsTrue(r1 & r2);
            }
            else
            {
                // Here a repeated registration replaces the earlier repository instead of failing.
                m_entityTypeMap.AddOrUpdate(repository.EntityType, repository);
                m_repositoryMap.AddOrUpdate(key, repository);
            }

            return this;
        }

        public RepositoryRegistry Register(IEnumerable<IRepository> repository, bool throwIfAlreadyRegistered = true)
        {
            Check.That<PreCondition>().WithId("190418091200").IsNotNull(repository);
            repository.Each(r => Register(r, throwIfAlreadyRegistered));
            return this;
        }

        /// <summary>
        /// Matches the exact entity type only; a repository registered for a base type is not
        /// returned for a subtype.
        /// </summary>
        public IRepository<T> RepositoryFor<T>() where T : class, IEntity, new()
         => (IRepository<T>)m_entityTypeMap.Get(typeof(T)).Value;

        public TRepos Repository<TRepos>() where TRepos : class, IRepository
        {
            Check.That<PreCondition>().WithId("190418084546").IsTrue(typeof(TRepos).IsInterface);

            var optRepos = m_repositoryMap.Get(typeof(TRepos));
            if (!optRepos.IsDefined)
            {
                // Example: a request for ITphRepository<Animal> matches the IRepository<Animal>
                // key, because the requested interface implements it.
                var concreteType = m_repositoryMap.Select(x => x.Key).FirstOrDefault(ifaceType => typeof(TRepos).ImplementsInterface(ifaceType));
                Check.That<Assertion>().WithId("190418084923").IsNotNull(concreteType);

                optRepos = m_repositoryMap.Get(concreteType);
                // Caching under the requested interface lets the next lookup hit directly; the
                // cast below needs the found repository to implement TRepos.
                m_repositoryMap.TryAdd(typeof(TRepos), optRepos.Value);
            }

            return (TRepos) optRepos.Value;
        }

        /// <summary>
        /// Reads the entity-type map, so interface aliases cached by Repository&lt;T&gt; do not
        /// appear twice.
        /// </summary>
        public IEnumerable<IRepository> All() => m_entityTypeMap.Select(x => x.Value).ToArray();
    }
}
