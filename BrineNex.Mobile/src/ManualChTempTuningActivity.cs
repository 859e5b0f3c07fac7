/*
 * Screen for choosing a manual central-heating temperature for the current zone. OnCreate adds a
 * temperature indicator and a temperature list seeded from the zone's stored data in one fragment
 * transaction, then listens for a pick. OnStart refreshes the indicator from the database on every
 * start. Picking a temperature returns it to the calling activity as an OK result and closes the
 * screen.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.V4.App;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Entities.Repos;
using BrineNex.Mobile.Infrastructure;
using UtilsLite.Diagnostics;
using UtilsLite.Patterns;

namespace BrineNex.Mobile
{
    [Activity(Theme = "@style/Theme.Default", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class ManualChTempTuningActivity : FragmentActivityBase
    {
        public class IntentKeys
        {
            /// <summary>
            /// Extra key under which the chosen temperature is returned in the result intent.
            /// </summary>
            public const string ManualChTemp = "ManualChTemp";
        }

        [Inject]
        public IDatabase Database { get; set; }

        #region Controls
        private TemperatureListFragment m_tmpListFragment;
        private DoubleTempIndicatorFragment m_tempIndicatorD;
        #endregion

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.ManualChTmpTune);
            FragmentTransaction transaction = SupportFragmentManager.BeginTransaction();
            _SetToolbarAsActionBar(showBack: false);
            SupportActionBar.SetTitle(Resource.String.ManualChTempTune);
            /* Initialize Temperatures Indicators */
            m_tempIndicatorD = new DoubleTempIndicatorFragment();
            transaction.Add(Resource.Id.TempFrameLayout, m_tempIndicatorD);
            /* Establish comfort temperature value */
            var zoneData = Database.ZoneData.Get(AppState.Value.CurrentGatewayId, AppState.Value.CurrentZoneNumber);
            // The list receives the zone's comfort temperature, desired room temperature and the
            // recommended comfort temperature from app settings.
            m_tmpListFragment = TemperatureListFragment.NewInstance(zoneData.ComfortTemp, zoneData.DesiredRoomTemp, AppSettings.Value.RecommendedComfortTemp);
            transaction.Add(Resource.Id.ListTempFrameLayout, m_tmpListFragment);
            transaction.Commit();
            /* Thermoregulation  */
            m_tmpListFragment.TempSelected += _Handle_Temperature_Selected;
        }

        protected override void OnStart()
        {
            base.OnStart();
            // Re-reads zone data on each start so the indicator shows the latest stored desired
            // and measured temperatures and heat request.
            var zoneData = Database.ZoneData.Get(AppState.Value.CurrentGatewayId, AppState.Value.CurrentZoneNumber);
            m_tempIndicatorD.SetDesiredTemperature(zoneData.DesiredRoomTemp);
            m_tempIndicatorD.SetMeasuredTemperature(zoneData.RoomTemp);
            m_tempIndicatorD.ShowOrHide(true);
            // The heat request flag drives whether the indicator's arrow rotates.
            m_tempIndicatorD.Animate(zoneData.HeatRequest);
        }

        private void _Handle_Temperature_Selected(object sender, EventArgs eventArgs)
        {
            // Asserts that the list has a selected temperature before its nullable value is read.
            Check.That<Assertion>()
                 .WithId("710201000307")
                 .IsNotNull(m_tmpListFragment.SelectedTemperature);
            var intent = new Intent();
            intent.PutExtra(IntentKeys.ManualChTemp, m_tmpListFragment.SelectedTemperature.Value);
            // The caller receives the temperature under IntentKeys.ManualChTemp together with an
            // OK result code.
            SetResult(Result.Ok, intent);
            Finish();
        }
    }
}
