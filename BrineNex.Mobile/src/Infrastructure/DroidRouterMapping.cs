/*
 * Turns a landing keyword and a gateway id into a deferred navigation action that rebuilds a back
 * stack of Android activities with HomeActivity at the bottom. GoTo looks up the plant for the
 * gateway once and returns a tuple. The tuple's Action, when the caller invokes it, starts the
 * chosen screens in a single StartActivities call, so Back walks down through them to home. The
 * bool is true when the keyword was recognised and false otherwise, in which case the action does
 * nothing. StartMe and _StartActivity are helpers that GoTo's branches share for smart-function
 * screens and for plain two-level stacks.
 */
using Android.App;
using Android.Content;
using Android.Webkit;
using BrineNex.Mobile.Core;
using BrineNex.Mobile.Core.Configuration;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Entities.Repos;
using BrineNex.Mobile.Reports;
using System;

namespace BrineNex.Mobile.Infrastructure
{
    public class DroidRouterMapping
    {
        /// <summary>
        /// Starts a two-entry stack of homeIntent followed by an activity of type T, which must
        /// derive from FragmentActivityBase. SingleTop together with ClearTop means that if T
        /// already runs in the task, the existing instance is reused and the activities above it
        /// are cleared, instead of a duplicate being stacked.
        /// </summary>
        private static void _StartActivity<T>(Activity activity, Intent homeIntent)
            where T : FragmentActivityBase
        {
            Intent secondIntent = new Intent(activity, typeof(T));
            secondIntent.AddFlags(ActivityFlags.SingleTop | ActivityFlags.ClearTop);
            activity.StartActivities(new Intent[] { homeIntent, secondIntent });
        }

        /// <summary>
        /// Starts a three-level stack of home, SmartFunctionsActivity and the screen for
        /// eSmartFunction, so Back from the function screen lands on the smart-functions list
        /// before reaching home.
        /// </summary>
        public static void StartMe(Activity context, SmartFunctionBaseSettingActivity.eSmartFunctionType eSmartFunction, Intent homeIntent)
        {
            var parentIntent = new Intent(context, typeof(SmartFunctionsActivity));

            Intent addedIntent;
            switch (eSmartFunction)
            {
                case SmartFunctionBaseSettingActivity.eSmartFunctionType.OptimumStart:
                    addedIntent = new Intent(context, typeof(OptimumStartActivity));
                    break;
                case SmartFunctionBaseSettingActivity.eSmartFunctionType.SmartScheduling:
                    addedIntent = new Intent(context, typeof(SmartSchedulingActivity));
                    break;
                case SmartFunctionBaseSettingActivity.eSmartFunctionType.SmartSchedulingPushNotification:
                    addedIntent = new Intent(context, typeof(SmartSchedulingNotificationActivity));
                    break;
                case SmartFunctionBaseSettingActivity.eSmartFunctionType.Geofencing:
                    addedIntent = new Intent(context, typeof(GeofencingSmartFunctionActivity));
                    break;
                case SmartFunctionBaseSettingActivity.eSmartFunctionType.GeofencingPushNotification:
                    addedIntent = new Intent(context, typeof(GeofencingNotificationActivity));
                    break;
                // Any enum value without its own case falls back to OptimumStartActivity, so
                // addedIntent is always assigned.
                default:
                    addedIntent = new Intent(context, typeof(OptimumStartActivity));
                    break;
            }

            context.StartActivities(new Intent[] { homeIntent, parentIntent, addedIntent });
        }

