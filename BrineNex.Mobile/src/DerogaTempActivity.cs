/*
 * First step of a two-screen wizard for a temporary temperature override: it shows the zone's
 * desired and measured temperature, lets the user pick a temperature from a list, writes it into
 * the shared wizard data and hands over to DerogaTimeActivity. The wizard data sits in a temporary
 * registry and travels between the screens as a handle in the intent. This screen disposes it only
 * when the user backs out, because on the forward path the next screen takes it over.
 */
using System;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Widget;

using BrineNex.Mobile.Presentation.Derogation;

using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Patterns;
using static UtilsLite.TempDataRegistry;

namespace BrineNex.Mobile
{
    [Activity(ScreenOrientation = ScreenOrientation.Portrait, Theme = "@style/Theme.Default")]
    public class DerogaTempActivity : Infrastructure.FragmentActivityBase<DerogaTempActivity.MyState>
    {
        public class IntentKeys
        {
            public const string IsCooling = "isCooling";
            public const string DerogaWizardData = "DerogaWizardData";
        }

        public class MyState
        {
            public Handle<DerogaWizardData> DerogaWizardDataHandle { get; set; }
        }

        private TemperatureListFragment m_tmpListFragment;
        private DoubleTempIndicatorFragment m_tempIndicatorD;

        [Inject]
        public Entities.Repos.IDatabase Database { get; set; }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.DerogaTempActivity);
            // The handle arrives as a string extra and is converted back to a Handle; it is passed
            // on unchanged to the next screen.
            _State.DerogaWizardDataHandle = Intent.GetStringExtra(IntentKeys.DerogaWizardData);

            var isCooling = Intent.GetBooleanExtra(IntentKeys.IsCooling, false);
            // Only the icon depends on this flag; a missing extra counts as not cooling.
            if (isCooling)
            {
                var ivDerogaIcon = FindViewById<ImageView>(Resource.Id.iv_derogate_icon);
                ivDerogaIcon.SetImageResource(Resource.Drawable.ic_deroga_cooling);
            }

            var fragmentTransaction = SupportFragmentManager.BeginTransaction();

            _SetToolbarAsActionBar(showBack: true);
            SupportActionBar.SetTitle(Resource.String.medium_font_face);

            m_tempIndicatorD = new DoubleTempIndicatorFragment();
            fragmentTransaction.Add(Resource.Id.frag_derogatemp_dindicator, m_tempIndicatorD);

            // Zone data is read for the current gateway and zone; the list is seeded with its
            // comfort and desired temperatures plus the recommended comfort temperature from app
            // settings.
            var zoneData = this.Database.ZoneData.Get(AppState.Value.CurrentGatewayId, AppState.Value.CurrentZoneNumber);
            m_tmpListFragment = TemperatureListFragment
                .NewInstance(zoneData.ComfortTemp, zoneData.DesiredRoomTemp, AppSettings.Value.RecommendedComfortTemp);
            fragmentTransaction.Add(Resource.Id.frag_derogatemp_templist, m_tmpListFragment);

            fragmentTransaction.Commit();

            // The handler reads the selection back through m_tmpListFragment, so the field must
            // keep pointing at the instance added above.
            m_tmpListFragment.TempSelected += _Handle_Temperature_Selected;
        }

        protected override void OnStart()
        {
            base.OnStart();
            var zoneData = this.Database.ZoneData.Get(AppState.Value.CurrentGatewayId, AppState.Value.CurrentZoneNumber);
            // Read again on every start, so the indicator shows fresh zone values whenever the
            // screen comes back to the foreground.
            m_tempIndicatorD.SetDesiredTemperature(zoneData.DesiredRoomTemp);
            m_tempIndicatorD.SetMeasuredTemperature(zoneData.RoomTemp);
            m_tempIndicatorD.ShowOrHide(true);
            m_tempIndicatorD.Animate(zoneData.HeatRequest);
        }

        private void _Handle_Temperature_Selected(object sender, EventArgs eventArgs)
        {
            Check.That<Assertion>().WithId("710201000255").IsNotNull(m_tmpListFragment.SelectedTemperature);
            var state = _State.DerogaWizardDataHandle.TryGetObject();
            // If the registry no longer holds the data, the selection is ignored and the screen
            // stays open.
            if (state == null)
                return;

            state.Temperature = m_tmpListFragment.SelectedTemperature.Value;

            var timeActivity = new Intent(this, typeof (DerogaTimeActivity));
            timeActivity.PutExtra(IntentKeys.DerogaWizardData, _State.DerogaWizardDataHandle);
            StartActivity(timeActivity);
            // Finishing here takes this screen off the back stack, so backing out of the time
            // screen does not return to it.
            Finish();
        }

        public override void OnBackPressed()
        {
            base.OnBackPressed();
            // Backing out ends the wizard, so the shared data is released here.
            _State.DerogaWizardDataHandle.Dispose();
        }
    }
}
