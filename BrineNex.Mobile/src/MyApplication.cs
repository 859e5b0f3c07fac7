/*
 * Sets up the process-wide Android application object. OnCreate configures shared map factories,
 * starts slow type and message registrations on a background task, installs crash handling and
 * file logging, then builds the dependency container and gives its resolver to InjectableBase. The
 * public LazyInjectable fields are read through their `_` member only after that resolver is
 * assigned. Several objects created as fields here (settings, app state, secure store, paths) are
 * also what container factories return, so resolved services share those instances. After startup,
 * app state is loaded from a file and rewritten on every change, and the operation queue's events
 * drive a background service and failure notifications.
 */
using Android.App;
using Android.Runtime;
using Android.Util;
using Android.Content;
using Android.Provider;
using System;
using System.Threading.Tasks;
using UtilsLite;
using UtilsLite.Extensions;
using UtilsLite.Diagnostics;
using UtilsLite.Threading;
using UtilsLite.Collections;
using UtilsLite.Messaging;
using UtilsLite.Serialization;
using UtilsLite.IO;
using UtilsLite.Patterns;
using UtilsLite.Patterns.Mvvm;
using UtilsLite.Wizards;
using UtilsLite.Reflection;
using UtilsLite.Droid;
// ReSharper disable ArrangeThisQualifier

namespace BrineNex.Mobile
{
    /// <summary>
    /// The Java-side class name is MyAppName, so the manifest entry changes with AppId. Backup is
    /// turned off for this application.
    /// </summary>
    [Application(Name = MyAppName, AllowBackup = false)]
    public class MyApplication : Application
    {
        /// <summary>
        /// Static, so it belongs to the process rather than to one Application instance. OnCreate
        /// sets it to true, and it stays true until some caller invokes ResetJustStartedFlag.
        /// </summary>
        private static bool ms_justStarted = false;

        /// <summary>
        /// Used as a prefix for MyAppName and AppLauncherActivityName, as the secure store's
        /// identifier in m_secureStore, and as the first field of the crash flag file written by
        /// SignalUnhandledException.
        /// </summary>
        public const string AppId = "com.calvidex.syvononet";
        /// <summary>
        /// Built from AppId so the registered application class name follows any change to AppId.
        /// For example, it becomes AppId + ".brineNex.mobile.MyApplication".
        /// </summary>
        public const string MyAppName = AppId + ".brineNex.mobile." + nameof(MyApplication);
        /// <summary>
        /// Built the same way as MyAppName, so the launcher activity's registered name moves with
        /// AppId.
        /// </summary>
        public const string AppLauncherActivityName = AppId + ".brineNex.mobile.AppLauncherActivity";
        /// <summary>
        /// A compile-time constant, so activity attributes can reference it and every screen shares
        /// one orientation value.
        /// </summary>
        public const global::Android.Content.PM.ScreenOrientation ScreenOrientation = global::Android.Content.PM.ScreenOrientation.Portrait;


        #region Services

        /// <summary>
        /// Each LazyInjectable below is a holder for a service that is read through its `_` member.
        /// OnCreate first reads them only after InjectableBase.DependencyResolver has been set from
        /// the container.
        /// </summary>
        public readonly LazyInjectable<Entities.Cryptography.ISecureStore> SecureStore =
            new LazyInjectable<Entities.Cryptography.ISecureStore>();

        public readonly LazyInjectable<Core.IAppBootstrapper> AppBootstrapper =
            new LazyInjectable<Core.IAppBootstrapper>();

        public readonly LazyInjectable<Core.Operations.IAsyncOperationQueue> OperationQueue =
            new LazyInjectable<Core.Operations.IAsyncOperationQueue>();

        public readonly LazyInjectable<Core.IDataSynchronizationEngine> DataSynchronizationEngine =
            new LazyInjectable<Core.IDataSynchronizationEngine>();

        public readonly LazyInjectable<Core.IAppStateSerializer> AppStateSerializer =
            new LazyInjectable<Core.IAppStateSerializer>();

        #endregion

        /// <summary>
        /// Read inside _OnServerCertificateValidation on every callback, so it is first touched on
        /// the first TLS check rather than during startup.
        /// </summary>
        public readonly LazyInjectable<Infrastructure.IX509CertificateValidator> CertificateValidator =
            new LazyInjectable<Infrastructure.IX509CertificateValidator>();

        /// <summary>
        /// Consulted in _Handle_AsyncOperationQueue_OperationCompleted to decide whether a failure
        /// notification is needed. Its container registration resolves to the MyActivityManager
        /// singleton.
        /// </summary>
        public readonly LazyInjectable<Core.IAppForegroundStateManager> AppForegroundStateManager =
            new LazyInjectable<Core.IAppForegroundStateManager>();

        /// <summary>
        /// Android creates the managed peer through this (IntPtr, JniHandleOwnership) constructor,
        /// so it must stay. Field initializers run before it, so m_appSettings, m_appState and
        /// m_secureStore already exist when OnCreate starts.
        /// </summary>
        public MyApplication(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer) { }

        /// <summary>
        /// Read once in _CreateDependencies. Because it returns false, the real WiFi manager,
        /// config manager and gateway registration adapter are the ones registered.
        /// </summary>
        private static bool _UseFakeWiFiConfig() => false;

