/*
 * Sets zone temperatures, plant modes and SLP hot water limits through a real AsyncOperationQueue
 * on the app's SQLite database. Each test instance gets its own gateway id and database,
 * registered into a static services dictionary that all instances share. The constructor seeds a
 * plant in Winter and zone 1 in Manual with comfort 20 and economy 16. Each test then registers a
 * Recorder as the proxy, runs or queues an operation, and checks both the stored rows and the
 * arguments the proxy received. Gated operations block on a gate so that cancelling and restarting
 * can hit an operation while it runs.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using BrineNex.Common.Communications.Models.Remote;
using BrineNex.Mobile.Communications;
using BrineNex.Mobile.Communications.Proxies;
using BrineNex.Mobile.Core;
using BrineNex.Mobile.Core.Operations;
using BrineNex.Mobile.Core.Services;
using BrineNex.Mobile.Core.Services.CachePolicies;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Entities.Repos;
using BrineNex.Mobile.Repositories.SQLiteDb;
using UtilsLite;
using Xunit;

namespace BrineNex.Tests.P009_Core
{
    /// <summary>
    /// Zone temperatures and plant modes set as the home screen sets them: the real operation queue,
    /// operations and predictor, the app's SQLite database on a temp file; the proxies record
    /// what they are sent and answer as the server would.
    /// </summary>
    [Collection("SqlDatabase")]
    public class OperationQueueTests : IDisposable
    {
        /// <summary>
        /// Static, so the same doubles and services dictionary serve every test instance, and each
        /// constructor overwrites the entries it needs.
        /// </summary>
        private static readonly TestDoubles ms_doubles = new TestDoubles("p009");
        private static readonly ConcurrentDictionary<Type, object> ms_services = ms_doubles.SqlServices();
        /// <summary>
        /// A fresh gateway id per test instance, so rows left by other tests never match this one's
        /// queries.
        /// </summary>
        private readonly string m_gw = "GW-" + Guid.NewGuid().ToString("N");
        private readonly AsyncOperationQueue m_queue = new AsyncOperationQueue(new AsyncOperationRunner(), new MockClock());
        private readonly SqlDatabase m_db = ms_doubles.NewDatabase(ms_services);

        public OperationQueueTests()
        {
            // These entries must be replaced before any operation is created so that operations
            // resolve this instance's database, queue and predictor.
            ms_services[typeof(IDatabase)] = m_db;
            ms_services[typeof(IAsyncOperationQueue)] = m_queue;
            ms_services[typeof(IPredictor)] = new Predictor();

            m_db.Plants.AddOrUpdate(new Plant { GatewayId = m_gw, GatewaySerial = m_gw, Name = "Home", SystemType = eGwSystemType.Galevo, LinkType = eGwLinkType.WiFi, Location = new Location() });
            m_db.PlantFeatures.AddOrUpdate(new PlantFeatures { GatewayId = m_gw });
            // Winter with every ePlantMode allowed. Winter is the previous mode that the
            // plant-mode test expects to be sent.
            m_db.PlantData.AddOrUpdate(new PlantData { GatewayId = m_gw, PlantMode = new OptionVariable<ePlantMode>(ePlantMode.Winter, (ePlantMode[])Enum.GetValues(typeof(ePlantMode))) });
            // Zone 1 takes 5–35 in steps of 0.5. Comfort 20 and economy 16 are the values the
            // temperature tests compare against.
            m_db.ZoneData.AddOrUpdate(new ZoneData
            {
                GatewayId = m_gw, ZoneNumber = 1, Mode = new OptionVariable<eZoneMode>(eZoneMode.Manual, eZoneMode.Manual, eZoneMode.TimeProg),
                ComfortTemp = new NumericVariable(5, 35, 20, 0.5), EconomyTemp = new NumericVariable(5, 35, 16, 0.5)
            });
        }

        public void Dispose()
        {
            // Pending operations are cancelled before the queue stops, and the database file is
            // deleted afterwards.
            m_queue.CancelPendingOperations();
            m_queue.Stop();
            ms_doubles.DeleteDatabase(m_db);
            TestServices.Use(ms_services, first: false);
        }

        private async Task<T> _Run<T>(T op) where T : AsyncOperationBase
        {
            var done = new TaskCompletionSource<AsyncOperationBase>();
            // TrySetResult keeps the first completion reported. Assert.Same then fails if that
            // completion was a different operation.
            m_queue.OperationCompleted += (s, e) => done.TrySetResult(e.Value);
            m_queue.Enqueue(op);
            m_queue.Start();
            // WaitAsync throws after 10 seconds instead of letting a stuck queue hang the test.
            Assert.Same(op, await done.Task.WaitAsync(TimeSpan.FromSeconds(10)));
            return op;
        }

        /// <summary>
        /// A snapshot for zone 1 of this test's gateway, with a fixed token and no options.
        /// </summary>
        private AppStateSnapshot _Snapshot() => new AppStateSnapshot(m_gw, 1, new AuthToken("token", "user"), AppOptions.None, false, false);

        private Task<SetChTemperatureAsyncOperation> _SetComfort(Recorder proxy, decimal value)
        {
            // The proxy is registered before the operation is built, so the operation reaches the
            // Recorder and not a real proxy.
            ms_services[typeof(IZoneProxy)] = Recorder.Of<IZoneProxy>(proxy);
            return _Run(new SetChTemperatureAsyncOperation(_Snapshot(), value, null));
        }

        [Fact]
        public async Task SettingAZoneTemperature_StoresItAndSendsItThroughTheZoneProxy()
        {
            var proxy = new Recorder(success: true);
            var op = await _SetComfort(proxy, 22.5m);

            Assert.True(op.Result.Success);
            var zone = m_db.ZoneData.Get(m_gw, 1);
            Assert.Equal(22.5, zone.ComfortTemp.Value);
            Assert.Equal(22.5, zone.DesiredRoomTemp);
            // Argument 3 is the temperatures sent and argument 4 the previous ones. Here 22.5 is
            // sent, the previous comfort is the seeded 20, and economy stays at the seeded 16.
            var (sent, previous) = ((TemperaturesDTO)proxy.Args[3], (TemperaturesDTO)proxy.Args[4]);
            Assert.Equal((22.5m, 20m, 16m), (sent.Comfort, previous.Comfort, sent.Economy));
        }

        [Fact]
        public async Task AFailedOperation_ReportsTheFailureAndKeepsTheStoredValue()
        {
            // A Recorder with success false answers 500.
            var op = await _SetComfort(new Recorder(success: false), 25m);

            Assert.False(op.Result.Success);
            Assert.Contains(op, m_queue.FailedTrackableOperations());
            // The seeded comfort of 20 must survive the failed set of 25.
            Assert.Equal(20, m_db.ZoneData.Get(m_gw, 1).ComfortTemp.Value);
        }

        [Theory]
        [InlineData(ePlantMode.Summer)]
        [InlineData(ePlantMode.HeatingOnly)]
        [InlineData(ePlantMode.Cooling)]
        [InlineData(ePlantMode.Off)]
        public async Task APlantModeIsStoredAndSentWithThePreviousOne(ePlantMode mode)
        {
            var plantData = m_db.PlantData.Get(m_gw);
            // A holiday date is stored first so the test can show that setting the mode clears it.
            plantData.HolidayUntil = DateTime.Today.AddDays(3);
            m_db.PlantData.AddOrUpdate(plantData);
            var proxy = new Recorder(success: true);
            ms_services[typeof(IPlantDataProxy)] = Recorder.Of<IPlantDataProxy>(proxy);
            var s = _Snapshot();
            // Picks the operation that matches the mode. The cast gives the conditional chain a
            // common type.
            AsyncOperationBase op = mode == ePlantMode.Summer ? new SetSummerAsyncOperation(s)
                : mode == ePlantMode.HeatingOnly ? new SetHeatingOnlyAsyncOperation(s)
                : mode == ePlantMode.Cooling ? (AsyncOperationBase)new SetCoolingAsyncOperation(s) : new TurnOffAsyncOperation(s);

            Assert.True((await _Run(op)).Result.Success);
            // Argument 2 is the new mode and argument 3 the previous one, which is always the
            // seeded Winter.
            Assert.Equal((mode, ePlantMode.Winter), ((ePlantMode)proxy.Args[2], (ePlantMode)proxy.Args[3]));
            Assert.Equal(mode, m_db.PlantData.Get(m_gw).PlantMode.Value);
            Assert.Null(m_db.PlantData.Get(m_gw).HolidayUntil);
        }

        [Fact]
        public void FreshPlantDataFromBsdIsStaleForTheSlowPolicyWhenBsdIsNotAccepted()
        {
            // nonPublic: true lets Activator use the policy's non-public constructor.
            var policy = (SlowCacheExpirationPolicy)Activator.CreateInstance(typeof(SlowCacheExpirationPolicy), nonPublic: true);
            (policy.AppState, policy.Database, policy.Clock) = (new ReadOnlyAppState(new AppState()), m_db, new MockClock());
            var data = new PlantData { GatewayId = m_gw, FromBsd = true, LastUpdate = policy.Clock.UtcNow };

            // The same just-updated BSD data counts as expired when the second argument is false,
            // and as not expired when it is true.
            Assert.Equal((true, false), (policy.IsExpired(data, false), policy.IsExpired(data, true)));
        }

        [Fact]
        public void AHybridPlantsStoredHybridModeIsReadIntoItsAdvancedSettings()
        {
            m_db.PlantFeatures.AddOrUpdate(new PlantFeatures { GatewayId = m_gw, IsHybridSystem = true });
            // The menu item stores the hybrid mode as a number, with its option names keyed 0 to
            // 2.
            m_db.MenuItemInfos.AddOrUpdate(new MenuItemInfo { GatewayId = m_gw, MenuItem = eMenuItem.HybridSystemHybridMode, IsEnum = true, Value = (decimal)eHybridMode.OnlyHp,
                Options = new Dictionary<int, string> { [0] = "Auto", [1] = "OnlyBoiler", [2] = "OnlyHp" } });

            Assert.Equal(eHybridMode.OnlyHp, new MenuItemService().GetHybridAdvSettings(m_db.Plants.Get(m_gw)).HybridMode.Value);
        }

        /// <summary>Queues (without running) an SLP hot water maximum or minimum set on the items the SLP screen loads.</summary>
        private void _SetSlpLimit(bool max, decimal value)
        {
            // The four SLP items are seeded only when missing, so a second call keeps what the
            // first one changed.
            foreach (var (id, v) in new[] { (eDataItemId.SlpDhwComfortTemp, 60m), (eDataItemId.SlpDhwEconomyTemp, 42m), (eDataItemId.SlpDhwTempMax, 65m), (eDataItemId.SlpDhwTempMin, 40m) })
                if (!m_db.DataItems.Where(m_gw, new[] { id }).Any())
                    m_db.DataItems.AddOrUpdate(DataItem.CreateNumeric(m_gw, 0, id, v, new Range<decimal>(35, 75), 0, 1, "°C"));
            // The queue is never started here. The tests read their results right after Enqueue.
            m_queue.Enqueue(max ? new SetSlpMaxTemperatureAsyncOperation(_Snapshot(), value) : new SetSlpMinTemperatureAsyncOperation(_Snapshot(), value));
        }

        /// <summary>
        /// With max 55, comfort 60 is pulled down to 55 and economy 42 stays. With min 45, economy
        /// 42 is raised to 45 and comfort 60 stays.
        /// </summary>
        [Theory]
        [InlineData(true, 55, 55, 42)]
        [InlineData(false, 45, 60, 45)]
        public void An_SLP_hot_water_limit_is_stored_and_moves_comfort_and_economy_within_it(bool max, int value, int comfort, int economy)
        {
            _SetSlpLimit(max, value);

            var ids = new[] { eDataItemId.SlpDhwComfortTemp, eDataItemId.SlpDhwEconomyTemp, max ? eDataItemId.SlpDhwTempMax : eDataItemId.SlpDhwTempMin };
            Assert.Equal(new decimal[] { comfort, economy, value }, ids.Select(id => m_db.DataItems.Get(m_gw, 0, id).Value));
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void Two_SLP_hot_water_limits_set_in_a_row_leave_one_read_back(bool max)
        {
            _SetSlpLimit(max, 55);
            // The second limit, queued right after the first, must leave a single pending
            // SynchronizeDataAsyncOperation.
            _SetSlpLimit(max, 50);

            Assert.Single(m_queue.PendingOperations().OfType<SynchronizeDataAsyncOperation>());
        }

        /// <summary>
        /// An operation that says when it starts and runs until its gate opens or it is cancelled. It waits on a
        /// pool thread, so the queue's loop never goes on in the test's own thread.
        /// </summary>
        private class Gated : AsyncOperationBase
        {
            /// <summary>
            /// RunContinuationsAsynchronously keeps the test's await on Started from continuing
            /// inline inside the queue's run.
            /// </summary>
            public readonly TaskCompletionSource Started = new TaskCompletionSource(TaskCreationOptions.RunContinuationsAsynchronously), Gate = new TaskCompletionSource();
            private readonly bool m_cancellable;

            public Gated(AppStateSnapshot appState, bool cancellable = true) : base(eOperationId.SynchronizeData, appState) { m_cancellable = cancellable; }

            public override bool IsCancellable => m_cancellable;

            protected override async Task<IResultInfo<Null>> _DoRunAsync()
            {
                Started.TrySetResult();
                // The blocking wait runs on a pool thread. Task.Wait with the token throws
                // OperationCanceledException once the operation's token is cancelled.
                await Task.Run(() => Gate.Task.Wait(m_cancellationTokenSource.Token));
                return ResultInfo.Success();
            }
        }

        [Fact]
        public async Task Cancelling_while_an_operation_runs_keeps_the_waiting_operation_that_cannot_be_cancelled()
        {
            var (running, waiting) = (new Gated(_Snapshot()), new Gated(_Snapshot(), cancellable: false));
            // The waiting operation's gate is already open, so it completes as soon as the queue
            // reaches it.
            waiting.Gate.SetResult();
            m_queue.Enqueue(running);
            m_queue.Enqueue(waiting);
            m_queue.Start();
            // Cancelling only after Started has fired ensures the first operation is actually
            // running when the cancel arrives.
            await running.Started.Task.WaitAsync(TimeSpan.FromSeconds(10));

            m_queue.CancelPendingOperations();

            // The waiting operation must still be run and complete, because it cannot be
            // cancelled.
            await waiting.Task.WaitAsync(TimeSpan.FromSeconds(10));
            Assert.Equal((true, false), (running.Cancelled, waiting.Cancelled));
        }

        [Fact]
        public async Task The_queue_stopped_and_started_again_while_an_operation_runs_goes_on_running_operations()
        {
            var (first, next) = (new Gated(_Snapshot()), new Gated(_Snapshot()));
            m_queue.Enqueue(first);
            m_queue.Start();
            await first.Started.Task.WaitAsync(TimeSpan.FromSeconds(10));

            // The stop and restart happen while the first operation is blocked on its gate. Both
            // gates are opened afterwards.
            m_queue.Stop();
            m_queue.Start();
            first.Gate.SetResult();
            next.Gate.SetResult();
            m_queue.Enqueue(next);

            // The operation queued after the restart must complete, and the queue must report
            // Running.
            await next.Task.WaitAsync(TimeSpan.FromSeconds(10));
            Assert.True(m_queue.Running);
        }

        /// <summary>Stands for a proxy: keeps the arguments of the last call and answers 200 or 500.</summary>
        public class Recorder : DispatchProxy
        {
            public object[] Args;
            private bool m_success;

            /// <summary>
            /// DispatchProxy.Create needs a public parameterless constructor on the proxy type.
            /// </summary>
            public Recorder() { }

            public Recorder(bool success) { m_success = success; }

            public static T Of<T>(Recorder recorder) where T : class
            {
                // The created proxy is a Recorder of its own. m_target points it at the recorder
                // the test holds, so the arguments land where the test reads them.
                var proxy = Create<T, Recorder>();
                ((Recorder)(object)proxy).m_success = recorder.m_success;
                ((Recorder)(object)proxy).m_target = recorder;
                return proxy;
            }

            private Recorder m_target;

            protected override object Invoke(MethodInfo method, object[] args)
            {
                m_target.Args = args;
                // Every call on the proxy gets this same answer type: success gives 200 and
                // failure 500.
                return Task.FromResult(new ProxyResult<Null>(m_success, m_success ? 200 : 500, Null.Instance));
            }
        }
    }
}
