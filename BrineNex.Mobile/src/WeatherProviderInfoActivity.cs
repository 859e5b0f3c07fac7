/*
 * Shows the logo of the weather provider configured in the current gateway's plant features. If no
 * plant-features record exists, the method returns right after setting the layout, so the toolbar
 * and title are never set up. Aside shows no logo, while BeSide and Syvono each make their own
 * logo visible. Any other provider value throws, which also skips the toolbar setup.
 */
using System;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Infrastructure;
using BrineNex.Mobile.Presentation;
using BrineNex.Mobile.Presentation.Heating;
using BrineNex.Mobile.Presentation.Heating.Infrastructure;

namespace BrineNex.Mobile
{
    [Activity(Theme = "@style/AppTheme", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class WeatherProviderInfoActivity : FragmentActivityBase
    {
        public override string ScreenName => ScreenClassName._.WeatherProviderInfo;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.vmc_weather_info);
            PlantFeatures features = Database._.PlantFeatures.TryGet(AppState._.CurrentGatewayId);
            // This early return leaves the screen with only the inflated layout, with no action
            // bar title.
            if (features == null)
                return;

            switch (features.WeatherProvider)
            {
                case eWeatherProvider.Aside:
                    break;

                case eWeatherProvider.BeSide:
                    FindViewById<ImageView>(Resource.Id.icon_be_logo).Visibility = ViewStates.Visible;
                    break;

                case eWeatherProvider.Syvono:
                    FindViewById<ImageView>(Resource.Id.icon_syvono_logo).Visibility = ViewStates.Visible;
                    break;

                default:
                    // Thrown for any provider value not listed above.
                    throw new ArgumentOutOfRangeException();
            }

            _SetToolbarAsActionBar(true);
            _SetActionBarTitle(Resources.GetString(Resource.String.Vmc_Qualfinder_ProviderSource));
        }

        protected override bool _IgnoreOperationFailed => true;
        protected override bool _CheckBlockingErrorsOnStart => false;
    }
}