        /// <summary>
        /// The order of the blocks below matters. Map factories and the reflection switch are set
        /// before any injection. Crash and log handling follow, then the container. Services are
        /// read only after the resolver is assigned. App state is loaded last, before its Changed
        /// handler is attached.
        /// </summary>
        public override void OnCreate()
        {
            // The base Application.OnCreate runs first, before any of this class's setup.
            base.OnCreate();

            // Marks the process as freshly started. Later code can read JustStarted and clear it
            // with ResetJustStartedFlag.
            ms_justStarted = true;
            // PerfEvents is cleared, then the begin marker is added. Each later Add or AddScope in
            // this method is therefore measured against this start.
            PerfEvents.Clear();
            PerfEvents.Add("MyApplication.OnCreate.Begin");

            {
                // This is set before any injection takes place. The core objects made with new (async
                // operations, cache policies, AppSettings' lazy Injectable) get their [Inject]
                // members only from InjectableBase's constructor, so its injection stays on.
                InjectableBase.ReflectionDisabled.TryInitialize(false);
            }

            {
                // Each static MapFactory is assigned here, before the types that hold it first
                // build a map. Every factory except EnumMapper's is a ConcurrentMapFactory. The
                // numeric arguments are passed through as they stand.
                MessageQueueBase.MapFactory.Value = new ConcurrentMapFactory(4, 7);
                // EnumMapper is the only type here given a NotThreadSafeMapFactory. Code that
                // fills or reads EnumMapper maps from more than one thread at once would share a
                // map that is not concurrent.
                EnumMapper.MapFactory.Value = new NotThreadSafeMapFactory(51);
                EnumHelper.MapFactory.Value = new ConcurrentMapFactory(4, 97);
                Repositories.SQLiteDb.SqlDatabase.MapFactory.Value = new ConcurrentMapFactory(4, 17);
                Repositories.RepoCache.RepositoryCacheBase.MapFactory.Value = new ConcurrentMapFactory(4, 17);
                Entities.VirtualZonesHelperCache.MapFactory.Value = new ConcurrentMapFactory(4, 17);
                JsonGen.JsonParserRegistry.MapFactory.Value = new ConcurrentMapFactory(4, 31);
                JsonGen.JsonSerializerRegistry.MapFactory.Value = new ConcurrentMapFactory(4, 31);
                JsonGen.ArrayParserFactory.MapFactory.Value = new ConcurrentMapFactory(4, 31);
                JsonGen.DictionaryParserFactory.MapFactory.Value = new ConcurrentMapFactory(4, 31);
            }


            {
                // Registration work runs as one fire-and-forget LongRunning task, so OnCreate does
                // not wait for it. The steps inside run in the order written, one after another,
                // on that task. The main thread continues in parallel, so OnCreate code that needs
                // these registrations can run before they finish.
                TaskHelper.FireAndForget(Task.Factory.StartNew(() =>
                {
                    // Every step in this task sits in a PerfEvents scope with a "__" prefix, so
                    // each step's duration shows up separately in the perf log.
                    using (PerfEvents.AddScope("__JsonConvImpl.RegisterAll"))
                    {
                        JsonConvImpl.RegisterAll();
                    }

                    // m_secureStore is the same instance the container returns for ISecureStore.
                    // This call on the background task can therefore overlap with
                    // SecureStore._.MigrateIfNeeded on the main thread.
                    using (PerfEvents.AddScope("__SecureStoreLoader"))
                    {
                        // Preload secure store
                        m_secureStore.CryptoPassword();
                    }

                    // EnumMapperLoader.Load runs after EnumMapper.MapFactory was assigned above,
                    // so its maps come from the NotThreadSafeMapFactory.
                    using (PerfEvents.AddScope("__EnumMapperLoader"))
                    {
                        EnumMapperLoader.Load();
                    }

                    using (PerfEvents.AddScope("__EnumHelperLoader"))
                    {
                        EnumHelperLoader.Load();
                    }

                    // Broker messages are keyed by their simple type name. IsSubclassOf returns
                    // false for BrokerMessage itself, so only derived types are registered and the
                    // base class gets no header.
                    MessageTypeRegistry.RegisterAssembly(
                        assembly: typeof(Common.Communications.Broker.BrokerMessage).Assembly,
                        headerProvider: (type) => type.GetSimpleName(),
                        predicate: (type) => type.IsSubclassOf(typeof(Common.Communications.Broker.BrokerMessage))
                    );
                    // Cloud messages are keyed by FullName instead of the simple name, so two
                    // cloud message types with the same name in different namespaces get different
                    // headers. As above, CloudMessage itself is excluded by IsSubclassOf.
                    MessageTypeRegistry.RegisterAssembly(
                        assembly: typeof(Common.Communications.CloudMessages.CloudMessage).Assembly,
                        headerProvider: (type) => type.FullName,
                        predicate: (type) => type.IsSubclassOf(typeof(Common.Communications.CloudMessages.CloudMessage))
                    );
                }, TaskCreationOptions.LongRunning));
            }

            {
                // Called from OnCreate, which Android runs on the main thread, before any other
                // setup on that thread.
                ThreadHelper.EnsureInitialized();
            }

            {
                // Subscribed before the exception manager and logging are set up. These handlers
                // are attached on every process start and never detached.
                Check.CheckFailed += _Handle_Check_CheckFailed;
                ExceptionManager.EnsureInitialized();

                // Every unhandled exception in the AppDomain goes through
                // SignalUnhandledException. That method writes a flag file and then notifies
                // ExceptionManager.
                AppDomain.CurrentDomain.UnhandledException += _Handle_CurrentDomain_UnhandledException;
            }

            {
                // Three rolling text appenders, one for each log stream. Each is capped at
                // 1024*1024 = 1,048,576 bytes per file and keeps 5 files, so each stream takes at
                // most about 5 MiB on disk.
                var logFile = new TxtFileAppender(ms_appPaths.LogFilePath)
                        .WithMaxFileSize(1024*1024)
                        .WithMaxFilesToKeep(5)
                ;
                var exceptionsLogFile = new TxtFileAppender(ms_appPaths.ExceptionsLogFilePath)
                        .WithMaxFileSize(1024*1024)
                        .WithMaxFilesToKeep(5)
                ;
                var unhandledExceptionsLogFile = new TxtFileAppender(ms_appPaths.UnhandledExceptionsLogFilePath)
                        .WithMaxFileSize(1024*1024)
                        .WithMaxFilesToKeep(5)
                ;

                // The main log writer is added with no name or filters, unlike the two named
                // writers below.
                Logger.AddLogger(new TxtLogWriter(logFile));
                {
                    // The "exceptions" writer is given one filter that returns false for every
                    // context and one that returns true for every context.
                    Logger.AddLogger(new TxtLogWriter(exceptionsLogFile),
                        "exceptions",
                        (impl, context) => false,
                        (impl, context) => true
                    );
                }

                {
                    // The "unhandled-exceptions" writer differs from "exceptions" only in its
                    // second filter. That filter is true only when context.ExceptionKind is
                    // eExceptionKind.UnhandledException.
                    Logger.AddLogger(new TxtLogWriter(unhandledExceptionsLogFile),
                        "unhandled-exceptions",
                        (impl, context) => false,
                        (impl, context) => context.ExceptionKind==eExceptionKind.UnhandledException
                    );
                }

                // Info is the level during the rest of startup. The debugBuild block further down
                // overwrites it once app options are known.
                Logger.LoggingLevel = eLoggingLevel.Info;
            }

            // Local flag read only by the block after app state is loaded. With the value assigned
            // here, that block runs.
            bool debugBuild = true;
            {
                // Set before _CreateDependencies and the resolver assignment, so it is already in
                // place when the first injectable services are resolved.
                InjectableBase.EarlyLoadingDisabled.TryInitialize(true);

                // The logger's culture is fixed to it-IT, so culture-dependent formatting in log
                // output does not follow the device locale.
                Logger.Culture.TryInitialize(global::System.Globalization.CultureInfo.GetCultureInfo("it-IT"));
            }

            // Logs the assembly version at startup. A matching "STARTED" line comes after
            // container setup, so the gap between the two shows how long startup took.
            ms_logger.WriteInfo($"+++ APPLICATION STARTING ({typeof(MyApplication).Assembly.GetName().Version})");

            // Logs the display metrics once per process start, before the container is built.
            _LogDisplayMetrics();

            // These two PerfEvents markers bracket only the registration calls; no service is
            // resolved between them.
            PerfEvents.Add("BrineNex.Mobile.MyApplication.OnCreate.FastIocBuilder.Register.Begin");
            var container = _CreateDependencies();
            PerfEvents.Add("BrineNex.Mobile.MyApplication.OnCreate.FastIocBuilder.Register.End");

            // Installs the Cache class below as DependencyInjectionHelper's per-type property
            // cache. It is set before DependencyResolver, so the cache is already there when
            // injection first runs.
            DependencyInjectionHelper.Cache.TryInitialize(new Cache());
            // From here on InjectableBase resolves [Inject] members through this container. Every
            // LazyInjectable read further down happens after this line.
            InjectableBase.DependencyResolver.Value = container.Resolver();
            // FontManager.Current is assigned the IFontManager singleton, so code reading that
            // static property gets the same FontManagerImpl as code resolving the interface.
            Infrastructure.FontManager.Current = container.Resolver().Resolve<Infrastructure.IFontManager>();

            {
                // SecureStore._ gives the container's ISecureStore, which is m_secureStore, so the
                // migration runs on the same object the background task preloads.
                SecureStore._.MigrateIfNeeded();
            }

            {
                // The bootstrapper runs after the secure store migration and before the
                // synchronization engine is created.
                AppBootstrapper._.Run();
            }

            {
                // Resolving the LazyInjectable here creates the synchronization engine during
                // startup. Its factory in _CreateDependencies pulls in nine dependencies, among
                // them the operation queue used just below.
                Infrastructure.LazyInjectableHelper.Resolve(DataSynchronizationEngine);
            }

            {
                // Both handlers are attached to the singleton queue and never detached. The same
                // queue instance is passed to the synchronization engine, so operations it
                // enqueues raise these events too.
                OperationQueue._.PendingOperationsChanged += _Handle_AsyncOperationQueue_PendingOperationsChanged;
                OperationQueue._.OperationCompleted += _Handle_AsyncOperationQueue_OperationCompleted;
            }

            // This marker closes the service resolution phase that started after the container was
            // built.
            PerfEvents.Add("BrineNex.Mobile.MyApplication.OnCreate.DryIoC.Resolve.End");

            // Every certificate check by ServicePointManager in this process is routed to
            // _OnServerCertificateValidation, which defers to the CertificateValidator service.
            global::System.Net.ServicePointManager.ServerCertificateValidationCallback +=
                _OnServerCertificateValidation;

            PerfEvents.Add("BrineNex.Mobile.MyApplication.OnCreate.End");

            ms_logger.WriteInfo($"+++ APPLICATION STARTED ({typeof(MyApplication).Assembly.GetName().Version})");

            // With no state file, appOptions stays AppOptions.None. m_appState then keeps the
            // defaults it got at construction, and ResetMigrationFlag and DebugLoggingEnabled are
            // read from None.
            Core.IAppOptions appOptions = Core.AppOptions.None;
            // File.ReadAllText throws if the file exists but cannot be read, and Deserialize's
            // failure behaviour comes from IAppStateSerializer. Either failure would end OnCreate
            // here.
            if (global::System.IO.File.Exists(ms_appPaths.AppStateFilePath))
            {
                var appStateText = global::System.IO.File.ReadAllText(ms_appPaths.AppStateFilePath);
                // The serializer is resolved directly from the container rather than through the
                // AppStateSerializer LazyInjectable, but both come from the same singleton
                // registration.
                var appState = container.Resolver().Resolve<Core.IAppStateSerializer>().Deserialize(appStateText);
                // Only these four properties are copied into the existing m_appState. The object
                // is not replaced, because the container's AppState and ReadOnlyAppState
                // registrations refer to this instance.
                m_appState.AppOptions = appState.AppOptions;
                m_appState.CurrentGatewayId = appState.CurrentGatewayId;
                m_appState.DemoMode = appState.DemoMode;
                m_appState.AuthToken = appState.AuthToken;
                appOptions = appState.AppOptions;
            }

            // This option makes the secure store clear its migration flag and run MigrateIfNeeded
            // a second time, after the first run in the startup block above.
            if (appOptions.ResetMigrationFlag)
            {
                m_secureStore.ResetMigrationFlag();
                m_secureStore.MigrateIfNeeded();
            }

            // The handler is attached only after the loaded values were copied. Any Changed event
            // raised while copying therefore does not rewrite the file with the state it was just
            // read from.
            m_appState.Changed += _Handle_AppState_Changed;

            // Exception suppression, logging level and performance logging are configured here
            // from the loaded options.
            if (debugBuild)
            {
                // These three static switches are turned on together, so view models, worker
                // wizard steps and wizards all get the same setting.
                VwModel.SuppressExceptions = true;
                WorkerWizStepBase.SuppressExceptions = true;
                Wizard.SuppressExceptions = true;

                // This overwrites the Info level set earlier. Example: with no state file,
                // AppOptions.None is used; if its DebugLoggingEnabled is false, the level becomes
                // Critical.
                Logger.LoggingLevel = appOptions.DebugLoggingEnabled ? eLoggingLevel.Info : eLoggingLevel.Critical;
                CodePerformanceLogger.Enabled = appOptions.DebugLoggingEnabled;

                // The DebugLogWriter is added on top of the three file writers, and performance
                // logging is switched to the Info level, only when debug logging is on.
                if (appOptions.DebugLoggingEnabled)
                {
                    Logger.AddLogger(new DebugLogWriter());
                    CodePerformanceLogger.UseInfoLoggingLevel = true;
                }
            }

            // A static flag on HomeViewModel, set once per process start.
            Presentation.Heating.HomeViewModel.AskUserDerogaExpiration.Value = true;

            // RegisterNetworkCallback runs only when DroidVersion reports a version below
            // Lollipop.
            if (!DroidVersion.IsAndroidLollipopOrAbove())
            {
                Bridge.WiFiConfiguration.WiFiNetworks.RegisterNetworkCallback();
            }
        }

