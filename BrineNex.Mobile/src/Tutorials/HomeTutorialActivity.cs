/*
 * Shows a help overlay for the home screen, with balloons placed over points of interest whose
 * screen coordinates arrive as JSON in the "Pois" intent extra, keyed by ePoi. OnCreate
 * deserializes that map and positions each balloon container by setting its margins from a point,
 * offset by density-scaled amounts. Some balloons are then hidden or swapped depending on the
 * brand, the operating mode and the Zigbee plant feature of the current gateway. Tapping the close
 * container goes through OnBackPressed, which finishes the activity with Result.Ok.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.OS;
using Android.Views;
using BrineNex.Mobile.Core;
using BrineNex.Mobile.Core.Configuration;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Entities.Repos;
using BrineNex.Mobile.Infrastructure;
using BrineNex.Mobile.Presentation.Tutorials;
using Newtonsoft.Json;
using UtilsLite;
using UtilsLite.Droid;
using UtilsLite.Patterns;
using Xamarin.Essentials;
using Google.Android.Material.TextView;
using Android.Widget;
namespace BrineNex.Mobile.Tutorials
{
    [Activity(Theme = "@style/TutorialTheme")]
    public class HomeTutorialActivity : FragmentActivityBase, ITutorialActivity, View.IOnClickListener
    {
        /// <summary>
        /// Used only to test whether the flow-offset operating mode applies to the current gateway.
        /// </summary>
        private readonly Injectable<IVirtualZonesHelper> VirtualZonesHelper = new Injectable<IVirtualZonesHelper>();

        public override string ScreenName => ScreenClassName.@_.HomeTutorial;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.home_tutorial);
            FindViewById<ViewGroup>(Resource.Id.ctvClose).SetOnClickListener(this);
            // VALVE, RETURN, SOLAR, MODULE and FLOORHEATER are indexed directly below, so a map
            // lacking any of them throws KeyNotFoundException; only CHO is checked first.
            var pois = JsonConvert.DeserializeObject<Dictionary<ePoi, Coords>>(Intent.GetStringExtra("Pois"));

            var screenDensity = DeviceDisplay.MainDisplayInfo.Density;
            var plantFeatures = Database.@_.PlantFeatures.Get(AppState.@_.CurrentGatewayId);
            Coords coords;
            Coords pos;
            int yPos;

            coords = pois[ePoi.VALVE];
            // 20 dp in pixels: at density 3 this is 60 px, so a valve point at Y=500 gives a flow
            // balloon top margin of 440.
            var delta = 20 * screenDensity;
            pos = new Coords(coords.X, Convert.ToInt32(coords.Y - delta));
            FindViewById<ViewGroup>(Resource.Id.ctcFlowStats).SetMargins(left: pos.X, top: pos.Y);

            coords = pois[ePoi.RETURN];
            // The same offset, 20 dp left of the point, is used for both the left and right
            // margins, insetting the container evenly; at density 2 with X=300 both margins become
            // 260 after truncation.
            var left = coords.X - 20 * DeviceDisplay.MainDisplayInfo.Density;
            var ctcReturnStats = FindViewById<ViewGroup>(Resource.Id.ctcReturnStats);
            ctcReturnStats.SetMargins(left: (int)left, top: 0, right: (int)left, bottom: 0);

            coords = pois[ePoi.SOLAR];
            pos = new Coords(coords.X, Convert.ToInt32(coords.Y - delta));
            FindViewById<ViewGroup>(Resource.Id.ctcCollector).SetMargins(left: pos.X, top: pos.Y, right: 0, bottom: 0);

            coords = pois[ePoi.MODULE];
            // The module balloon goes 30 dp below its point, but pos.Y still holds the solar
            // balloon's top here and is used to avoid overlap.
            yPos = Convert.ToInt32(coords.Y + 30 * screenDensity);
            // If the solar balloon (taken as 60 dp tall) would reach past that spot, the module
            // balloon moves to 12 dp below it; at density 2 with solar top 400 and module Y 420,
            // 400+120 > 480, so yPos becomes 400+120+24 = 544.
            if (pos.Y + (60 * screenDensity) > yPos)
            {
                yPos = pos.Y + (int)(60 * screenDensity) + (int)(12 * screenDensity);
            }
            pos = new Coords(coords.X, yPos);
            // Only the vertical position is applied; the left margin stays 0 even though pos
            // carries the module X.
            FindViewById<ViewGroup>(Resource.Id.ctcECurve).SetMargins(left: 0, top: pos.Y, right: 0, bottom: 0);

            coords = pois[ePoi.FLOORHEATER];
            pos = new Coords(coords.X, Convert.ToInt32(coords.Y - delta));
            var ctcFloorHeatting = FindViewById<ViewGroup>(Resource.Id.ctcFloorHeatting);
            ctcFloorHeatting.SetMargins(left: pos.X, top: pos.Y, right: 0, bottom: 0);
            // The floor-heating balloon is positioned first and then hidden for every brand except
            // Norrorio.
            if (AppSettings.@_.Brand != eBrand.Norrorio)
            {
                ctcFloorHeatting.Visibility = ViewStates.Gone;
            }

            // CHO is optional; when it is absent, 0 is passed as the X value.
            var virtualZonesX = pois.ContainsKey(ePoi.CHO) ? pois[ePoi.CHO].X : 0;
            // In flow-offset mode the return balloon gives way to the flow text and the
            // time-program balloon, so TIMEPROG must be in the map in this case.
            if (VirtualZonesHelper.@_.IsOpModeFlowOffsetTemp(AppState.@_.CurrentGatewayId, virtualZonesX))
            {
                ctcReturnStats.Visibility = ViewStates.Gone;

                FindViewById<MaterialTextView>(Resource.Id.tvFlowCppText).Visibility = ViewStates.Visible;

                coords = pois[ePoi.TIMEPROG];
                var ctcTimeProgNormal = FindViewById<ViewGroup>(Resource.Id.ctcTimeProg);
                ctcTimeProgNormal.SetMargins(left: 0, top: coords.Y, right: 0, bottom: 0);
                ctcTimeProgNormal.Visibility = ViewStates.Visible;
            }


            // Zigbee plants hide the power and temperature icons and keep only the part of the
            // tutorial city string after its last comma, trimmed; "Town, Region" would show
            // "Region".
            if (Database.@_.PlantFeatures.Get(AppState.@_.CurrentGatewayId).ZigbeeActive)
            {
                FindViewById<ImageView>(Resource.Id.ivPower).Visible(false);
                FindViewById<ImageView>(Resource.Id.ivTemp).Visible(false);

                String city = GetString(Resource.String.Home_Tutorial_City);
                city = city.Split(',').Last().Trim();
                FindViewById<TextView>(Resource.Id.tvCity).Text = city;
            }
        }

        public override void OnBackPressed()
        {
            // The result is set before the base call finishes the activity, so the caller receives
            // Ok.
            SetResult(Result.Ok);
            base.OnBackPressed();
        }

        protected override bool _IgnoreOperationFailed => true;

        public void OnClick(View v)
        {
            // Routing the close tap through OnBackPressed gives it the same Ok result as the back
            // button.
            OnBackPressed();
        }
    }
}
