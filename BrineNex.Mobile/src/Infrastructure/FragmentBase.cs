/*
 * Base Android fragments that log a screen-class analytics event when their view is created and
 * fill their dependencies from the shared resolver. The non-generic base builds logging, exception
 * and performance proxies for the concrete type. When a resolver exists, it also injects the
 * marked properties at construction. The generic variant adds a per-type state object. That object
 * is loaded from the saved bundle after the base creates the view, and written back when the
 * fragment saves its instance state.
 */
using Android.Views;
using Android.OS;
using BrineNex.Mobile.Core.Analitics;
using UtilsLite.Diagnostics;
using UtilsLite.Droid;
using UtilsLite.Extensions;
using UtilsLite.Patterns;
using BrineNex.Mobile.Core.Configuration;
using BrineNex.Mobile.Entities.Repos;
using BrineNex.Mobile.Presentation.Heating.Infrastructure;

namespace BrineNex.Mobile.Infrastructure
{
    public class FragmentBase : AndroidX.Fragment.App.Fragment
    {
        public FragmentBase()
        {
            m_logger = new LoggerProxy(this);
            m_exceptionManager = new ExceptionManagerProxy(GetType());
            m_codePerformanceLogger = new CodePerformanceLoggerProxy(GetType());
            // The screens' [Inject] properties are set from the resolver, as the Injectable fields are.
            var resolver = InjectableBase.DependencyResolver.Value;
            // If no resolver is set yet, construction goes on without property injection instead
            // of failing.
            if (resolver != null)
                this.InjectProperties(resolver);
        }

        public ExceptionManagerProxy ExceptionManager => m_exceptionManager;

        public AndroidX.Fragment.App.FragmentManager SupportFragmentManager => ChildFragmentManager;

        public virtual string ScreenName => null;

        public void LogScreenClass(string screenName = null, System.Collections.Generic.Dictionary<string, string> bundle = null)
        {
            // An explicit name wins; otherwise the overridable ScreenName is used, which is null
            // unless a subclass overrides it.
            screenName ??= ScreenName;
            AnalyticsService.Current.LogScreenClass(screenName, bundle);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Runs before the base view is created, so each derived fragment logs its screen once
            // per view creation.
            LogScreenClass();

            return base.OnCreateView(inflater, container, savedInstanceState);
        }

        readonly UtilsLite.Diagnostics.LoggerProxy m_logger;
        readonly ExceptionManagerProxy m_exceptionManager;
        readonly CodePerformanceLoggerProxy m_codePerformanceLogger;

        public readonly Injectable<IAppSettings> AppSettings = new Injectable<IAppSettings>();
        public readonly Injectable<IDatabase> Database = new Injectable<IDatabase>();
        public readonly Injectable<IMessageBox> MessageBox = new Injectable<IMessageBox>();
        public readonly Injectable<IScreenClassName> ScreenClassName = new Injectable<IScreenClassName>();
        public readonly Injectable<Core.ReadOnlyAppState> AppState = new Injectable<Core.ReadOnlyAppState>();
    }

    public class FragmentBase<TState> : FragmentBase where TState: class, new()
    {
        public FragmentBase()
        {
            // The state key is the concrete type's full name, so every instance of the same
            // fragment type uses the same key in a bundle.
            m_state = new RestorableState<TState>(GetType().FullName);
        }

        protected TState _State => m_state.Value;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = base.OnCreateView(inflater, container, savedInstanceState);
            // Loaded after the base call, so a derived override that calls this first can read
            // _State as restored.
            m_state.Load(savedInstanceState);

            return view;
        }

        public override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);
            // Written into the outgoing bundle under the same key that Load reads in OnCreateView
            // after recreation.
            m_state.Save(outState);
        }

        RestorableState<TState> m_state;
    }
}