        /// <summary>
        /// Every Changed event writes the whole state again. WriteAllText replaces the file, so the
        /// file holds only the last snapshot.
        /// </summary>
        private void _Handle_AppState_Changed(object sender, EventArgs e)
        {
            // The lock keeps two concurrent Changed events from serializing and writing the file
            // at the same time. Each write finishes before the next one starts.
            lock (m_locker)
            {
                // m_appState is cast to IReadOnlyAppState before serializing. The text written
                // here is what OnCreate later passes to Deserialize.
                var json = AppStateSerializer._.Serialize((Core.IReadOnlyAppState)m_appState);
                global::System.IO.File.WriteAllText(ms_appPaths.AppStateFilePath, json);
            }
        }

        /// <summary>
        /// Registers every service with its factory lambda. No service is resolved here. Closures
        /// over m_appSettings, m_appState, m_secureStore, m_wiFiConfigSettings and ms_appPaths make
        /// the container hand out the objects this class owns.
        /// </summary>
        private FastIocContainer _CreateDependencies()
        {
            var container = new FastIocContainer(200 /* or more to suppress warning in my console */);

            // The URL getter is a lambda, so the base URL is worked out each time it is called
            // from the current AppOptions. Example: if ServerUrl gives S, the base URL is "S/api",
            // and it follows later changes to AppOptions.
            container.Register<Communications.Proxies.IProxySettings, Communications.ProxySettings>(
                initInstance: (ctx) => new Communications.ProxySettings(
                    baseUrlGetter: () => $"{m_appSettings.ServerUrl(m_appState.AppOptions)}/api"
                ),
                reuse: eReuse.Singleton
            );

            // Uses the same ServerUrl source as the proxy settings, with "/broker" appended. REST
            // and broker endpoints therefore always point at the same server.
            container.Register<Communications.Broker.IBrokerConnectionSettings, Communications.Broker.BrokerConnectionSettings>(
                initInstance: (ctx) => new Communications.Broker.BrokerConnectionSettings(
                    brokerUrlGetter: () => $"{m_appSettings.ServerUrl(m_appState.AppOptions)}/broker"
                ),
                reuse: eReuse.Singleton
            );

            // The container returns the field m_appSettings rather than a new object. Settings
            // read through IAppSettings are the same ones the URL getters above use.
            container.Register<Core.Configuration.IAppSettings, Core.Configuration.AppSettings>(
                initInstance: (ctx) => m_appSettings,
                reuse: eReuse.Singleton
            );

            container.Register<WiFiConfiguration.IWiFiConfigSettings, Core.Configuration.WiFiConfigSettings>(
                initInstance: (ctx) => m_wiFiConfigSettings,
                reuse: eReuse.Singleton
            );

            // AppState and ReadOnlyAppState are both built on m_appState. Services that take
            // ReadOnlyAppState see the changes OnCreate copies in from the state file.
            container.RegisterSelf<Core.AppState>(
                initInstance: (ctx) => m_appState,
                reuse: eReuse.Singleton
            );

            container.RegisterSelf<Core.ReadOnlyAppState>(
                initInstance: (ctx) => new Core.ReadOnlyAppState(m_appState),
                reuse: eReuse.Singleton
            );

            container.Register<UtilsLite.Messaging.IMessageParser, UtilsLite.Messaging.MessageParser>(
                initInstance: (ctx) => new UtilsLite.Messaging.MessageParser(),
                reuse: eReuse.Singleton
            );

            // The only proxy factory here that gets a dependency from ctx, the connectivity
            // checker.
            container.Register<Communications.Infrastructure.IGoogleMapsApiRestMethodFactory, Bridge.Communications.Proxies.GoogleMapsApiRestMethodFactory>(
                initInstance: (ctx) => new Bridge.Communications.Proxies.GoogleMapsApiRestMethodFactory(
                    connectivityChecker: ctx.Resolve<Communications.Infrastructure.IConnectivityChecker>()
                ),
                reuse: eReuse.Singleton
            );

            // The Demo class wraps the real status object; no renewal wrapper is added for this
            // interface.
            container.Register<Communications.Proxies.ISyvonoServiceStatus, Demo.SyvonoServiceStatusDemo>(
                initInstance: (ctx) => new Demo.SyvonoServiceStatusDemo(new Communications.Proxies.SyvonoServiceStatus()),
                reuse: eReuse.Singleton
            );
            // Most proxies are built in up to three layers: the real proxy innermost, then an
            // optional Demo wrapper, then the ...WithAuthTokenRenewal class that is registered.
            // Proxies such as MenuItemProxy skip the Demo layer.
            container.Register<Communications.Proxies.IMobileAppProxy, Communications.Proxies.MobileAppProxyWithAuthTokenRenewal>(
                initInstance: (ctx) => new Communications.Proxies.MobileAppProxyWithAuthTokenRenewal(
                        new Demo.MobileAppProxyDemo(new Communications.Proxies.MobileAppProxy())
                    ),
                reuse: eReuse.Singleton
            );

            container.Register<Communications.Proxies.IMobileDeviceEventProxy, Communications.Proxies.MobileDeviceEventProxy>(
                initInstance: (ctx) => new Communications.Proxies.MobileDeviceEventProxy(),
                reuse: eReuse.Singleton
            );

            container.Register<Communications.Proxies.IMenuItemProxy, Communications.Proxies.MenuItemProxyWithAuthTokenRenewal>(
                initInstance: (ctx) => new Communications.Proxies.MenuItemProxyWithAuthTokenRenewal(
                        new Communications.Proxies.MenuItemProxy()
                    ),
                reuse: eReuse.Singleton
            );

            container.Register<Communications.Proxies.IAccountProxy, Communications.Proxies.AccountProxyWithAuthTokenRenewal>(
                initInstance: (ctx) => new Communications.Proxies.AccountProxyWithAuthTokenRenewal(
                        new Demo.AccountProxyDemo(new Communications.Proxies.AccountProxy())
                    ),
                reuse: eReuse.Singleton
            );
            container.Register<Communications.Proxies.IPlantProxy, Communications.Proxies.PlantProxyWithAuthTokenRenewal>(
                initInstance: (ctx) => new Communications.Proxies.PlantProxyWithAuthTokenRenewal(
                        new Demo.PlantProxyDemo(new Communications.Proxies.PlantProxy())
                    ),
                reuse: eReuse.Singleton
            );
            container.Register<Communications.Proxies.IPlantDataProxy, Communications.Proxies.PlantDataProxyWithAuthTokenRenewal>(
                initInstance: (ctx) => new Communications.Proxies.PlantDataProxyWithAuthTokenRenewal(
                        new Demo.PlantDataProxyDemo(new Communications.Proxies.PlantDataProxy())
                    ),
                reuse: eReuse.Singleton
            );
            container.Register<Communications.Proxies.IBusErrorProxy, Communications.Proxies.BusErrorProxyWithAuthTokenRenewal>(
                initInstance: (ctx) => new Communications.Proxies.BusErrorProxyWithAuthTokenRenewal(
                        new Demo.BusErrorProxyDemo(new Communications.Proxies.BusErrorProxy())
                    ),
                reuse: eReuse.Singleton
            );
            container.Register<Communications.Proxies.IZoneProxy, Communications.Proxies.ZoneProxyWithAuthTokenRenewal>(
                initInstance: (ctx) => new Communications.Proxies.ZoneProxyWithAuthTokenRenewal(
                        new Demo.ZoneProxyDemo(new Communications.Proxies.ZoneProxy())
                    ),
                reuse: eReuse.Singleton
            );
            container.Register<Communications.Proxies.ITimeProgProxy, Communications.Proxies.TimeProgProxyWithAuthTokenRenewal>(
                initInstance: (ctx) => new Communications.Proxies.TimeProgProxyWithAuthTokenRenewal(
                        new Demo.TimeProgProxyDemo(new Communications.Proxies.TimeProgProxy())
                    ),
                reuse: eReuse.Singleton
            );
            // The inner proxy is cast to its interface before being passed in, so the wrapper's
            // constructor argument has the interface's static type. BsbTimeProgProxy and
            // PredictiveMaintenanceProxy below use the same pattern.
            container.Register<Communications.Proxies.IRemoteControlProxy, Communications.Proxies.RemoteControlProxyWithAuthTokenRenewal>(
                initInstance: (ctx) => new Communications.Proxies.RemoteControlProxyWithAuthTokenRenewal(
                        (Communications.Proxies.IRemoteControlProxy)new Communications.Proxies.RemoteControlProxy()
                    ),
                reuse: eReuse.Singleton
            );
            container.Register<Communications.Proxies.IReportProxy, Communications.Proxies.ReportProxyWithAuthTokenRenewal>(
                initInstance: (ctx) => new Communications.Proxies.ReportProxyWithAuthTokenRenewal(
                        new Communications.Proxies.ReportProxy()
                    ),
                reuse: eReuse.Singleton
            );
            container.Register<Communications.Proxies.ICatProxy, Communications.Proxies.CatProxyWithAuthTokenRenewal>(
                initInstance: (ctx) => new Communications.Proxies.CatProxyWithAuthTokenRenewal(
                        new Demo.CatProxyDemo(new Communications.Proxies.CatProxy())
                    ),
                reuse: eReuse.Singleton
            );
            container.Register<Communications.Proxies.IBsbHolidayProxy, Communications.Proxies.BsbHolidayProxyWithAuthTokenRenewal>(
                initInstance: (ctx) => new Communications.Proxies.BsbHolidayProxyWithAuthTokenRenewal(
                            new Communications.Proxies.BsbHolidayProxy()
                    ),
                reuse: eReuse.Singleton
            );
            container.Register<Communications.Proxies.IBsbPlantDataProxy, Communications.Proxies.BsbPlantDataProxyWithAuthTokenRenewal>(
                initInstance: (ctx) => new Communications.Proxies.BsbPlantDataProxyWithAuthTokenRenewal(
                            new Communications.Proxies.BsbPlantDataProxy()
                    ),
                reuse: eReuse.Singleton
            );
            container.Register<Communications.Proxies.IBsbZoneProxy, Communications.Proxies.BsbZoneProxyWithAuthTokenRenewal>(
                initInstance: (ctx) => new Communications.Proxies.BsbZoneProxyWithAuthTokenRenewal(
                            new Communications.Proxies.BsbZoneProxy()
                    ),
                reuse: eReuse.Singleton
            );
            container.Register<Communications.Proxies.IBsbTimeProgProxy, Communications.Proxies.BsbTimeProgProxyWithAuthTokenRenewal>(
                initInstance: (ctx) => new Communications.Proxies.BsbTimeProgProxyWithAuthTokenRenewal(
                            (Communications.Proxies.IBsbTimeProgProxy)new Communications.Proxies.BsbTimeProgProxy()
                    ),
                reuse: eReuse.Singleton
            );
            container.Register<Communications.Proxies.IActionProxy, Communications.Proxies.ActionProxyWithAuthTokenRenewal>(
                initInstance: (ctx) => new Communications.Proxies.ActionProxyWithAuthTokenRenewal(
                        new Demo.ActionProxyDemo(new Communications.Proxies.ActionProxy())
                    ),
                reuse: eReuse.Singleton
            );
            container.Register<Communications.Proxies.IGeonameProxy, Communications.Proxies.GeonameProxyWithAuthTokenRenewal>(
                initInstance: (ctx) => new Communications.Proxies.GeonameProxyWithAuthTokenRenewal(
                        new Communications.Proxies.GeonameProxy()
                    ),
                reuse: eReuse.Singleton
            );
            container.Register<Communications.Proxies.IGeofenceProxy, Communications.Proxies.GeofenceProxyWithAuthTokenRenewal>(
                initInstance: (ctx) => new Communications.Proxies.GeofenceProxyWithAuthTokenRenewal(
                        new Communications.Proxies.GeofenceProxy()
                    ),
                reuse: eReuse.Singleton
            );
            // GuestProxy is registered bare, with neither a Demo nor a renewal wrapper, and so is
            // PushNotificationProxy further down.
            container.Register<Communications.Proxies.IGuestProxy, Communications.Proxies.GuestProxy>(
                initInstance: (ctx) => new Communications.Proxies.GuestProxy(),
                reuse: eReuse.Singleton
            );
            container.Register<Communications.Proxies.IDataItemProxy, Communications.Proxies.DataItemProxyWithAuthTokenRenewal>(
                initInstance: (ctx) => new Communications.Proxies.DataItemProxyWithAuthTokenRenewal(
                        new Demo.DataItemProxyDemo(new Communications.Proxies.DataItemProxy())
                    ),
                reuse: eReuse.Singleton
            );
            container.Register<Communications.Proxies.IGwRegistrationProxy, Communications.Proxies.GwRegistrationProxyWithAuthTokenRenewal>(
                initInstance: (ctx) => new Communications.Proxies.GwRegistrationProxyWithAuthTokenRenewal(
                        new Demo.GwRegistrationProxyDemo(new Communications.Proxies.GwRegistrationProxy())
                    ),
                reuse: eReuse.Singleton
            );
            container.Register<Communications.Proxies.IPushNotificationProxy, Communications.Proxies.PushNotificationProxy>(
                initInstance: (ctx) => new Communications.Proxies.PushNotificationProxy(),
                reuse: eReuse.Singleton
            );
            container.Register<Communications.Proxies.IPredictiveMaintenanceProxy, Communications.Proxies.PredictiveMaintenanceProxyWithAuthTokenRenewal>(
                initInstance: (ctx) => new Communications.Proxies.PredictiveMaintenanceProxyWithAuthTokenRenewal(
                        (Communications.Proxies.IPredictiveMaintenanceProxy)new Communications.Proxies.PredictiveMaintenanceProxy()
                    ),
                reuse: eReuse.Singleton
            );
            container.Register<Communications.Proxies.ISmartComfortPreferencesProxy, Communications.Proxies.SmartComfortPreferencesProxyWithAuthTokenRenewal>(
                initInstance: (ctx) => new Communications.Proxies.SmartComfortPreferencesProxyWithAuthTokenRenewal(
                        new Communications.Proxies.SmartComfortPreferencesProxy()
                    ),
                reuse: eReuse.Singleton
            );
            container.Register<Communications.Proxies.IVirtualZonesVisibilityProxy, Communications.Proxies.VirtualZonesVisibilityProxyWithAuthTokenRenewal>(
                initInstance: (ctx) => new Communications.Proxies.VirtualZonesVisibilityProxyWithAuthTokenRenewal(
                        new Communications.Proxies.VirtualZonesVisibilityProxy()
                    ),
                reuse: eReuse.Singleton
            );
            container.Register<Communications.Proxies.IErrorNotificationSettingsProxy, Communications.Proxies.ErrorNotificationSettingsProxyWithAuthTokenRenewal>(
                initInstance: (ctx) => new Communications.Proxies.ErrorNotificationSettingsProxyWithAuthTokenRenewal(
                        new Communications.Proxies.ErrorNotificationSettingsProxy()
                    ),
                reuse: eReuse.Singleton
            );
            container.Register<Communications.Proxies.INotificationSettingsProxy, Communications.Proxies.NotificationSettingsProxyWithAuthTokenRenewal>(
                initInstance: (ctx) => new Communications.Proxies.NotificationSettingsProxyWithAuthTokenRenewal(
                        new Demo.NotificationSettingsProxyDemo(new Communications.Proxies.NotificationSettingsProxy())
                    ),
                reuse: eReuse.Singleton
            );

            container.Register<WiFiConfiguration.IGeonameProxyAdapter, Bridge.WiFiConfiguration.GeonameProxyAdapter>(
                initInstance: (ctx) => new Bridge.WiFiConfiguration.GeonameProxyAdapter(),
                reuse: eReuse.Singleton
            );

            container.Register<Presentation.Heating.Consumptions.ICurrencyTextProvider, Infrastructure.CurrencyTextProvider>(
                initInstance: (ctx) => new Infrastructure.CurrencyTextProvider(),
                reuse: eReuse.Singleton
            );
            container.Register<Presentation.Heating.Consumptions.IConsumptionSettingsTextProvider, Infrastructure.ConsumptionSettingsTextProvider>(
                initInstance: (ctx) => new Infrastructure.ConsumptionSettingsTextProvider(),
                reuse: eReuse.Singleton
            );
            container.Register<Presentation.Heating.IZoneSummaryTextProvider, Infrastructure.ZoneSummaryTextProvider>(
                initInstance: (ctx) => new Infrastructure.ZoneSummaryTextProvider(),
                reuse: eReuse.Singleton
            );
            container.Register<Presentation.Heating.IWeeklyProgTextProvider, Infrastructure.WeeklyProgTextProvider>(
                initInstance: (ctx) => new Infrastructure.WeeklyProgTextProvider(),
                reuse: eReuse.Singleton
            );
            // WiFiConfigTextProvider is registered twice with separate new instances. The geonames
            // and WiFi config interfaces each get their own object rather than a shared one.
            container.Register<Presentation.Geonames.IGeonamesLocationTextProvider, Infrastructure.WiFiConfigTextProvider>(
                initInstance: (ctx) => new Infrastructure.WiFiConfigTextProvider(),
                reuse: eReuse.Singleton
            );
            container.Register<WiFiConfiguration.IWiFiConfigTextProvider, Infrastructure.WiFiConfigTextProvider>(
                initInstance: (ctx) => new Infrastructure.WiFiConfigTextProvider(),
                reuse: eReuse.Singleton
            );
            container.Register<Presentation.Heating.ISlpDhwTextProvider, Infrastructure.SlpDhwTextProvider>(
                initInstance: (ctx) => new Infrastructure.SlpDhwTextProvider(),
                reuse: eReuse.Singleton
            );
            container.Register<Presentation.Heating.Consumptions.IGasTypeTextProvider, Infrastructure.GasTypeTextProvider>(
                initInstance: (ctx) => new Infrastructure.GasTypeTextProvider(),
                reuse: eReuse.Singleton
            );
            container.Register<Presentation.Heating.IBsbDhwTextProvider, Infrastructure.BsbDhwTextProvider>(
                initInstance: (ctx) => new Infrastructure.BsbDhwTextProvider(),
                reuse: eReuse.Singleton
            );
            container.Register<Presentation.Heating.IPlantSettingsTextProvider, Infrastructure.PlantSettingsTextProvider>(
                initInstance: (ctx) => new Infrastructure.PlantSettingsTextProvider(),
                reuse: eReuse.Singleton
            );
            container.Register<Presentation.Heating.RaldetraDiagnostics.IRaldetraDiagnosticsTextProvider, Infrastructure.RaldetraDiagnosticsTextProvider>(
                initInstance: (ctx) => new Infrastructure.RaldetraDiagnosticsTextProvider(),
                reuse: eReuse.Singleton
            );

            // The engine's constructor takes nine dependencies, all resolved from ctx when the
            // factory runs. The operation queue it gets is the same singleton whose events
            // OnCreate subscribes to.
            container.Register<Core.IDataSynchronizationEngine, Core.DataSynchronizationEngine>(
                initInstance: ctx => new Core.DataSynchronizationEngine(ctx.Resolve<Core.ReadOnlyAppState>(), ctx.Resolve<Core.Services.IPlantService>(), ctx.Resolve<Core.Services.IZoneService>(), ctx.Resolve<Core.Services.ITimeProgService>(), ctx.Resolve<Core.Services.IReportService>(), ctx.Resolve<Entities.Repos.IDatabase>(), ctx.Resolve<Core.IAppForegroundStateManager>(), ctx.Resolve<Core.Infrastructure.IAppEnvironment>(), ctx.Resolve<Core.Operations.IAsyncOperationQueue>()),
                reuse: eReuse.Singleton);
            
            // Several executors are registered under IDataSynchronizationExecutor: Bsb and Galevo
            // at High priority, Geofence at Medium, and PerfEvents at Medium only when enabled.
            // That makes three or four in total.
            container.Register<Core.IDataSynchronizationExecutor, Core.BsbDataSynchronizationExecutor>(
                initInstance: ctx => new Core.BsbDataSynchronizationExecutor(Core.eExecutorPriority.High),
                reuse: eReuse.Singleton);

            container.Register<Core.IDataSynchronizationExecutor, Core.GalevoDataSynchronizationExecutor>(
                initInstance: ctx => new Core.GalevoDataSynchronizationExecutor(Core.eExecutorPriority.High),
                reuse: eReuse.Singleton);

            // The geofence executor is registered under its own type first. The interface
            // registration below returns that instance, so both keys reach one object.
            container.RegisterSelf<Core.GeofenceSynchronizationExecutor>(
                initInstance: ctx => new Core.GeofenceSynchronizationExecutor(Core.eExecutorPriority.Medium),
                reuse: eReuse.Singleton);

            container.Register<Core.IDataSynchronizationExecutor, Core.GeofenceSynchronizationExecutor>(
                initInstance: ctx => ctx.Resolve<Core.GeofenceSynchronizationExecutor>(),
                reuse: eReuse.Singleton);
            
            // The rating task is built with the Android operating system value, like
            // AppEnvironment further down.
            container.RegisterSelf<Core.MobileAppRatingTask>(
                initInstance: ctx => new Core.MobileAppRatingTask(
                    operatingSystem: Common.Communications.Models.eMobileOperatingSystemDTO.Android
                ),
                reuse: eReuse.Singleton);

            // PerfEvents.Enabled is read once, while the container is built. Changing it later
            // does not add or remove this executor.
            if (PerfEvents.Enabled)
            {
                container.Register<Core.IDataSynchronizationExecutor, Core.PerfEventsSynchronizationExecutor>(
                    initInstance: ctx => new Core.PerfEventsSynchronizationExecutor(Core.eExecutorPriority.Medium),
                    reuse: eReuse.Singleton);
            }

            container.Register<Core.Services.IPlannedMaintenanceService, Core.Services.PlannedMaintenanceService>(
                initInstance: (ctx) => new Core.Services.PlannedMaintenanceService(),
                reuse: eReuse.Singleton
            );
            container.Register<Core.Services.IBusErrorService, Core.Services.BusErrorService>(
                initInstance: (ctx) => new Core.Services.BusErrorService(),
                reuse: eReuse.Singleton
            );
            container.Register<Core.Services.IDataItemService, Core.Services.DataItemService>(
                initInstance: (ctx) => new Core.Services.DataItemService(),
                reuse: eReuse.Singleton
            );
            container.Register<Core.Services.IPredictionMaintenanceService, Core.Services.PredictionMaintenanceService>(
                initInstance: (ctx) => new Core.Services.PredictionMaintenanceService(),
                reuse: eReuse.Singleton
            );
            // One AuthService singleton is exposed under three keys: its own type, IAuthService
            // and IAuthTokenRenewalService. The interface registrations resolve the concrete type,
            // so token renewal and auth calls share state.
            container.RegisterSelf<Core.Services.AuthService>(
                initInstance: ctx => new Core.Services.AuthService(),
                reuse: eReuse.Singleton
            );

            container.Register<Core.Services.IAuthService, Core.Services.AuthService>(
                initInstance: (ctx) => ctx.Resolve<Core.Services.AuthService>(),
                reuse: eReuse.Singleton
            );
            container.Register<Communications.IAuthTokenRenewalService, Core.Services.AuthService>(
                initInstance: (ctx) => ctx.Resolve<Core.Services.AuthService>(),
                reuse: eReuse.Singleton
            );
            // CatService and ReportService get their dependencies through constructor arguments
            // from ctx, while most other services here are built with parameterless constructors.
            container.Register<Core.Services.ICatService, Core.Services.CatService>(
                initInstance: (ctx) => new Core.Services.CatService(ctx.Resolve<Communications.Proxies.ICatProxy>(), ctx.Resolve<Entities.Repos.IDatabase>(), ctx.Resolve<Core.Configuration.IAppSettings>(), ctx.Resolve<IClock>()),
                reuse: eReuse.Singleton
            );
            container.Register<Core.Services.ITimeProgService, Core.Services.TimeProgService>(
                initInstance: (ctx) => new Core.Services.TimeProgService(),
                reuse: eReuse.Singleton
            );
            container.Register<Core.Services.IBsbHolidayService, Core.Services.BsbHolidayService>(
                initInstance: (ctx) => new Core.Services.BsbHolidayService(),
                reuse: eReuse.Singleton
            );
            container.Register<Core.Services.IReportService, Core.Services.ReportService>(
                initInstance: (ctx) => new Core.Services.ReportService(ctx.Resolve<Communications.Proxies.IReportProxy>(), ctx.Resolve<Entities.Repos.IDatabase>(), ctx.Resolve<Core.Configuration.IAppSettings>(), ctx.Resolve<IClock>(), ctx.Resolve<Core.ReadOnlyAppState>()),
                reuse: eReuse.Singleton
            );
            container.Register<Core.Services.IVmcService, Core.Services.VmcService>(
                initInstance: (ctx) => new Core.Services.VmcService(),
                reuse: eReuse.Singleton
            );
            container.Register<Core.Services.IMenuItemService, Core.Services.MenuItemService>(
                initInstance: (ctx) => new Core.Services.MenuItemService(),
                reuse: eReuse.Singleton
            );
            container.Register<WiFiConfiguration.IGeolocationService, Infrastructure.GeolocationService>(
                initInstance: (ctx) => new Infrastructure.GeolocationService(),
                reuse: eReuse.Singleton
            );
            container.Register<Core.Services.IGeofencingService, Geofencing.GeofencingService>(
                initInstance: (ctx) => new Geofencing.GeofencingService(),
                reuse: eReuse.Singleton);
            container.RegisterSelf<Geofencing.GeofenceTransitionsJobIntentIntentService>(
                initInstance: (ctx) => new Geofencing.GeofenceTransitionsJobIntentIntentService(),
                reuse: eReuse.Singleton
            );
            // Plant and zone services are registered as Bsb decorators around the base services.
            // Anyone resolving the interface gets the decorator.
            container.Register<Core.Services.IPlantService, Core.Services.BsbPlantServiceDecorator>(
                initInstance: (ctx) => new Core.Services.BsbPlantServiceDecorator(new Core.Services.PlantService()),
                reuse: eReuse.Singleton
            );
            container.Register<Core.Services.IZoneService, Core.Services.BsbZoneServiceDecorator>(
                initInstance: (ctx) => new Core.Services.BsbZoneServiceDecorator(new Core.Services.ZoneService()),
                reuse: eReuse.Singleton
            );
            container.Register<Core.Services.IPrivacyUserService, Core.Services.PrivacyUserService>(
                initInstance: (ctx) => new Core.Services.PrivacyUserService(),
                reuse: eReuse.Singleton
            );
            container.Register<Core.Operations.IPredictor, Core.Operations.Predictor>(
                initInstance: (ctx) => new Core.Operations.Predictor(),
                reuse: eReuse.Singleton
            );
            container.Register<Core.Operations.IBsbPredictor, Core.Operations.BsbPredictor>(
                initInstance: ctx => new Core.Operations.BsbPredictor(),
                reuse: eReuse.Singleton
            );
            // Reuse None, so each resolve gives a new runner. The AsyncOperationQueue singleton
            // gets one runner when it is created.
            container.Register<Core.Operations.IAsyncOperationRunner, Core.Operations.AsyncOperationRunner>(
                initInstance: ctx => new Core.Operations.AsyncOperationRunner(),
                reuse: eReuse.None
             );
            // Reuse None gives a fresh view model for each resolve, so no search state is carried
            // between screens.
            container.RegisterSelf<Presentation.Places.PlacesSearchViewModel>(
                initInstance: (ctx) => new Presentation.Places.PlacesSearchViewModel(),
                reuse: eReuse.None
            );

            // Reuse None plus a lambda: the device id is read from Settings.Secure each time the
            // getter is called, not saved at registration.
            container.Register<Core.Operations.IGeofenceSyncronizationExecutorSettings, Infrastructure.GeofenceSyncronizationExecutorSettings>(
                initInstance: ctx => new Infrastructure.GeofenceSyncronizationExecutorSettings(
                    uniqueDeviceIdGetter: () => Settings.Secure.GetString(Android.App.Application.Context.ContentResolver, Settings.Secure.AndroidId)),
                reuse: eReuse.None);

            container.Register<UtilsLite.IO.IFileSystem, UtilsLite.IO.FileSystem>(
                initInstance: ctx => new UtilsLite.IO.FileSystem(),
                reuse: eReuse.Singleton);

            // The AES provider is wrapped by a caching class, and the cache is what
            // ICryptoProvider resolves to.
            container.Register<Entities.Cryptography.ICryptoProvider, Bridge.Cryptography.AesCryptoProviderCache>(
                initInstance: (ctx) => new Bridge.Cryptography.AesCryptoProviderCache(new Bridge.Cryptography.AesCryptoProvider()),
                reuse: eReuse.Singleton
            );

            container.Register<Core.ILoginWorkflow, Core.LoginWorkflow>(
                initInstance: ctx => new Core.LoginWorkflow(),
                reuse: eReuse.Singleton
            );


            container.Register<UtilsLite.Serialization.IJsonConverter, Bridge.JsonConverter>(
                initInstance: ctx => new Bridge.JsonConverter(),
                reuse: eReuse.Singleton);

            // One SqlDatabase singleton serves IDatabase. It is the one passed to the
            // synchronization engine, CatService and ReportService.
            container.Register<Entities.Repos.IDatabase, Repositories.SQLiteDb.SqlDatabase>(
                initInstance: ctx => new Repositories.SQLiteDb.SqlDatabase(),
                reuse: eReuse.Singleton);


            container.Register<Communications.Broker.IBrokerConnection, Bridge.Communications.BrokerConnection>(
                initInstance: ctx => new Bridge.Communications.BrokerConnection(),
                reuse: eReuse.Singleton);


            // The broker channel gets the connection, the mutable AppState (not the read-only
            // view) and the app settings.
            container.Register<Core.Broker.IBrokerChannel, Core.Broker.BrokerChannel>(
                initInstance: ctx => new Core.Broker.BrokerChannel(ctx.Resolve<Communications.Broker.IBrokerConnection>(), ctx.Resolve<Core.AppState>(), ctx.Resolve<Core.Configuration.IAppSettings>()),
                reuse: eReuse.Singleton);

            container.Register<Core.Broker.IBrokerChannelDialer, Core.Broker.BrokerChannelDialerFake>(
                initInstance: ctx => new Core.Broker.BrokerChannelDialerFake(),
                reuse: eReuse.Singleton);


            container.Register<Communications.Infrastructure.IRestMethodFactory, Bridge.Communications.Proxies.RestMethodFactory>(
                initInstance: ctx => new Bridge.Communications.Proxies.RestMethodFactory(),
                reuse: eReuse.Singleton);

            container.Register<Communications.IHttpUtils, Bridge.Communications.HttpUtils>(
                initInstance: ctx => new Bridge.Communications.HttpUtils(),
                reuse: eReuse.Singleton);

            container.Register<IClock, Infrastructure.JavaClock>(
                initInstance: ctx => new Infrastructure.JavaClock(),
                reuse: eReuse.Singleton);

            container.Register<Common.UnitOfMeasures.IEnergyConverterRepository, Common.UnitOfMeasures.EnergyConverterRepository>(
                initInstance: ctx => new Common.UnitOfMeasures.EnergyConverterRepository(),
                reuse: eReuse.Singleton);

            container.Register<Infrastructure.IX509CertificateValidator, Infrastructure.X509CertificateValidatorDroid>(
                initInstance: ctx => new Infrastructure.X509CertificateValidatorDroid(),
                reuse: eReuse.Singleton);

            container.Register<WiFiConfiguration.ITextEncodingProvider, Bridge.TextEncodingProvider>(
                initInstance: ctx => new Bridge.TextEncodingProvider(),
                reuse: eReuse.Singleton);
            container.Register<WiFiConfiguration.IWiFiConfigParser, Bridge.WiFiConfiguration.WiFiConfigParser>(
                initInstance: ctx => new Bridge.WiFiConfiguration.WiFiConfigParser(),
                reuse: eReuse.Singleton);
            container.Register<WiFiConfiguration.IWebClient, Bridge.WiFiConfiguration.DroidWebClientImpl>(
                initInstance: ctx => new Bridge.WiFiConfiguration.DroidWebClientImpl(),
                reuse: eReuse.Singleton);

            // Infrastructure.JsonSerializer is registered for three ISerializer interfaces, and
            // each factory creates a new instance. There are therefore three separate serializer
            // objects.
            container.Register<UtilsLite.Droid.FragmentHelper.ISerializer, Infrastructure.JsonSerializer>(
                initInstance: ctx => new Infrastructure.JsonSerializer(),
                reuse: eReuse.Singleton);
            container.Register<UtilsLite.Droid.RestorableState.ISerializer, Infrastructure.JsonSerializer>(
                initInstance: ctx => new Infrastructure.JsonSerializer(),
                reuse: eReuse.Singleton);
            container.Register<UtilsLite.Droid.JavascriptRequest.ISerializer, Infrastructure.JavascriptRequestSerializer>(
                initInstance: ctx => new Infrastructure.JavascriptRequestSerializer(),
                reuse: eReuse.Singleton);
            container.Register<UtilsLite.Droid.JsonParcelable.ISerializer, Infrastructure.JsonSerializer>(
                initInstance: ctx => new Infrastructure.JsonSerializer(),
                reuse: eReuse.Singleton);
            container.Register<WiFiConfiguration.IAndroidPieHeuristics, Infrastructure.AndroidPieHeuristics>(
                initInstance: ctx => new Infrastructure.AndroidPieHeuristics(),
                reuse: eReuse.Singleton);

            container.Register<Core.Infrastructure.ICrackDetector, Infrastructure.CrackDetector>(
                initInstance: ctx => new Infrastructure.CrackDetector(),
                reuse: eReuse.Singleton);

            container.Register<Core.Infrastructure.IAppInfo, Infrastructure.AppInfo>(
                initInstance: ctx => new Infrastructure.AppInfo(),
                reuse: eReuse.Singleton);

            // The queue gets one runner resolved at creation time and the clock. The clock is the
            // JavaClock singleton also passed to CatService and ReportService.
            container.Register<Core.Operations.IAsyncOperationQueue, Core.Operations.AsyncOperationQueue>(
                initInstance: ctx => new Core.Operations.AsyncOperationQueue(ctx.Resolve<Core.Operations.IAsyncOperationRunner>(), ctx.Resolve<IClock>()),
                reuse: eReuse.Singleton);

            container.Register<Repositories.SQLiteDb.Infrastructure.ISqlObjMapper, Repositories.SQLiteDb.Infrastructure.SqlObjMapper>(
                initInstance: ctx => new Repositories.SQLiteDb.Infrastructure.SqlObjMapper(),
                reuse: eReuse.Singleton
            );
            container.Register<Core.Infrastructure.ICoreObjMapper, Core.Infrastructure.CoreObjMapper>(
                initInstance: ctx => new Core.Infrastructure.CoreObjMapper(),
                reuse: eReuse.Singleton
            );
            container.Register<Demo.Infrastructure.IDemoObjMapper, Demo.Infrastructure.DemoObjMapper>(
                initInstance: ctx => new Demo.Infrastructure.DemoObjMapper(),
                reuse: eReuse.Singleton
            );

            container.Register<Core.IAppBootstrapper, Core.AppBootstrapper>(
                initInstance: ctx => new Core.AppBootstrapper(),
                reuse: eReuse.Singleton
            );

            container.Register<Core.IAppStateSerializer, Core.AppStateSerializer>(
                initInstance: ctx => new Core.AppStateSerializer(),
                reuse: eReuse.Singleton
            );

            container.Register<Communications.Infrastructure.IConnectivityChecker, Bridge.Communications.Proxies.ConnectivityChecker>(
                initInstance: ctx => new Bridge.Communications.Proxies.ConnectivityChecker(),
                reuse: eReuse.Singleton
            );

            container.Register<Core.CloudMessages.ICloudNotificationEnrollerFactory, CloudMessages.CloudNotificationEnrollerFactory>(
                initInstance: ctx => new CloudMessages.CloudNotificationEnrollerFactory(),
                reuse: eReuse.Singleton
            );

            // AppEnvironment is told the platform is Android through the same DTO value used for
            // the rating task.
            container.Register<Core.Infrastructure.IAppEnvironment, Infrastructure.AppEnvironment>(
                initInstance: ctx => new Infrastructure.AppEnvironment(Common.Communications.Models.eMobileOperatingSystemDTO.Android),
                reuse: eReuse.Singleton
            );

            // Device details come from the static Build fields read once at class load. The SDK
            // level is passed as its decimal string, for example "29".
            container.Register<Core.Infrastructure.IMobileDeviceInfo, Infrastructure.MobileDeviceInfo>(
                initInstance: ctx => new Infrastructure.MobileDeviceInfo(
                    manufacturer: ms_manufacturer,
                    model: ms_model,
                    operatingSystemVersion: ms_sdkVersion.ToString()
                ),
                reuse: eReuse.Singleton
            );

            container.Register<Infrastructure.IFontManager, Infrastructure.FontManagerImpl>(
                initInstance: ctx =>
                                            new Infrastructure.FontManagerImpl(),
                reuse: eReuse.Singleton
            );

            container.Register<Infrastructure.IMessageBox, Infrastructure.SystemMessageBox>(
                initInstance: ctx => new Infrastructure.SystemMessageBox(),
                reuse: eReuse.Singleton
            );

            // The factory resolves MyActivityManager through ctx, and that type is registered
            // further down. The foreground state manager and the activity manager are therefore
            // the same object.
            container.Register<Core.IAppForegroundStateManager, Infrastructure.MyActivityManager>(
                initInstance: ctx =>
                                            ctx.Resolve<Infrastructure.MyActivityManager>(),
                reuse: eReuse.Singleton
            );

            // The database file path comes from ms_appPaths. The number passed to GetDbFilePath is
            // passed through as it stands.
            container.Register<SQLite.ISQLiteConnectionFactory, Infrastructure.SQLiteConnectionFactory>(
                initInstance: c => new Infrastructure.SQLiteConnectionFactory(
                    ms_appPaths.GetDbFilePath(5)),
                reuse: eReuse.Singleton);

            // The container returns m_secureStore, the field the background task preloads. Every
            // ISecureStore user therefore shares that instance.
            container.Register<Entities.Cryptography.ISecureStore, Bridge.Cryptography.SecureStore>(
                initInstance: ctx =>
                                            m_secureStore,
                reuse: eReuse.Singleton);

            container.Register<Demo.Infrastructure.IDemoTextProvider, Infrastructure.DemoTextProvider>(
                initInstance: ctx => new Infrastructure.DemoTextProvider(Android.App.Application.Context),
                reuse: eReuse.Singleton);
            // Three fillers are registered under SequencesFillerBase, one for each heating kind
            // named in their classes.
            container.Register<Demo.SequencesFillerBase, Demo.BoilerSequencesFiller>(
                initInstance: ctx => new Demo.BoilerSequencesFiller(),
                reuse: eReuse.Singleton);
            container.Register<Demo.SequencesFillerBase, Demo.HpSequencesFiller>(
                initInstance: ctx => new Demo.HpSequencesFiller(),
                reuse: eReuse.Singleton);
            container.Register<Demo.SequencesFillerBase, Demo.HybridSequencesFiller>(
                initInstance: ctx => new Demo.HybridSequencesFiller(),
                reuse: eReuse.Singleton);

            // The container does not create a pool; it hands out WorkerPool.Default.
            container.Register<UtilsLite.Threading.IWorkerPool, WorkerPool>(
                initInstance: ctx =>
                                            WorkerPool.Default,
                reuse: eReuse.Singleton);

            // The helper is wrapped by a cache class. That cache's map factory was set to
            // ConcurrentMapFactory at the start of OnCreate.
            container.Register<Entities.IVirtualZonesHelper, Entities.VirtualZonesHelperCache>(
                initInstance: ctx =>
                                            new Entities.VirtualZonesHelperCache(new Entities.VirtualZonesHelper()),
                reuse: eReuse.Singleton);

            // As with AuthService, one review manager instance is shared by its own type and two
            // interfaces.
            container.RegisterSelf<Infrastructure.DroidMobileAppReviewManager>(
                initInstance: ctx =>
                        new Infrastructure.DroidMobileAppReviewManager(),
                reuse: eReuse.Singleton
            );
            container.Register<Core.IMobileAppReviewManager, Infrastructure.DroidMobileAppReviewManager>(
                initInstance: ctx =>
                                            ctx.Resolve<Infrastructure.DroidMobileAppReviewManager>(),
                reuse: eReuse.Singleton
            );
            container.Register<Infrastructure.IDroidMobileAppReviewManager, Infrastructure.DroidMobileAppReviewManager>(
                initInstance: ctx =>
                                            ctx.Resolve<Infrastructure.DroidMobileAppReviewManager>(),
                reuse: eReuse.Singleton
            );

            container.Register<Presentation.Heating.Infrastructure.IScreenClassName, ScreenClassName>(
                initInstance: ctx =>
                                            new ScreenClassName(),
                reuse: eReuse.Singleton);

            container.RegisterSelf<Infrastructure.FakeWiFiConfigProvider>(
                initInstance: ctx =>
                                            new Infrastructure.FakeWiFiConfigProvider(
                    Android.App.Application.Context,
                    ctx.Resolve<WiFiConfiguration.IWiFiConfigParser>()),
                reuse: eReuse.Singleton);

            container.RegisterSelf<WiFiConfiguration.WiFiConfigWizardHelper>(
                initInstance: ctx =>
                                            new WiFiConfiguration.WiFiConfigWizardHelper(),
                reuse: eReuse.Singleton);

            container.RegisterSelf<Infrastructure.MyActivityManager>(
                initInstance: ctx =>
                                            new Infrastructure.MyActivityManager(),
                reuse: eReuse.Singleton);

            // The container hands out the static ms_appPaths, so resolved paths match the ones
            // used for logs, the state file and the crash flag.
            container.RegisterSelf<Core.Configuration.IAppPaths>(
                initInstance: ctx =>
                                            ms_appPaths,
                reuse: eReuse.Singleton);

            container.RegisterSelf<UtilsLite.Droid.GeolocationManager>(
                initInstance: ctx =>
                                            new UtilsLite.Droid.GeolocationManager(),
                reuse: eReuse.Singleton);

            container.RegisterSelf<Infrastructure.RemoteAccessControlManager>(
                initInstance: ctx =>
                                            new Infrastructure.RemoteAccessControlManager(),
                reuse: eReuse.Singleton);

            container.RegisterSelf<Infrastructure.GooglePlayServicesHelper>(
                initInstance: ctx =>
                                            new Infrastructure.GooglePlayServicesHelper(),
                reuse: eReuse.Singleton);

            // CountryCache comes from Singleton<>.Instance, so code that reaches it through the
            // container and code that uses Singleton directly share one object.
            container.RegisterSelf<Core.Services.CountryCache>(
                initInstance: ctx =>
                                            Singleton<Core.Services.CountryCache>.Instance,
                reuse: eReuse.Singleton);
            container.RegisterSelf<Demo.HeatRequestManagerDemo>(
                initInstance: ctx =>
                                            new Demo.HeatRequestManagerDemo(),
                reuse: eReuse.Singleton);

            // Communication error events go to three mailboxes, named by the simple type names of
            // the three activities. Messages have a two-minute validity window.
            container.Register<IMessageQueue<Core.GwCommunicationErrorEvent>, MessageQueue<Core.GwCommunicationErrorEvent>>(
                initInstance: ctx =>
                {
                    // TimeSpan.FromMinutes(2) is 120 seconds, the validity window passed to the
                    // queue's constructor.
                    var mailboxValidityTime = TimeSpan.FromMinutes(2);
                    var messageQueue = new MessageQueue<Core.GwCommunicationErrorEvent>(mailboxValidityTime);
                    messageQueue.AddMailbox(typeof(HomeActivity).GetSimpleName());
                    messageQueue.AddMailbox(typeof(BottomSheetBlockingErrorActivity).GetSimpleName());
                    messageQueue.AddMailbox(typeof(LoadingActivity).GetSimpleName());

                    return messageQueue;
                },
                reuse: eReuse.Singleton);

            // Blocking error events use a single mailbox named "_" with the same two-minute
            // validity as the queue above.
            container.Register<IMessageQueue<Core.BlockingErrorEvent>, MessageQueue<Core.BlockingErrorEvent>>(
                initInstance: ctx =>
                {
                    var mailboxValidityTime = TimeSpan.FromMinutes(2);
                    var messageQueue = new MessageQueue<Core.BlockingErrorEvent>(mailboxValidityTime);
                    messageQueue.AddMailbox("_");

                    return messageQueue;
                },
                reuse: eReuse.Singleton);


            // Only one of the two branches runs, so each of the three WiFi interfaces gets exactly
            // one implementation.
            if (_UseFakeWiFiConfig())
            {
                container.Register<WiFiConfiguration.IWiFiManager, WiFiConfiguration.FakeWiFiManager>(
                    initInstance: ctx =>
                        new WiFiConfiguration.FakeWiFiManager(
                                            m_wiFiConfigSettings.RemoteGwThermoAccessPointSsid),
                    reuse: eReuse.Singleton);

                container.Register<WiFiConfiguration.IWiFiConfigManager, WiFiConfiguration.FakeWiFiConfigManager>(
                    initInstance: ctx =>
                                                    new WiFiConfiguration.FakeWiFiConfigManager(),
                    reuse: eReuse.Singleton);
                container.Register<WiFiConfiguration.IGwRegistrationProxyAdapter, Bridge.WiFiConfiguration.MockGwRegistrationProxyAdapter>(
                    initInstance: ctx =>
                                                    new Bridge.WiFiConfiguration.MockGwRegistrationProxyAdapter(),
                    reuse: eReuse.Singleton);
            }
            else
            {
                // The Android WiFi manager is wrapped by WiFiManager4Android10, and the wrapper is
                // what IWiFiManager resolves to.
                container.Register<WiFiConfiguration.IWiFiManager, Bridge.WiFiConfiguration.WiFiManager4Android10>(
                    initInstance: ctx =>
                                                    new Bridge.WiFiConfiguration.WiFiManager4Android10(
                                                         new Bridge.WiFiConfiguration.WiFiManager()),
                    reuse: eReuse.Singleton);

                container.Register<WiFiConfiguration.IWiFiConfigManager, Bridge.WiFiConfiguration.WiFiConfigManager>(
                    initInstance: ctx =>
                                                    new Bridge.WiFiConfiguration.WiFiConfigManager(),
                    reuse: eReuse.Singleton);

                container.Register<WiFiConfiguration.IGwRegistrationProxyAdapter, Bridge.WiFiConfiguration.GwRegistrationProxyAdapter>(
                    initInstance: ctx =>
                                                    new Bridge.WiFiConfiguration.GwRegistrationProxyAdapter(),
                    reuse: eReuse.Singleton);

            }

            container.Register<Core.IDemoEnvironment, Demo.DemoEnvironment>(
                initInstance: ctx =>
                    new Demo.DemoEnvironment(),
                reuse: eReuse.Singleton
            );

            container.Register<Core.IDemoBootstrapper, Demo.DemoBootstrapper>(
                initInstance: ctx =>
                    new Demo.DebugDemoBootstrapper(),
                reuse: eReuse.Singleton
            );

            // The container is returned with factories registered but nothing created. Objects are
            // built when the resolver first asks for them.
            return container;
        }

