/*
 * Draws a single eco icon on the dial's icon radius, choosing a grey or coloured drawable by the
 * eco flag. The icon's place on a fixed arc from -220 to 40 degrees comes from a fraction set by
 * SetEcoIconPosition, using the same mapping the dial handle uses. Until a position is set,
 * nothing is drawn. Each setter stores its value and requests a redraw.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;
using BrineNex.Mobile.Infrastructure;
using BrineNex.Mobile.Presentation.DroidViewStates;

namespace BrineNex.Mobile.Knob
{
    public class HomeKnobIcons : View
    {
        public HomeZoneFragmentState KnobParams { get; set; }
        private int m_homeEco;
        private int m_homeEco_on;
        private bool m_isEco;
        /// <summary>
        /// Stays null until SetEcoIconPosition is called, which keeps OnDraw from drawing the icon.
        /// </summary>
        private decimal? m_ecoIconPosition;
        private int m_angleStart;
        private int m_angleEnd;

        protected HomeKnobIcons(IntPtr javaReference, JniHandleOwnership transfer) :
            base(javaReference, transfer)
        {
        }

        public HomeKnobIcons(Context context) : 
            base(context)
        {
            _Init();
        }

        public HomeKnobIcons(Context context, IAttributeSet attrs) : 
            base(context, attrs)
        {
            _Init();
        }

        public HomeKnobIcons(Context context, IAttributeSet attrs, int defStyleAttr) : 
            base(context, attrs, defStyleAttr)
        {
            _Init();
        }

        public HomeKnobIcons(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : 
            base(context, attrs, defStyleAttr, defStyleRes)
        {
            _Init();
        }

        private void _Init()
        {
            m_homeEco = Resource.Drawable.eco_gray;
            m_homeEco_on = Resource.Drawable.eco;
            // The arc spans |40|+|-220| = 260 degrees.
            m_angleStart = -220;
            m_angleEnd = 40;
        }

        protected override void OnDraw(Canvas canvas)
        {
            base.OnDraw(canvas);

            var center = KnobParams.ViewCenter();

            if (m_ecoIconPosition != null)
            {
                var imageId = m_isEco ? m_homeEco_on : m_homeEco;
                // The bitmap is decoded again on every draw; the scaled copy is disposed after drawing.
                using (var originalBitmap = BitmapFactory.DecodeResource(Context.Resources, imageId))
                {
                    var imagePosition = Convert.ToDouble(m_ecoIconPosition);
                    var middleBarRad = KnobParams.IcondRad();
                    // A position of 0.5 gives -220 + 260*0.5 = -90 degrees.
                    var value = m_angleStart + (Math.Abs(m_angleEnd) + Math.Abs(m_angleStart)) * imagePosition;
                    // The icon is a square 20% of MaxRadAvaible on each side, so a radius of 300
                    // gives 60 pixels.
                    var size = (int) (KnobParams.MaxRadAvaible * 0.2);
                    using (var resizeImg = Bitmap.CreateScaledBitmap(originalBitmap, size, size, true))
                    {
                        canvas.DrawBitmapCenteredAt(resizeImg,
                            PolarPoint.Create(value, middleBarRad).ToCartesianRelativeTo(center));
                    }
                }
            }
        }

        public void SetEcoIconPosition(decimal percent)
        {
            // No clamping is applied; a value outside 0 to 1 places the icon beyond the arc ends.
            m_ecoIconPosition = percent;
            Invalidate();
        }

        public void SetIsEco(bool isEco)
        {
            m_isEco = isEco;
            Invalidate();
        }
    }
}