		/// <summary>
		/// Nothing is started here: the caller decides whether and when to invoke the returned
		/// Action, and can use the bool to tell whether landing matched a known destination. Only
		/// the "webview" branch reads webUrl. The plant is fetched before the switch, so the lookup
		/// runs for every landing, including those that never use it.
		/// </summary>
		public static (Action, bool) GoTo(Activity activity, IReadOnlyAppState appState, IAppSettings appSettings, IDatabase database, string landing, string gateway, string webUrl = null)
        {
            Intent homeIntent = new Intent(activity, typeof(HomeActivity));

            var plant = database.Plants.Get(gateway);
            switch (landing)
            {
                case "home":
                    return (async () => {
                        activity.StartActivity(homeIntent);
                    }, true);

                case "smart_functions":
                    return (() => {
                        Intent parentIntentSF = new Intent(activity, typeof(SmartFunctionsActivity));
                        activity.StartActivities(new Intent[] { homeIntent, parentIntentSF });
                    }, true);

                case "technical_support":
                    return (() => {
                        Intent parentIntentTS = new Intent(activity, typeof(Support.SupportActivity));
                        activity.StartActivities(new Intent[] { homeIntent, parentIntentTS });
                    }, true);

                // proactive_saving and consumption_details build the same three-level stack and
                // differ only in the top activity; the middle ConsumptionActivity carries
                // SingleTop with ClearTop, so an existing consumption screen is reused rather than
                // duplicated.
                case "proactive_saving":
                    return (() => {
                        Intent parentIntentC = new Intent(activity, typeof(ConsumptionActivity));
                        parentIntentC.AddFlags(ActivityFlags.SingleTop | ActivityFlags.ClearTop);

                        Intent parentIntentCDT = new Intent(activity, typeof(ConsumptionProactiveSavingActivity));
                        parentIntentCDT.AddFlags(ActivityFlags.ClearTop);

                        activity.StartActivities(new Intent[] { homeIntent, parentIntentC, parentIntentCDT });
                    }, true);

                case "consumption_details":
                    return (() => {
                        Intent parentIntentC = new Intent(activity, typeof(ConsumptionActivity));
                        parentIntentC.AddFlags(ActivityFlags.SingleTop | ActivityFlags.ClearTop);

                        Intent parentIntentCDT = new Intent(activity, typeof(ConsumptionTrendActivity));
                        parentIntentCDT.AddFlags(ActivityFlags.ClearTop);

                        activity.StartActivities(new Intent[] { homeIntent, parentIntentC, parentIntentCDT });
                    }, true);

                // When IsBsb is true the tips screen sits directly over home with DRAWER set to
                // true; otherwise it sits above ConsumptionActivity with DRAWER set to false, so
                // the extra mirrors which of the two stacks was built.
                case "energy_tips":
                    return (() => {
                        Intent parentIntentCT;
                        if (plant.IsBsb)
                        {
                            parentIntentCT = new Intent(activity, typeof(ConsumptionTipsActivity));
                            parentIntentCT.AddFlags(ActivityFlags.ClearTop);
                            parentIntentCT.PutExtra("DRAWER", true);
                            activity.StartActivities(new Intent[] { homeIntent, parentIntentCT });
                        } else
                        {
                            Intent parentIntentC = new Intent(activity, typeof(ConsumptionActivity));
                            parentIntentC.AddFlags(ActivityFlags.SingleTop | ActivityFlags.ClearTop);

                            parentIntentCT = new Intent(activity, typeof(ConsumptionTipsActivity));
                            parentIntentCT.AddFlags(ActivityFlags.ClearTop);
                            parentIntentCT.PutExtra("DRAWER", false);

                            activity.StartActivities(new Intent[] { homeIntent, parentIntentC, parentIntentCT });
                        }
                    }, true);

                // Unlike energy_tips, the branch for plants that are not IsBsb stops at
                // ConsumptionActivity and does not open the tips screen.
                case "energy_and_saving":
                    return (() => {
                        Intent parentIntentCT;
                        if (plant.IsBsb)
                        {
                            parentIntentCT = new Intent(activity, typeof(ConsumptionTipsActivity));
                            parentIntentCT.AddFlags(ActivityFlags.ClearTop);
                            parentIntentCT.PutExtra("DRAWER", true);
                            activity.StartActivities(new Intent[] { homeIntent, parentIntentCT });
                        }
                        else
                        {
                            Intent parentIntentC = new Intent(activity, typeof(ConsumptionActivity));
                            parentIntentC.AddFlags(ActivityFlags.SingleTop | ActivityFlags.ClearTop);
                            activity.StartActivities(new Intent[] { homeIntent, parentIntentC });
                        }
                    }, true);

                case "scheduling":
                    return (() => {
                        Intent parentIntentZone = new Intent(activity, typeof(ZonesSummaryActivity));
                        parentIntentZone.AddFlags(ActivityFlags.SingleTop | ActivityFlags.ClearTop);
                        activity.StartActivities(new Intent[] { homeIntent, parentIntentZone });
                    }, true);

                case "operating_mode":
                    return (() => {
                        Intent intentOpMode = new Intent(activity, typeof(OperativeModeActivity));
                        intentOpMode.AddFlags(ActivityFlags.SingleTop | ActivityFlags.ClearTop);
                        activity.StartActivities(new Intent[] { homeIntent, intentOpMode });
                    }, true);

                // smart_scheduling, geofencing and pre_heating all defer to StartMe; pre_heating
                // maps to the OptimumStart function type.
                case "smart_scheduling":
                    return (() => {
                        StartMe(activity, SmartFunctionBaseSettingActivity.eSmartFunctionType.SmartScheduling, homeIntent);
                    }, true);

                case "geofencing":
                    return (() => {
                        StartMe(activity, SmartFunctionBaseSettingActivity.eSmartFunctionType.Geofencing, homeIntent);
                    }, true);

                case "pre_heating":
                    return (() => {
                        StartMe(activity, SmartFunctionBaseSettingActivity.eSmartFunctionType.OptimumStart, homeIntent);
                    }, true);

                // The settings screen depends on IsBsb, which is read when the action runs rather
                // than when GoTo returns.
                case "appliance":
                    return (() => {
                        if (plant.IsBsb)
                            _StartActivity<BsbPlantSettingsActivity>(activity, homeIntent);
                        else
                            _StartActivity<PlantSettingsActivity>(activity, homeIntent);
                    }, true);

                case "hot_water":
                    return (() => {
                        PlantFeatures plantFeatures = database.PlantFeatures.TryGet(gateway);
                        // The checks run in order and the first match wins: SLP plants that are
                        // not IsBsb, then IsBsb plants whose DHW is hidden, then any plant that
                        // supports DHW programs. A null plantFeatures fails every "== true" test
                        // and falls through to the slider dialog.
                        if (plantFeatures?.HasSlp == true && !plant.IsBsb)
                            _StartActivity<SlpDhwActivity>(activity, homeIntent);
                        else if (plantFeatures?.IsDhwHidden == true && plant.IsBsb)
                            _StartActivity<BsbDhwActivity>(activity, homeIntent);
                        else if (plantFeatures?.IsDhwProgSupported == true)
                            _StartActivity<DhwActivity>(activity, homeIntent);
                        else
                        {
                            // Fallback: the slider dialog sits directly over home and receives
                            // fixed ProgId and Model extras.
                            Intent parentIntentCT = new Intent(activity, typeof(SliderDialogActivity));
                            parentIntentCT.PutExtra("ProgId", 7);
                            parentIntentCT.PutExtra("Model", 2);
                            activity.StartActivities(new Intent[] { homeIntent, parentIntentCT });
                        }
                    }, true);

                case "manage_guests":
                    return (() => {
                        // A plant controlled by a guest opens the guest-removal screen as root
                        // over home. It is labelled with the most recent login's first and last
                        // name joined by a space, plus its user name with app options stripped.
                        // Any other plant opens the guest list instead.
                        if (plant.TeleControlledByGuest)
                        {
                            var login = database.Logins.TryGetMostRecent();
                            var userNameWOOs = AppOptions.StripOptionsFromUser(login.UserName);
                            GuestRemoveActivity.StartMeAsRoot(activity, login.FirstName + " " + login.LastName, userNameWOOs, true, homeIntent);
                        }
                        else
                            _StartActivity<GuestActivity>(activity, homeIntent);
                    }, true);

                case "discover_syvono":
                    return (() => {
                        // Uses the app state's current gateway, not the gateway argument, both to
                        // build the URL and to start the web view.
                        string url = appSettings.ManagePlantUrl(appState.AppOptions, appState.CurrentGatewayId);
                        WebViewActivity.StartMeWithGatewayAsRoot(activity, url, appState.CurrentGatewayId, homeIntent);
                    }, true);

                case "webview":
                    // An absent or invalid URL leaves the switch through break instead of
                    // returning, so it reaches the final no-op result flagged false.
                    if (webUrl != null && URLUtil.IsValidUrl(webUrl))
                    {
                        return (() => {
                            WebViewActivity.StartMeWithGatewayAsRoot(activity, webUrl, gateway, homeIntent);
                        }, true);
                    }
                    break;

                case "help":
                    return (() => {
                        _StartActivity<Support.SupportActivity>(activity, homeIntent);
                    }, true);

                case "manage_profile":
                    return (() => {
                        _StartActivity<ProfileActivity>(activity, homeIntent);
                    }, true);

                // Unknown landing keywords yield a no-op action flagged false.
                default:
                    return (() => {
                    }, false);
            }

            return (() => {
            }, false);
        }
    }
}
