using System;
using System.Collections.Concurrent;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using BrineNex.Common.Communications.Models.Remote;
using BrineNex.Mobile.Communications;
using BrineNex.Mobile.Communications.Proxies;
using BrineNex.Mobile.Core;
using BrineNex.Mobile.Core.Operations;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Entities.Repos;
using BrineNex.Mobile.Repositories.SQLiteDb;
using SQLite;
using UtilsLite;
using UtilsLite.Patterns;
using Xunit;

namespace BrineNex.Tests.P009_Core
{
    /// <summary>
    /// A zone's comfort temperature set as the home screen sets it: the real operation queue,
    /// operation and predictor, the app's SQLite database on a temp file; the zone proxy records
    /// what it is sent and answers as the server would.
    /// </summary>
    [Collection("SqlDatabase")]
    public class ZoneTemperatureTests : IDisposable
    {
        private static readonly ConcurrentDictionary<Type, object> ms_services = new ConcurrentDictionary<Type, object>();
        private readonly string m_path = Path.Combine(Path.GetTempPath(), "p009-" + Guid.NewGuid() + ".db");
        private readonly string m_gw = "GW-" + Guid.NewGuid().ToString("N");
        private readonly SqlDatabase m_db;
        private readonly AsyncOperationQueue m_queue = new AsyncOperationQueue(new AsyncOperationRunner(), new MockClock());

        static ZoneTemperatureTests()
        {
            // The database's clock, file, crypto and JSON come from the repository tests' set,
            // registered first; this set adds what the core joins to them.
            RuntimeHelpers.RunClassConstructor(typeof(P011_Repositories.DatabaseTests).TypeHandle);
            TestServices.Add(ms_services);
        }

        public ZoneTemperatureTests()
        {
            var factory = InjectableBase.DependencyResolver.Value.Resolve<ISQLiteConnectionFactory>();
            factory.GetType().GetField("Path").SetValue(factory, m_path);
            m_db = new SqlDatabase();
            ms_services[typeof(IDatabase)] = m_db;
            ms_services[typeof(IAsyncOperationQueue)] = m_queue;
            ms_services[typeof(IPredictor)] = new Predictor();

            m_db.Plants.AddOrUpdate(new Plant { GatewayId = m_gw, GatewaySerial = m_gw, Name = "Home", SystemType = eGwSystemType.Galevo, LinkType = eGwLinkType.WiFi, Location = new Location() });
            m_db.PlantFeatures.AddOrUpdate(new PlantFeatures { GatewayId = m_gw });
            m_db.PlantData.AddOrUpdate(new PlantData { GatewayId = m_gw, PlantMode = new OptionVariable<ePlantMode>(ePlantMode.Winter) });
            m_db.ZoneData.AddOrUpdate(new ZoneData
            {
                GatewayId = m_gw, ZoneNumber = 1, Mode = new OptionVariable<eZoneMode>(eZoneMode.Manual, eZoneMode.Manual, eZoneMode.TimeProg),
                ComfortTemp = new NumericVariable(5, 35, 20, 0.5), EconomyTemp = new NumericVariable(5, 35, 16, 0.5)
            });
        }

        public void Dispose()
        {
            m_queue.CancelPendingOperations();
            m_queue.Stop();
            m_db.Dispose();
            File.Delete(m_path);
        }

        private async Task<SetChTemperatureAsyncOperation> _SetComfort(ZoneProxy proxy, decimal value)
        {
            ms_services[typeof(IZoneProxy)] = proxy;
            var done = new TaskCompletionSource<AsyncOperationBase>();
            m_queue.OperationCompleted += (s, e) => done.TrySetResult(e.Value);
            var snapshot = new AppStateSnapshot(m_gw, 1, new AuthToken("token", "user"), AppOptions.None, false, false);
            var op = new SetChTemperatureAsyncOperation(snapshot, value, null);
            m_queue.Enqueue(op);
            m_queue.Start();
            Assert.Same(op, await done.Task.WaitAsync(TimeSpan.FromSeconds(10)));
            return op;
        }

        [Fact]
        public async Task SettingAZoneTemperature_StoresItAndSendsItThroughTheZoneProxy()
        {
            var proxy = ZoneProxy.Create(success: true);
            var op = await _SetComfort(proxy, 22.5m);

            Assert.True(op.Result.Success);
            var zone = m_db.ZoneData.Get(m_gw, 1);
            Assert.Equal(22.5, zone.ComfortTemp.Value);
            Assert.Equal(22.5, zone.DesiredRoomTemp);
            Assert.Equal((22.5m, 20m, 16m), (proxy.Sent.Comfort, proxy.Previous.Comfort, proxy.Sent.Economy));
        }

        [Fact]
        public async Task AFailedOperation_ReportsTheFailureAndKeepsTheStoredValue()
        {
            var op = await _SetComfort(ZoneProxy.Create(success: false), 25m);

            Assert.False(op.Result.Success);
            Assert.Contains(op, m_queue.FailedTrackableOperations());
            Assert.Equal(20, m_db.ZoneData.Get(m_gw, 1).ComfortTemp.Value);
        }

        /// <summary>Records the temperatures it is asked to send; answers 200 or 500.</summary>
        public class ZoneProxy : DispatchProxy
        {
            private bool m_success;
            public TemperaturesDTO Sent, Previous;

            public static ZoneProxy Create(bool success)
            {
                var proxy = (ZoneProxy)(object)Create<IZoneProxy, ZoneProxy>();
                proxy.m_success = success;
                return proxy;
            }

            protected override object Invoke(MethodInfo method, object[] args)
            {
                Assert.Equal(nameof(IZoneProxy.SetTemperatures), method.Name);
                (Sent, Previous) = ((TemperaturesDTO)args[3], (TemperaturesDTO)args[4]);
                return Task.FromResult(new ProxyResult<Null>(m_success, m_success ? 200 : 500, Null.Instance));
            }
        }
    }
}
