using System;
using System.Collections.Concurrent;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using BrineNex.Common.Communications.Models.Remote;
using BrineNex.Mobile.Communications;
using BrineNex.Mobile.Communications.Proxies;
using BrineNex.Mobile.Core;
using BrineNex.Mobile.Core.Operations;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Entities.Repos;
using BrineNex.Mobile.Entities.Cryptography;
using BrineNex.Mobile.Repositories.RepoCache;
using BrineNex.Mobile.Repositories.SQLiteDb;
using BrineNex.Mobile.Repositories.SQLiteDb.Infrastructure;
using Newtonsoft.Json;
using SQLite;
using SQLite.Repos;
using UtilsLite;
using UtilsLite.Collections;
using UtilsLite.Serialization;
using UtilsLite.Patterns;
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
        private static readonly ConcurrentDictionary<Type, object> ms_services = new ConcurrentDictionary<Type, object>();
        private static readonly Doubles ms_doubles = new Doubles();
        private readonly string m_gw = "GW-" + Guid.NewGuid().ToString("N");
        private readonly SqlDatabase m_db;
        private readonly AsyncOperationQueue m_queue = new AsyncOperationQueue(new AsyncOperationRunner(), new MockClock());

        static OperationQueueTests()
        {
            RepositoryRegistry.MapFactory.TryInitialize(new ConcurrentMapFactory(4, 17));
            RepositoryCacheBase.MapFactory.TryInitialize(new ConcurrentMapFactory(4, 17));
            foreach (var type in new[] { typeof(IClock), typeof(ISQLiteConnectionFactory), typeof(ICryptoProvider), typeof(IJsonConverter) })
                ms_services[type] = ms_doubles;
        }

        public OperationQueueTests()
        {
            TestServices.Use(ms_services);
            ms_doubles.Path = Path.Combine(Path.GetTempPath(), "p009-" + Guid.NewGuid() + ".db");
            ms_services[typeof(ISqlObjMapper)] = new SqlObjMapper();
            m_db = new SqlDatabase();
            ms_services[typeof(IDatabase)] = m_db;
            ms_services[typeof(IAsyncOperationQueue)] = m_queue;
            ms_services[typeof(IPredictor)] = new Predictor();

            m_db.Plants.AddOrUpdate(new Plant { GatewayId = m_gw, GatewaySerial = m_gw, Name = "Home", SystemType = eGwSystemType.Galevo, LinkType = eGwLinkType.WiFi, Location = new Location() });
            m_db.PlantFeatures.AddOrUpdate(new PlantFeatures { GatewayId = m_gw });
            m_db.PlantData.AddOrUpdate(new PlantData { GatewayId = m_gw, PlantMode = new OptionVariable<ePlantMode>(ePlantMode.Winter, (ePlantMode[])Enum.GetValues(typeof(ePlantMode))) });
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
            File.Delete(ms_doubles.Path);
            TestServices.Use(ms_services, first: false);
        }

        private async Task<T> _Run<T>(T op) where T : AsyncOperationBase
        {
            var done = new TaskCompletionSource<AsyncOperationBase>();
            m_queue.OperationCompleted += (s, e) => done.TrySetResult(e.Value);
            m_queue.Enqueue(op);
            m_queue.Start();
            Assert.Same(op, await done.Task.WaitAsync(TimeSpan.FromSeconds(10)));
            return op;
        }

        private AppStateSnapshot _Snapshot() => new AppStateSnapshot(m_gw, 1, new AuthToken("token", "user"), AppOptions.None, false, false);

        private Task<SetChTemperatureAsyncOperation> _SetComfort(Recorder proxy, decimal value)
        {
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
            var (sent, previous) = ((TemperaturesDTO)proxy.Args[3], (TemperaturesDTO)proxy.Args[4]);
            Assert.Equal((22.5m, 20m, 16m), (sent.Comfort, previous.Comfort, sent.Economy));
        }

        [Fact]
        public async Task AFailedOperation_ReportsTheFailureAndKeepsTheStoredValue()
        {
            var op = await _SetComfort(new Recorder(success: false), 25m);

            Assert.False(op.Result.Success);
            Assert.Contains(op, m_queue.FailedTrackableOperations());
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
            plantData.HolidayUntil = DateTime.Today.AddDays(3);
            m_db.PlantData.AddOrUpdate(plantData);
            var proxy = new Recorder(success: true);
            ms_services[typeof(IPlantDataProxy)] = Recorder.Of<IPlantDataProxy>(proxy);
            var s = _Snapshot();
            AsyncOperationBase op = mode == ePlantMode.Summer ? new SetSummerAsyncOperation(s)
                : mode == ePlantMode.HeatingOnly ? new SetHeatingOnlyAsyncOperation(s)
                : mode == ePlantMode.Cooling ? (AsyncOperationBase)new SetCoolingAsyncOperation(s) : new TurnOffAsyncOperation(s);

            Assert.True((await _Run(op)).Result.Success);
            Assert.Equal((mode, ePlantMode.Winter), ((ePlantMode)proxy.Args[2], (ePlantMode)proxy.Args[3]));
            Assert.Equal(mode, m_db.PlantData.Get(m_gw).PlantMode.Value);
            Assert.Null(m_db.PlantData.Get(m_gw).HolidayUntil);
        }

        private class Doubles : IClock, ISQLiteConnectionFactory, ICryptoProvider, IJsonConverter
        {
            public string Path;
            public DateTime UtcNow => DateTime.UtcNow;
            public DateTime Now => DateTime.Now;
            public ISQLiteConnection Create() => new SQLiteConn(Path);
            public byte[] Encrypt(byte[] bytes) => bytes;
            public byte[] Decrypt(byte[] bytes) => bytes;
            public string ToJsonString(object obj) => JsonConvert.SerializeObject(obj);
            public T FromJsonString<T>(string json) => JsonConvert.DeserializeObject<T>(json);
            public object FromJsonString(string json, Type type) => JsonConvert.DeserializeObject(json, type);
        }

        /// <summary>Stands for a proxy: keeps the arguments of the last call and answers 200 or 500.</summary>
        public class Recorder : DispatchProxy
        {
            public object[] Args;
            private bool m_success;

            public Recorder() { }

            public Recorder(bool success) { m_success = success; }

            public static T Of<T>(Recorder recorder) where T : class
            {
                var proxy = Create<T, Recorder>();
                ((Recorder)(object)proxy).m_success = recorder.m_success;
                ((Recorder)(object)proxy).m_target = recorder;
                return proxy;
            }

            private Recorder m_target;

            protected override object Invoke(MethodInfo method, object[] args)
            {
                m_target.Args = args;
                return Task.FromResult(new ProxyResult<Null>(m_success, m_success ? 200 : 500, Null.Instance));
            }
        }
    }
}
