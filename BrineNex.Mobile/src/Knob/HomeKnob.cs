/*
 * Draws a dial on the canvas. It is a run of radial tick lines from the start angle to the end
 * angle, colored along a gradient, plus an optional center cursor bitmap, a circle drawable in the
 * middle and a text label at each end of the arc. All geometry comes from
 * HomeZoneFragmentStateHelper applied to KnobParams, and an IHomeKnob handler is handed the canvas
 * size at the start of every draw. The setters store colors, labels and flags in fields that
 * OnDraw reads; Enabled, SetKnobGradient and the two label setters also call Invalidate.
 * SetHideCursor must run before the label setters, because they blank their label while the hide
 * flag is on.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;
using Android.Views;

using BrineNex.Mobile.Presentation.DroidViewStates;
using UtilsLite;
using UtilsLite.Droid;
using UtilsLite.Extensions;
using UtilsLite.Diagnostics;
using UtilsLite.Patterns;
using BrineNex.Mobile.Infrastructure;
using BrineNex.Common.UnitOfMeasures;
using Application = Android.App.Application;

namespace BrineNex.Mobile.Knob
{
    public class HomeKnob: View
    {
        /// <summary>
        /// Only read in this class. The helpers see whatever a caller or the EventHandler callback
        /// has put here by draw time.
        /// </summary>
        public HomeZoneFragmentState KnobParams { get; set; }
        static readonly ExceptionManagerProxy ms_exceptionManager = new ExceptionManagerProxy(typeof(HomeKnob));
        private Drawable m_circle;
        private string m_leftLabel = string.Empty;
        private string m_rightLabel = string.Empty;
        /// <summary>
        /// Backing field for the Enabled override. It picks gradient colors or disabled colors for
        /// the ticks and decides whether the end labels are drawn.
        /// </summary>
        private bool m_isEnabled = true;
        
        /// <summary>
        /// Its Value supplies the bold typeface for the end labels in OnDraw.
        /// </summary>
        public Injectable<IFontManager> FontManager = new Injectable<IFontManager>();

        public HomeKnob(Context context) : base(context) => _Init(context);

        public HomeKnob(Context context, IAttributeSet attrs) : base(context, attrs) => _Init(context);

        public HomeKnob(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) => _Init(context);

        public HomeKnob(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes)
            : base(context, attrs, defStyleAttr, defStyleRes) => _Init(context);

        void _Init(Context context)
        {
        }

        /// <summary>
        /// Returns impostazioni_circle1 when the no-room-sensor flag is set and
        /// riscaldamento_circle otherwise, both resolved against the context's theme.
        /// </summary>
        static Drawable _CircleFactory(Context context, bool isNoRoomSensor) =>
            isNoRoomSensor
                ? DroidResourcesHelper.GetDrawable(Resource.Drawable.impostazioni_circle1,
                    context.Theme)
                : DroidResourcesHelper.GetDrawable(Resource.Drawable.riscaldamento_circle,
                    context.Theme);

        protected override void OnDraw(Canvas canvas)
        {
            base.OnDraw(canvas);
            // Runs before any KnobParams read, so anything the handler sets from the canvas width
            // and height is used in this same draw.
            EventHandler?.OnKnobParamsEval(canvas.Width, canvas.Height);
            var viewCenter = HomeZoneFragmentStateHelper.ViewCenter(KnobParams);
            var startAngle = HomeZoneFragmentStateHelper.StartAngle(KnobParams);
            var endAngle = HomeZoneFragmentStateHelper.EndAngle(KnobParams);
            // Angular step between ticks; a center cursor switches it to the no-sensor spacing.
            var linesDistance = m_hasCenterCursor ? HomeZoneFragmentStateHelper.LinesDistanceNoSensor(KnobParams) : HomeZoneFragmentStateHelper.LinesDistance(KnobParams);
            var distance = 0.0;
            // With a center cursor, ticks strictly between -95 and -85 degrees are skipped,
            // leaving a gap around -90 where the cursor bitmap sits. Without a cursor no tick is
            // skipped.
            bool IsCursorAtAngle(double angle)
            {
                if (!m_hasCenterCursor)
                    return false;
                return (angle > -95d && angle < -85d);
            }

            // Reaches endAngle only if the steps land on it exactly. For example, start -220, end
            // 40 and step 10 give 27 ticks while distance runs 0, 10, …, 260.
            for (var angle = startAngle; angle <= endAngle; angle += linesDistance)
            {
                var linesWidth = HomeZoneFragmentStateHelper.LinesWidth(KnobParams);
                if (m_hasCenterCursor)
                {
                    // With a cursor, the two end ticks and the ticks at exactly -100 and -80
                    // degrees get the half width; every other tick gets the full no-sensor width.
                    if (angle == startAngle || angle == endAngle || angle == -100d || angle == -80d)
                    {
                        linesWidth = HomeZoneFragmentStateHelper.LinesHalfWidthNoSensor(KnobParams);
                    }
                    else
                    {
                        linesWidth = HomeZoneFragmentStateHelper.LinesWidthNoSensor(KnobParams); 
                    }
                }
                
            
                // Fraction of the arc covered so far, from 0 at the first tick to 1 at a tick on
                // endAngle. With a 260-degree span, the tick at distance 130 gets 0.5, so its
                // color is halfway between the two ends.
                var percentage = distance / Math.Abs(startAngle - endAngle);
                var innerPoint = PolarPoint.Create(angle, HomeZoneFragmentStateHelper.InnerBarRad(KnobParams)).ToCartesianRelativeTo(viewCenter);
                var outerPoint = PolarPoint.Create(angle, HomeZoneFragmentStateHelper.OuterBarRad(KnobParams)).ToCartesianRelativeTo(viewCenter);
                // Fixed spot at -90 degrees, 5 units beyond the midpoint between the inner and
                // outer bar radii. The cursor bitmap is centered here.
                var migliaPoint = PolarPoint.Create(-90d, 5+HomeZoneFragmentStateHelper.InnerBarRad(KnobParams) + (HomeZoneFragmentStateHelper.OuterBarRad(KnobParams) - HomeZoneFragmentStateHelper.InnerBarRad(KnobParams)) / 2).ToCartesianRelativeTo(viewCenter);

                // Enabled ticks blend the colors from SetKnobGradient; disabled ticks blend the
                // knob_start_disabled and knob_end_disabled theme colors. The paint is disposed at
                // the end of each iteration.
                using var linesPaint = m_isEnabled
                    ? new Paint
                    {
                        Color = DrawingService.MixColorAtPercentage(
                            m_startKnobGradientColor,
                            m_endKnobGradientColor,
                            percentage),
                        AntiAlias = true,
                        StrokeWidth = linesWidth
                    }
                    : new Paint
                    {
                        Color = DrawingService.MixColorAtPercentage(
                            DroidResourcesHelper.GetColor(Resource.Color.knob_start_disabled, Application.Context.Theme),
                            DroidResourcesHelper.GetColor(Resource.Color.knob_end_disabled, Application.Context.Theme),
                            percentage),
                        AntiAlias = true,
                        StrokeWidth = linesWidth
                    };
                if (!m_hideDraw)
                {
                    if (!IsCursorAtAngle(angle))
                    {
                        canvas.DrawLine(innerPoint, outerPoint, linesPaint);
                    }
                }
                
                if (!m_hideDraw && m_hasCenterCursor)
                {
                    // The cursor bitmap is scaled to a square as wide as the band between the
                    // inner and outer radii, then centered on migliaPoint. Both bitmaps are
                    // disposed when the iteration ends.
                    using var cursorBmp = BitmapFactory.DecodeResource(
                        Context.Resources,
                        Resource.Drawable.riscaldamento_lines_center);
                    var miglaSize = (int)(HomeZoneFragmentStateHelper.OuterBarRad(KnobParams) - HomeZoneFragmentStateHelper.InnerBarRad(KnobParams));
                    using var bmpScaled = Bitmap.CreateScaledBitmap(cursorBmp, miglaSize, miglaSize, true);
                    canvas.DrawBitmapCenteredAt(bmpScaled, migliaPoint);
                }
                distance += linesDistance;
            }
            // Rebuilt on every draw from the current no-room-sensor flag. It is drawn inscribed in
            // the inner shadow radius, using the Nrs variant when that flag is set.
            // DoWithNewInstanceIfDisposed is given the factory for a fresh instance, and its
            // result replaces m_circle.
            m_circle = _CircleFactory(Context, m_isNoRoomSensor);
            m_circle = m_circle.DoWithNewInstanceIfDisposed(
                x => canvas.DrawVectorImageInscribedInRadius(
                    x,
                    viewCenter,
                    m_isNoRoomSensor
                        ? HomeZoneFragmentStateHelper.InnerShadowRadNrs(KnobParams)
                        : HomeZoneFragmentStateHelper.InnerShadowRad(KnobParams)),
                () => _CircleFactory(Context, m_isNoRoomSensor));

            using var textPaint = new Paint
            {
                Color = DroidResourcesHelper.GetColor(Resource.Color.knob_unit_label, Application.Context.Theme),
            };
            // Labels use 13 sp bold in the knob_unit_label color.
            textPaint.TextSizeFromSp(13);
            textPaint.SetTypeface(FontManager.Value.GetTypeface(eFontTypes.Bold));
            // Labels appear only while enabled. Each sits 2 degrees past its end of the arc on the
            // middle bar radius; the left label is anchored by its top-left corner and the right
            // by its top-right.
            if (Enabled)
            {
                canvas.DrawTextWithTopLeftCorner(
                    m_leftLabel,
                    PolarPoint.Create(startAngle - 2, HomeZoneFragmentStateHelper.MiddleBarRad(KnobParams)).ToCartesianRelativeTo(viewCenter),
                    textPaint);
                canvas.DrawTextWithTopRightCorner(
                    m_rightLabel,
                    PolarPoint.Create(endAngle + 2, HomeZoneFragmentStateHelper.MiddleBarRad(KnobParams)).ToCartesianRelativeTo(viewCenter),
                    textPaint);
            }
        }

        /// <summary>
        /// Keeps its own field rather than the base View state. Setting it redraws with gradient or
        /// disabled colors and shows or hides the end labels.
        /// </summary>
        public override bool Enabled
        {
            get => m_isEnabled;
            set
            {
                m_isEnabled = value;
                Invalidate();
            }
        }

        public void SetUnitLabel(string leftLabel)
        {
            // The hide flag is read at call time. A label set while hidden stays empty after
            // SetHideCursor(false) until it is set again.
            m_leftLabel = m_hideDraw ? string.Empty : leftLabel;
            Invalidate();
        }

        public void SetTemperatureLabel(string rightLabel)
        {
            // Same rule as the left label: blank while the hide flag is on.
            m_rightLabel = m_hideDraw ? string.Empty : rightLabel;
            Invalidate();
        }


        /// <summary>
        /// Callback that gives the view's owner the canvas width and height at the start of each
        /// OnDraw.
        /// </summary>
        public interface IHomeKnob
        {
            void OnKnobParamsEval(float witdth, float height);
        }

        public IHomeKnob EventHandler;

        Android.Graphics.Color m_startKnobGradientColor;
        Android.Graphics.Color m_endKnobGradientColor;

        /// <summary>
        /// Colors for the first and last tick; OnDraw blends between them by arc percentage.
        /// </summary>
        public void SetKnobGradient(Android.Graphics.Color startColor, Android.Graphics.Color endColor)
        {
            m_startKnobGradientColor = startColor;
            m_endKnobGradientColor = endColor;
            Invalidate();
        }

        bool m_hasCenterCursor;
       
        /// <summary>
        /// Switches OnDraw to the no-sensor spacing and widths, the gap near -90 and the cursor
        /// bitmap. The flag is read on the next draw.
        /// </summary>
        public void SetHasCenterCursor(bool hasCenterCursor)
        {
            m_hasCenterCursor = hasCenterCursor;
        }

        private bool m_hideDraw;

        /// <summary>
        /// Hides ticks and cursor on the next draw, and makes later label setters store empty text.
        /// </summary>
        public void SetHideCursor(bool hide)
        {
            m_hideDraw = hide;
        }

        private bool m_isNoRoomSensor;

        /// <summary>
        /// Chooses the circle drawable and its radius on the next draw.
        /// </summary>
        public void SetIsNoRoomSensor(bool isNoRoomSensor)
        {
            m_isNoRoomSensor = isNoRoomSensor;
        }
    }
}
