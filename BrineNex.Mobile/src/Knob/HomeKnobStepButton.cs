/*
 * Draws a draggable handle on a circular arc and turns touches along that arc into a percentage
 * from 0 to 1. OnDraw turns m_currentPercent into an angle between the StartAngle and EndAngle of
 * KnobParams, places the handle at MiddleBarRad from the view centre, and draws a label, a rotated
 * bitmap or a tooltip depending on KnobHandlerState. OnTouchEvent hit-tests against the handle,
 * updates m_currentPercent from the touch angle and reports it through EventHandler.
 * UpdatePercentValue lets outside code set the value when no drag is in progress. An optional fade
 * animation ping-pongs a counter: _HandleMessage advances it on delayed messages and OnDraw
 * schedules the next one.
 */
using System;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Text;
using Android.Util;
using Android.Views;
using UtilsLite.Droid;
using UtilsLite;
using UtilsLite.Extensions;
using UtilsLite.Patterns;

using BrineNex.Mobile.Infrastructure;
using BrineNex.Mobile.Presentation;
using BrineNex.Mobile.Presentation.Heating;
using BrineNex.Mobile.Knob;
using BrineNex.Mobile.Presentation.DroidViewStates;

namespace BrineNex.Mobile.Knob
{
    public class HomeKnobStepButton : ViewWithState<HomeKnobStepButton.MyState>
    {
        #region paint stuff

        Drawable m_circle;
        Drawable m_cursor;
        Drawable m_textBox;

        #endregion

        /// <summary>
        /// Animation fields kept in _State: AnimationStarted gates the fade, ProgressAnimation runs
        /// 0..k_animationMax and sets paint alpha as 12 times its value, and AnimationDiretion says
        /// which way the next message moves it.
        /// </summary>
        public class MyState
        {
            public bool AnimationStarted { get; set; }
            public int ProgressAnimation { get; set; }
            public eAnimationDirection AnimationDiretion { get; set; }
        }

        /// <summary>
        /// Geometry source read on every draw and touch; it must be assigned before the view is
        /// first drawn or touched.
        /// </summary>
        public HomeZoneFragmentState KnobParams { get; set; }
        public ITextProvider TextProvider { get; set; }
        public IEventHandler EventHandler { get; set; }
        readonly Injectable<IFontManager> FontManager = new Injectable<IFontManager>();
        /// <summary>
        /// Cached by OnDraw and reused by _ShouldIgnoreTouch and _UpdateOnTouch, so touch maths
        /// uses the centre from the most recent draw.
        /// </summary>
        System.Drawing.PointF m_viewCenter;
        /// <summary>
        /// Set while a finger is down on the handle; the tooltip is drawn only when this and
        /// m_toolTipVisible are both true.
        /// </summary>
        bool m_drawTooltip;
        KnobHandlerState m_knobHandlerState;
        eHandleMovementState m_handleMovementState = eHandleMovementState.Hidle;
        bool m_isEnabled = true;
        /// <summary>
        /// Current value in 0..1; the default 0.5 puts the handle halfway along the arc.
        /// </summary>
        double m_currentPercent = 0.5d;
        PauseHandlerDelegate m_pauseHandler;
        /// <summary>
        /// Message id that _HandleMessage accepts; messages with any other id are ignored.
        /// </summary>
        int k_animateMessage = 150;
        /// <summary>
        /// Limits how often OnDraw queues an animation message, so that extra redraws within 40 ms
        /// do not add more ticks.
        /// </summary>
        System.Diagnostics.Stopwatch m_stopwatch = new System.Diagnostics.Stopwatch();
        /// <summary>
        /// Top of the ping-pong range; 20 gives a peak alpha of 12 * 20 = 240.
        /// </summary>
        int k_animationMax = 20;
        bool m_toolTipVisible = false;
        bool m_isHidden = false;

        public enum eHandleMovementState
        {
            Moving,
            Hidle
        }
        public enum eAnimationDirection
        {
            Forward,
            Barckward
        }

        #region metodi ereditati da Knob

