/*
 * Decides when to ask the user for a store review, driven by activity lifecycle callbacks. OnStop
 * records which screen just closed as the inherited pending event m_event, and OnLoadingDismiss
 * can arm a home-screen event. OnStart and OnFragmentDismiss consume the event only when the
 * visible screen and app state pass every check. _Do clears the event before starting, so one
 * event produces at most one attempt. The two overrides make the platform request, either straight
 * through the Play review API or after a soft-gating fragment. The nested listeners launch the
 * review flow and then report the run to the server.
 */
using System;
using Android.App;
using BrineNex.Common.Communications.Models;
using BrineNex.Mobile.Communications.Proxies;
using BrineNex.Mobile.Core;
using BrineNex.Mobile.Core.Configuration;
using BrineNex.Mobile.Entities;
using Com.Google.Android.Play.Core.Review;
using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Patterns;
using Com.Google.Android.Play.Core.Tasks;
using BrineNex.Mobile.Core.Infrastructure;
using BrineNex.Mobile.Reports;
using BrineNex.Mobile.TimeProgramming;

namespace BrineNex.Mobile.Infrastructure
{
    public class DroidMobileAppReviewManager : MobileAppReviewManagerBase, IDroidMobileAppReviewManager
    {
        /// <summary>
        /// Supplies the current activity, which hosts the review request and the soft-gating
        /// fragment.
        /// </summary>
        public readonly Injectable<MyActivityManager> ActivityManager = new Injectable<MyActivityManager>();
        public readonly Injectable<IMessageBox> MessageBox = new Injectable<IMessageBox>();
        private string m_eventString;

        public void OnFragmentDismiss(BottomSheetDialogFragmentBase fragment)
        {
            // Nothing happens while the loading screen is up. A dismissed bottom sheet only
            // triggers for the ineffective-visit event; other pending events wait for OnStart.
            if (LoadingActivity.IsStarted)
                return;

            if (m_event == eAppReviewEvents.IneffectiveVisitCompleted)
                _Do();
        }

        public void OnLoadingDismiss(Activity futureActivity)
        {
            // Only a home activity that is not flagged UnavailableForReview arms the home push
            // event. Any other activity leaves the pending event unchanged.
            HomeActivity homeActivity = futureActivity as HomeActivity;
            if (null != homeActivity && !homeActivity.UnavailableForReview)
                m_event = eAppReviewEvents.PushOnHomeActivity;
        }

        public void OnStart(FragmentActivityBase activity)
        {
            // Each guard below returns without clearing m_event, so the pending event survives
            // until a later OnStart passes every check.
            if (LoadingActivity.IsStarted && !LoadingActivity.IsClosing)
            {
                Logger.WriteDebug($"++ REVIEW EVENT ++ Exit review OnStart for LoadingActivity.IsStarted = {LoadingActivity.IsStarted} && LoadingActivity.IsClosing = {LoadingActivity.IsClosing}; Event: {m_event}");
                return;
            }

            // Consumption details and day editing never host the prompt.
            if (_IsActivityInLandscape(activity))
            {
                Logger.WriteDebug($"++ REVIEW EVENT ++ Exit review OnStart for LoginWorkflowCompleted = false; Event: {m_event}");
                return;
            }

            // Only activities that really show a navigation drawer count as roots.
            if (!_IsActivityNavigationRoot(activity))
            {
                Logger.WriteDebug($"++ REVIEW EVENT ++ Exit review OnStart for LoginWorkflowCompleted = false; Event: {m_event}");
                return;
            }

            if (_SuppressNotification(activity))
            {
                Logger.WriteDebug($"++ REVIEW EVENT ++ Exit review OnStart for LoginWorkflowCompleted = false; Event: {m_event}");
                return;
            }

            if (!AppState._.LoginWorkflowCompleted)
            {
                Logger.WriteDebug($"++ REVIEW EVENT ++ Exit review OnStart for LoginWorkflowCompleted = false; Event: {m_event}");
                return;
            }

            if (AppState._.NotConnectedWithGateway) {
                Logger.WriteDebug($"++ REVIEW EVENT ++ Exit review OnStart for NotConnectedWithGateway = true; Event: {m_event}");
                return;
            }

            // When the starting activity is not the one an event requires, the method returns
            // without clearing the event, so it waits for the right screen. For example,
            // EditDayActivity stopping sets SlpEditDayActivityEditFinished, which fires on the
            // next TimeProgActivity start.
            switch (m_event)
            {
                case eAppReviewEvents.None:
                    //Do Nothing
                    return;

                case eAppReviewEvents.OperativeModeCardManualModeCompleted:
                case eAppReviewEvents.IneffectiveVisitCompleted:
                    if (activity is HomeActivity)
                        _Do();
                    return;

                case eAppReviewEvents.SlpEditDayActivityEditFinished:
                    if (activity is TimeProgActivity)
                        _Do();
                    return;

                case eAppReviewEvents.PlantSettingsWorkflowCompleted:
                case eAppReviewEvents.TimeProgrammingCopyTemperatureCompleted:
                    _Do();
                    return;

                case eAppReviewEvents.PushOnHomeActivity:
                    // The home push passes 500 as the delay, unlike the other events, which start
                    // without one.
                    _Do(500);
                    return;

                default:
                    // Any enum value not handled above throws.
                    throw new ArgumentOutOfRangeException();
            }
        }

        private bool _SuppressNotification(FragmentActivityBase activity)
        {
            // The copy-temperature event is set when TimeProgActivity stops, so it is held back if
            // that same activity starts again and is shown on another root activity instead.
            if (activity is TimeProgActivity && m_event == eAppReviewEvents.TimeProgrammingCopyTemperatureCompleted)
                return true;

            return false;
        }

