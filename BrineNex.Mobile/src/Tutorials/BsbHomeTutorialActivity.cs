/*
 * Shows a tap-to-dismiss tutorial overlay for the BSB home screen. It takes the on-screen anchor
 * points from the "Pois" intent extra as a JSON map from ePoi to coordinates, and uses them to set
 * margins on four overlay layouts. The layouts land next to the controls they describe. Any tap on
 * the main view, or the back key, closes the overlay with Result.Ok.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using BrineNex.Mobile.Infrastructure;
using BrineNex.Mobile.Presentation.Heating.Infrastructure;
using BrineNex.Mobile.Presentation.Tutorials;
using Newtonsoft.Json;
using UtilsLite.Droid;
using Xamarin.Essentials;
using Point = BrineNex.Mobile.Presentation.Tutorials.Coords;

namespace BrineNex.Mobile.Tutorials
{
    [Activity(Theme = "@style/TutorialTheme")]
    public class BsbHomeTutorialActivity : FragmentActivityBase, ITutorialActivity, View.IOnClickListener
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.bsb_home_tutorial);
            FindViewById<ViewGroup>(Resource.Id.mainView).SetOnClickListener(this);

            // The four anchors read below must all be present. A missing key makes the dictionary
            // indexer throw KeyNotFoundException, and OnCreate fails.
            var coords = JsonConvert.DeserializeObject<Dictionary<ePoi, Point>>(Intent.GetStringExtra("Pois"));

            // Density converts the 20 dp lift into pixels. For example, an anchor at Y 500 with
            // density 2.5 gives 500 - 50 = 450, and Convert.ToInt32 rounds the double result.
            var deviceRatio = DeviceDisplay.MainDisplayInfo.Density;

            var p = coords[ePoi.ActionDescAnchor];
            var point = new Point(p.X, Convert.ToInt32(p.Y - 20 * deviceRatio));

            FindViewById<ViewGroup>(Resource.Id.lytTopDescription).SetMargins(point.X, point.Y);

            p = coords[ePoi.TempAnchor];
            // The one value serves as both the left and the right margin, so the dialog is inset
            // evenly from both sides. The (int) cast truncates the fraction.
            var horitzontalMarginDiff = p.X - 20 * DeviceDisplay.MainDisplayInfo.Density;

            FindViewById<ViewGroup>(Resource.Id.basementImageDialog).SetMargins((int)horitzontalMarginDiff, 0, (int)horitzontalMarginDiff, 0);

            p = coords[ePoi.TopBasementButton];
            // Here the 20 is scaled by density like the other offsets.
            point = new Point(p.X, Convert.ToInt32(p.Y - 20 * deviceRatio));

            FindViewById<ViewGroup>(Resource.Id.lytBackgroundStartBtnIg).SetMargins(0, point.Y, 0, 0);

            p = coords[ePoi.ModeAnchor];
            point = new Point(p.X, Convert.ToInt32(p.Y - 20 * deviceRatio));

            FindViewById<ViewGroup>(Resource.Id.modesDescription).SetMargins(point.X, point.Y, 0, 0);
        }

        public override void OnBackPressed()
        {
            // The result is set before the base call finishes the activity, so the caller receives
            // Ok whether the user pressed back or tapped.
            SetResult(Result.Ok);
            base.OnBackPressed();
        }

        public override string ScreenName => ScreenClassName._.BsbHomeTutorial;

        public override View OnCreateView(string name, Context context, IAttributeSet attrs)
        {
            return base.OnCreateView(name, context, attrs);
        }

        protected override bool _IgnoreOperationFailed => true;

        public void OnClick(View v)
        {
            OnBackPressed();
        }
    }
}
