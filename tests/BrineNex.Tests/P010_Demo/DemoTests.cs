using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using BrineNex.Mobile.Communications;
using BrineNex.Common.Communications.Models;
using BrineNex.Mobile.Communications.Proxies;
using BrineNex.Mobile.Core;
using BrineNex.Mobile.Core.Configuration;
using BrineNex.Mobile.Core.Infrastructure;
using BrineNex.Mobile.Core.Operations;
using BrineNex.Mobile.Core.Services;
using BrineNex.Mobile.Core.Services.CachePolicies;
using BrineNex.Mobile.Demo;
using BrineNex.Mobile.Demo.Infrastructure;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Entities.Cryptography;
using BrineNex.Mobile.Entities.Repos;
using BrineNex.Mobile.Repositories.RepoCache;
using BrineNex.Mobile.Repositories.SQLiteDb;
using BrineNex.Mobile.Repositories.SQLiteDb.Infrastructure;
using Newtonsoft.Json;
using SQLite;
using SQLite.Repos;
using UtilsLite;
using UtilsLite.Collections;
using UtilsLite.Serialization;
using Xunit;

namespace BrineNex.Tests.P010_Demo
{
    /// <summary>
    /// Demo mode as the app joins it: the demo environment, the bootstrapper and its sequence
    /// fillers write the demo plants into the app's database (a temp file), and the core services
    /// read them through the demo proxies.
    /// </summary>
    [Collection("SqlDatabase")]
    public class DemoTests : IDisposable
    {
        private static readonly ConcurrentDictionary<Type, object> ms_services = new ConcurrentDictionary<Type, object>();
        private static readonly AppState ms_appState = new AppState();
        private static readonly AuthToken ms_token = new AuthToken("demo-token", "demo");

        static DemoTests()
        {
            RepositoryRegistry.MapFactory.TryInitialize(new ConcurrentMapFactory(4, 17));
            RepositoryCacheBase.MapFactory.TryInitialize(new ConcurrentMapFactory(4, 17));
            var doubles = new Doubles();
            foreach (var type in new[] { typeof(IClock), typeof(ISQLiteConnectionFactory), typeof(ICryptoProvider), typeof(IJsonConverter), typeof(IDemoTextProvider) })
                ms_services[type] = doubles;
            TestServices.Use(ms_services);
            // The value maps the app's EnumMapperLoader registers for the plant list.
            _Same<eGwSystemType, eGwSystemTypeDTO>();
            _Same<eGwSystemTypeDTO, eGwSystemType>();
            _Same<eGwLinkTypeDTO, eGwLinkType>();
            _Same<eMeasurementSystem, eMeasurementSystemDTO>();
            _Same<eMeasurementSystemDTO, eMeasurementSystem>();
            ms_services[typeof(ISqlObjMapper)] = new SqlObjMapper();
            ms_services[typeof(IAppSettings)] = new AppSettings { Brand = eBrand.Syvono };
            ms_services[typeof(IDatabase)] = new SqlDatabase();
            ms_services[typeof(AppState)] = ms_appState;
            ms_services[typeof(ReadOnlyAppState)] = new ReadOnlyAppState(ms_appState);
            ms_services[typeof(IDemoEnvironment)] = new DemoEnvironment();
            ms_services[typeof(ICoreObjMapper)] = new CoreObjMapper();
            ms_services[typeof(IDemoObjMapper)] = new DemoObjMapper();
            ms_services[typeof(HeatRequestManagerDemo)] = new HeatRequestManagerDemo();
            ms_services[typeof(IEnumerable<SequencesFillerBase>)] = new SequencesFillerBase[] { new BoilerSequencesFiller(), new HpSequencesFiller(), new HybridSequencesFiller() };
            ms_services[typeof(IPlantProxy)] = new PlantProxyDemo(new PlantProxy());
            ms_services[typeof(IZoneProxy)] = new ZoneProxyDemo(new ZoneProxy());
            ms_services[typeof(IPredictor)] = new Predictor();
            ms_services[typeof(IAsyncOperationQueue)] = new AsyncOperationQueue(new AsyncOperationRunner(), doubles);

            // Entering demo mode as the login does for a demo user.
            ms_appState.DemoMode = ((IDemoEnvironment)ms_services[typeof(IDemoEnvironment)]).IsDemoUser("demo");
            new DebugDemoBootstrapper().Run();
        }

        public DemoTests() => TestServices.Use(ms_services);

        public void Dispose() => TestServices.Use(ms_services, first: false);

        private static void _Same<TSource, TDest>() where TSource : struct, IComparable where TDest : struct, IComparable
            => EnumMapper.RegisterMappingFunc<TSource, TDest>((value, invalid) => (TDest)Enum.ToObject(typeof(TDest), value));

