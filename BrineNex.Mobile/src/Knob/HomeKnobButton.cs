/*
 * Draws a circular dial whose handle sits on an arc between two angles taken from KnobParams, and
 * lets the user drag the handle to set a fraction. OnTouchEvent turns touches near the handle into
 * a new m_percent through _UpdateOnTouch and reports it through IEventHandler. UpdatePercentValue
 * lets callers move the handle while no drag is running. OnDraw paints the bar segment between the
 * old and the current percent, the handle, its label and an optional tooltip. A pulsing label
 * animation runs as a loop: OnDraw queues a message, _HandleMessage steps a counter and
 * invalidates, and the redraw queues the next message.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Util;
using Android.Views;
using BrineNex.Mobile.Infrastructure;
using BrineNex.Mobile.Presentation.DroidViewStates;
using UtilsLite;
using UtilsLite.Droid;
using UtilsLite.Extensions;
using UtilsLite.Patterns;
using Math = System.Math;
using PointF = System.Drawing.PointF;

namespace BrineNex.Mobile.Knob
{
    public class HomeKnobButton : ViewWithState<HomeKnobButton.MyState>
    {
        #region Property and Field

        /// <summary>
        /// Animation state reached through _State: a counter that _HandleMessage moves one step per
        /// message between 0 and k_animationMax, and the direction it is moving.
        /// </summary>
        public class MyState
        {
            public bool AnimationStarted { get; set; }
            public int ProgressAnimation { get; set; }
            public eAnimationDirection AnimationDiretion { get; set; }
        }

        /// <summary>
        /// Supplies the center, radii and angles. OnDraw and the touch helpers dereference it
        /// directly, so it must be set before the view is first drawn or touched.
        /// </summary>
        public HomeZoneFragmentState KnobParams { get; set; }
        public IEventHandler EventHandler { get; set; }
        public ITextProvider TextProvider { get; set; }
        /// <summary>
        /// Chooses which direction of change fills the bar between m_oldPercent and m_percent. It
        /// only applies while m_useSolidBarFill is true.
        /// </summary>
        public eSolidBarFillType SolidBarFill { get; set; } = eSolidBarFillType.Clockwise;

        private bool m_isEnabled = true;

        private double m_percent;
        /// <summary>
        /// Baseline set by SetOldState. The filled bar spans from this value to m_percent.
        /// </summary>
        private double m_oldPercent;
        private Android.Graphics.Color m_startKnobGradientColor = Android.Graphics.Color.Yellow;
        private Android.Graphics.Color m_endKnobGradientColor = Android.Graphics.Color.Red;
        /// <summary>
        /// Assigned only in OnDraw and reused by the touch hit tests, so touch handling relies on
        /// at least one draw having happened.
        /// </summary>
        private PointF m_viewCenter;
        private Drawable m_circle;
        public readonly Injectable<IFontManager> FontManager = new Injectable<IFontManager>();
        /// <summary>
        /// True during a drag. It blocks UpdatePercentValue and widens the touch radius to
        /// MaxRadAvaible.
        /// </summary>
        private bool m_buttonMoving;
        private bool m_isTooltipVisible;
        private bool m_useSolidBarFill = true;
        private Drawable m_textBox;
        private Drawable m_cursor;
        private PauseHandlerDelegate m_pauseHandler;

        /// <summary>
        /// Message code for animation steps. Half of it is also passed as the second argument when
        /// a step is scheduled.
        /// </summary>
        private readonly int k_animateMessage = 100;
        /// <summary>
        /// Top of the animation counter; multiplied by 12, it gives the peak label alpha of 240.
        /// </summary>
        private readonly int k_animationMax = 20;
        /// <summary>
        /// Times the gap since the last scheduled step, so OnDraw queues at most one step per 40 ms
        /// of drawing.
        /// </summary>
        private readonly Stopwatch m_stopwatch = new Stopwatch();

        #endregion

        public HomeKnobButton(Context context) :
            base(context)
        {
            _Init(context);
        }

        public HomeKnobButton(Context context, IAttributeSet attrs) :
            base(context, attrs)
        {
            _Init(context);
        }

        public HomeKnobButton(Context context, IAttributeSet attrs, int defStyleAttr) :
            base(context, attrs, defStyleAttr)
        {
            _Init(context);
        }

        public HomeKnobButton(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) :
            base(context, attrs, defStyleAttr, defStyleRes)
        {
            _Init(context);
        }

        /// <inheritdoc />
        public void UpdatePercentValue(decimal percent)
        {
            // Outside updates are dropped during a drag, so a model update does not move the
            // handle away from the user's finger. They are also dropped while the dial is
            // disabled.
            if (m_buttonMoving || !m_isEnabled)
            {
                return;
            }

            // No clamping is applied here: a value above 1 or below 0 places the handle beyond the
            // ends of the arc.
            m_percent = Convert.ToDouble(percent);
            Invalidate();
        }

        public void SetOldState(decimal oldPercent)
        {
            // Stored without a redraw; the new baseline takes effect at the next OnDraw.
            m_oldPercent = Convert.ToDouble(oldPercent);
        }

        #region Private

        private void _Init(Context context)
        {
            m_circle = _CircleFactory(context);
            m_cursor = _CursorFactory(context);
            m_textBox = _TextBoxFactory(context);
            m_pauseHandler = new PauseHandlerDelegate(_HandleMessage, null);
        }

        private static Drawable _CircleFactory(Context context)
        {
            return DroidResourcesHelper.GetDrawable(Resource.Drawable.user_greem_progress_handler_100, context.Theme);
        }

        private static Drawable _CursorFactory(Context context)
        {
            return DroidResourcesHelper.GetDrawable(Resource.Drawable.flame__1_, context.Theme);
        }

        private static Drawable _TextBoxFactory(Context context)
        {
            return DroidResourcesHelper.GetDrawable(Resource.Drawable.control_tooltip, context.Theme);
        }

        private void _HandleMessage(Message obj)
        {
            if (obj.What != k_animateMessage)
            {
                return;
            }

            // Steps that arrive after StopAnimation are ignored.
            if (!_State.AnimationStarted)
            {
                return;
            }

            var value = _State.ProgressAnimation;
            // The counter bounces between the limits. From 20, a Forward step gives 21, which is
            // clamped back to 20 and reversed, so each end value is held for two steps.
            value = _State.AnimationDiretion == eAnimationDirection.Forward ? ++value : --value;
            _State.ProgressAnimation = value;

            if (_State.ProgressAnimation < 0)
            {
                _State.ProgressAnimation = 0;
                _State.AnimationDiretion = eAnimationDirection.Forward;
            }

            if (_State.ProgressAnimation > k_animationMax)
            {
                _State.ProgressAnimation = k_animationMax;
                _State.AnimationDiretion = eAnimationDirection.Barckward;
            }

            // This redraw lets OnDraw queue the next step, which keeps the loop running.
            Invalidate();
        }

        protected override void OnDraw(Canvas canvas)
        {
            base.OnDraw(canvas);

            m_viewCenter = KnobParams.ViewCenter();
            var middleBarRad = KnobParams.MiddleBarRad();
            var startAngle = KnobParams.StartAngle();
            var endAngle = KnobParams.EndAngle();
            // Maps a fraction onto the arc using |end|+|start| as the span. With a start of -220
            // and an end of 40, the span is 260, so 0.25 lands at -155 degrees. oldValue maps the
            // baseline the same way.
            var value = startAngle + (Math.Abs(endAngle) + Math.Abs(startAngle)) * m_percent;
            var oldValue = startAngle + (Math.Abs(endAngle) + Math.Abs(startAngle)) * m_oldPercent;
            var draggableCirclePosition = PolarPoint.Create(value, middleBarRad).ToCartesianRelativeTo(m_viewCenter);
            // Without a provider, the label is percent*100 to one decimal plus a degree sign:
            // 0.425 gives "42.5°".
            var percentageStr = TextProvider == null ?
                $"{m_percent * 100:0.0}°" :
                TextProvider.UpdateRequest(m_percent);

            int[] gradientColors = {m_startKnobGradientColor.GetHashCode(), m_endKnobGradientColor.GetHashCode()};
            float[] xPositions = {0.15f ,0.85f};
            
            // The sweep goes from the start colour at 15% of the circle to the end colour at 85%,
            // and the matrix turns the gradient 90 degrees about the view center.
            var sweepGradient = new SweepGradient(m_viewCenter.X, m_viewCenter.Y, gradientColors, xPositions);
            var rotationMatrix = new Matrix();
            rotationMatrix.SetRotate(90f, m_viewCenter.X, m_viewCenter.Y);
            sweepGradient.SetLocalMatrix(rotationMatrix);
            
            // The stroke width equals the gap between the inner and outer bar radii, so an arc
            // drawn on the middle radius fills the ring.
            var paint = new Paint
            {
                StrokeWidth = (float) Math.Abs(KnobParams.InnerBarRad() - KnobParams.OuterBarRad()),
                Flags = PaintFlags.AntiAlias,
            };
            paint.SetStyle(Paint.Style.Stroke);
            paint.SetShader(sweepGradient);

            // A disabled dial stops here, so no bar, handle or label is drawn.
            if (!m_isEnabled)
            {
                return;
            }

            // The segment is drawn only when the change matches SolidBarFill: Clockwise needs a
            // percent above the baseline and Counterclockwise one below it. Equal values draw no
            // segment.
            if (m_useSolidBarFill &&
                SolidBarFill == eSolidBarFillType.Clockwise && m_percent > m_oldPercent)
            {
                canvas.DrawArc(m_viewCenter, (float) middleBarRad, (float) oldValue, (float) value, paint);
            }

            if (m_useSolidBarFill &&
                SolidBarFill == eSolidBarFillType.Counterclockwise && m_percent < m_oldPercent)
            {
                canvas.DrawArc(m_viewCenter, (float) middleBarRad, (float) oldValue, (float) value, paint);
            }

            var handlerRad = KnobParams.HandlerRad;
            // The label alpha follows the counter: 0 to 20 times 12 gives 0 to 240. Without an
            // animation, the label is fully opaque at 255.
            var paintText = new Paint
            {
                Color =  DroidResourcesHelper.GetColor(Resource.Color.textColorTitlePrimary, Application.Context.Theme),
                Alpha =  _State.AnimationStarted? _State.ProgressAnimation * 12 : 255
            };
            paintText.TextSizeFromSp(14f);
            paintText.SetTypeface(FontManager.@_.GetTypeface(eFontTypes.Bold));
            // The cursor is drawn at 1.5 handler radii, then the circle at one radius on top of
            // it, then the label over both. Each drawable field is reassigned from the helper's
            // result, with the factory supplying a replacement instance.
            m_cursor = m_cursor.DoWithNewInstanceIfDisposed(x =>
            {
                canvas.DrawVectorImageInscribedInRadius(x, draggableCirclePosition, handlerRad * 1.5);
            }, () => _CursorFactory(Context));

            m_circle = m_circle.DoWithNewInstanceIfDisposed(x =>
            {
                canvas.DrawVectorImageInscribedInRadius(x, draggableCirclePosition, handlerRad);
            }, () => _CircleFactory(Context));
            canvas.DrawTextAt(percentageStr, draggableCirclePosition, paintText);

            if (m_isTooltipVisible)
            {
                // The tooltip box sits 1.75 handler radii above the handle and measures 2 radii
                // wide by 1.5 high. Its accent-coloured text is drawn 0.2 radii higher than the
                // box position.
                var textBoxPosition = draggableCirclePosition;
                textBoxPosition.Y -= (float) handlerRad * 1.75f;

                paintText.Color = DroidResourcesHelper.GetColor(Resource.Color.colorAccent, Application.Context.Theme);
                m_textBox = m_textBox.DoWithNewInstanceIfDisposed(x =>
                {
                    canvas.DrawVectorImageWithSize(x, textBoxPosition, handlerRad * 2, handlerRad * 1.5);
                }, () => _TextBoxFactory(Context));

                textBoxPosition.Y -= (float) handlerRad * 0.2f;

                canvas.DrawTextAt(percentageStr, textBoxPosition, paintText);
            }

            if (!_State.AnimationStarted)
            {
                return;
            }

            // A step is queued only after 40 ms have passed since the last one, or right after
            // StartAnimation. In that case the counter of -1 triggers the first queue even though
            // the stopwatch has not run yet.
            if (m_stopwatch.ElapsedMilliseconds >= 40 ||
                _State.ProgressAnimation < 0)
            {
                m_stopwatch.Stop();
                m_stopwatch.Reset();
                m_stopwatch.Start();
                m_pauseHandler.SendMessageDelayed(k_animateMessage, k_animateMessage / 2);
            }
        }

        public override bool OnTouchEvent(MotionEvent motionEvent)
        {
            // A disabled dial ends any drag in progress and ignores touches.
            if (!m_isEnabled)
            {
                _setTooltipVisibility(false);
                if (m_buttonMoving)
                {
                    _SetButtonMoving(false);
                }

                return false;
            }

            // Hit radius: twice the handler radius when idle, all of MaxRadAvaible during a drag
            // so the finger may leave the handle, and just the handler radius when locked.
            var rad = m_buttonMoving ? KnobParams.MaxRadAvaible : KnobParams.HandlerRad * 2;
            if (IsLocked) rad = KnobParams.HandlerRad;
            var shouldIgnore = _ShouldIgnoreTouch(motionEvent, rad);

            // A locked dial consumes touches on the handle and only reports them through
            // OnLockedTouch, with no drag and no change in percent.
            if (IsLocked && !shouldIgnore)
            {
                EventHandler?.OnLockedTouch();
                return true;
            }

            switch (motionEvent.Action)
            {
                case MotionEventActions.Down:
                {
                    // The tooltip appears only when the press lands within the hit radius of the
                    // handle.
                    if (!shouldIgnore)
                    {
                        _setTooltipVisibility(true);
                    }

                    break;
                }

                case MotionEventActions.Move:
                {
                    // If moving then listen anywhere on the view else limit area 
                    // to sensible proportion around current handle.
                    if (!shouldIgnore)
                    {
                        // Every accepted move reports the new fraction and calls
                        // _SetButtonMoving(true), so OnStartTracking fires on each move, not only
                        // on the first one.
                        _UpdateOnTouch(motionEvent);
                        EventHandler?.OnPercentChanged(m_percent,eHandleMovementType.Moving);
                        _SetButtonMoving(true);
                    }

                    break;
                }

                default:
                {
                    // Up, Cancel and any other action end the touch: the tooltip is hidden, the
                    // percent is reported as Hidle and OnEndTracking is raised, even if no drag
                    // took place.
                    _setTooltipVisibility(false);
                    EventHandler?.OnPercentChanged(m_percent,eHandleMovementType.Hidle);
                    _SetButtonMoving(false);
                    break;
                }
            }

            // Every event is reported as handled while the dial is enabled.
            return true;
        }

        private void _setTooltipVisibility(bool value)
        {
            // Redraws only when the visibility actually changes.
            if (m_isTooltipVisible == value)
            {
                return;
            }

            m_isTooltipVisible = value;
            Invalidate();
        }

        private void _SetButtonMoving(bool isMoving)
        {
            m_buttonMoving = isMoving;
            if (isMoving)
                EventHandler?.OnStartTracking();
            else
                EventHandler?.OnEndTracking();
        }

        private bool _ShouldIgnoreTouch(MotionEvent motionEvent, double touchRad)
        {
            var endAngle = KnobParams.EndAngle();
            var startAngle = KnobParams.StartAngle();
            // Uses the same angle mapping as OnDraw, so the hit test compares the touch against
            // the point where the handle was drawn.
            var percent = m_percent * (Math.Abs(endAngle) + Math.Abs(startAngle)) + startAngle;
            var middleBarRad = KnobParams.MiddleBarRad();
            var currentHandlePosition =
                PolarPoint.Create(percent, middleBarRad).ToCartesianRelativeTo(m_viewCenter);
            var diff = DrawingService.Distance(new PointF(motionEvent.GetX(), motionEvent.GetY()), currentHandlePosition);
            return diff > touchRad;
        }

        private void _UpdateOnTouch(MotionEvent motionEvent)
        {
            var endAngle = KnobParams.EndAngle();
            var startAngle = KnobParams.StartAngle();
            // Takes the polar angle of the touch around the center and clamps it to the arc. With
            // a start of -220 and an end of 40, a touch at -90 gives 130/260 = 0.5.
            var angle = DrawingService.ToPolarAnlgeWithGivenCenterAt(
                new PointF(motionEvent.GetX(), motionEvent.GetY()), m_viewCenter);

            if (angle < startAngle)
            {
                angle = startAngle;
            }

            if (angle > endAngle)
            {
                angle = endAngle;
            }

            m_percent = (angle - startAngle) / (Math.Abs(endAngle) + Math.Abs(startAngle));
            Invalidate();
        }

        #endregion Private

        /// <inheritdoc />
        public override bool Enabled
        {
            // Backed by a private flag that OnDraw, OnTouchEvent and UpdatePercentValue check;
            // setting it redraws the view.
            get { return m_isEnabled; }
            set
            {
                m_isEnabled = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Read only in OnTouchEvent; changing it does not trigger a redraw.
        /// </summary>
        public bool IsLocked { get; set; }

        public void StartAnimation()
        {
            // Repeat calls while the animation runs are ignored, so no second chain of messages
            // starts.
            if (_State.AnimationStarted)
            {
                return;
            }

            _State.AnimationStarted = true;
            // A counter of -1 makes the next OnDraw queue a step at once, without waiting for the
            // stopwatch.
            _State.ProgressAnimation = -1;
            Invalidate();
        }

        public void StopAnimation()
        {
            _State.AnimationStarted = false;
            _State.ProgressAnimation = 0;
            // Removes queued messages, so a pending step cannot restart the pulse.
            m_pauseHandler.Clear();
            Invalidate();
        }

        public void SetUseSolidBarFill(bool useSolidBarFill)
        {
            m_useSolidBarFill = useSolidBarFill;
            Invalidate();
        }

        public void SetKnobGradient(Android.Graphics.Color startColor, Android.Graphics.Color endColor)
        {
            m_startKnobGradientColor = startColor;
            m_endKnobGradientColor = endColor;
            Invalidate();
        }

        #region Interface

        /// <summary>
        /// Callbacks raised from OnTouchEvent. OnPercentChanged receives m_percent tagged Moving
        /// during a drag and Hidle when the touch ends.
        /// </summary>
        public interface IEventHandler
        {
            void OnPercentChanged(double percent, eHandleMovementType movementType);
            void OnStartTracking();
            void OnEndTracking();
            void OnLockedTouch();
        }

        /// <summary>
        /// Builds the handle label from the current fraction; when it is absent, OnDraw uses its
        /// own degree format.
        /// </summary>
        public interface ITextProvider
        {
            string UpdateRequest(double percentage);
        }

        public enum eSolidBarFillType
        {
            Clockwise,
            Counterclockwise
        }

        public enum eHandleMovementType
        {
            Moving,
            Hidle
        }

        public enum eAnimationDirection
        {
            Forward,
            Barckward
        }

        #endregion
    }
}
