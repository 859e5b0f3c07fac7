/*
 * Decides at launch which screen opens first, then finishes itself. If the user is signed in or in
 * demo mode and the intent carries a gateway id that differs from the current one, it awaits the
 * login workflow for that gateway and then opens home. Otherwise it opens home when the current
 * plant, its features and its plant data are all stored locally, and the welcome screen in every
 * other case. The StartAsRoot overloads build the intents that feed these checks. A cancellation
 * source created for a pending login is cancelled when the activity stops.
 */
using System.Diagnostics;
using System.Threading;
using UtilsLite;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Locations;
using Android.OS;
using Android.Util;
using Android.Widget;
using BrineNex.Mobile.Communications;
using BrineNex.Mobile.Core.Services;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Infrastructure;
using BrineNex.Mobile.Presentation.Heating.Infrastructure;
using BrineNex.Mobile.WiFiConfiguration;
using BrineNex.Mobile.Core;
using UtilsLite.Diagnostics;
using UtilsLite.Droid;
using UtilsLite.Patterns;
using static UtilsLite.Diagnostics.PerfEvents;

namespace BrineNex.Mobile
{
    /// <summary>
    /// MainLauncher makes this the activity started from the launcher icon. The explicit Name fixes
    /// the Android class name used in the manifest instead of a generated one.
    /// </summary>
    [Activity(MainLauncher = true, Theme = "@style/Launcher", ScreenOrientation = ScreenOrientation.Portrait, Name = "com.calvidex.syvononet.brineNex.mobile.AppLauncherActivity")]
    public class AppLauncherActivity : FragmentActivityBase
    {
        /// <summary>
        /// AppState supplies the auth token, demo flag and current gateway id that every routing
        /// decision below is based on.
        /// </summary>
        public readonly Injectable<AppState> AppState = new Injectable<AppState>();
        public readonly Injectable<IDemoEnvironment> DemoEnvironment = new Injectable<IDemoEnvironment>();
        public readonly Injectable<ILoginWorkflow> LoginWorkflow = new Injectable<ILoginWorkflow>();
        public readonly Injectable<IWiFiManager> WiFiManager = new Injectable<IWiFiManager>();
        public readonly Injectable<IAuthService> AuthService = new Injectable<IAuthService>();
        public readonly Injectable<IPlantService> PlantService = new Injectable<IPlantService>();
        public readonly Injectable<GeolocationManager> GeolocationManager = new Injectable<GeolocationManager>();

        /// <summary>
        /// A CancellationTokenSource is used to indicate that the Activity is being stopped/navigated away from.
        /// When the Activity stops, any pending asynchronous request for data is cancelled immediately.
        /// </summary>
        CancellationTokenSource m_cancellationTokenSource;

        /// <summary>
        /// Each read looks the view up again with FindViewById, so the result is null until
        /// SetContentView has run.
        /// </summary>
        TextView txtUserDisplayName => FindViewById<TextView>(Resource.Id.txtUserDisplayName);
        TextView lbLoading => FindViewById<TextView>(Resource.Id.lbLoading);

        /// <summary>
        /// Reports this screen under the AppLauncher entry of the injected screen-name table, which
        /// resolves to "AppLauncherActivity".
        /// </summary>
        public override string ScreenName => this.ScreenClassName.Value.AppLauncher;
        
        protected override bool _HideKeyboardWhenTappingOutOfEditableViews => false;
        