        /// <summary>
        /// Holds each type's PropertyInfoWrapper list for DependencyInjectionHelper, so property
        /// lookups for a type are done once. OnCreate installs it before the resolver is set.
        /// </summary>
        public class Cache : DependencyInjectionHelper.ICache
        {
            /// <summary>
            /// A type with no entry gives null, not an empty list, so callers can tell the
            /// difference between not cached and cached with no properties.
            /// </summary>
            public global::System.Collections.Generic.IList<PropertyInfoWrapper> TryGet(Type key)
            {
                if (!m_dictionary.TryGetValue(key, out var result))
                {
                    return null;
                }

                return result;
            }

            public void TryAdd(Type key, global::System.Collections.Generic.IList<PropertyInfoWrapper> props)
            {
                // ConcurrentDictionary.TryAdd keeps the first value for a key. If two threads add
                // the same type, the second list is dropped, and the bool result is ignored here.
                m_dictionary.TryAdd(key, props);
            }

            /// <summary>
            /// A ConcurrentDictionary, so lookups and adds from several threads need no lock in
            /// this class.
            /// </summary>
            private readonly global::System.Collections.Concurrent.ConcurrentDictionary<Type,
                global::System.Collections.Generic.IList<PropertyInfoWrapper>> m_dictionary =
                    new global::System.Collections.Concurrent
                        .ConcurrentDictionary<Type, global::System.Collections.Generic.IList<PropertyInfoWrapper>>();
        }

