/*
 * Shows a help overlay for the time-program screen, placing balloons over points read as JSON from
 * the "Pois" intent extra. PROG and CTR must be present; TEMP, S1 and CHO are optional and each
 * missing one hides or swaps views instead of failing. Whether S1 exists chooses between two sets
 * of views: the cloud, balloon and arrow with one stat variant and the cloud-off icon, or the
 * other stat variant and the cloud-on icon. In flow-offset mode, titles and stat labels are
 * replaced with offset and minimum texts. Tapping the close container calls OnBackPressed.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using BrineNex.Mobile.Core;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Infrastructure;
using BrineNex.Mobile.Presentation.Tutorials;
using UtilsLite;
using UtilsLite.Droid;
using UtilsLite.Patterns;
using Xamarin.Essentials;
using Newtonsoft.Json;
using Android.Widget;

namespace BrineNex.Mobile.Tutorials
{
    [Activity(Theme = "@style/TutorialTheme")]
    public class TimeProgTutorialActivity : FragmentActivityBase, ITutorialActivity, View.IOnClickListener
    {
        /// <summary>
        /// Used only to test whether the flow-offset operating mode applies to the current gateway.
        /// </summary>
        private readonly Injectable<IVirtualZonesHelper> VirtualZonesHelper = new Injectable<IVirtualZonesHelper>();

        public override string ScreenName => ScreenClassName.@_.TimeProgTutorial;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.time_prog_tutorial);

            FindViewById<ViewGroup>(Resource.Id.ctvClose).SetOnClickListener(this);

            Dictionary<ePoi, Coords> pois = JsonConvert.DeserializeObject<Dictionary<ePoi, Coords>>(Intent.GetStringExtra("Pois"));
            var screenDensity = DeviceDisplay.MainDisplayInfo.Density;

            Coords coords;
            Coords pos;

            coords = pois[ePoi.PROG];
            // 20 dp in pixels, reused as the base upward offset for most balloons below.
            var delta = 20 * screenDensity;
            pos = new Coords(coords.X, Convert.ToInt32(coords.Y - delta));
            FindViewById<ViewGroup>(Resource.Id.ctcTempStats).SetMargins(left: pos.X, top: pos.Y);

            var currentTempStat = FindViewById<ViewGroup>(Resource.Id.ctcCurrentTemp1);
            // TEMP is optional; without it the stat is hidden rather than read from the map.
            if (!pois.ContainsKey(ePoi.TEMP))
            {
                currentTempStat.VisibleOrGone(false);
            }
            else
            {
                coords = pois[ePoi.TEMP];
                pos = new Coords(coords.X, Convert.ToInt32(coords.Y - delta));
                currentTempStat.SetMargins(left: pos.X, top: pos.Y);
            }

            var currentTempCloud = FindViewById<ViewGroup>(Resource.Id.ctcCurrentTempCloud);
            var currentTempBalloon = FindViewById<ViewGroup>(Resource.Id.ctcCurrentTempBalloon);
            var currentTempArrow = FindViewById<ViewGroup>(Resource.Id.ctcCurrentTempArrow);
            var hasS1 = pois.ContainsKey(ePoi.S1);
            if (hasS1)
            {
                coords = pois[ePoi.S1];
                // The cloud sits 10 dp right of S1 and, net of -20 dp and +15 dp, 5 dp below it;
                // at density 2 with S1 at (100,300) it lands at (120,290).
                pos = new Coords((int)(coords.X + 10 * screenDensity), Convert.ToInt32(coords.Y - delta + 15 * screenDensity));
                currentTempCloud.SetMargins(left: pos.X, top: pos.Y);

                var arrow = ViewGroupHelper.GetMargins(currentTempArrow);
                // The arrow keeps its current left margin; its top is 100 raw pixels above the
                // cloud, not scaled by density.
                currentTempArrow.SetMargins(left: arrow.Left, top: pos.Y - 100);
                // The balloon goes 33 dp left of and 31 dp above the cloud.
                currentTempBalloon.SetMargins(left: (int)(pos.X - 33 * screenDensity), top: (int)(pos.Y - 31 * screenDensity));

            }
            else
            {
                currentTempCloud.VisibleOrGone(false);
                currentTempBalloon.VisibleOrGone(false);
                currentTempArrow.VisibleOrGone(false);
            }

            // The two stat variants are mutually exclusive, chosen by whether S1 exists.
            FindViewById<ViewGroup>(Resource.Id.ctcCurrentTempStat1).VisibleOrGone(hasS1);
            FindViewById<ViewGroup>(Resource.Id.ctcCurrentTempStat).VisibleOrGone(!hasS1);

            coords = pois[ePoi.CTR];
            // The CTR marker sits 25 dp above its point, and this pos also anchors the balloon
            // below.
            pos = new Coords(coords.X, Convert.ToInt32(coords.Y - delta - 5 * screenDensity));
            FindViewById<ViewGroup>(Resource.Id.ctcCTR).SetMargins(left: pos.X, top: pos.Y);

            var ctcCTRBalloon = FindViewById<ViewGroup>(Resource.Id.ctcCTRBalloon);
            FindViewById<TextView>(Resource.Id.tvCCT);

            // The balloon is placed 45 dp left of and 10 dp above the CTR marker.
            ctcCTRBalloon.SetMargins(left: (int)(pos.X - 45 * screenDensity), top: (int)(pos.Y - 10 * screenDensity));

            var currentTempCircle = FindViewById<ViewGroup>(Resource.Id.ctcCurrentTemp);
            // The circle's left edge is the CTR X minus the circle's current Width and 100 dp; its
            // top is 35 dp above the CTR point.
            pos = new Coords((int)(coords.X - currentTempCircle.Width - 100 * screenDensity), Convert.ToInt32(coords.Y - delta - 15 * screenDensity));
            currentTempCircle.SetMargins(left: pos.X, top: pos.Y);

            var iconCloudOn = FindViewById<ViewGroup>(Resource.Id.ctcCloudOn);

            // The cloud-on icon has a left margin of 0 and the same top as the CTR marker, 25 dp
            // above the point.
            pos = new Coords(0, Convert.ToInt32(coords.Y - delta - 5 * screenDensity));
            iconCloudOn.SetMargins(left: pos.X, top: pos.Y);

            var iconCloudOff = FindViewById<ViewGroup>(Resource.Id.ctcCloudOff);
            // Here delta is already in pixels, so the icon sits 20 dp above the point.
            pos = new Coords(0, Convert.ToInt32(coords.Y - delta));
            iconCloudOff.SetMargins(left: pos.X, top: pos.Y);

            // The cloud icons follow the same S1 split as the stat variants: cloud off with S1,
            // cloud on without.
            FindViewById<ViewGroup>(Resource.Id.ctcCloudOff).VisibleOrGone(hasS1);
            FindViewById<ViewGroup>(Resource.Id.ctcCloudOn).VisibleOrGone(!hasS1);

            // CHO is optional; when it is absent, 0 is passed as the X value.
            int virtualZonesX = pois.ContainsKey(ePoi.CHO) ? pois[ePoi.CHO].X : 0;
            // In flow-offset mode three titles switch to their offset texts, and both stat
            // variants show the Minimum label, since only one of them is visible.
            if (VirtualZonesHelper.@_.IsOpModeFlowOffsetTemp(AppState.@_.CurrentGatewayId, virtualZonesX))
            {
                FindViewById<TextView>(Resource.Id.tvTempStatsTitle).Text = GetString(Resource.String.TimeProgTutorial_TempStatsTitleOffset);
                FindViewById<TextView>(Resource.Id.tvTempStatsTitle2).Text = GetString(Resource.String.TimeProgTutorial_TempStatsTitleOffset2);
                FindViewById<TextView>(Resource.Id.tItem2Title).Text = GetString(Resource.String.TimeProgTutorial_TempStatsTitleOffset3);

                FindViewById<TextView>(Resource.Id.tvCurrentTempStat1T).Text = GetString(Resource.String.TimeProgTutorial_Minimum);
                FindViewById<TextView>(Resource.Id.tvCurrentTempStatT).Text = GetString(Resource.String.TimeProgTutorial_Minimum);
            }
        }

        protected override bool _IgnoreOperationFailed => true;

        public void OnClick(View v)
        {
            // The close tap takes the same path as the back button.
            OnBackPressed();
        }
    }
}
