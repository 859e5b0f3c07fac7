/*
 * Base fragment activity that fills each screen with shared services and handles its lifecycle
 * hooks. A resolver must be installed once through InitializeResolver before any activity is
 * created. OnCreate then fills the [Inject] properties from it, and sends the user to the login
 * screen when authentication is required but the app state has no authenticated token. Between
 * OnStart and OnStop the activity listens to the broker channel, moves its events onto the UI
 * thread for the virtual hooks, and reports itself to the ActivityManager. Activity results go
 * through a registry of handlers keyed by generated request codes.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.V4.App;
using BrineNex.Common.Communications.Broker;
using BrineNex.Mobile.Communications.Infrastructure;
using BrineNex.Mobile.Core;
using BrineNex.Mobile.Core.Broker;
using BrineNex.Mobile.Core.Configuration;
using BrineNex.Mobile.Presentation.Styles;
using System;
using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Droid;
using UtilsLite.Extensions;
using UtilsLite.Patterns;
using Fragment = Android.Support.V4.App.Fragment;
using FragmentTransaction = Android.Support.V4.App.FragmentTransaction;

namespace BrineNex.Mobile.Infrastructure
{
    //! Base class for all fragment activities
    public class LegacyFragmentActivityBase : FragmentActivity, IActivity
    {
        /// <summary>
        /// Shared by every activity instance and assigned only in InitializeResolver, which rejects
        /// a second call, so it is set once and never replaced.
        /// </summary>
        private static IDependencyResolver ms_resolver;
        private readonly LoggerProxy         m_logger;
        private readonly ExceptionManagerProxy m_exceptionManager;

        /// <summary>
        /// These are filled by InjectProperties in OnCreate, so they are unset in the constructor.
        /// OnStart and OnStop rely on BrokerChannel and ActivityManager having been set by that
        /// point.
        /// </summary>
        [Inject]
        public IMessageBox MessageBox { get; set; }
        [Inject]
        public ReadOnlyAppState AppState { get; set; }
        [Inject]
        public ActivityManager ActivityManager { get; set; }
        [Inject]
        public IAppSettings AppSettings { get; set; }
        [Inject]
        public IBrokerChannel BrokerChannel { get; set; }
        [Inject]
        public IFontManager FontManager { get; set; }
        [Inject]
        public IStyleSheet StyleSheet { get; set; }
        [Inject]
        public IConnectivityChecker ConnectivityChecker { get; set; }

        //--------------------------------------------------------------------
        public LegacyFragmentActivityBase()
        {
            m_logger = new LoggerProxy(this);
            m_exceptionManager = new ExceptionManagerProxy(GetType());
        }

        //--------------------------------------------------------------------
        protected void _BackToLogin()
        {
            var intent = new Intent(this, typeof (LoginActivity));
            // ClearTask together with NewTask empties the current task so the login screen becomes
            // its only activity. Finish then ends this activity as well.
            intent.AddFlags(ActivityFlags.ClearTask | ActivityFlags.NewTask);
            StartActivity(intent);
            Finish();
        }

        //--------------------------------------------------------------------
        //! Override this function to handle messages from the broker
        protected virtual void _OnMessageReceived(BrokerMessage message) { }

        //--------------------------------------------------------------------
        //! Override this function to handle channel state changes
        protected virtual void _OnChannelStateChanged(bool connected) { }

        //--------------------------------------------------------------------
        protected void _OverridePendingTransition(eTransition transition)
        {
            var animTuple = TransitionHelper.GetAnimationTuple(transition);
            OverridePendingTransition(animTuple.Item1, animTuple.Item2);
        }

        //--------------------------------------------------------------------
        protected void _StartActivityForResult<TActivity>(Action<Result, Intent, Activity> action) where TActivity : Activity
        {
            // Each call takes a fresh request code and registers the callback under it before
            // starting, so OnActivityResult can find the handler when the result comes back. This
            // overload registers no intent.
            int requestCode = RequestCodeGen.Next();
            ActivityResultHandlerRegistry.Register(new ActivityResultHandler(requestCode, action, null));
            StartActivityForResult(typeof(TActivity), requestCode);
        }

        //--------------------------------------------------------------------
        protected void _StartActivityForResult(Intent intent, Action<Result, Intent, Activity> action)
        {
            int requestCode = RequestCodeGen.Next();
            ActivityResultHandlerRegistry.Register(new ActivityResultHandler(requestCode, action, intent));
            StartActivityForResult(intent, requestCode);
        }

        //--------------------------------------------------------------------
        protected virtual bool _RequiresAuthentication
        {
            // A derived screen that must open without a login returns false here, so OnCreate
            // skips the token check and the redirect.
            get { return true; }
        }

        //--------------------------------------------------------------------
        //! Safely Replaces a fragment, avoiding a crash when the application is re-started using a fragment with drawing problems
        //! The optional cleanupAction can be used to pass a delegate to make sure the old fragment is properly disposed
        protected TFrag _SafeAddFragment<TFrag>(TFrag newFragment, string tag, FragmentTransaction transaction, int containerViewId, Action<TFrag> cleanupAction = null)
            where TFrag : Fragment
        {
            Check.That<PreCondition>()
                .WithId("160511181021").IsNotNull(newFragment)
                .WithId("160511181042").IsNotNullOrEmpty(tag)
                .WithId("160511181058").IsNotNull(transaction);

            // The cast throws if a fragment of another type already holds this tag. Remove and Add
            // are only queued on the caller's transaction, which the caller must commit. The
            // cleanup delegate runs right away on the old fragment, before that commit.
            var oldFragment = (TFrag)SupportFragmentManager.FindFragmentByTag(tag);
            if (oldFragment != null)
            {
                transaction.Remove(oldFragment);
            }
            transaction.Add(containerViewId, newFragment, tag);

            if (oldFragment != null && cleanupAction != null)
            {
                cleanupAction(oldFragment);
            }
            return newFragment;
        }

        //--------------------------------------------------------------------
        private void _Handle_BrokerChannel_ChannelStateChanged(object sender, EventArgs<bool> e)
        {
            // Posting through RunOnUiThread means the virtual hooks run on the UI thread whatever
            // thread raised the event.
            RunOnUiThread(() => _OnChannelStateChanged(e.Value));
        }

        //--------------------------------------------------------------------
        private void _Handle_BrokerChannel_MessageReceived(object sender, EventArgs<BrokerMessage> e)
        {
            RunOnUiThread(() => _OnMessageReceived(e.Value));
        }

        //--------------------------------------------------------------------
        //! To be called before the UI components are instantiated, typically in the program MainLauncher
        public static void InitializeResolver(IDependencyResolver resolver)
        {
            Check.That<PreCondition>()
                .WithId("710201000334").IsNotNull(resolver)
                .WithId("710201000335").IsTrue(ms_resolver == null);

            ms_resolver = resolver;
        }

        //--------------------------------------------------------------------
        public LoggerProxy Logger
        {
            get { return m_logger; }
        }

        //--------------------------------------------------------------------
        public ExceptionManagerProxy ExceptionManager
        {
            get { return m_exceptionManager; }
        }

        //--------------------------------------------------------------------
        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            // A result with no registered handler, such as a fragment's own request, is passed to
            // the base class.
            IActivityResultHandler handler = ActivityResultHandlerRegistry.GetHandler(requestCode);
            if (handler == null)
            {
                base.OnActivityResult(requestCode, resultCode, data);
                return;
            }
            // A handler that is found gets the result along with this activity and is then
            // removed, so each request code is served once.
            handler.Handle(resultCode, data, this);
            ActivityResultHandlerRegistry.Unregister(handler);
        }

        //--------------------------------------------------------------------
        protected override void OnCreate(Bundle bundle)
        {
            // This is checked first because the injection below needs the resolver. An activity
            // created before InitializeResolver fails this assertion.
            Check.That<Assertion>().WithId("710201000336").IsNotNull(ms_resolver);

            base.OnCreate(bundle);
            // Injection runs after base OnCreate and before the authentication check, which reads
            // the injected AppState.
            this.InjectProperties(ms_resolver);

            // Example: a derived activity that keeps the default true and is created while
            // AuthToken.Authenticated is false logs a warning and is replaced by the login screen.
            // Because base.OnCreate has already run, creation itself still completes.
            if (_RequiresAuthentication &&
                !AppState.AuthToken.Authenticated)
            {
                Logger.WriteWarning("App was killed by Android");
                _BackToLogin();
            }
        }

        //--------------------------------------------------------------------
        protected override void OnStop()
        {
            base.OnStop();

            // Unsubscribing here pairs with the subscriptions in OnStart. A stopped activity
            // therefore gets no broker callbacks, and a restart does not attach the handlers
            // twice.
            BrokerChannel.MessageReceived -= _Handle_BrokerChannel_MessageReceived;
            BrokerChannel.ChannelStateChanged -= _Handle_BrokerChannel_ChannelStateChanged;

            ActivityManager.NotifyStopped(this);
        }

        //--------------------------------------------------------------------
        protected override void OnStart()
        {
            base.OnStart();

            BrokerChannel.MessageReceived += _Handle_BrokerChannel_MessageReceived;
            BrokerChannel.ChannelStateChanged += _Handle_BrokerChannel_ChannelStateChanged;

            // NotifyStarted and NotifyStopped mark the started span of this activity for the
            // ActivityManager, whose CurrentActivity DebugAsyncOperationRunner uses to pick a UI
            // thread.
            ActivityManager.NotifyStarted(this);
        }
    };
}
