using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using BrineNex.Common.Communications.Models;
using BrineNex.Mobile.Communications.Proxies;
using BrineNex.Mobile.Core;
using BrineNex.Mobile.Core.Configuration;
using BrineNex.Mobile.Core.Infrastructure;
using BrineNex.Mobile.Core.Operations;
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

namespace BrineNex.Tests
{
    /// <summary>
    /// The set-up the database and demo tests share: clock, SQLite connections on temp files, a
    /// reversible cipher, JSON, demo texts and app environment, and the services the app's
    /// database and demo mode are joined with.
    /// </summary>
    public class TestDoubles : IClock, ISQLiteConnectionFactory, ICryptoProvider, IJsonConverter, IDemoTextProvider, IAppEnvironment
    {
        private readonly string m_prefix;

        /// <summary>The database file; while null each connection opens a new temp file.</summary>
        public string Path;

        public TestDoubles(string prefix) { m_prefix = prefix; }

        public string TempFile() => System.IO.Path.Combine(System.IO.Path.GetTempPath(), m_prefix + "-" + Guid.NewGuid() + ".db");

        /// <summary>
        /// The services the app's SqlDatabase needs (these doubles for it and for <paramref name="more"/>),
        /// a set put first in the shared resolver.
        /// </summary>
        public ConcurrentDictionary<Type, object> SqlServices(params Type[] more)
        {
            RepositoryRegistry.MapFactory.TryInitialize(new ConcurrentMapFactory(4, 17));
            RepositoryCacheBase.MapFactory.TryInitialize(new ConcurrentMapFactory(4, 17));
            var services = new ConcurrentDictionary<Type, object>();
            foreach (var type in new[] { typeof(IClock), typeof(ISQLiteConnectionFactory), typeof(ICryptoProvider), typeof(IJsonConverter) }.Concat(more))
                services[type] = this;
            TestServices.Use(services);
            services[typeof(ISqlObjMapper)] = new SqlObjMapper();
            return services;
        }

        /// <summary>A new database file for a test, its set first.</summary>
        public SqlDatabase NewDatabase(IDictionary<Type, object> services)
        {
            TestServices.Use(services);
            Path = TempFile();
            return new SqlDatabase();
        }

        public void DeleteDatabase(SqlDatabase db)
        {
            db.Dispose();
            File.Delete(Path);
        }

        /// <summary>
        /// Demo mode's services as the app registers them; <see cref="StartDemo"/> then enters it.
        /// </summary>
        public ConcurrentDictionary<Type, object> DemoServices(AppState appState, params Type[] more)
        {
            var services = SqlServices(more.Prepend(typeof(IDemoTextProvider)).ToArray());
            // The value maps the app's EnumMapperLoader registers for the plant list.
            _Same<eGwSystemType, eGwSystemTypeDTO>();
            _Same<eGwSystemTypeDTO, eGwSystemType>();
            _Same<eGwLinkTypeDTO, eGwLinkType>();
            _Same<eMeasurementSystem, eMeasurementSystemDTO>();
            _Same<eMeasurementSystemDTO, eMeasurementSystem>();
            services[typeof(IAppSettings)] = new AppSettings { Brand = eBrand.Syvono };
            services[typeof(IDatabase)] = new SqlDatabase();
            services[typeof(AppState)] = appState;
            services[typeof(ReadOnlyAppState)] = new ReadOnlyAppState(appState);
            services[typeof(IDemoEnvironment)] = new DemoEnvironment();
            services[typeof(ICoreObjMapper)] = new CoreObjMapper();
            services[typeof(IDemoObjMapper)] = new DemoObjMapper();
            services[typeof(HeatRequestManagerDemo)] = new HeatRequestManagerDemo();
            services[typeof(IEnumerable<SequencesFillerBase>)] = new SequencesFillerBase[] { new BoilerSequencesFiller(), new HpSequencesFiller(), new HybridSequencesFiller() };
            services[typeof(IPlantProxy)] = new PlantProxyDemo(new PlantProxy());
            services[typeof(IZoneProxy)] = new ZoneProxyDemo(new ZoneProxy());
            services[typeof(IPredictor)] = new Predictor();
            services[typeof(IAsyncOperationQueue)] = new AsyncOperationQueue(new AsyncOperationRunner(), this);
            return services;
        }

        /// <summary>Enters demo mode as the login does for a demo user, and runs the demo bootstrapper.</summary>
        public static void StartDemo(IDictionary<Type, object> services, AppState appState)
        {
            appState.DemoMode = ((IDemoEnvironment)services[typeof(IDemoEnvironment)]).IsDemoUser("demo");
            new DebugDemoBootstrapper().Run();
        }

        private static void _Same<TSource, TDest>() where TSource : struct, IComparable where TDest : struct, IComparable
            => EnumMapper.RegisterMappingFunc<TSource, TDest>((value, invalid) => (TDest)Enum.ToObject(typeof(TDest), value));

        public DateTime UtcNow => DateTime.UtcNow;
        public DateTime Now => DateTime.Now;
        public ISQLiteConnection Create() => new SQLiteConn(Path ?? TempFile());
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
        public CultureInfo SystemCulture => CultureInfo.InvariantCulture;
        public string SystemCultureName => "en";
        public eMobileOperatingSystemDTO OperatingSystem => eMobileOperatingSystemDTO.Android;
        public bool IsDarkMode => false;
        public void EvaluateDarkMode() { }
    }
}