        public KnobHandlerState KnobHandlerState { 
            get
            {
               return m_knobHandlerState;
            }
            // Changing the handler state changes what OnDraw paints at the handle, so the view is
            // redrawn.
            set
            {
                m_knobHandlerState = value;
                Invalidate();
            }
        }

        #endregion

        #region i.e. constructors

        public HomeKnobStepButton(Context context) : base(context) { _Init(context); }

        public HomeKnobStepButton(Context context, IAttributeSet attrs) : base(context, attrs) { _Init(context); }

        public HomeKnobStepButton(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { _Init(context); }

        public HomeKnobStepButton(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes) { _Init(context); }

        #endregion

        void _Init(Context context)
        {
            m_circle = _CircleFactory(context);
            m_cursor = _CursorFactory(context);
            m_textBox = _TextBoxFactory(context);

            m_pauseHandler = new PauseHandlerDelegate(_HandleMessage);
        }

        static Drawable _CircleFactory(Context context)
        {
            return DroidResourcesHelper.GetDrawable(Resource.Drawable.knob_image_selected, context.Theme);
        }

        static Drawable _CursorFactory(Context context)
        {
            return DroidResourcesHelper.GetDrawable(Resource.Drawable.knob_image_onoff, context.Theme);
        }

        static Drawable _TextBoxFactory(Context context)
        {
            return DroidResourcesHelper.GetDrawable(Resource.Drawable.knob_image_textbox, context.Theme);
        }

        /// <summary>
        /// One animation tick: moves ProgressAnimation one step in the current direction and
        /// bounces at the ends. Forward from 20 gives 21, which is clamped to 20 and the direction
        /// turns Backward. Backward from 0 gives -1, which is clamped to 0 and the direction turns
        /// Forward. Invalidate then lets OnDraw queue the next tick.
        /// </summary>
        void _HandleMessage(Message obj)
        {
            if (obj.What != k_animateMessage) {
                return;
            }
            if (!_State.AnimationStarted) {
                return;
            }

            var t = _State.ProgressAnimation;
            t = _State.AnimationDiretion == eAnimationDirection.Forward ? t + 1 : t - 1;
            _State.ProgressAnimation = t;

             if (_State.ProgressAnimation < 0) {
                _State.ProgressAnimation = 0;
                _State.AnimationDiretion = eAnimationDirection.Forward;
            }
            if (_State.ProgressAnimation > k_animationMax) {
                _State.ProgressAnimation = k_animationMax;
                _State.AnimationDiretion = eAnimationDirection.Barckward;
            }

            Invalidate();
        }

        protected override void OnDraw(Canvas canvas)
        {
            base.OnDraw(canvas);

            m_viewCenter = KnobParams.ViewCenter();
            var middleBarRad = KnobParams.MiddleBarRad();
            double knobStartAngle = KnobParams.StartAngle();
            double knobEndAngle = KnobParams.EndAngle();
            var knobValue = m_currentPercent;
            // Maps the percentage onto the arc span |end| + |start|; with -220 and 40 the span is
            // 260, so 0.5 gives -220 + 130 = -90 degrees.
            var moduleDegree = knobStartAngle + (Math.Abs(knobEndAngle) + Math.Abs(knobStartAngle)) * knobValue;
            var draggableCirclePosition = PolarPoint.Create(moduleDegree, middleBarRad).ToCartesianRelativeTo(m_viewCenter);

            #region aggiorno la label con il valore

            // The label is computed before the enabled/hidden check. Without a TextProvider it
            // shows the percent with one decimal, e.g. 0.5 becomes "50.0°".
            string drawableText = TextProvider == null ? string.Format("{0:0.0}°", knobValue * 100) : TextProvider.UpdateRequest(knobValue);

            #endregion

            // A disabled or hidden knob draws nothing past the base view and, because it returns
            // here, schedules no further animation ticks.
            if (!m_isEnabled || m_isHidden) {
                return;
            }
            double handlerRad = KnobParams.HandlerRad;
            Paint paint = new Paint(){
                Color = DroidResourcesHelper.GetColor(Resource.Color.dark_text, Application.Context.Theme),
                Alpha = _State.AnimationStarted ? 12 * _State.ProgressAnimation : 255
            };
            PaintHelper.TextSizeFromSp(paint, 14f);
            paint.SetTypeface(FontManager.@_.GetTypeface(BrineNex.Mobile.Infrastructure.eFontTypes.Bold));

            // The cursor image is drawn at 1.5 times the handler radius and the circle at 1 times,
            // both at the same point. The drawable returned by each call is stored back, and a
            // factory is passed with each call.
            m_cursor = m_cursor.DoWithNewInstanceIfDisposed(x => {
                CanvasHelper.DrawVectorImageInscribedInRadius(canvas, x, draggableCirclePosition, handlerRad * 1.5);
            }, () => _CursorFactory(Context));
            m_circle = m_circle.DoWithNewInstanceIfDisposed(x => {
                CanvasHelper.DrawVectorImageInscribedInRadius(canvas, x, draggableCirclePosition, handlerRad);
            }, () => _CircleFactory(Context));
            switch (m_knobHandlerState) {
                case KnobHandlerState.Temperature:
                    CanvasHelper.DrawTextAt(canvas, drawableText, draggableCirclePosition, paint);
                    break;

                // Smaller bold-italic label with a sign. "1.5°" becomes "T +1.5°" and "-2.0°"
                // stays "T -2.0°". Text starting with "0.0" is emptied, so it draws as "T" after
                // the trim.
                case KnobHandlerState.CoolTemperature:
                    PaintHelper.TextSizeFromSp(paint, 11f);
                    paint.SetTypeface(Typeface.Create(Typeface.Default, TypefaceStyle.BoldItalic));

                    if (!drawableText.Contains("-") && !drawableText.StartsWith("0.0")) {
                        drawableText = "+" + drawableText;
                    } else if (drawableText.StartsWith("0.0")) {
                        drawableText = "";
                    }
                    drawableText = "T " + drawableText;

                    CanvasHelper.DrawTextAt(canvas, drawableText.Trim(), draggableCirclePosition, paint);
                    break;

                default:
                    // Other states draw a bitmap rotated by the handle angle plus 90 degrees, so
                    // at 0.5 (-90) it is not rotated. The rotated copy is recycled only when
                    // CreateBitmap returned a new bitmap, and the using block disposes the decoded
                    // source.
                    using (var awesome = BitmapFactory.DecodeResource(Context.Resources, Resource.Drawable.ic_pierone)) {
                        // Rotate code
                        Matrix matrix = new Matrix();
                        matrix.SetRotate((float)(moduleDegree + 90), m_viewCenter.X, m_viewCenter.Y);
                        var bmpsrc = awesome;
                        var DestBitmap = Bitmap.CreateBitmap(bmpsrc, 0, 0, bmpsrc.Width, bmpsrc.Height, matrix, true);
                        Paint loghePaint = new Paint(){
                            Alpha = _State.AnimationStarted ? 12 * _State.ProgressAnimation : 255
                        };
                        CanvasHelper.DrawBitmapCenteredAt(canvas, DestBitmap, draggableCirclePosition, loghePaint);
                        if (DestBitmap != bmpsrc) {
                            DestBitmap.Recycle();
                            DestBitmap.Dispose();
                        }
                    }
                    break;
            }

            if (m_drawTooltip && m_toolTipVisible) {
                // PointF is a struct, so this copy can move upward without shifting the handle
                // position. The box is centred 1.75 handler radii above the handle and sized 2r by
                // 1.5r, and the text sits 0.2r higher.
                var textBoxPosition = draggableCirclePosition;
                textBoxPosition.Y -= (float)handlerRad * 1.75f;

                // Reuses the label paint with its current size and typeface, including the 11sp
                // setting from CoolTemperature, and changes only the colour.
                paint.Color = DroidResourcesHelper.GetColor(Resource.Color.blan_alpha_20, Application.Context.Theme);
                m_textBox = m_textBox.DoWithNewInstanceIfDisposed(x => {
                    CanvasHelper.DrawVectorImageWithSize(canvas, x, textBoxPosition, handlerRad * 2, handlerRad * 1.5);
                }, () => _TextBoxFactory(Context));
                textBoxPosition.Y -= (float)handlerRad * 0.2f;
                CanvasHelper.DrawTextAt(canvas, drawableText, textBoxPosition, paint);
            }

            if (_State.AnimationStarted) {
                // ProgressAnimation is -1 only right after StartAnimation, so the first tick is
                // queued at once. After that a tick is queued only once 40 ms have passed since
                // the last one, and each tick is delivered 50 ms later.
                if (m_stopwatch.ElapsedMilliseconds >= 40 || _State.ProgressAnimation < 0) {
                    m_stopwatch.Stop();
                    m_stopwatch.Reset();
                    m_stopwatch.Start();
                    m_pauseHandler.SendMessageDelayed(k_animateMessage, 50);
                }
            }
        }

        public override bool OnTouchEvent(MotionEvent motionEvent)
        {
            // Every event is consumed (returns true) even when the knob ignores it.
            if (m_isHidden || !m_isEnabled) {
                return true;
            }

            #region distanza massima da ignorare dagli eventi di touch (relativa al knob)

            // At rest, a touch must land within two handler radii of the handle. During a drag the
            // limit grows to MaxRadAvaible, so the finger can stray from the handle without losing
            // it.
            double touchRad = m_handleMovementState == eHandleMovementState.Moving ? KnobParams.MaxRadAvaible : KnobParams.HandlerRad * 2d;

            #endregion

            bool ignoreTouch = _ShouldIgnoreTouch(motionEvent, touchRad);

            #region reagisce all'evento

            switch (motionEvent.Action) {
                // Down only shows the tooltip and does not start Moving, so the first Move must
                // still be within two handler radii.
                case MotionEventActions.Down:
                    if (!ignoreTouch) {
                        _SetTooltipVisibility(true);
                    }
                    break;

                case MotionEventActions.Move:
                    if (!ignoreTouch) {
                        m_handleMovementState = eHandleMovementState.Moving;
                        _UpdateOnTouch(motionEvent);
                        // Both notifications are sent on every accepted Move, so OnStartTracking
                        // fires repeatedly during a drag.
                        EventHandler.OnPercentChanged(m_currentPercent);
                        EventHandler.OnStartTracking();
                    }
                    break;

                // Up, Cancel and any other action end the drag whatever the hit test said: state
                // returns to Hidle, the tooltip hides, and the final percentage is reported with
                // OnEndTracking.
                default:
                    m_handleMovementState = eHandleMovementState.Hidle;
                    _SetTooltipVisibility(false);
                    EventHandler.OnPercentChanged(m_currentPercent);
                    EventHandler.OnEndTracking();
                    break;
            }

            #endregion

            return true;
        }

        /// <summary>
        /// Redraws only when visibility actually changes, so repeated Down events do not cause
        /// extra redraws.
        /// </summary>
        void _SetTooltipVisibility(bool value)
        {
            if (m_drawTooltip == value) {
                return;
            }
            m_drawTooltip = value;
            Invalidate();
        }

        /// <summary>
        /// Rebuilds the handle position with the same angle formula as OnDraw and reports the touch
        /// as outside when its straight-line distance to the handle exceeds touchRad.
        /// </summary>
        bool _ShouldIgnoreTouch(MotionEvent motionEvent, double touchRad)
        {
            #region tutta la circonferenza che posso toccare (relativa al centro della view)

            double roundAreaEndAngle = KnobParams.EndAngle();
            double roundAreaStartAngle = KnobParams.StartAngle();
            #endregion

            #region calcolo la coordinata del cursore del knob

            var moduleDegree = m_currentPercent * (Math.Abs(roundAreaEndAngle) + Math.Abs(roundAreaStartAngle)) + roundAreaStartAngle;
            var middleBarRad = KnobParams.MiddleBarRad();
            System.Drawing.PointF cursorPosition = PolarPoint.Create(moduleDegree, middleBarRad).ToCartesianRelativeTo(m_viewCenter);

            #endregion

            var distance = DrawingService.Distance(new System.Drawing.PointF(motionEvent.GetX(), motionEvent.GetY()), cursorPosition);
            return distance > touchRad;
        }

        /// <summary>
        /// aggiorna in base agli eventi di touch la posizione del cursore del knob
        /// </summary>
        /// <param name="motionEvent"></param>
        void _UpdateOnTouch(MotionEvent motionEvent)
        {
            double roundAreaEndAngle = KnobParams.EndAngle();
            double roundAreaStartAngle = KnobParams.StartAngle();
            var polarEventPoint = DrawingService.ToPolarPointRelativeTo(new System.Drawing.PointF(motionEvent.GetX(), motionEvent.GetY()), m_viewCenter);

            #region dimensiono alle estremita la modulation

            // Angles outside the arc are pinned to the nearest end, so dragging past an end leaves
            // the handle there.
            var moduleDegree = polarEventPoint.Angle;
            if (moduleDegree < roundAreaStartAngle) {
                moduleDegree = roundAreaStartAngle;
            }
            if (moduleDegree > roundAreaEndAngle) {
                moduleDegree = roundAreaEndAngle;
            }

            #endregion

            // Inverse of the OnDraw mapping: an angle of -90 with start -220 and span 260 gives
            // 130 / 260 = 0.5. The following clamps keep the result in 0..1.
            double percentage = (moduleDegree - roundAreaStartAngle) / (Math.Abs(roundAreaEndAngle) + Math.Abs(roundAreaStartAngle));
            percentage = percentage > 1 ? 1 : percentage;
            percentage = percentage < 0 ? 0 : percentage;
            
            m_currentPercent = percentage;
            
            Invalidate();
        }

        #region cursore attivita' del knob

        /// <summary>
        /// The flag lives in m_isEnabled, which OnDraw, OnTouchEvent and UpdatePercentValue all
        /// check.
        /// </summary>
        public override bool Enabled {
            get {
                return m_isEnabled;
            }
            set {
                m_isEnabled = value;
                Invalidate();
            }
        }

        #endregion

        #region Visibilita del tooltip

        public bool ToolTipVisible {
            get {
                return m_toolTipVisible;
            }
            set {
                m_toolTipVisible = value;
                Invalidate();
            }
        }

        #endregion

        #region Animazione del Cursore

        /// <summary>
        /// Does nothing if already running. Starting at -1 makes the next OnDraw queue a tick
        /// immediately, without waiting on the stopwatch.
        /// </summary>
        public void StartAnimation()
        {
            if (_State.AnimationStarted) {
                return;
            }
            _State.AnimationStarted = true;
            _State.ProgressAnimation = -1;
            Invalidate();
        }

        public void StopAnimation()
        {
            _State.AnimationStarted = false;
            _State.ProgressAnimation = 0;
            // Clearing the pause handler drops any queued tick, and AnimationStarted being false
            // makes any tick that still arrives return early.
            m_pauseHandler.Clear();
            Invalidate();
        }

        #endregion

        #region Update Percent

        public void UpdatePercentValue(decimal val)
        {
            // External updates are dropped while the user drags, or while the knob is disabled or
            // hidden, so they cannot pull the handle from under the finger.
            if (m_handleMovementState == eHandleMovementState.Moving || !m_isEnabled || m_isHidden) {
                return;
            }
            m_currentPercent = Convert.ToDouble(val);
            Invalidate();
        }

        /// <summary>
        /// Stores the flag without invalidating, so the change shows at the next redraw.
        /// </summary>
        public void HideKnobStepButton(bool val)
        {
            m_isHidden = val;
        }

        public interface ITextProvider
        {
            string UpdateRequest(double percentage);
        }

        public interface IEventHandler
        {
            void OnPercentChanged(double percent);
            void OnStartTracking();
            void OnEndTracking();
        }

        #endregion
    }
}