        /// <summary>
        /// Reads the current display metrics from the application context. Seven values go into an
        /// anonymous object, which Dump writes to the log as one line.
        /// </summary>
        private static void _LogDisplayMetrics()
        {
            var displayMetrics = Android.App.Application.Context.Resources.DisplayMetrics;
            var dumpMe = new
            {
                Density = displayMetrics.Density,
                DensityDpi = displayMetrics.DensityDpi,
                HeightPixels = displayMetrics.HeightPixels,
                ScaledDensity = displayMetrics.ScaledDensity,
                WidthPixels = displayMetrics.WidthPixels,
                Xdpi = displayMetrics.Xdpi,
                Ydpi = displayMetrics.Ydpi,
            };
            ms_logger.WriteInfo("DisplayMetrics" + dumpMe.Dump());
        }

        #region | Update and crash reporting |

        private void _Handle_Check_CheckFailed(object sender, EventArgs<Exception> e)
        {
        }

        /// <summary>
        /// AppDomain handler attached in OnCreate. It passes the exception object to
        /// SignalUnhandledException as an Exception.
        /// </summary>
        private void _Handle_CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            SignalUnhandledException((Exception) e.ExceptionObject);
        }

        /// <summary>
        /// Static and public, so it can be called from outside the instance handler. It uses only
        /// static fields and constants. The flag file is written before ExceptionManager is
        /// notified.
        /// </summary>
        public static void SignalUnhandledException(Exception exception)
        {
            // Version is read with ?., so a missing version gives null, which string interpolation
            // prints as empty text.
            var versionName = global::System.Reflection.Assembly.GetExecutingAssembly().GetName().Version?.ToString();

            // One line: AppId, version, current UTC time, then SDK level, manufacturer and model
            // in parentheses, separated by "|".
            var fileContent =
                $"{MyApplication.AppId} {versionName} {DateTime.UtcNow.ToGeneralLongTimeString()} (android|{ms_sdkVersion}|{ms_manufacturer}|{ms_model})";
            // WriteAllText replaces the whole file, so after several crashes the flag file
            // describes only the last one.
            global::System.IO.File.WriteAllText(ms_appPaths.UnhandledExceptionsFlagFilePath, fileContent);

            ExceptionManager.NotifyUnhandledException(exception);
        }

