/*
 * Generic SQLite repository that stores each entity as a TRecord row and converts between the two
 * through the object mapper. Writes map the entity onto a fresh record, stamp it, then insert or
 * update depending on whether the primary key already exists. Reads find rows and rebuild
 * entities, using the entity factory when the record carries a discriminator. Every data call
 * except Count and CreateTable locks on the shared datastore object. Notifications go to the
 * current transaction when there is one, otherwise straight to the datastore.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;

namespace SQLite.Repos
{
    public abstract class SQLiteRepositoryBase<TEntity, TRecord>
        : DiagnosableObject, IRepository<TEntity>
        where TRecord : DbRecordBase, new()
        where TEntity : class, IEntity, new()
    {
        private readonly IDatastore m_database;
        protected readonly ISQLiteConnectionProvider m_connectionProvider;
        protected readonly ISQLiteObjMapper m_objMapper;
        protected readonly IClock m_clock;
        private readonly IDatastoreEventsSource m_eventsSource;
        /// <summary>
        /// Built lazily on first use, once per repository instance, from TEntity's attribute and
        /// the attributes of its subclasses.
        /// </summary>
        protected readonly Lazy<EntityFactory> m_entityFactory = new Lazy<EntityFactory>(() => new EntityFactory(typeof(TEntity)));

        protected SQLiteRepositoryBase(IDatastore database, ISQLiteObjMapper objMapper, IClock clock)
        {
            Check.That<PreCondition>()
                .WithId("190417085253").IsNotNull(database)
                .WithId("190417085257").IsNotNull(objMapper)
                .WithId("190417085301").IsNotNull(clock)
                .WithId("190417085225").IsTrue(database is ISQLiteConnectionProvider);

            m_database = database;
            m_objMapper = objMapper;
            m_clock = clock;

            // The precondition above guarantees the first cast; the second assumes the datastore
            // also implements IDatastoreEventsSource.
            m_connectionProvider = (ISQLiteConnectionProvider)database;
            m_eventsSource = (IDatastoreEventsSource)database;
        }

        protected ISQLiteConnection _Connection => m_connectionProvider.Connection;

        public bool TryUpdate(object primaryKey, Action<TEntity> action)
        {
            Check.That<PreCondition>().WithId("190125084941").IsNotNull(primaryKey)
                .WithId("190125085024").IsNotNull(action);

            // Monitor locks are re-entrant, so the nested locks in TryGet and AddOrUpdate do not
            // deadlock, and no other locked call on this datastore can run between the read and
            // the write.
            lock (m_database)
            {
                // Lock again, because we're expecting entity to be mutated
                var entity = TryGet(primaryKey);
                if (entity == null)
                {
                    return false;
                }

                action(entity);
                AddOrUpdate(entity);
                return true;
            }
        }

        public void AddOrUpdate(TEntity entity)
        {
            Check.That<PreCondition>().WithId("710201001152").IsNotNull(entity);
            // Validation runs before the lock, so an invalid entity never reaches the database.
            entity.Validate();

            var added = false;
            var transaction = default(ITransaction);

            lock (m_database)
            {
                var record = new TRecord();
                if (record is DbRecordWithDiscriminator)
                {
                    // Casting to dynamic binds TSource to the entity's runtime type, so a mapper
                    // registered for a subclass pair such as (Dog, AnimalRecord) is chosen.
                    m_objMapper.Map((dynamic)entity, record);
                }
                else
                {
                    m_objMapper.Map(entity, record);
                }

                {
                    var discriminated = record as DbRecordWithDiscriminator;
                    if (discriminated != null)
                    {
                        var concreteType = entity.GetType();
                        // Saving an entity whose concrete type is flagged abstract fails here; a
                        // type with no registered discriminator gets null and is read back as a
                        // plain TEntity.
                        Check.That<Assertion>().WithId("190419072156").IsTrue(!m_entityFactory.Value.IsAbstract(concreteType));
                        discriminated.Discriminator = m_entityFactory.Value.DiscriminatorFor(concreteType);
                    }
                }

                // Stamped from the injected clock and rounded to whole seconds, on both insert and
                // update.
                record.LastUpdate = m_clock.UtcNow.RoundToSeconds();

                // Runs after mapping, discriminator and timestamp are set, so an override sees and
                // can adjust the final record.
                _OnBeforeSaving(record, entity);

                // Whether the primary key exists decides insert versus update; the hook below gets
                // the newly mapped record, and existingRec only chooses the branch.
                var existingRec = _Connection.Find<TRecord>(entity.PrimaryKey);
                if (existingRec == null)
                {
                    _Connection.Insert(record);
                    added = true;
                }
                else
                {
                    var doUpdate = _OnConfirmUpdating(record, entity);
                    if (doUpdate)
                    {
                        _Connection.Update(record);
                    }
                }
            }

            // Read after the lock is released, and the events also fire outside the lock.
            transaction = m_database.CurrentTransaction;

            if (added)
            {
                if (transaction != null)
                {
                    // Handed to the transaction, which decides when listeners see it;
                    // SQLiteTransaction holds it until commit.
                    transaction.RaiseEntityAddedEvent(entity);
                    return;
                }

                m_eventsSource.RaiseEntityAddedEvent(entity);
                return;
            }

            if (transaction != null)
            {
                transaction.RaiseEntityChangedEvent(entity);
                return;
            }

            m_eventsSource.RaiseEntityChangedEvent(entity);
        }

        public virtual bool Remove(TEntity entity)
        {
            Check.That<PreCondition>().WithId("710201001153").IsNotNull(entity)
                .WithId("710201001154").IsNotNull(entity.PrimaryKey);

            lock (m_database)
            {
                var t = m_database.CurrentTransaction;
                // Delete reports the affected row count; a missing row returns false and raises no
                // event.
                var didRemove = _Connection.Delete<TRecord>(entity.PrimaryKey) > 0;

                if (didRemove)
                {
                    if (t != null)
                    {
                        t.RaiseEntityRemovedEvent(entity);
                    }
                    else
                    {
                        m_eventsSource.RaiseEntityRemovedEvent(entity);
                    }
                }

                return didRemove;
            }
        }

        public void RemoveWhere(Func<TEntity, bool> predicate)
        {
            Check.That<PreCondition>().WithId("161124165211").IsNotNull(predicate);

            lock (m_database)
            {
                // ToArray takes a snapshot of the matches before deleting, and each goes through
                // Remove so every deleted entity raises its own event.
                All().Where(predicate).ToArray().Each(x => Remove(x));
            }
        }

        public IList<TEntity> All()
        {
            lock (m_database)
            {
                return _Connection.All<TRecord>()
                    .AsArray()
                    .Select(_ToEntity)
                    .ToArray();
            }
        }

        public TEntity TryGet(object primaryKey)
        {
            Check.That<PreCondition>().WithId("710201001155").IsNotNull(primaryKey);

            lock (m_database)
            {
                var rec = _Connection.Find<TRecord>(primaryKey);
                if (rec == null)
                {
                    return null;
                }

                return _ToEntity(rec);
            }
        }

        protected TEntity _ToEntity(TRecord record)
        {
            Check.That<PreCondition>().WithId("190416183115").IsNotNull(record);

            var discriminated = record as DbRecordWithDiscriminator;
            var discriminator = discriminated?.Discriminator;

            // Create picks the concrete subclass from the discriminator, or a plain TEntity when
            // there is none.
            var entity = m_entityFactory.Value.Create<TEntity>(discriminator);

            if (discriminated != null)
            {
                // Dynamic binds TDestination to that subclass, so its own mapper fills the
                // subclass fields.
                m_objMapper.Map(record, (dynamic)entity);
            }
            else
            {
                m_objMapper.Map(record, entity);
            }

            return entity;
        }

        public TEntity Get(object primaryKey)
        {
            var tmp = TryGet(primaryKey);
            // A missing entity fails the post-condition unless a subclass overrides the check
            // below.
            _DoEnforceGetPostCondition(primaryKey, tmp);
            return tmp;
        }

        protected virtual void _DoEnforceGetPostCondition(object primaryKey, TEntity entity)
        {
            var tName = typeof(TEntity).GetSimpleName();
            var pk = primaryKey == null ? "<NULL>" : primaryKey.ToString();
            Check.That<PostCondition>().WithId("710201001156")
                .IsNotNull(entity, "Cannot find a \"{0}\" entity with PK \"{1}\"".FormatMe(tName, pk));
        }

        public IDatastore Database => m_database;

        protected virtual void _OnBeforeSaving(TRecord record, TEntity entity)
        {
        }

        /// <summary>
        /// Returning false skips the row update; the default always updates.
        /// </summary>
        protected virtual bool _OnConfirmUpdating(TRecord existingRecord, TEntity newEntity)
        {
            return true;
        }

        public int Count() => _Connection.Query<TRecord>().Count();


        /// <summary>
        /// Casting through object lets any repository interface be requested; a type this instance
        /// does not implement throws InvalidCastException.
        /// </summary>
        public TRepo DownCast<TRepo>() where TRepo : IRepository<TEntity> => (TRepo)(object)this;

        public void CreateTable()
        {
            _Connection.CreateTable<TRecord>();
        }

        public Type EntityType => typeof(TEntity);

        public void RemoveAll()
        {
            lock (m_database)
            {
                // Takes a snapshot of all rows, then deletes them one by one by key; unlike
                // Remove, no removed events are raised.
                foreach (var rec in _Connection.Query<TRecord>().ToArray())
                {
                    var primaryKey = _DoGetPrimaryKey(rec);
                    _Connection.Delete<TRecord>(primaryKey);
                }
            }
        }

        protected virtual object _DoGetPrimaryKey(TRecord record)
        {
            // Subclasses that call RemoveAll have to override this to return a record's primary
            // key.
            throw new InvalidOperationException("_DoGetPrimaryKey must be implemented");
        }
    }
}
