/*
 * Base activity that connects each screen to app-wide services for as long as the screen is
 * started. OnStart subscribes to two mailboxes (gateway communication errors, and blocking errors
 * under the shared key "_"), to database change events and to operation-failure events. OnStop
 * removes the same handlers and re-enqueues any blocking error this screen set aside.
 * Communication errors and delayed failed-operation dialogs are posted to a handler created in
 * OnCreate, and _OnMessageReceived turns them into screens or dialogs. Only the first OnStart of
 * an instance also wires the tutorial icon, the keyboard-hiding touch listeners and three one-time
 * tutorials.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.AppCompat.Widget;
using AndroidX.Fragment.App;
using BrineNex.Mobile.Communications.Infrastructure;
using BrineNex.Mobile.Core;
using BrineNex.Mobile.Core.Analitics;
using BrineNex.Mobile.Core.Configuration;
using BrineNex.Mobile.Core.Operations;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Entities.Repos;
using BrineNex.Mobile.Presentation.Heating.Infrastructure;
using BrineNex.Mobile.Presentation.Tutorials;
using BrineNex.Mobile.Tutorials;
using Newtonsoft.Json;
using SQLite.Repos;
using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Droid;
using UtilsLite.Droid.RuntimePermissions;
using UtilsLite.Extensions;
using UtilsLite.Messaging;
using UtilsLite.Patterns;
using Object = Java.Lang.Object;

namespace BrineNex.Mobile.Infrastructure
{
    /// <summary>
    ///  Abstract Activity that serves as a base for all other Activities.
    /// </summary>
    public class FragmentActivityBase : AppCompatActivity, IDatabaseProvider, View.IOnTouchListener
    {
        #region Constructors and Destructor

        /// <summary>
        /// The proxies get the concrete runtime type, so log and exception entries name the derived
        /// screen rather than this base class.
        /// </summary>
        public FragmentActivityBase()
        {
            m_logger = new LoggerProxy(this);
            m_exceptionManager = new ExceptionManagerProxy(GetType());
            m_codePerformanceLogger = new CodePerformanceLoggerProxy(GetType());
            // The screens' [Inject] properties are set from the resolver, as the Injectable fields are.
            var resolver = InjectableBase.DependencyResolver.Value;
            // With no resolver registered, property injection is skipped and the screen is built
            // without those properties.
            if (resolver != null)
                this.InjectProperties(resolver);
        }

        #endregion

        #region Methods


        protected override void AttachBaseContext(global::Android.Content.Context ctx)
        {
            // here we create a context with custom configuration (with font scale = 1), if the context
            // was not like this, parent activity would expose the system font scales which is not desired
            // and causes UI inconsistency.
            // ==========================================
            // https://code.google.com/p/android/issues/detail?id=180070
            Android.Content.Res.Configuration config = new Android.Content.Res.Configuration();
            config.SetToDefaults(); // erases everything
            // Font scale 1 makes sp-based text ignore the user's system font-size setting, e.g. a
            // 14sp label is drawn at the same size whether the device scale is 1.0 or 1.3.
            config.FontScale = 1f;
            Context context = ctx.CreateConfigurationContext(config);
            base.AttachBaseContext(context);
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            // The base implementation is not called; every result goes to
            // ActivityResultHandlerRegistry by request code, with this activity passed as the
            // receiver.
            ActivityResultHandlerRegistry.TryHandle(requestCode, resultCode, data, this);
        }

        protected override void OnCreate(Bundle bundle)
        {
            using (PerfEvents.AddScope("__FragmentActivityBase.OnCreate"))
            {
                base.OnCreate(bundle);

                // AnalyticsService.Current is only set to this screen's own analytics object in
                // OnStart, so at this point logging goes through whatever service the previously
                // started activity installed.
                LogScreenClass();

                // Must exist before OnStart, because the mailbox handler and
                // _ShowFailedOperationDialogFragment post their messages through it.
                m_pauseHandler = new PauseHandlerDelegate(_OnMessageReceived);
                m_firebaseAnalitycs = new FirebaseAnalitycsImpl(this);
            }
        }

        /// <summary>
        /// Runs the deferred UI work posted through m_pauseHandler, dispatching on the message code
        /// from eMessageWhat.
        /// </summary>
        private void _OnMessageReceived(Android.OS.Message msg)
        {
            switch ((eMessageWhat)msg.What)
            {
                case eMessageWhat.ShowFailedOperation:
                    // The pending action is taken and cleared before it runs. A second
                    // ShowFailedOperation message therefore finds null and does nothing instead of
                    // showing the same dialog twice.
                    var action = m_showFailedOperationAction;
                    m_showFailedOperationAction = null;
                    action?.Invoke();
                    break;

                case eMessageWhat.ShowCommunicationError:
                    // Without a current gateway there is nothing to report, so the message is
                    // dropped.
                    if (!AppState.Value.HasCurrentGateway)
                    {
                        break;
                    }

                    var gatewayId = AppState.Value.CurrentGatewayId;
                    // TryGet can return no plant, so the serial may be null; the error screen is
                    // started anyway.
                    var gatewaySerial = Database.Value.Plants.TryGet(gatewayId)?.GatewaySerial;

                    // Arg1 carries the error value set in _Handle_Mailbox_MessageReceived. Any
                    // value other than the three listed cases opens the ServerError variant.
                    switch ((GwCommunicationErrorEvent.eError)msg.Arg1)
                    {
                        case GwCommunicationErrorEvent.eError.Offline:
                            CommunicationErrorActivity.StartMe(this, gatewayId, gatewaySerial, CommunicationErrorActivity.eErrorType.Offline);
                            break;
                        case GwCommunicationErrorEvent.eError.Offline48h:
                            CommunicationErrorActivity.StartMe(this, gatewayId, gatewaySerial, CommunicationErrorActivity.eErrorType.Offline48H);
                            break;
                        case GwCommunicationErrorEvent.eError.PlantNotExists:
                            CommunicationErrorActivity.StartMe(this, gatewayId, gatewaySerial, CommunicationErrorActivity.eErrorType.PlantNotExists);
                            break;
                        default:
                            CommunicationErrorActivity.StartMe(this, gatewayId, gatewaySerial, CommunicationErrorActivity.eErrorType.ServerError);
                            break;
                    }
                    break;

                default:
                    // This class posts only the two codes above, so any other code throws.
                    throw new ArgumentOutOfRangeException();
            }
        }


        protected override void OnStop()
        {
            // Every handler added in OnStart is removed here, so a stopped screen no longer reacts
            // to errors, database changes or failed operations.
            base.OnStop();

            // unsubscribe:
            MessageQueue.Value
                .Mailbox(GetType().GetSimpleName())
                .Do(x => { x.MessageReceived -= _Handle_Mailbox_MessageReceived; });

            BlockingErrorMessageQueue.Value
                .Mailbox("_")
                .Do(x => { x.MessageReceived -= _Handle_BlockingErrorMailbox_MessageReceived; });

            // Removed even when _CheckBlockingErrorsOnStart was false at start. Removing a handler
            // that was never added has no effect for standard events.
            var appDatabase = Database.Value;
            appDatabase.EntityAdded -= _Handle_Database_Changed;
            appDatabase.EntityChanged -= _Handle_Database_Changed;
            appDatabase.EntityRemoved -= _Handle_Database_Changed;

            OperationQueue.Value.TrackableOperationFailed -= _Handle_OperationQueue_TrackableOperationFailed;

            ActivityManager.Value.NotifyStopped(this);

            // A blocking error set aside by a loading or modal screen is sent again with a fresh
            // timestamp and this screen as its source. The "_" mailbox handler was already removed
            // above, so this instance does not receive its own event.
            if (m_blockingErrorEvent != null)
            {
                var common =
                    new BlockingErrorEvent(
                        m_blockingErrorEvent.GatewayId,
                        m_blockingErrorEvent.ErrorCode,
                        m_blockingErrorEvent.ErrorDescription,
                        Clock.Value.UtcNow,
                        GetType().GetSimpleName());

                // Cleared before enqueueing so a later OnStop cannot send the same error twice.
                m_blockingErrorEvent = null;

                BlockingErrorMessageQueue.Value.TryEnqueue(common);
            }
        }

        protected override void OnResume()
        {
            base.OnResume();

            // Failures that happened while this screen was not subscribed are picked up here; only
            // the first failed trackable operation gets a dialog.
            if (!_IgnoreOperationFailed)
            {
                var operationFailed =
                    OperationQueue.Value
                        .FailedTrackableOperations()
                        .FirstOrDefault();

                if (operationFailed != null)
                {
                    _ShowFailedOperationDialogFragment(operationFailed);
                }
            }

            // Paired with OnStop in OnPause, so the review manager sees the screen only while it
            // is in the foreground.
            MobileAppReviewManager.Value.OnStart(this);
        }

        protected override void OnPause()
        {
            base.OnPause();

            MobileAppReviewManager.Value.OnStop(this);
        }

        protected override void OnStart()
        {
            using (PerfEvents.AddScope("__FragmentActivityBase.OnStart"))
            {
                base.OnStart();

                using (PerfEvents.AddScope("____FragmentActivityBase.OnStart.MessageQueues"))
                {
                    // Each screen class listens on a mailbox named after its own simple name, so
                    // communication errors can be addressed to specific screens.
                    MessageQueue.Value
                        .Mailbox(GetType().GetSimpleName())
                        .Do(x => { x.MessageReceived += _Handle_Mailbox_MessageReceived; });

                    // All screens share the "_" mailbox for blocking errors, and each one reacts
                    // in its own way in _Handle_BlockingErrorMailbox_MessageReceived.
                    BlockingErrorMessageQueue.Value
                        .Mailbox("_")
                        .Do(x => { x.MessageReceived += _Handle_BlockingErrorMailbox_MessageReceived; });
                }

                using (PerfEvents.AddScope("____FragmentActivityBase.OnStart.ShowFailedOperation"))
                {
                    if (!_IgnoreOperationFailed)
                    {
                        // The flag is read only at start. If it changes later, OnStop still
                        // removes the handler, which is harmless.
                        OperationQueue.Value.TrackableOperationFailed += _Handle_OperationQueue_TrackableOperationFailed;
                    }
                }

                using (PerfEvents.AddScope("____FragmentActivityBase.OnStart.CheckBlockingErrors"))
                {
                    if (_CheckBlockingErrorsOnStart)
                    {
                        // First reports any blocking error already stored, then listens for
                        // BusError changes that arrive while the screen is started.
                        _ShowOrHideBlockingErrorNotification();
                        var appDatabase = Database.Value;
                        appDatabase.EntityAdded += _Handle_Database_Changed;
                        appDatabase.EntityChanged += _Handle_Database_Changed;
                        appDatabase.EntityRemoved += _Handle_Database_Changed;
                    }
                }

                using (PerfEvents.AddScope("____FragmentActivityBase.OnStart.StartOrStopDataSynchronizationEngine"))
                {
                    // Every start sets the engine state. A screen that overrides this property to
                    // false stops synchronization until another screen starts it.
                    if (_DataSynchronizationEnabled)
                    {
                        DataSynchronizationEngine.Value.Start();
                    }
                    else
                    {
                        DataSynchronizationEngine.Value.Stop();
                    }
                }

                using (PerfEvents.AddScope("____FragmentActivityBase.OnStart.NotifyStarted"))
                {
                    ActivityManager.Value.NotifyStarted(this);

                    // These app-wide services always point to the most recently started activity,
                    // which is what OnRequestPermissionsResult and LogScreenClass rely on.
                    RuntimePermissionsService.Current = new RuntimePermissionsServiceImpl(this);
                    AnalyticsService.Current = m_firebaseAnalitycs;
                }

                // Everything below runs only on the first OnStart of this instance. Running it
                // again would, for example, add a second Click handler to the tutorial icon.
                if (m_runOnce)
                {
                    return;
                }

                m_runOnce = true;

                using (PerfEvents.AddScope("____FragmentActivityBase.OnStart.SetupTutorial"))
                {
                    _SetupTutorial();
                }

                using (PerfEvents.AddScope("____FragmentActivityBase.OnStart.HideKeyboardWhenTappingOutOfEditableViews"))
                {
                    if (_HideKeyboardWhenTappingOutOfEditableViews)
                    {
                        // Only views present now get the listener; views added later do not. Edit
                        // fields and spinners are excluded so taps on them keep the keyboard.
                        foreach (
                            var view in FindViewById<ViewGroup>(Android.Resource.Id.Content).Descendants()
                                            .Where(x => !(x is EditText) && !(x is Spinner)))
                        {
                            view.SetOnTouchListener(this);
                        }
                    }
                }
                // Each of the three screens shows its tutorial once per preferences record. The
                // flag is saved before the tutorial starts, so it is not shown again even if the
                // tutorial is abandoned. The type checks also match subclasses.
                if (this is TimeProgramming.EditDayActivity)
                {
                    var preferences = Database.Value.Preferences.GetDefault();
                    // Show tutorial for only one times then set this flag to true
                    if (!preferences.NeverShowEditDayTutorial)
                    {
                        preferences.NeverShowEditDayTutorial = true;

                        Database.Value.Preferences.AddOrUpdate(preferences);

                        _StartTutorial();
                    }
                }
                if (this is TimeProgramming.TimeProgActivity)
                {
                    var preferences = Database.Value.Preferences.GetDefault();
                    // Show tutorial for only one times then set this flag to true
                    if (!preferences.NeverShowTimeProgTutorial)
                    {
                        preferences.NeverShowTimeProgTutorial = true;

                        Database.Value.Preferences.AddOrUpdate(preferences);

                        _StartTutorial();
                    }
                }
                if (this is Reports.ConsumptionDetailsActivity)
                {
                    var preferences = Database.Value.Preferences.GetDefault();
                    // Show tutorial for only one times then set this flag to true
                    if (!preferences.NeverShowConsumptionDetailsTutorial)
                    {
                        preferences.NeverShowConsumptionDetailsTutorial = true;

                        Database.Value.Preferences.AddOrUpdate(preferences);

                        _StartTutorial();
                    }
                }
            }
        }

        public override bool OnSupportNavigateUp()
        {
            // The toolbar's up arrow behaves like the back key; the base result is returned
            // unchanged.
            var res = base.OnSupportNavigateUp();

            OnBackPressed();

            return res;
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
            // Forwards to the service that OnStart installed, which wraps the most recently
            // started activity.
            RuntimePermissionsService.Current.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

        /// <summary>
        /// Messages may arrive on any thread, so the reaction is run on the UI thread.
        /// </summary>
        private void _Handle_BlockingErrorMailbox_MessageReceived(object sender, EventArgs<BlockingErrorEvent> e)
        {
            Action doWork =
                () =>
                {
                    // A loading screen keeps the error and finishes. Its OnStop then re-enqueues
                    // the error so the next subscribed screen shows it.
                    if (this is LoadingActivity)
                    {
                        m_blockingErrorEvent = e.Value;

                        Finish();
                    }
                    else if (this is MessageModalActivity)
                    {
                        // A modal message screen only keeps the error; it is re-enqueued when that
                        // screen stops.
                        m_blockingErrorEvent = e.Value;
                    }
                    else
                    {
                        // Errors that came with a push notification open the full error screen for
                        // the notification's gateway; all others open the bottom sheet.
                        if (e.Value.PushNotificationJustReceived)
                        {
                            ErrorActivity.StartMe(
                                this,
                                e.Value.PushNotification.GatewayId,
                                ErrorActivity.eErrorType.Blocking,
                                e.Value.ErrorCode,
                                e.Value.ErrorDescription,
                                e.Value.PushNotification);
                        }
                        else
                        {
                            BottomSheetBlockingErrorActivity.StartMe(
                                this,
                                e.Value.ErrorCode,
                                e.Value.ErrorDescription);
                        }
                    }
                };

            UtilsLite.Droid.ActivityHelper.RunOnUiThreadIfRequired(this, doWork);
        }


        private void _Handle_Mailbox_MessageReceived(object sender, EventArgs<GwCommunicationErrorEvent> e)
        {
            // The flag is never reset in this class. From now on _CheckBlockingErrorsOnStart
            // returns false and _IgnoreOperationFailed returns true for this instance.
            m_gwCommunicationError = true;

            var fragActivityName = GetType().GetSimpleName();
            Logger.WriteInfo("\"GwCommunicationErrorEvent\" message received by \"" + fragActivityName + "\"");

            var msg = m_pauseHandler.ObtainMessage((int)eMessageWhat.ShowCommunicationError);
            msg.Arg1 = (int)e.Value.Error;

            // The error screen is opened from _OnMessageReceived after 100 ms, using the error
            // value carried in Arg1.
            m_pauseHandler.SendMessageDelayed(msg, (long)100);
        }

        private void _ShowFailedOperationDialogFragment(AsyncOperationBase operationFailed)
        {
            if (_IgnoreOperationFailed)
            {
                return;
            }

            // A single tag means at most one operation-error dialog is looked up and replaced at a
            // time.
            const string tag = "operationErrorDialog";

            var operationErrorDialog = SupportFragmentManager.FindFragmentByTag(tag) as OperationErrorDialogFragment;

            // Null for operations that do not implement IResyncableOperation.
            var isResyncable = (operationFailed as IResyncableOperation)?.CanResync;

            Action action =
                () =>
                {
                    try
                    {
                        OperationErrorDialogFragment
                            .NewIstance(operationFailed, isResyncable.ValueOrDefault())
                            .Show(SupportFragmentManager, tag);
                    }
                    catch (Exception e)
                    {
                        ExceptionManager.Manage(e);
                    }
                };

            // An open dialog is dismissed and the new one is shown 500 ms later through the
            // handler. Only the latest action is kept: with two failures inside 500 ms, the first
            // message shows the second dialog and the second message finds null.
            if (operationErrorDialog != null)
            {
                try
                {
                    operationErrorDialog.Dismiss();
                }
                catch (Exception e)
                {
                    ExceptionManager.Manage(e);
                }
                m_showFailedOperationAction = action;
                ((PauseHandlerBase)m_pauseHandler).SendMessageDelayed((int)eMessageWhat.ShowFailedOperation, (long)500);
            }
            else
            {
                action();
            }
        }

        protected override void OnNewIntent(Intent intent)
        {
            base.OnNewIntent(intent);

            // A reused instance receiving a new intent checks the stored blocking errors again.
            _ShowOrHideBlockingErrorNotification();
        }

        protected void _Handle_Database_Changed(object sender, EventArgs<IEntity> e)
        {
            // Only BusError changes matter. Of all subscribed instances, only the current activity
            // reacts, so stopped or background instances do not enqueue duplicates.
            if (e.Value is BusError)
            {
                if (ActivityManager.Value.CurrentActivity == null ||
                    ActivityManager.Value.CurrentActivity != this)
                {
                    return;
                }

                UtilsLite.Droid.ActivityHelper.RunOnUiThreadIfRequired(this, _ShowOrHideBlockingErrorNotification);
            }
        }

        private void _Handle_OperationQueue_TrackableOperationFailed(object sender, EventArgs<AsyncOperationBase> args)
        {
            UtilsLite.Droid.ActivityHelper.RunOnUiThreadIfRequired(
                    this,
                    () => _ShowFailedOperationDialogFragment(args.Value));
        }

        /// <summary>
        /// Finds the first blocking bus error of the current gateway and enqueues it to the "_"
        /// mailbox; when none is found, nothing is sent.
        /// </summary>
        protected virtual void _ShowOrHideBlockingErrorNotification()
        {
            if (AppState.Value.CurrentGatewayId.IsNullOrBlank())
            {
                return;
            }

            // Checked here too because OnNewIntent and database events call this without the guard
            // used in OnStart.
            if (!_CheckBlockingErrorsOnStart)
            {
                return;
            }

            var foundBlockingError =
                Database.Value.BusErrors
                    .Where(AppState.Value.CurrentGatewayId)
                    .FirstOrDefault(x => x.IsBlocking);

            if (foundBlockingError != null)
            {
                var common =
                    new BlockingErrorEvent(
                        foundBlockingError.GatewayId,
                        foundBlockingError.FaultCode,
                        foundBlockingError.ErrorDescription,
                        Clock.Value.UtcNow,
                        GetType().GetSimpleName());

                BlockingErrorMessageQueue.Value.TryEnqueue(common);
            }
        }

        public class TutorialIntentKeys
        {
            /// <summary>
            /// Same value as the extra key written in _StartTutorial&lt;TActivity&gt;.
            /// </summary>
            public const string Pois = "Pois";
        }

        protected async void _StartTutorial()
        {
            // The activity must implement ITutorialSubject or the cast throws. The tutorial icon
            // is only made visible for such activities.
            var subject = (ITutorialSubject)this;
            subject.EnterTutorialMode();

            if (this is ITutorialSubjectEx subjectEx)
            {
                // Points of interest are read only after the subject reports it is ready.
                await subjectEx.AwaitReady();
            }

            var dictionary = subject.Pois();
            if (this is HomeActivity)
            {
                // The home screen picks the tutorial by the current plant's IsBsb flag. Any value
                // other than true, including null, selects the standard home tutorial.
                if (Database.Value.Plants.Get(AppState.Value.CurrentGatewayId).IsBsb == true)
                {
                    _StartTutorial<Tutorials.BsbHomeTutorialActivity>(dictionary);
                }
                else
                {
                    _StartTutorial<Tutorials.HomeTutorialActivity>(dictionary);
                }
            }
            else if (this is TimeProgramming.TimeProgActivity)
            {
                _StartTutorial<Tutorials.TimeProgTutorialActivity>(dictionary);
            }
            else if (this is TimeProgramming.EditDayActivity)
            {
                _StartTutorial<Tutorials.DayTimeProgTutorialActivity>(dictionary);
            }
            else if (this is Reports.ConsumptionDetailsActivity)
            {
                _StartTutorial<Tutorials.ConsumptionDetailsTutorialActivity>(dictionary);
            }
            else
            {
                var name = GetType().GetSimpleName();
                // Only the four screens above have tutorials; any other subject throws here.
                throw new Exception("Tutorial not found for \"" + name + "\" activity");
            }
        }

        protected async void _StartTutorial<TActivity>(Dictionary<ePoi, Coords> dictionary)
                    where TActivity : ITutorialActivity
        {
            Check.That<PreCondition>()
                .WithId("200212171347")
                .IsNotNull(dictionary);

            var intent = new Intent(this, typeof(TActivity));
            // With ClearTop and SingleTop, a tutorial already on top of the stack is reused
            // instead of stacked.
            intent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.SingleTop);
            // The point-of-interest map is passed as JSON, keyed by the same string as
            // TutorialIntentKeys.Pois.
            intent.PutExtra("Pois", JsonConvert.SerializeObject(dictionary));

            Action<Result, Intent, Activity> onCompleted = (res, outputIntent, receiverActivity) =>
            {
                // Tutorial mode is left on the activity handed back with the result.
                _OnTutorialExit(receiverActivity);
            };

            // Only the last call within 50 ms starts the tutorial. For taps at 0 ms and 20 ms the
            // counters are 1 and 2; the first call wakes at 50 ms, sees 2 instead of 1 and
            // returns, and the second call continues.
            var counter = System.Threading.Interlocked.Increment(ref m_delayCounter);
            await System.Threading.Tasks.Task.Delay(50);
            if (counter != m_delayCounter)
            {
                // avoid starting the activity multiple times
                return;
            }

            UtilsLite.Droid.ActivityHelper.MyStartActivityForResult(this, intent, onCompleted);
        }

        /// <summary>
        /// Works on the receiver passed back with the result rather than a captured instance. The
        /// receiver must implement ITutorialSubject or the cast throws.
        /// </summary>
        private static void _OnTutorialExit(Activity receiverActivity)
        {
            // just in case
            var subject = (ITutorialSubject)receiverActivity;
            subject.ExitTutorialMode();
        }

        protected void _StartActivityForResult<TActivity>(Action<Result, Intent, Activity> action)
            where TActivity : Activity
        {
            // Thin wrapper so derived screens start activities through the same helper that
            // registers the result callback.
            UtilsLite.Droid.ActivityHelper.MyStartActivityForResult<TActivity>(this, action);
        }

        protected void _StartActivityForResult(
            Intent intent,
            Action<Result, Intent, Activity> action)
        {
            UtilsLite.Droid.ActivityHelper.MyStartActivityForResult(this, intent, action);
        }

        /// <summary>
        /// Empty hook for derived screens.
        /// </summary>
        protected virtual void _OnChannelStateChanged(bool connected)
        {
        }

        /// <summary>
        /// Attached in the first OnStart to non-editable views. A tap hides the keyboard from every
        /// edit field's window.
        /// </summary>
        public virtual bool OnTouch(View v, MotionEvent e)
        {
            if (_HideKeyboardWhenTappingOutOfEditableViews)
            {
                var imm = GetSystemService(InputMethodService) as InputMethodManager;
                foreach (
                    var view in FindViewById<ViewGroup>(Android.Resource.Id.Content).Descendants()
                                    .Where(x => x is EditText))
                {
                    imm.HideSoftInputFromWindow(view.WindowToken, HideSoftInputFlags.None);
                }
            }

            // Returning false leaves the touch unconsumed, so the touched view still handles its
            // clicks and scrolls.
            return false;
        }

        protected void _SetToolbarAsActionBar(bool showBack = true)
        {
            var toolBar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.MyToolbar);
            // The layout must contain MyToolbar before this is called.
            Check.That<Assertion>()
                .WithId("160531152612")
                .IsNotNull(toolBar);

            SetSupportActionBar(toolBar);

            // The built-in title is hidden; the title is shown through the custom view, which
            // _SetActionBarTitle writes to.
            SupportActionBar.SetDisplayShowTitleEnabled(false);
            SupportActionBar.SetDisplayHomeAsUpEnabled(showBack);
            SupportActionBar.SetDisplayShowCustomEnabled(true);
            SupportActionBar.SetCustomView(Resource.Layout.MyActionBarCustomView);
        }

        protected virtual bool _HideKeyboardWhenTappingOutOfEditableViews
        {
            get
            {
                // Evaluated on every read: the first OnStart and each touch. It is true only when
                // the content currently holds at least one EditText.
                var views = FindViewById<ViewGroup>(Android.Resource.Id.Content).Descendants();
                return views.OfType<EditText>().Any();
            }
        }

        protected virtual bool _DataSynchronizationEnabled => true;

        protected void _ExitApp()
        {
            // Lunch HOME intent => it will exit the app, but this activity will stay alive
            var startMain = new Intent(Intent.ActionMain);
            // The home intent moves the user to the launcher without finishing this activity.
            startMain.AddCategory(Intent.CategoryHome);
            startMain.AddFlags(ActivityFlags.NewTask);
            StartActivity(startMain);
        }

        /// <summary>
        /// Back to the sign-in screen with an empty back stack (as LegacyFragmentActivityBase does).
        /// </summary>
        protected void _BackToLogin()
        {
            var intent = new Intent(this, typeof(LoginActivity));
            // ClearTask with NewTask empties the task, so back from the login screen leaves the
            // app instead of returning here.
            intent.AddFlags(ActivityFlags.ClearTask | ActivityFlags.NewTask);
            StartActivity(intent);
            Finish();
        }
        #endregion

        #region Implementation of IDatabaseProvider

        /// <summary>
        /// Returns a default SQLite Database.
        /// </summary>
        IDatabase IDatabaseProvider.Database => Database.Value;

        #endregion

        /// <summary>
        /// Queues the replacement of any fragment with the same tag in the caller's transaction.
        /// The caller still has to commit it.
        /// </summary>
        protected TFrag _SafeAddFragment<TFrag>(
            TFrag newFragment,
            string tag,
            AndroidX.Fragment.App.FragmentTransaction transaction,
            int containerViewId,
            Action<TFrag> cleanupAction = null)
            where TFrag : AndroidX.Fragment.App.Fragment
        {
            Check.That<PreCondition>()
                .WithId("160511181021")
                .IsNotNull(newFragment)
                .WithId("160511181042")
                .IsNotNullOrEmpty(tag)
                .WithId("160511181058")
                .IsNotNull(transaction);

            // A fragment under the tag that is not a TFrag is treated as absent and left in place.
            var old = SupportFragmentManager.FindFragmentByTag(tag) as TFrag;
            if (old != null)
            {
                transaction.Remove(old);
            }
            transaction.Add(containerViewId, newFragment, tag);
            if (old != null)
            {
                // Runs when the operations are only queued, before the caller commits, so the old
                // fragment is still attached at this point.
                cleanupAction?.Invoke(old);
            }
            return newFragment;
        }

        protected void _SetActionBarTitle(string title)
        {
            // Requires _SetToolbarAsActionBar to have run, because the title view lives in the
            // custom action-bar view set there.
            var txtTitle = SupportActionBar.CustomView.FindViewById<TextView>(Resource.Id.MyActionBarTitle);
            txtTitle.Text = title;
        }

        protected void _SetBackButtonVisible(bool isVisible)
        {
            SupportActionBar.SetDisplayHomeAsUpEnabled(isVisible);
        }

        private void _SetupTutorial()
        {
            var thisTutorialSubject = this as ITutorialSubject;

            // The icon is null when the layout has no IcoTutorial view. Because this runs once per
            // instance, the Click handler is added only once.
            if (IcoTutorial != null)
            {
                IcoTutorial.VisibleOrGone(thisTutorialSubject != null);
                IcoTutorial.Click += _Handle_IcoTutorial_Click;
            }
        }

        public Android.Widget.ImageView IcoTutorial
        {
            // Looked up on every access rather than cached.
            get { return FindViewById<Android.Widget.ImageView>(Resource.Id.IcoTutorial); }
        }

        private void _Handle_IcoTutorial_Click(object sender, EventArgs e)
        {
            _StartTutorial();
        }

        protected virtual bool _CheckBlockingErrorsOnStart
        {
            get
            {
                // Blocking-error checks stop once this instance has received a gateway
                // communication error.
                if (m_gwCommunicationError)
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Failed-operation dialogs are suppressed after a communication error and when nobody is
        /// signed in. For example, with an unauthenticated token and a most recent login that has
        /// remember-me, dialogs are still shown.
        /// </summary>
        protected virtual bool _IgnoreOperationFailed
        {
            get
            {
                if (m_gwCommunicationError)
                {
                    return true;
                }

                if (AppState.Value.AuthToken.Authenticated)
                {
                    return false;
                }

                // this cares about the case when the app starts first time and the user has logged with "Remember me" enabled.
                var login = Database.Value.Logins.TryGetMostRecent();
                if (login != null && login.RememberMe())
                {
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Null by default, so LogScreenClass passes null unless a screen overrides this or passes
        /// a name.
        /// </summary>
        public virtual string ScreenName => null;

        // ReSharper disable once UnusedParameter.Global
        public void LogScreenClass(string screenName = null, Dictionary<string, string> bundle = null)
        {
            // Goes through the service current at call time, which is set in OnStart, not
            // necessarily this screen's own instance.
            AnalyticsService.Current.LogScreenClass(screenName ?? ScreenName, bundle);
        }

        /// <summary>
        /// Incremented on each tutorial request; used to discard all but the latest request within
        /// the 50 ms window.
        /// </summary>
        private int m_delayCounter;

        private readonly LoggerProxy m_logger;

        public LoggerProxy Logger => m_logger;

        private readonly ExceptionManagerProxy m_exceptionManager;

        public ExceptionManagerProxy ExceptionManager => m_exceptionManager;

        private readonly CodePerformanceLoggerProxy m_codePerformanceLogger;

        public CodePerformanceLoggerProxy CodePerformanceLogger => m_codePerformanceLogger;

        /// <summary>
        /// Set on the first OnStart so the one-time setup is not repeated when the screen is
        /// restarted.
        /// </summary>
        private bool m_runOnce;
        private FirebaseAnalitycsImpl m_firebaseAnalitycs;
        private PauseHandlerDelegate m_pauseHandler;
        /// <summary>
        /// Holds the dialog action waiting for the delayed ShowFailedOperation message; cleared
        /// when it runs.
        /// </summary>
        private Action m_showFailedOperationAction;

        private bool m_gwCommunicationError;
        /// <summary>
        /// A blocking error kept by a loading or modal screen until OnStop re-enqueues it.
        /// </summary>
        private BlockingErrorEvent m_blockingErrorEvent;

        #region Nested type: eMessageWhat

        /// <summary>
        /// Message codes posted to m_pauseHandler and dispatched in _OnMessageReceived.
        /// </summary>
        private enum eMessageWhat
        {
            ShowFailedOperation = 1,
            ShowCommunicationError = 2
        }

        #endregion

        /// <summary>
        /// Mailbox is used to receive messages with information about blocking errors with no push notification attached,
        /// because if there's a push notification for an error, this means we don't want to show the error inside this activity.
        /// </summary>
        public readonly Injectable<IMessageQueue<BlockingErrorEvent>> BlockingErrorMessageQueue =
            new Injectable<IMessageQueue<BlockingErrorEvent>>();

        /// <summary>
        /// Per-screen mailbox for gateway communication errors, keyed by the screen class's simple
        /// name.
        /// </summary>
        public readonly Injectable<IMessageQueue<GwCommunicationErrorEvent>> MessageQueue =
            new Injectable<IMessageQueue<GwCommunicationErrorEvent>>();

        public readonly Injectable<IDataSynchronizationEngine> DataSynchronizationEngine =
            new Injectable<IDataSynchronizationEngine>();

        public readonly Injectable<IDatabase> Database =
            new Injectable<IDatabase>();

        public readonly Injectable<ReadOnlyAppState> AppState =
            new Injectable<ReadOnlyAppState>();

        public readonly Injectable<IMessageBox> MessageBox =
            new Injectable<IMessageBox>();

        public readonly Injectable<MyActivityManager> ActivityManager =
            new Injectable<MyActivityManager>();

        public readonly Injectable<IAppSettings> AppSettings =
            new Injectable<IAppSettings>();

        public readonly Injectable<IConnectivityChecker> ConnectivityChecker =
            new Injectable<IConnectivityChecker>();

        public readonly Injectable<IAsyncOperationQueue> OperationQueue =
            new Injectable<IAsyncOperationQueue>();

        public readonly Injectable<IClock> Clock =
            new Injectable<IClock>();

        public readonly Injectable<IDroidMobileAppReviewManager> MobileAppReviewManager =
            new Injectable<IDroidMobileAppReviewManager>();

        public readonly Injectable<IScreenClassName> ScreenClassName =
            new Injectable<IScreenClassName>();
    }
}