        private static IDatabase Db => (IDatabase)ms_services[typeof(IDatabase)];

        [Fact]
        public async Task DemoPlantsZonesAndDataAreLoadedByTheCoreServices()
        {
            Assert.True(ms_appState.DemoMode);
            var plants = await new PlantService().MyPlants(ms_token, null, CancellationToken.None);
            Assert.True(plants.Success);
            Assert.Equal(new[] { "GALEVO", "HEATING_PUMP", "HYBRID" }, plants.Result.Select(p => p.GatewayId).OrderBy(x => x));

            var zones = new ZoneService();
            foreach (var zoneNumber in new[] { 1, 2, 3 })
                Assert.True((await zones.GetData(ms_token, "HYBRID", zoneNumber, CacheExpirationPolicy.AlwaysExpired, CancellationToken.None, null)).Success);
            var zone = Db.ZoneData.Get("HYBRID", 2);
            Assert.Equal(20, zone.ComfortTemp.Value);
            Assert.Equal(eZoneMode.Manual, zone.Mode.Value);
            Assert.Contains(Db.TimeProgs.All(), t => t.GatewayId == "HYBRID");
            Assert.NotNull(Db.PlantData.Get("HYBRID"));
        }

        [Fact]
        public async Task SetPointWrittenToADemoZoneIsReadBackChanged()
        {
            ms_appState.AuthToken = ms_token;
            ms_appState.CurrentGatewayId = "GALEVO";
            var operation = new SetChTemperatureAsyncOperation(ms_appState.TakeSnapshot(3), 23.5m, null);
            ((IAsyncOperationQueue)ms_services[typeof(IAsyncOperationQueue)]).Enqueue(operation);
            await new AsyncOperationRunner().RunAsync(operation);
            Assert.True(operation.Result.Success);

            Assert.True((await new ZoneService().GetData(ms_token, "GALEVO", 3, CacheExpirationPolicy.AlwaysExpired, CancellationToken.None, null)).Success);
            Assert.Equal(23.5, Db.ZoneData.Get("GALEVO", 3).ComfortTemp.Value);
            Assert.Equal(20, Db.ZoneData.Get("GALEVO", 2).ComfortTemp.Value);
        }

        [Theory]
        [InlineData("GALEVO", typeof(BoilerSequencesFiller))]
        [InlineData("HEATING_PUMP", typeof(HpSequencesFiller))]
        [InlineData("HYBRID", typeof(HybridSequencesFiller))]
        public void ReportsOfADemoPlantComeFromTheFillerForItsKind(string gatewayId, Type fillerType)
        {
            var features = Db.PlantFeatures.Get(gatewayId);
            var fillers = (IEnumerable<SequencesFillerBase>)ms_services[typeof(IEnumerable<SequencesFillerBase>)];
            foreach (var other in fillers.Where(f => f.GetType() != fillerType))
                Assert.Empty(other.CreateSequences(features, 1));

            var expected = fillers.Single(f => f.GetType() == fillerType).CreateSequences(features, 1).Select(s => (s.Kind, s.Period)).Distinct().OrderBy(x => x);
            Assert.Equal(expected, Db.Sequences.Where(gatewayId).Select(s => (s.Kind, s.Period)).OrderBy(x => x));
        }

        private class Doubles : IClock, ISQLiteConnectionFactory, ICryptoProvider, IJsonConverter, IDemoTextProvider
        {
            public DateTime UtcNow => DateTime.UtcNow;
            public DateTime Now => DateTime.Now;
            public ISQLiteConnection Create() => new SQLiteConn(Path.Combine(Path.GetTempPath(), "p010-" + Guid.NewGuid() + ".db"));
            public byte[] Encrypt(byte[] bytes) => bytes.Select(b => (byte)(b ^ 0x5A)).ToArray();
            public byte[] Decrypt(byte[] bytes) => Encrypt(bytes);
            public string ToJsonString(object obj) => JsonConvert.SerializeObject(obj);
            public T FromJsonString<T>(string json) => JsonConvert.DeserializeObject<T>(json);
            public object FromJsonString(string json, Type type) => JsonConvert.DeserializeObject(json, type);
            public Option<string> PlantName(string gatewayId) => Option.None<string>();
            public List<string> ZoneNames() => new List<string> { "Living", "Night" };
            public string TextForDhwModeOption(int value) => value.ToString();
            public string TextForHybridTankChargeMode(int value) => value.ToString();
            public string TextForHybridModeOption(int value) => value.ToString();
        }
    }
}
