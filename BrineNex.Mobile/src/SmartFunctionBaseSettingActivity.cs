/*
 * Provides a settings screen for smart functions, plus a static launcher that maps each function
 * type to its own activity. OnCreate takes the lowest zone number of the current gateway, builds a
 * SmartFunctionsViewModel for it, and binds it to this activity as its property-change listener.
 * It then inflates the shared layout and looks up the title, body, switch and two-tab views.
 * Database listening is tied to OnStart and OnStop, the UI is refreshed on each start, and
 * view-model changes are moved onto the UI thread before they touch views.
 */
using System.Linq;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;
using AndroidX.AppCompat.Widget;

using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Infrastructure;
using BrineNex.Mobile.Presentation.Heating;
using UtilsLite.Droid;
using UtilsLite.Patterns.Mvvm;
using BrineNex.Mobile.Presentation;
using BrineNex.Mobile.Presentation.Heating.Infrastructure;

namespace BrineNex.Mobile {
    public class SmartFunctionBaseSettingActivity : FragmentActivityBase,IPropertyChangedListener {

        /// <summary>
        /// Each value selects the target activity in StartMe.
        /// </summary>
        public enum eSmartFunctionType {
            OptimumStart,
            SmartScheduling,
            SmartSchedulingPushNotification,
            Geofencing,
            GeofencingPushNotification
        }


        /// <summary>
        /// A value outside the enum, such as a cast integer, falls to the default branch and opens
        /// OptimumStartActivity. The intent carries no extras.
        /// </summary>
        public static void StartMe(Context context,eSmartFunctionType eSmartFunction) {
            Intent i;

            switch (eSmartFunction) {
                case eSmartFunctionType.OptimumStart:
                    i = new Intent(context, typeof(OptimumStartActivity));
                    break;
                case eSmartFunctionType.SmartScheduling:
                    i = new Intent(context, typeof(SmartSchedulingActivity));
                    break;
                case eSmartFunctionType.SmartSchedulingPushNotification:
                    i = new Intent(context, typeof(SmartSchedulingNotificationActivity));
                    break;
                case eSmartFunctionType.Geofencing:
                    i = new Intent(context, typeof(GeofencingSmartFunctionActivity));
                    break;
                case eSmartFunctionType.GeofencingPushNotification:
                    i = new Intent(context, typeof(GeofencingNotificationActivity));
                    break;
                default:
                    i = new Intent(context, typeof(OptimumStartActivity));
                    break;
            }

            context.StartActivity(i);
        }

        protected SmartFunctionsViewModel m_viewModel;

        protected UIBindingList<SmartFunctionsViewModel> m_bindingList;

        protected TextView txtTitle;
        protected TextView txtBody;
        protected TextView txtSwitch;
        protected ImageView imgBody;
        protected SwitchCompat btnSwitch;

        protected LinearLayout lytTab1Btn;
        protected LinearLayout lytTab2Btn;
        protected TextView txtTab1Title;
        protected TextView txtTab2Title;
        protected TextView txtTab1Subtitle;
        protected TextView txtTab2Subtitle;

        /// <summary>
        /// This is the lowest zone number of the current gateway. Min throws if the gateway has no
        /// zones.
        /// </summary>
        protected int _ZoneNumber;

        public override string ScreenName => ScreenClassName.Value.SmartFunctionBaseSetting;

        protected override void OnCreate(Bundle bundle) {
            base.OnCreate(bundle);

            _ZoneNumber = Database.Value.Zones.Where(AppState.Value.CurrentGatewayId).Select(x => x.ZoneNumber).Min();

            m_viewModel = new BrineNex.Mobile.Presentation.Heating.SmartFunctionsViewModel(_ZoneNumber);

            // The binding list is created before the views exist. It is first pushed to the UI in
            // OnStart, after OnCreate has looked up every view.
            m_bindingList = this.m_viewModel.BindingList(this);

            this.SetContentView(Resource.Layout.smart_functionbasesettingactivity);

            txtTitle = FindViewById<TextView>(Resource.Id.txtTitle);
            txtBody = FindViewById<TextView>(Resource.Id.txtBody);
            imgBody = FindViewById<ImageView>(Resource.Id.imgBody);
            txtSwitch = FindViewById<TextView>(Resource.Id.txtSwitch);
            btnSwitch = FindViewById<AndroidX.AppCompat.Widget.SwitchCompat>(Resource.Id.btnSwitch);

            lytTab1Btn = FindViewById<LinearLayout>(Resource.Id.lytTab1Btn);
            lytTab2Btn = FindViewById<LinearLayout>(Resource.Id.lytTab2Btn);
            txtTab1Title = FindViewById<TextView>(Resource.Id.txtTab1Title);
            txtTab2Title = FindViewById<TextView>(Resource.Id.txtTab2Title);
            txtTab1Subtitle = FindViewById<TextView>(Resource.Id.txtTab1Subtitle);
            txtTab2Subtitle = FindViewById<TextView>(Resource.Id.txtTab2Subtitle);

            _SetToolbarAsActionBar(true);

        }

        protected override void OnStart() {
            base.OnStart();
            // Listening starts before RefreshUI, so the refresh also picks up changes made while
            // the activity was stopped. Stopping in OnStop keeps database events from reaching the
            // model while the screen is hidden.
            m_viewModel.StartListeningDbEvents();
            m_bindingList.RefreshUI();
        }

        protected override void OnStop() {
            base.OnStop();
            m_viewModel.StopListeningDbEvents();
        }


        /// <summary>
        /// Database events may call this off the UI thread, so the propagation is run on the UI
        /// thread when needed before any view is touched.
        /// </summary>
        public void OnPropertyChanged(VwModel sender, string propertyName) {

            (this as Activity).RunOnUiThreadIfRequired(() => { m_bindingList.PropagateModelChangesToUI(sender, propertyName); });

        }

    }
}
