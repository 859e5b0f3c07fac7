/*
 * Shows and removes a full-screen loading overlay as its own activity. StartActivity launches it
 * with Quit set to false. EndActivity sends another intent for the same activity with Quit set to
 * true. Because both intents use ClearTop and SingleTop, an instance already running receives the
 * quit intent in OnNewIntent and finishes, while a newly created instance finishes in OnStart.
 * Static IsStarted and IsClosing flags record the overlay's state for callers, and the activity's
 * own lifecycle callbacks reset them.
 */
using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using BrineNex.Mobile.Communications;
using BrineNex.Mobile.Core;
using BrineNex.Mobile.Entities.Repos;
using BrineNex.Mobile.Infrastructure;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;
using UtilsLite.Patterns;
using UtilsLite.Patterns.Mvvm;
using UtilsLite.Droid;

namespace BrineNex.Mobile
{
    [Activity(Theme = "@style/LoadingTheme")]
    public class LoadingActivity : FragmentActivityBase
    {
        private static readonly LoggerProxy ms_logger = new LoggerProxy(typeof(LoadingActivity));
        public static Injectable<MyActivityManager> ActivityManager = new Injectable<MyActivityManager>();
        public static Injectable<IDroidMobileAppReviewManager> MobileAppReviewManager = new Injectable<IDroidMobileAppReviewManager>();

        /// <summary>
        /// Set true by StartActivity just before launching and cleared in OnStop, so it stays true
        /// from the request until the overlay leaves the screen.
        /// </summary>
        public static bool IsStarted { get; set; } = false;
        /// <summary>
        /// Set true once EndActivity has sent the quit intent; OnResume and OnStop reset it to
        /// false.
        /// </summary>
        public static bool IsClosing { get; set; } = false;

        public class IntentKeys
        {
            public const string Quit = "Quit";
        }
        #region Services
        public static Injectable<IDatabase> Database = new Injectable<IDatabase>();
        public static Injectable<ReadOnlyAppState> AppState = new Injectable<ReadOnlyAppState>();

        #endregion

        #region Layouts

        public override string ScreenName { get { return ScreenClassName.Value.Loading; } }

        #endregion
        /// <summary>
        /// The back key does nothing here, so the user cannot dismiss the overlay with it; the
        /// overlay goes away through the quit intent.
        /// </summary>
        public override void OnBackPressed()
        {
            return;
        }

        /// <summary>
        /// Reads the Quit extra; a null intent or a missing extra counts as false.
        /// </summary>
        private bool _Quit(Intent intent)
        {
            if (intent == null)
                return false;

            return intent.GetBooleanExtra(IntentKeys.Quit,false);
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.LoadingActivity);
        }
        protected override void OnStart()
        {
            base.OnStart();
            this.OverridePendingTransition(Resource.Animation.larition_in, Resource.Animation.larition_out);
            // Handles the case where EndActivity's quit intent creates a new instance instead of
            // reaching an existing one: that instance finishes as soon as it starts.
            if(_Quit(this.Intent))
                this.Finish();
         }
        protected override void OnNewIntent(Intent intent)
        {
            base.OnNewIntent(intent);
            // With SingleTop, a running instance receives later intents here; Quit=true from
            // EndActivity closes it, and Quit=false from StartActivity leaves it open.
            if(_Quit(intent))
                this.Finish();
        }
 
        /// <summary>
        /// Activity que muestra un overlay(resource:LoadingActivity) de carga sin operaciones.
        /// </summary>
        public static void StartActivity(Activity context)
        {
            Check.That<PreCondition>().WithId("191010103229")
                .IsNotNull(context);

            // No overlay is shown without a current gateway id, and IsStarted is left unchanged.
            if (AppState.Value.CurrentGatewayId.IsNullOrBlank()) return;
            //sí existe un error y es bloqueante no se inicializa la activity
            if (Database.Value.BusErrors.Where(AppState.Value.CurrentGatewayId).FirstOrDefault(x => x.IsBlocking) != null)
                return;

            IsStarted = true;

            var intent = new Intent(context, typeof(LoadingActivity));

            // ClearTop plus SingleTop reuse an instance already in the task and drop the
            // activities above it, so repeated calls do not stack overlays.
            intent.AddFlags(ActivityFlags.NoAnimation);
            intent.AddFlags(ActivityFlags.ClearTop);
            intent.AddFlags(ActivityFlags.SingleTop);
            intent.PutExtra(IntentKeys.Quit, false);

            context.StartActivity(intent);
            // Passing zero for both animations removes the caller's transition as well as the one
            // covered by the NoAnimation flag.
            context.OverridePendingTransition(0, 0);
        }

        protected override void OnStop()
        {
            base.OnStop();
            IsStarted = false;
            IsClosing = false;
        }
        protected override void OnResume()
        {
            base.OnResume();
            IsClosing = false;
        }
        /// <summary>
        /// Despliega o desconecta el Loading(resource: loading_activity), segun las condiciones del activity
        /// </summary>
        public static void ShowOrHide(Activity context, bool show, IUIBindingList bindingList)
        {
            // While the binding list is refreshing the UI, the call is ignored whether show is
            // true or false, so the overlay keeps its current state.
            if (bindingList.RefreshingUI)
            {
                ms_logger.WriteInfo($"ShowOrHide bindingList.RefreshingUI");
                return;
            }
            if (show)
            {
                ms_logger.WriteInfo($"ShowOrHide StartActivity");
                StartActivity(context);
            }
            else
            {
                ms_logger.WriteInfo($"ShowOrHide EndActivity");
                EndActivity(context);
            }
        }

        /// <summary>
        /// Despliega o desconecta el Loading(resource: loading_activity), segun las condiciones del activity
        /// </summary>
        public static void ShowOrHide(Activity context, bool show)
        {
            // Unlike the other overload, this one has no refresh check, and any exception from
            // starting or ending the overlay is caught and discarded.
            try
            {
            if (show)
            {
                ms_logger.WriteInfo($"ShowOrHide StartActivity");
                StartActivity(context);                              
            }
            else
                {
                ms_logger.WriteInfo($"ShowOrHide EndActivity");
                EndActivity(context);
            }
            }
            catch (Exception)
            {
            }
        }

        public static void EndActivity(Activity context)
        {
            Check.That<PreCondition>().WithId("191010103229")
                        .IsNotNull(context);
            // The overlay is left in place while CommunicationErrorActivity reports itself
            // started, and IsClosing is not set.
            if (CommunicationErrorActivity.IsStarted)
            {
                ms_logger.WriteInfo($"EndActivity CommunicationErrorActivity.IsStarted");
                return;
            }


            ms_logger.WriteInfo($"EndActivity quit true");
            var intent = new Intent(context, typeof(LoadingActivity));

            intent.AddFlags(ActivityFlags.NoAnimation);
            intent.AddFlags(ActivityFlags.ClearTop);
            intent.AddFlags(ActivityFlags.SingleTop);
            intent.PutExtra(IntentKeys.Quit, true);
            context.StartActivity(intent);
            context.OverridePendingTransition(0, 0);
            // Set once the intent has been sent, not when the activity actually finishes; OnStop
            // or OnResume clears it again.
            IsClosing = true;
            MobileAppReviewManager.Value.OnLoadingDismiss(context);
        }

        protected override bool _IgnoreOperationFailed { get { return true; } }
        protected override bool _CheckBlockingErrorsOnStart { get { return false; } }

    }
}