        #endregion


        /// <summary>
        /// Registered on ServicePointManager in OnCreate. Returning true accepts the server
        /// certificate and false rejects it.
        /// </summary>
        private bool _OnServerCertificateValidation(object sender,
            global::System.Security.Cryptography.X509Certificates.X509Certificate certificate,
            global::System.Security.Cryptography.X509Certificates.X509Chain chain,
            global::System.Net.Security.SslPolicyErrors sslpolicyerrors)
        {
            // The decision, including how sslpolicyerrors is handled, comes from the
            // CertificateValidator service. Its first use creates the
            // X509CertificateValidatorDroid singleton.
            return CertificateValidator._.Validate(certificate, chain, sslpolicyerrors);
        }


        /// <summary>
        /// Posts a notification for each failed operation that completes while the app is not in
        /// the foreground. Tapping it opens MyLauncherActivity.
        /// </summary>
        private void _Handle_AsyncOperationQueue_OperationCompleted(object sender,
            EventArgs<Core.Operations.AsyncOperationBase> e)
        {
            // Returns early when the app is in the foreground or the operation succeeded. Only a
            // failure in the background gets past this check.
            if (AppForegroundStateManager._.IsForegroundApp || e.Value.Result.Success) return;

            var appContext = this;

            // Interlocked.Increment gives each notification its own offset, even when completions
            // arrive at the same time. The first gives 1, the second 2.
            var notificationOffset = global::System.Threading.Interlocked.Increment(ref ms_notificationOffset);
            var startLauncherIntent = new Intent(this, typeof(Infrastructure.MyLauncherActivity));

            // The id is int.MinValue plus the offset. Example: the first failure uses int.MinValue
            // + 1 and the second int.MinValue + 2, so earlier notifications are not replaced.
            Infrastructure.NotificationHelper.Notify(
                Android.App.Application.Context, int.MinValue + notificationOffset,
                appContext.Resources.GetString(Resource.String.notifyFailedOperationText),
                description: null,
                smallIconId: Resource.Drawable.warning_black,
                largeIconId: Resource.Drawable.logo_calvidex_44_padded_background,
                notificationIntent: startLauncherIntent);
        }

