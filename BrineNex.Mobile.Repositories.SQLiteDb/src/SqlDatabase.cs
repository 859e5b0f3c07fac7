/*
 * SqlDatabase is the mobile app's SQLite data store. It hands out a fixed set of repositories,
 * lazily opens one shared connection, allows one transaction at a time and raises entity events.
 * The constructor creates the three injectable dependency slots and a lazy connection. It then
 * builds and registers every repository, passing each one this instance plus the shared mapper and
 * clock, and finally asks each registered repository to create its table. The typed properties and
 * both generic lookups all go through the registry. BeginTransaction and the nested MyTransaction
 * share the current-transaction slot: the first fills it under a lock, and the second empties it
 * on completion.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BrineNex.Common.TimeProg;
using BrineNex.Common.UnitOfMeasures;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Entities.Repos;
using BrineNex.Mobile.Repositories.RepoCache;
using BrineNex.Mobile.Repositories.RepoProfiler;
using BrineNex.Mobile.Repositories.SQLiteDb.Infrastructure;
using SQLite;
using SQLite.Repos;
using UtilsLite;
using UtilsLite.Collections;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;
using UtilsLite.Patterns;

namespace BrineNex.Mobile.Repositories.SQLiteDb
{
    //*******************************************************************
    public class SqlDatabase : DiagnosableObject, IDatabase, IDatastore, IRepositoryRegistry, IDisposable, ISQLiteConnectionProvider, IDatastoreEventsSource
    {
        public const Int32 SchemaVersion = 5;

        /// <summary>
        /// The constructor reads SqlObjMapper.Value and Clock.Value right after creating these
        /// slots. ConnectionFactory.Value is read only when Connection is first read.
        /// </summary>
        public readonly Injectable<ISQLiteConnectionFactory> ConnectionFactory;
        public readonly Injectable<IClock>                   Clock;
        public readonly Injectable<ISqlObjMapper>            SqlObjMapper;

        /// <summary>
        /// The connection is opened on the first read of Connection, not at construction.
        /// </summary>
        private readonly Lazy<ISQLiteConnection> m_connection;
        /// <summary>
        /// Holds the repository instances built once in the constructor. Every lookup through this
        /// class goes through this registry.
        /// </summary>
        private readonly RepositoryRegistry      m_registry;
        /// <summary>
        /// Holds the one open transaction, or null. BeginTransaction sets it under lock(this),
        /// MyTransaction._OnCompleted clears it, and CurrentTransaction reads it without the lock.
        /// </summary>
        private ITransaction                     m_currentTransaction;

        //---------------------------------------------------------------
        public SqlDatabase()
        {
            // These must exist before the next two statements, because both of them read the
            // slots.
            ConnectionFactory = new Injectable<ISQLiteConnectionFactory>();
            Clock             = new Injectable<IClock>();
            SqlObjMapper      = new Injectable<ISqlObjMapper>();

            // Lazy<T> built with only a factory uses ExecutionAndPublication mode. Concurrent
            // first reads therefore run Create once, and if Create throws, that exception is
            // cached and rethrown on later reads.
            m_connection = new Lazy<ISQLiteConnection>(() => ConnectionFactory.Value.Create());
            // The mapper and clock are read once here, and the same instances go to every
            // repository that takes them.
            m_registry   = new RepositoryRegistry().Register(_CreateRepos(SqlObjMapper.Value, Clock.Value));

            // This runs last because CreateTables walks m_registry, which is assigned on the line
            // above.
            CreateTables();
        }

        //---------------------------------------------------------------
        public static SettableOnce<IConcurrentMapFactory> MapFactory
        {
            // This exposes the registry's static setting. It is shared by every SqlDatabase and
            // can be set only once.
            get { return RepositoryRegistry.MapFactory; }
        }

        //---------------------------------------------------------------
        private IEnumerable<IRepository> _CreateRepos(ISqlObjMapper sqlObjMapper, IClock clock)
        {
            // Cache() is applied before Profile(), so the profiler wraps the cache and its timings
            // include cache hits.
            yield return new PlantRepository(this, sqlObjMapper, clock).Cache().Profile();
            // This repository is profiled but not wrapped by Cache().
            yield return new DataItemRepository(this, sqlObjMapper, clock).Profile();

            // These two take only the database, with no mapper or clock, and like the plant
            // repository they are both cached and profiled.
            yield return new PlantDataRepository(this).Cache().Profile();
            yield return new ZoneDataRepository(this).Cache().Profile();

            yield return new TimeProgRepository(this, sqlObjMapper, clock).Cache().Profile();
            yield return new BsbPlantDataRepository(this, sqlObjMapper, clock).Cache().Profile();
            yield return new ZoneRepository(this, sqlObjMapper, clock).Cache().Profile();
            yield return new BsbZoneDataRepository(this, sqlObjMapper, clock).Cache().Profile();

            // From here through MenuItemInfoRepository, each repository is profiled but not
            // cached, except BlockingErrorRepository.
            yield return new LoginRepository(this, sqlObjMapper, clock).Profile();
            yield return new BusErrorRepository(this, sqlObjMapper, clock).Profile();
            // BlockingErrorRepository is registered with neither Cache() nor Profile().
            yield return new BlockingErrorRepository(this, sqlObjMapper, clock);
            yield return new SequenceRepository(this, sqlObjMapper, clock).Profile();
            yield return new CO2ReportRepository(this, sqlObjMapper, clock).Profile();
            yield return new EnergyAccountRepository(this, sqlObjMapper, clock).Profile();
            yield return new CatProfileRepository(this, sqlObjMapper, clock).Profile();
            yield return new PreferenceRepository(this, sqlObjMapper, clock).Profile();
            yield return new ActionHistoryItemRepository(this, sqlObjMapper, clock).Profile();
            yield return new BsbHolidayRepository(this, sqlObjMapper, clock).Profile();
            yield return new VmcSynopticRepository(this, sqlObjMapper, clock).Profile();
            yield return new GeofenceRepository(this, sqlObjMapper, clock).Profile();
            yield return new MenuItemInfoRepository(this, sqlObjMapper, clock).Profile();

            // The repositories from here on are not profiled. Of them, only
            // PlantFeaturesRepository is cached.
            yield return new ScenarioRepository(this, sqlObjMapper, clock);
            yield return new PlantFeaturesRepository(this, sqlObjMapper, clock).Cache();
            yield return new ConsumptionSettingsRepository(this, sqlObjMapper, clock);
            yield return new RemoteControlRepository(this, sqlObjMapper, clock);
            yield return new PlantPreferenceRepository(this, sqlObjMapper, clock);
        }

        //---------------------------------------------------------------
        public ISQLiteConnection Connection { get { return m_connection.Value; } }

        //---------------------------------------------------------------
        public ITransaction BeginTransaction()
        {
            // The lock is taken on this instance, so any other code that locks the same
            // SqlDatabase object contends with BeginTransaction.
            lock (this)
            {
                // Only one transaction may be open at a time. The lock makes two concurrent
                // callers check and set the slot one after the other, so the second one fails this
                // check instead of overwriting the first.
                Check.That<PreCondition>().WithId("191129091119").IsTrue(m_currentTransaction == null, "Another transaction already exists");
                // Reading Connection here opens the connection if nothing has opened it yet.
                m_currentTransaction = new MyTransaction(Connection, this);
                // Until the transaction completes, CurrentTransaction returns this same object.
                return m_currentTransaction;
            }
        }

        //---------------------------------------------------------------
        public ITransaction CurrentTransaction { get { return m_currentTransaction; } }

        //---------------------------------------------------------------
        public class MyTransaction : SQLiteTransaction
        {
            /// <summary>
            /// The nested class keeps the outer instance so it can clear that instance's private
            /// m_currentTransaction slot.
            /// </summary>
            private readonly SqlDatabase m_database;

            public MyTransaction(ISQLiteConnection connection, IDatastore database)
                : base(connection, database)
            {
                // BeginTransaction always passes this instance, so the cast holds there. Passing
                // any other IDatastore throws InvalidCastException.
                m_database = (SqlDatabase) database;
            }

            /// <summary>
            /// If base._OnCompleted throws, the assignment below is skipped. The slot then stays
            /// filled, and later BeginTransaction calls fail their precondition.
            /// </summary>
            protected override void _OnCompleted()
            {
                base._OnCompleted();
                // Clearing the slot here is what lets BeginTransaction succeed again. Without it,
                // every later BeginTransaction would fail its precondition. It runs after the base
                // completion, so the slot stays taken until that completion returns.
                m_database.m_currentTransaction = null;
            }
        }

        //---------------------------------------------------------------
        public IPlantRepository          Plants          { get { return this.Repository<IPlantRepository>();          } }
        /// <summary>
        /// Each access looks the repository up in the registry again. Nothing is stored in these
        /// properties.
        /// </summary>
        public IZoneRepository           Zones           { get { return this.Repository<IZoneRepository>();           } }
        /// <summary>
        /// These properties follow the same pattern as Zones. A repository interface only resolves
        /// if _CreateRepos registered an instance for it.
        /// </summary>
        public IPlantDataRepository      PlantData       { get { return this.Repository<IPlantDataRepository>();      } }
        public IBsbPlantDataRepository   BsbPlantData    { get { return this.Repository<IBsbPlantDataRepository>();   } }
        public IZoneDataRepository       ZoneData        { get { return this.Repository<IZoneDataRepository>();       } }
        public IBsbZoneDataRepository    BsbZoneData     { get { return this.Repository<IBsbZoneDataRepository>();    } }
        public ITimeProgRepository       TimeProgs       { get { return this.Repository<ITimeProgRepository>();       } }
        public ILoginRepository          Logins          { get { return this.Repository<ILoginRepository>();          } }
        public IBusErrorRepository       BusErrors       { get { return this.Repository<IBusErrorRepository>();       } }
        public IBlockingErrorRepository  BlockingErrors  { get { return this.Repository<IBlockingErrorRepository>();  } }
        public ICO2ReportRepository      CO2Reports      { get { return this.Repository<ICO2ReportRepository>();      } }
        public ISequenceRepository       Sequences       { get { return this.Repository<ISequenceRepository>();       } }
        public IEnergyAccountRepository  EnergyAccounts  { get { return this.Repository<IEnergyAccountRepository>();  } }
        public ICatProfileRepository     CatProfiles     { get { return this.Repository<ICatProfileRepository>();     } }
        public IPreferenceRepository     Preferences     { get { return this.Repository<IPreferenceRepository>();     } }
        public IScenarioRepository       Scenarios       { get { return this.Repository<IScenarioRepository>();       } }
        public IActionHistoryItemRepository ActionHistory { get { return this.Repository<IActionHistoryItemRepository>(); } }
        public IVmcSynopticRepository    VmcSynoptics    { get { return this.Repository<IVmcSynopticRepository>();    } }
        public IBsbHolidayRepository     BsbHolidays     { get { return this.Repository<IBsbHolidayRepository>();     } }
        public IGeofenceRepository       Geofences       { get { return this.Repository<IGeofenceRepository>();       } }
        public IMenuItemInfoRepository   MenuItemInfos   { get { return this.Repository<IMenuItemInfoRepository>();   } }
        public IDataItemRepository       DataItems       { get { return this.Repository<IDataItemRepository>();       } }
        public IPlantFeaturesRepository  PlantFeatures   { get { return this.Repository<IPlantFeaturesRepository>();  } }
        /// <summary>
        /// This property follows the same lookup pattern and is only laid out over several lines.
        /// </summary>
        public IConsumptionSettingsRepository ConsumptionSettings
        {
            get { return this.Repository<IConsumptionSettingsRepository>(); }
        }
        public IRemoteControlRepository  RemoteControls   { get { return this.Repository<IRemoteControlRepository>();  } }
        public IPlantPreferenceRepository PlantPreferences { get { return this.Repository<IPlantPreferenceRepository>(); } }

        //---------------------------------------------------------------
        public void Dispose() { ((IDisposable) m_connection.Value).Dispose(); }

        //---------------------------------------------------------------
        public IRepository<T> RepositoryFor<T>()
            where T : class, IEntity, new()
        {
            // This lookup is keyed by entity type, whereas Repository<TRepos> below is keyed by
            // repository interface. Both only forward to the registry.
            return m_registry.RepositoryFor<T>();
        }

        //---------------------------------------------------------------
        public TRepos Repository<TRepos>()
            where TRepos : class, IRepository
        {
            // TRepos is the repository interface, such as IZoneRepository, which every typed
            // property above passes here.
            return m_registry.Repository<TRepos>();
        }

        //---------------------------------------------------------------
        public event EventHandler<EventArgs<IEntity>> EntityChanged;
        /// <summary>
        /// The three events are raised only through the explicit IDatastoreEventsSource methods
        /// below, so raising code must hold this object as that interface.
        /// </summary>
        public event EventHandler<EventArgs<IEntity>> EntityAdded;
        public event EventHandler<EventArgs<IEntity>> EntityRemoved;

        //---------------------------------------------------------------
        void IDatastoreEventsSource.RaiseEntityChangedEvent(IEntity entity)
        {
            // A null entity fails the precondition before any handler is called.
            Check.That<PreCondition>().WithId("710201001204").IsNotNull(entity);
            // The handler is copied to a local first so that an unsubscribe between the null check
            // and the call cannot cause a NullReferenceException. The same holds for the two raise
            // methods below.
            var handler = EntityChanged;
            // Handlers run synchronously on the raising thread, and the sender is this database.
            if (handler != null)
                handler(this, new EventArgs<IEntity>(entity));
        }

        //---------------------------------------------------------------
        void IDatastoreEventsSource.RaiseEntityAddedEvent(IEntity entity)
        {
            // A null entity fails the precondition here, as it does in the changed-event method,
            // before EntityAdded handlers run.
            Check.That<PreCondition>().WithId("710201001205").IsNotNull(entity);
            // Copying the delegate to a local keeps the null check and the call on the same
            // delegate.
            var handler = EntityAdded;
            if (handler != null)
                handler(this, new EventArgs<IEntity>(entity));
        }

        //---------------------------------------------------------------
        void IDatastoreEventsSource.RaiseEntityRemovedEvent(IEntity entity)
        {
            // The removed-event path is checked the same way: a null entity fails before any
            // EntityRemoved handler is called.
            Check.That<PreCondition>().WithId("710201001206").IsNotNull(entity);
            // The delegate is copied to a local for the same reason as in the other two raise
            // methods.
            var handler = EntityRemoved;
            if (handler != null)
                handler(this, new EventArgs<IEntity>(entity));
        }

        //---------------------------------------------------------------
        public void CreateTables()
        {
            // Every registered repository creates its table, in registry order.
            m_registry.All().Each(x => x.CreateTable());
        }
    }
}