        protected override void OnCreate(Bundle savedInstanceState)
        {
            using (PerfEvents.AddScope("AppLauncherActivity.OnCreate"))
            {
                base.OnCreate(savedInstanceState);

                MyApplication.ResetJustStartedFlag();

                this.SetContentView(Resource.Layout.ApplauncherActivity);

                // A plant chosen in the drawer comes as the gateway id: its login is completed first.
                var gatewayId = Intent.GetStringExtra(IntentKeys.GatewayId);
                // All three tests must pass. StartAsRoot(context) stores an empty gateway id, so
                // it never takes this branch. Choosing plant "B" while "A" is current does take
                // it. Choosing "A" again falls through to the stored-data check below.
                if ((AppState.Value.AuthToken.Authenticated || AppState.Value.DemoMode) && !string.IsNullOrEmpty(gatewayId) && gatewayId != AppState.Value.CurrentGatewayId)
                {
                    // OnCreate returns at the first await inside _CompleteLogin. That method
                    // starts home and finishes this activity later, and this path skips the fake
                    // Wi-Fi warning.
                    _CompleteLogin(gatewayId);
                    return;
                }
                // Nothing else starts the first screen: a plant kept from the last start (signed in
                // or in demo) opens at home, any other start at the welcome screen.
                if ((AppState.Value.AuthToken.Authenticated || AppState.Value.DemoMode) && HasRequiredData())
                    HomeActivity.StartMe(this, AppState.Value.CurrentGatewayId, Intent.GetStringExtra(IntentKeys.Landing), Intent.GetStringExtra(IntentKeys.UrlWebview));
                else
                    WelcomeActivity.StartAsRoot(this);
                // Finish only marks the activity to close, so the lines below still run during
                // this OnCreate.
                Finish();

                // When the injected Wi-Fi manager is the fake one, the content root is painted
                // orange and a toast is shown, so that build is easy to spot.
                if (this.WiFiManager.Value is BrineNex.Mobile.WiFiConfiguration.FakeWiFiManager)
                {
                    Android.Views.View viewRoot = FindViewById(Android.Resource.Id.Content);
                    viewRoot.SetBackgroundColor(Android.Graphics.Color.Orange);
                    this.MessageBox.Value.ShowToast(this, "USING FAKE WIFI MANAGER!!!", true);
                }
            }
        }

        /// <summary>
        /// Because this is async void, OnCreate cannot observe its outcome. If the awaited login
        /// throws, home is not started and Finish is not called.
        /// </summary>
        async void _CompleteLogin(string gatewayId)
        {
            // A fresh source is made for each login. OnStop cancels it and clears the field.
            m_cancellationTokenSource = new CancellationTokenSource();
            await LoginWorkflow.Value.CompleteLogin(gatewayId, m_cancellationTokenSource.Token);
            // CurrentGatewayId is read after the login completes, so it carries whatever the
            // workflow left there. The landing and web-view extras are passed through unchanged.
            HomeActivity.StartMe(this, AppState.Value.CurrentGatewayId, Intent.GetStringExtra(IntentKeys.Landing), Intent.GetStringExtra(IntentKeys.UrlWebview));
            Finish();
        }

        protected override bool _CheckBlockingErrorsOnStart => false;

        protected override void OnStop()
        {
            base.OnStop();
            // The field is only set on the login path, hence the null-conditional call. Clearing
            // it keeps a later stop from cancelling the same source twice.
            m_cancellationTokenSource?.Cancel();
            m_cancellationTokenSource = null;
            Logger.WriteInfo("AppLauncher Stopped");
        }

        protected override bool _IgnoreOperationFailed => true;

        protected override bool _DataSynchronizationEnabled => false;

        /// <summary>
        /// Looks up the features and the plant by the current gateway id, then reads the BSB or the
        /// plain plant-data table depending on the plant. Returns true only when all three records
        /// are found.
        /// </summary>
        bool HasRequiredData()
        {
            bool missingData = true;
            Plant plant = new Plant();
            PlantFeatures plantFeatures = this.Database.Value.PlantFeatures.TryGet(this.AppState.Value.CurrentGatewayId);
            Plant storedPlant = this.Database.Value.Plants.TryGet(this.AppState.Value.CurrentGatewayId);
            if (storedPlant != null)
            {
                plant = storedPlant;
            }

            // With no stored plant, the branch is chosen from a new Plant's default IsBsb. Either
            // branch then returns false, because storedPlant is null.
            if (plant.IsBsb)
            {
                // This lookup is keyed by the stored plant's own GatewayId, not by the app state's
                // current id.
                BsbPlantData bsbPlantData = this.Database.Value.BsbPlantData.TryGet(plant.GatewayId);
                missingData = plantFeatures == null || storedPlant == null || bsbPlantData == null;
            }
            else
            {
                PlantData plantData = this.Database.Value.PlantData.TryGet(plant.GatewayId);
                missingData = plantFeatures == null || storedPlant == null || plantData == null;
            }
            return !missingData;
        }