        /// <summary>
        /// Keeps AsyncOperationQueueService running exactly while the queue reports pending
        /// operations.
        /// </summary>
        private void _Handle_AsyncOperationQueue_PendingOperationsChanged(object sender, EventArgs e)
        {
            // The sender is cast to the queue interface, which assumes the event is raised by the
            // operation queue.
            var operationQueue = (Core.Operations.IAsyncOperationQueue) sender;
            // Every change calls either StartService or StopService. Several changes in a row with
            // pending work issue several start requests for the same service.
            if (operationQueue.AnyPendingOperations())
            {
                this.StartService(new Intent(this, typeof(Infrastructure.AsyncOperationQueueService)));
            }
            else
            {
                this.StopService(new Intent(this, typeof(Infrastructure.AsyncOperationQueueService)));
            }
        }

        /// <summary>
        /// Static counter that only grows. It is shared by all failure notifications in the process
        /// and reset only when the process restarts.
        /// </summary>
        private static int ms_notificationOffset = 0;

        /// <summary>
        /// LoggerProxy for this class. It is static, so SignalUnhandledException and
        /// _LogDisplayMetrics can use it without an instance.
        /// </summary>
        private static readonly LoggerProxy ms_logger = new LoggerProxy(typeof(MyApplication));

        /// <summary>
        /// Static, so the crash flag path is available to SignalUnhandledException without an
        /// instance. The container also hands out this same object for IAppPaths.
        /// </summary>
        private static readonly Core.Configuration.IAppPaths ms_appPaths = new Configuration.AppPaths();


