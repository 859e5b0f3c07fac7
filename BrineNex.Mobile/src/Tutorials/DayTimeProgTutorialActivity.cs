/*
 * Shows a tutorial overlay for the daily time-program screen. It first fills in hint texts
 * according to plant features and the operating mode. It then reads the anchor points from the
 * "Pois" intent extra and shifts their Y values. After the frame's first non-zero layout, it
 * places the add, remove and add-or-remove hints around the DayPart0 and DayPart1 anchors.
 * _LayoutElements depends on the measured heights and widths of the hint images, so it can only
 * run after that layout pass. A tap on the main view closes the overlay.
 */
using System;
using System.Collections.Generic;
using UtilsLite.Droid;
using Android.App;
using Android.Graphics;
using Android.Net;
using Android.OS;
using Android.Views;
using Android.Widget;
using BrineNex.Common.UnitOfMeasures;
using BrineNex.Mobile.Core;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Entities.Repos;
using BrineNex.Mobile.Infrastructure;
using BrineNex.Mobile.Presentation.Heating.Infrastructure;
using BrineNex.Mobile.Presentation.Tutorials;
using UtilsLite.Patterns;
using Xamarin.Essentials;
using Point = BrineNex.Mobile.Presentation.Tutorials.Coords;

namespace BrineNex.Mobile.Tutorials
{
    [Activity(Theme = "@style/TutorialTheme")]
    public class DayTimeProgTutorialActivity : FragmentActivityBase, ITutorialActivity, View.IOnClickListener, ViewTreeObserver.IOnGlobalLayoutListener
    {
        /// <summary>
        /// Resolved through Injectable and read in OnCreate to choose the flow-offset texts for the
        /// current gateway.
        /// </summary>
        private readonly Injectable<IVirtualZonesHelper> VirtualZonesHelper = new();
        private Dictionary<ePoi, Point> m_pois;

        private int m_windowHeight, m_windowWidth;
        private TextView txtEditStartTime;
        private TextView txtMoveInComfort;
        private TextView txtMoveInComfortSub;
        private TextView txtMoveToEco;
        private TextView txtMoveToEcoSub;
        private TextView txtEditEndTime;

        public override string ScreenName => ScreenClassName._.DayTimeProgTutorial;

        /// <summary>
        /// Must run after SetContentView, since it caches views from the inflated layout. SetText
        /// relies on these fields being set.
        /// </summary>
        private void Bind()
        {
            txtEditStartTime = FindViewById<TextView>(Resource.Id.txtEditStartTime);
            txtMoveInComfort = FindViewById<TextView>(Resource.Id.txtMoveInComfort);
            txtMoveInComfortSub = FindViewById<TextView>(Resource.Id.txtMoveInComfortSub);
            txtMoveToEco = FindViewById<TextView>(Resource.Id.txtMoveToEco);
            txtMoveToEcoSub = FindViewById<TextView>(Resource.Id.txtMoveToEcoSub);
            txtEditEndTime = FindViewById<TextView>(Resource.Id.txtEditEndTime);
        }

