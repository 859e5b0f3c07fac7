/*
 * Shows the diagnostics and settings menu for the current gateway: four buttons each open a
 * separate Raldetra screen, and on hybrid or heat-pump plants two of them get different labels.
 * The plant features are read once in OnCreate, so the labels match the plant as it was when the
 * screen was created.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using System;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Infrastructure;
using BrineNex.Mobile.Presentation.Heating.Infrastructure;

namespace BrineNex.Mobile.RaldetraDiagnostics
{
    [Activity(Theme = "@style/AppTheme", ScreenOrientation = ScreenOrientation.Portrait)]
    public class RaldetraDiagnosticsSettingActivity : FragmentActivityBase
    {
        /// <summary>
        /// The content view must be set before the toolbar and button lookups, because FindViewById
        /// searches the inflated layout and finds nothing before it exists.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.RaldetraDiagnosticsSettingLayout);

            _SetToolbarAsActionBar(true);
            _SetActionBarTitle(Resources.GetString(Resource.String.MenuDiagnoseSetting));

            var buttonInfo = FindViewById<Button>(Resource.Id.btn_SystemParams);
            buttonInfo.Click += BtnSystemInfoOnClick;
            var btnBoilerDiagnostic = FindViewById<Button>(Resource.Id.btn_BoilerDiagnostics);
            btnBoilerDiagnostic.Click += BtnBoilerDiagnosticClick;
            var btnBoilerSettings = FindViewById<Button>(Resource.Id.btn_GasBoilerSettings);
            btnBoilerSettings.Click += BtnBoilerSettingsOnClick;

            var btnThermostatInfo = FindViewById<Button>(Resource.Id.btn_ThermostatInfo);
            btnThermostatInfo.Click += BtnThermostatInfoOnClick;

            // Plant features are looked up by the gateway held in AppState at creation time;
            // nothing here updates the labels if that gateway changes while the screen stays open.
            PlantFeatures plantFeatures = Database._.PlantFeatures.Get(AppState._.CurrentGatewayId);

            // Either flag alone is enough, and only the text changes: the buttons still open the
            // same boiler settings and boiler diagnostic screens.
            if (plantFeatures.IsHybridSystem || plantFeatures.IsHpSystem)
            {
                btnBoilerSettings.Text = Resources.GetText(Resource.String.Btn_HybridSettings);
                btnBoilerDiagnostic.Text = Resources.GetText(Resource.String.BtnHybridDiagnostics);
            }
        }

        /// <summary>
        /// Each handler starts its target activity with no extras and does not finish this one, so
        /// this menu stays on the back stack underneath.
        /// </summary>
        private void BtnThermostatInfoOnClick(object sender, EventArgs e)
        {
            StartActivity(typeof(RaldetraThermostatInfoActivity));
        }

        private void BtnBoilerSettingsOnClick(object sender, EventArgs e)
        {
            StartActivity(typeof(RaldetraBoilerSettingsActivity));
        }

        private void BtnBoilerDiagnosticClick(object sender, EventArgs e)
        {
            StartActivity(typeof(RaldetraBoilerDiagnosticActivity));
        }

        private void BtnSystemInfoOnClick(object sender, EventArgs eventArgs)
        {
            StartActivity(typeof(RaldetraSystemInfoActivity));
        }

        public override string ScreenName
        {
            get
            {
                return ScreenClassName._.RaldetraDiagnosticsSetting;
            }
        }
        public override View OnCreateView(string name, Android.Content.Context context, IAttributeSet attrs)
        {
            return base.OnCreateView(name, context, attrs);
        }

    }

}