        /// <summary>
        /// Build values are read once when the class loads. The SDK level is cast to its numeric
        /// value for the crash flag and MobileDeviceInfo.
        /// </summary>
        private static readonly int ms_sdkVersion = (int) global::Android.OS.Build.VERSION.SdkInt;
        private static readonly string ms_manufacturer = global::Android.OS.Build.Manufacturer;
        private static readonly string ms_model = global::Android.OS.Build.Model;

        /// <summary>
        /// The container hands out this same field for IAppSettings. The proxy URL getters also
        /// read it on every call.
        /// </summary>
        private readonly Configuration.DroidAppSettings m_appSettings =
            new Configuration.DroidAppSettings();

        private readonly Core.Configuration.WiFiConfigSettings m_wiFiConfigSettings =
            new Core.Configuration.WiFiConfigSettings();

        /// <summary>
        /// The single AppState for the process. OnCreate copies the persisted values into it, the
        /// container exposes it directly and through ReadOnlyAppState, and its Changed event
        /// rewrites the state file.
        /// </summary>
        private readonly Core.AppState m_appState = new Core.AppState();

        /// <summary>
        /// Built with AppId at construction time, before OnCreate runs. The background preload,
        /// both migration calls and the ISecureStore registration all use this one instance.
        /// </summary>
        private readonly Bridge.Cryptography.SecureStore m_secureStore =
            new Bridge.Cryptography.SecureStore(AppId, isAndroid: true);

        /// <summary>
        /// Instance lock object used only by _Handle_AppState_Changed to run the state file writes
        /// one at a time.
        /// </summary>
        private readonly object m_locker = new object();

        /// <summary>
        /// True from OnCreate until ResetJustStartedFlag is called.
        /// </summary>
        public static bool JustStarted => ms_justStarted;

        /// <summary>
        /// Clears the flag for the rest of the process. Only OnCreate sets it to true again, when
        /// the process starts anew.
        /// </summary>
        public static void ResetJustStartedFlag() => ms_justStarted = false;
    }
}