        /// <summary>
        /// Names of the intent extras that the StartAsRoot builders write and OnCreate reads back.
        /// </summary>
        public static class IntentKeys
        {
            public const string PreventWiFiConfigWizard = "PreventWiFiConfigWizard";
            public const string GatewayId = "GatewayId";
            public const string Landing = "Landing";
            public const string UrlWebview = "UrlWebview";
            public const string RemoteControlPushNotificationReceived = "RemoteControlPushNotificationReceived";
        }

        /// <summary>
        /// Starts with no plant chosen. The empty gateway id keeps OnCreate off the login branch.
        /// NewTask with ClearTask drops the existing task so this activity becomes its root.
        /// </summary>
        public static void StartAsRoot(Context context, bool preventWiFiConfigWizard = false)
        {
            Check.That<PreCondition>().WithId("170424141556").IsNotNull(context);

            Intent i = new Intent(context, typeof(AppLauncherActivity));
            i.PutExtra(IntentKeys.PreventWiFiConfigWizard, preventWiFiConfigWizard);
            i.PutExtra(IntentKeys.GatewayId, string.Empty);
            i.PutExtra(IntentKeys.RemoteControlPushNotificationReceived, false);
            i.AddFlags(ActivityFlags.NewTask | ActivityFlags.ClearTask);
            context.StartActivity(i);
        }

        /// <summary>
        /// The gateway id is stored exactly as given, even when null. No Landing extra is written,
        /// so OnCreate reads it back as null.
        /// </summary>
        public static void StartAsRoot(Context context, string gatewayId, bool needMyPlants = false)
        {
            Check.That<PreCondition>().WithId("170424141556").IsNotNull(context);
            Intent i = new Intent(context, typeof(AppLauncherActivity));
            i.PutExtra(IntentKeys.PreventWiFiConfigWizard, true);
            i.PutExtra(IntentKeys.GatewayId, gatewayId);
            i.PutExtra(IntentKeys.RemoteControlPushNotificationReceived, false);
            i.AddFlags(ActivityFlags.NewTask | ActivityFlags.ClearTask);
            context.StartActivity(i);
        }

        /// <summary>
        /// The gateway id and URL are added only when non-null, while Landing is always written. A
        /// missing gateway id reads back as null and fails the IsNullOrEmpty test in OnCreate.
        /// </summary>
        public static void StartAsRoot(Context context, string gatewayId, string landing, string urlWebview = null, bool needMyPlants = false)
        {
            Check.That<PreCondition>().WithId("170424141556").IsNotNull(context);
            Intent i = new Intent(context, typeof(AppLauncherActivity));
            i.PutExtra(IntentKeys.PreventWiFiConfigWizard, true);
            if (gatewayId != null)
            {
                i.PutExtra(IntentKeys.GatewayId, gatewayId);
            }
            i.PutExtra(IntentKeys.Landing, landing);
            i.PutExtra(IntentKeys.RemoteControlPushNotificationReceived, false);
            if (urlWebview != null)
            {
                i.PutExtra(IntentKeys.UrlWebview, urlWebview);
            }
            i.AddFlags(ActivityFlags.NewTask | ActivityFlags.ClearTask);
            context.StartActivity(i);
        }
    }
}