        private bool HasExtendedTimeProg()
        {
            // Any failure while reading the plant features, such as a missing record for the
            // current gateway, counts as no extended time program.
            try
            {
                return Database._.PlantFeatures.Get(AppState._.CurrentGatewayId).HasExtendedTimeProg;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private void SetText()
        {
            // An exception here is swallowed, and the texts from the layout file stay as they are.
            try
            {
                if (HasExtendedTimeProg())
                {
                    txtEditStartTime.Text = GetString(Resource.String.Tutorial_Settings_Textstart_V3);
                    txtEditEndTime.Text = GetString(Resource.String.Tutorial_Settings_Textend_V3);
                    txtMoveToEco.Text = GetString(Resource.String.tutorial_8);
                    txtMoveToEcoSub.Text = GetString(Resource.String.tutorial_8_V3);
                    txtMoveInComfort.Text = GetString(Resource.String.tutorial_9);
                    txtMoveInComfortSub.Text = GetString(Resource.String.tutorial_9_V3);
                }
            }
            catch (Exception)
            {
            }
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.day_time_prog_tutorial);
            Bind();
            // SetText runs before the flow-offset check below, so in that mode the four
            // comfort/eco texts are overwritten. The start and end time texts keep whatever
            // SetText gave them.
            SetText();

            FindViewById<ViewGroup>(Resource.Id.mainView).SetOnClickListener(this);
            // With no intent, the texts are still set, but no points are read, no layout listener
            // is registered and the flow-offset texts are skipped.
            if (Intent == null) return;

            var tutorialCoords = Intent.GetStringExtra("Pois");

            m_pois = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<ePoi, Point>>(tutorialCoords);
            _RemoveStatusBarOffset(DeviceDisplay.MainDisplayInfo.Density);

            if (Frame.ViewTreeObserver.IsAlive)
            {
                Frame.ViewTreeObserver.AddOnGlobalLayoutListener(this);
            }

            if (VirtualZonesHelper._.IsOpModeFlowOffsetTemp(AppState._.CurrentGatewayId))
            {
                FindViewById<TextView>(Resource.Id.txtMoveInComfort).Text = GetString(Resource.String.tutorial_9_FOT);
                FindViewById<TextView>(Resource.Id.txtMoveInComfortSub).Text = GetString(Resource.String.tutorial_9_V3_FOT);
                FindViewById<TextView>(Resource.Id.txtMoveToEco).Text = GetString(Resource.String.tutorial_8_FOT);
                FindViewById<TextView>(Resource.Id.txtMoveToEcoSub).Text = GetString(Resource.String.tutorial_8_V3_FOT);
            }
        }

        private void _LayoutElements()
        {
            // Both values are dp and are converted to pixels below. Although named as padding and
            // width, the first becomes the add-or-remove box's width and the second becomes a
            // vertical gap.
            var imgDescriptionVerticalPadding = 100d;
            var imgDescriptionHorizontalWidth = 50d;

            var imgDescriptionVerticalWidth = imgDescriptionVerticalPadding * DeviceDisplay.MainDisplayInfo.Density;
            var imgDescriptionHorizontalHeight = imgDescriptionHorizontalWidth * DeviceDisplay.MainDisplayInfo.Density;

            //Calculate position of add / remove layout
            var horizontalCenter =
                ((m_pois[ePoi.DayPart1].X - m_pois[ePoi.DayPart0].X) / 2) + m_pois[ePoi.DayPart0].X;

            var pointCoords = m_pois[ePoi.DayPart0];

            // Centres the box on that midpoint. At density 2 the box is 200 px wide, so X = 400 -
            // 100 = 300.
            var addRemoveLayoutX = Convert.ToInt32(horizontalCenter - imgDescriptionVerticalWidth / 2);
            // Places the box above DayPart0 by the remove layout's measured height plus the 50 dp
            // gap. With Y 900, a height of 150 and density 2: 900 - 150 - 100 = 650.
            var addRemoveLayoutY = Convert.ToInt32((pointCoords.Y - LytRemove.Height - imgDescriptionHorizontalHeight));
            // Bottom margin measured from the frame's bottom up to the box's top plus the gap.
            // Continuing the example, this is height - 750.
            var addRemoveIntersecionY = m_windowHeight - Convert.ToInt32(addRemoveLayoutY + imgDescriptionHorizontalHeight);

            //Calculate position of right anchor for add layout
            var addAnchorPosition = pointCoords.Y - ImgAdd.Height - ImgAddArrow.Height;
            var addPositionFromBottom = m_windowHeight - pointCoords.Y;

            LytAdd.SetMargins(pointCoords.X, addAnchorPosition, bottom: addPositionFromBottom);

            //Calculate position of right anchor for remove layout
            pointCoords = m_pois[ePoi.DayPart1];
            var removeAnchorPosition = pointCoords.Y - ImgRemove.Height - ImgRemoveArrow.Height;
            var removePositionFromBottom = m_windowHeight - pointCoords.Y;
            // Moves the remove layout left by the image and arrow widths, so its content ends at
            // the DayPart1 X.
            var removeMarginLeft = pointCoords.X - ImgRemove.Width - ImgRemoveArrow.Width;

            LytRemove.SetMargins(removeMarginLeft, removeAnchorPosition, bottom: removePositionFromBottom);
            LytAddOrRemove.SetMargins(addRemoveLayoutX, addRemoveLayoutY, bottom: addRemoveIntersecionY);
        }

        protected override bool _IgnoreOperationFailed => true;

        /// <summary>
        /// Same adjustment as the other tutorials, but with the constant 24 instead of 20. It must
        /// run before _LayoutElements reads the points.
        /// </summary>
        private void _RemoveStatusBarOffset(double screenDensity)
        {
            foreach (var (poi, coords) in m_pois)
            {
                coords.SubtractConstantFromY(screenDensity, 24);
            }
        }

        public void OnClick(View v)
        {
            OnBackPressed();
        }

        public void OnGlobalLayout()
        {
            m_windowHeight = Frame.Height;
            m_windowWidth = Frame.Width;

            // Waits for a layout pass with a real size. The measured view heights used in
            // _LayoutElements are also only valid after layout.
            if (m_windowHeight == 0 || m_windowWidth == 0) return;

            Frame.ViewTreeObserver?.RemoveOnGlobalLayoutListener(this);

            _LayoutElements();
        }

        #region ViewsDefinitions

        /// <summary>
        /// Each of these properties looks its view up again on every access.
        /// </summary>
        private ViewGroup LytAdd => FindViewById<ViewGroup>(Resource.Id.lytAdd);
        private ImageView ImgAdd => FindViewById<ImageView>(Resource.Id.imgAdd);
        private ImageView ImgAddArrow => FindViewById<ImageView>(Resource.Id.imgAddArrow);
        private ViewGroup LytRemove => FindViewById<ViewGroup>(Resource.Id.lytRemove);
        private ImageView ImgRemove => FindViewById<ImageView>(Resource.Id.imgRemove);
        private ImageView ImgRemoveArrow => FindViewById<ImageView>(Resource.Id.imgRemoveArrow);
        private ViewGroup LytAddOrRemove => FindViewById<ViewGroup>(Resource.Id.lytAddOrRemove);

        public ViewGroup Frame => FindViewById<ViewGroup>(Resource.Id.frame);
        #endregion
    }
}