        private bool _IsActivityNavigationRoot(FragmentActivityBase activity)
        {
            return activity is ActivityWithDrawerBase activityWithDrawer && activityWithDrawer.ReallyHasDrawer;
        }

        private static bool _IsActivityInLandscape(FragmentActivityBase activity)
        {
            return activity is ConsumptionDetailsActivity || activity is EditDayActivity;
        }

        private void _Do(int withDelay = 0)
        {
            Logger.WriteDebug($"++ REVIEW EVENT ++ Start Review \"_Do\"; Event: {m_event}");
            // The event is cleared first, so repeated OnStart calls do not start a second review.
            m_event = eAppReviewEvents.None;
            _TryStartReview(withDelay);
        }

        public void OnStop(FragmentActivityBase activity)
        {
            // Only these four activity types set an event, and each replaces whatever was pending.
            // If an activity matches several of these checks, the last one wins.
            if (activity is OperativeModeActivity)
                m_event = eAppReviewEvents.OperativeModeCardManualModeCompleted;
            if (activity is TimeProgActivity)
                m_event = eAppReviewEvents.TimeProgrammingCopyTemperatureCompleted;
            if (activity is PlantSettingsActivity)
                m_event = eAppReviewEvents.PlantSettingsWorkflowCompleted;
            if (activity is EditDayActivity)
                m_event = eAppReviewEvents.SlpEditDayActivityEditFinished;
        }

        private void _requestNativeReview(Activity activity)
        {
            // The Play review manager is created for the given activity, and the outcome of the
            // request is handled by OnCompleteListener.
            IReviewManager reviewManager = ReviewManagerFactory.Create(activity);
            reviewManager
                .RequestReviewFlow()
                .AddOnCompleteListener(new OnCompleteListener(reviewManager));
        }

        protected override void _DoNativeRequestReview()
        {
            // With no current activity the request is dropped. The event was already cleared by
            // _Do, so it is not retried.
            Activity ac = ActivityManager._.CurrentActivity;
            if (null == ac)
                return;

            _requestNativeReview(ac);
        }

        protected override void _DoSoftGatingRequestReview()
        {
            Activity activity = ActivityManager._.CurrentActivity;
            if (null == activity)
                return;

            // The soft-gating fragment is shown first, and the native request runs only through
            // the callback it receives, tagged with the inherited CorrelationId.
            SoftGatingFragment.ShowSoftGating(activity, () => _requestNativeReview(activity), CorrelationId);
        }

        public class OnCompleteListener : Java.Lang.Object, IOnCompleteListener
        {
            public readonly Injectable<MyActivityManager> ActivityManager = new Injectable<MyActivityManager>();
            static readonly UtilsLite.Diagnostics.ExceptionManagerProxy ms_exceptionManager = new UtilsLite.Diagnostics.ExceptionManagerProxy(typeof(OnCompleteListener));
            private readonly IReviewManager m_reviewManager;

            public OnCompleteListener(IReviewManager reviewManager)
            {
                m_reviewManager = reviewManager;
            }

            void IOnCompleteListener.OnComplete(Task droidTask)
            {
                // A failed request for review info ends silently, and no review is launched.
                if (!droidTask.IsSuccessful)
                    return;

                try
                {
                    // The Java Task needs the ReviewInfo Java class object to return a typed
                    // result, which is then cast to ReviewInfo.
                    Java.Lang.Class jReviewInfoClass = Java.Lang.Class.FromType(typeof(ReviewInfo));
                    var jReviewInfo = droidTask.GetResult(jReviewInfoClass);
                    // The flow is launched on whichever activity is current when the request
                    // completes, which may differ from the one that requested it.
                    m_reviewManager.LaunchReviewFlow(ActivityManager.Value.CurrentActivity, (ReviewInfo) jReviewInfo)
                        .AddOnCompleteListener(new EmptyCompleteListener());
                }
                catch (Exception e)
                {
                    // Exceptions are passed to the exception manager and are not rethrown.
                    ms_exceptionManager.Manage(e);
                }
            }
        }

        public class EmptyCompleteListener : Java.Lang.Object, IOnCompleteListener
        {
            public readonly Injectable<IMobileDeviceInfo> DeviceInfo = new Injectable<IMobileDeviceInfo>();
            public readonly Injectable<ReadOnlyAppState> AppState = new Injectable<ReadOnlyAppState>();
            public readonly Injectable<IMobileAppProxy> MobileAppProxy = new Injectable<IMobileAppProxy>();
            public readonly Injectable<IAppSettings> AppSettings = new Injectable<IAppSettings>();
            public readonly Injectable<IAppInfo> AppInfo = new Injectable<IAppInfo>();

            public void OnComplete(Task droidTask)
            {
                // Runs whether or not the review flow succeeded, so every completed launch is
                // reported.
                SendAppRatingWorkflowRun();
            }

            public void SendAppRatingWorkflowRun()
            {
                // The report gives the brand mapped from the app enum to the DTO enum, plus
                // device, OS and app version details.
                AppRatingWorkflowRunDTO data = new AppRatingWorkflowRunDTO
                {
                    Brand = EnumMapper.Map<eBrand>(AppSettings._.Brand).To<eBrandDTO>(false),
                    OperatingSystem = eMobileOperatingSystemDTO.Android,
                    DeviceManufacturer = DeviceInfo._.Manufacturer,
                    DeviceModel = DeviceInfo._.Model,
                    OsVersion = DeviceInfo._.OperatingSystemVersion,
                    AppVersion = AppInfo._.Version
                };

                // Sent with the current auth token and no cancellation.
                MobileAppProxy._.AppRatingWorkflowRun(AppState._.AuthToken, data, System.Threading.CancellationToken.None);
            }
        }
    }
}
