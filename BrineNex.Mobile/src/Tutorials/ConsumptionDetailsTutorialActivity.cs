/*
 * Shows a tutorial overlay for the consumption details screen. OnCreate reads the anchor points
 * from the "Pois" intent extra and adjusts their Y values. It then waits for the frame's first
 * global layout with a non-zero size, because several margins are measured from the frame's width.
 * _LayoutElements runs once at that point and places the date, graph-column, spinner and switch
 * hints. A tap anywhere, or the back key, closes the overlay with Result.Ok.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Net;
using BrineNex.Mobile.Infrastructure;
using BrineNex.Mobile.Presentation.Heating.Infrastructure;
using BrineNex.Mobile.Presentation.Tutorials;
using UtilsLite.Droid;
using Xamarin.Essentials;

namespace BrineNex.Mobile.Tutorials
{
    [Activity(Theme = "@style/TutorialTheme")]
    public class ConsumptionDetailsTutorialActivity : FragmentActivityBase, ITutorialActivity, View.IOnClickListener, ViewTreeObserver.IOnGlobalLayoutListener
    {
        /// <summary>
        /// Anchor points keyed by ePoi. They are adjusted once in OnCreate and read only by
        /// _LayoutElements.
        /// </summary>
        private Dictionary<ePoi, Coords> m_pois;

        /// <summary>
        /// Frame size in pixels, captured in OnGlobalLayout. Both values must be set before any
        /// right-edge margin is computed.
        /// </summary>
        private int m_windowHeight, m_windowWidth;

        public override string ScreenName => ScreenClassName._.ConsumptionDetailsTutorial;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.consumption_details_tutorial);
            FindViewById<ViewGroup>(Resource.Id.mainView).SetOnClickListener(this);
            // Without an intent, no points are read and no layout listener is registered, so the
            // hints keep their layout-file positions.
            if (Intent == null) return;

            var tutorialCoords = Intent.GetStringExtra("Pois");

            m_pois = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<ePoi, Coords>>(tutorialCoords ?? string.Empty);
            _RemoveStatusBarOffset(DeviceDisplay.MainDisplayInfo.Density);

            if (Frame.ViewTreeObserver is { IsAlive: true })
            {
                Frame.ViewTreeObserver.AddOnGlobalLayoutListener(this);
            }
        }

        private void _RemoveStatusBarOffset(double screenDensity)
        {
            // Every point passes through SubtractConstantFromY with the density and the constant
            // 20. This happens before _LayoutElements reads any of them.
            foreach (var (poi, coords) in m_pois)
            {
                coords.SubtractConstantFromY(screenDensity, 20);
            }
        }

        private void _LayoutElements()
        {
            var pointCoords = m_pois[ePoi.ConsLeftArrow];
            CentralDateLayout.SetMargins(pointCoords.X, pointCoords.Y);

            pointCoords = m_pois[ePoi.ConsRightArrow];
            // Turns the anchor's X into its distance from the right edge of the frame. For
            // example, a width of 1080 and X of 980 give a right margin of 100.
            pointCoords.X = m_windowWidth - pointCoords.X;

            CentralDateLayout.SetMargins(right: pointCoords.X);

            //Graph vertical columns
            var imageWidth = Convert.ToInt32(65 * DeviceDisplay.MainDisplayInfo.Density);
            var textWidth = Convert.ToInt32(150 * DeviceDisplay.MainDisplayInfo.Density);

            pointCoords = m_pois[ePoi.CostsScreenChart];
            // Shifts the columns left of the chart anchor by two thirds of the image-plus-text
            // width, plus 40 dp. At density 2: 130 + 300 = 430, 430 / 3 * 2 = 286 in integer math,
            // plus 80, so X = anchor.X - 366.
            var graphColumnsX = (pointCoords.X - (imageWidth + textWidth) / 3 * 2) - Convert.ToInt32(40 * DeviceDisplay.MainDisplayInfo.Density);

            GraphColumnsLayout.SetMargins(graphColumnsX, pointCoords.Y);

            //Spinner layout
            pointCoords = m_pois[ePoi.ConsPeriodSpinner];
            var spinnerX = pointCoords.X;
            var spinnerY = pointCoords.Y;

            pointCoords = m_pois[ePoi.ConsPeriodSwitch];
            var rightMargin = m_windowWidth - pointCoords.X;

            SpinnerLayout.SetMargins(spinnerX, spinnerY, rightMargin);

            //Switch button layout
            var switchWidth = Convert.ToInt32(150 * DeviceDisplay.MainDisplayInfo.Density);
            var switchPadding = Convert.ToInt32(42 * DeviceDisplay.MainDisplayInfo.Density);
            var arrowWidth = Convert.ToInt32(43 * DeviceDisplay.MainDisplayInfo.Density);

            pointCoords = m_pois[ePoi.ConsCurrencySwitch];
            rightMargin = m_windowWidth - pointCoords.X;
            var switchY = pointCoords.Y + switchPadding;

            // This equals the currency switch's X minus the switch width. The box's right edge
            // therefore sits on that anchor, and the box is exactly switchWidth wide.
            var leftMargin = (m_windowWidth - rightMargin - switchWidth);

            pointCoords = m_pois[ePoi.ConsEnergyOrCurrency];
            // Half the horizontal distance between the currency-switch anchor and the
            // energy-or-currency anchor.
            var difference = (m_windowWidth - rightMargin - pointCoords.X) / 2;

            // Puts the arrow's centre midway between the two anchors, measured from the box's left
            // edge. At density 2, with anchors at 1000 and 800: 300 - 100 - 43 = 157.
            var arrowPadding = switchWidth - difference - arrowWidth / 2;

            SwitchArrow.SetPadding(arrowPadding, 0, 0, 0);
            SwitchLayout.SetMargins(leftMargin, switchY, rightMargin);
        }

        public override void OnBackPressed()
        {
            SetResult(Result.Ok);
            base.OnBackPressed();
        }

        protected override bool _IgnoreOperationFailed => true;
        protected override bool _CheckBlockingErrorsOnStart => false;

        public void OnClick(View v)
        {
            OnBackPressed();
        }

        /// <summary>
        /// Layout passes may report a zero size. The listener stays registered until both sizes are
        /// non-zero, and is then removed so the elements are placed only once.
        /// </summary>
        public void OnGlobalLayout()
        {
            m_windowHeight = Frame.Height;
            m_windowWidth = Frame.Width;

            if (m_windowHeight == 0 || m_windowWidth == 0) return;

            Frame.ViewTreeObserver?.RemoveOnGlobalLayoutListener(this);

            _LayoutElements();
        }

        /// <summary>
        /// Each of these properties calls FindViewById on every access; none of them caches its
        /// view.
        /// </summary>
        public ViewGroup MainView => FindViewById<ViewGroup>(Resource.Id.mainView);
        public ViewGroup Frame => FindViewById<ViewGroup>(Resource.Id.frame);
        public ViewGroup SpinnerLayout => FindViewById<ViewGroup>(Resource.Id.spinnerLayout);
        public ViewGroup CentralDateLayout => FindViewById<ViewGroup>(Resource.Id.centralDateLayout);
        public ViewGroup SwitchLayout => FindViewById<ViewGroup>(Resource.Id.switchLayout);
        public ViewGroup GraphColumnsLayout => FindViewById<ViewGroup>(Resource.Id.graphColumnsLayout);
        public ImageView SwitchArrow => FindViewById<ImageView>(Resource.Id.swicthArrow);
    }
}
