/*
 * Extension methods that derive the knob geometry from a HomeZoneFragmentState. SetDimension sizes
 * the state once from the view size and screen density. The other methods derive fixed arc angles,
 * line sizes and bar and shadow radii as fixed multiples of MaxRadAvaible or MaxShadowRadAvaible.
 * The radius methods only have meaningful values after SetDimension has run.
 */
using System;
using UtilsLite;

using BrineNex.Mobile.Infrastructure;
using BrineNex.Mobile.Presentation.DroidViewStates;

namespace BrineNex.Mobile.Knob
{
    public static class HomeZoneFragmentStateHelper
    {
        #region con fattori moltiplicativi

        /// <summary>
        /// Bar radii as multiples of MaxRadAvaible: inner 0.93, middle 1, outer 1.07. The handle
        /// travels on the middle one.
        /// </summary>
        private const double k_innerBarRadWeight = 0.93d;
        private const double k_middleBarRadWeight = 1d;
        private const double k_outerBarRadWeight = 1.07d;

        /// <summary>
        /// Shadow radii as multiples of MaxShadowRadAvaible; the icon radius uses 0.69 of it.
        /// </summary>
        private const double k_innerShadowRad = 1.05d;
        private const double k_innerShadowRadNrs = 0.95d;
        private const double k_outerShadowRad = 1d;

        private const double k_handlerRadWeight = 0.13d;
        private const double k_icondRadWeight = 0.69d;

        /// <summary>
        /// Handle radius in density-independent units, scaled by screen density in SetDimension.
        /// </summary>
        private const int k_minHandlerRad = 22;

        /// <summary>
        /// The arc runs from -220 to 40 degrees, a span of 260 that the knob view uses to map 0..1
        /// onto the arc.
        /// </summary>
        public static double StartAngle(this HomeZoneFragmentState self)
        {
            return -220d;
        }

        public static double EndAngle(this HomeZoneFragmentState self)
        {
            return 40d;
        }

        public static double LinesDistance(this HomeZoneFragmentState self)
        {
            return 2;
        }

        public static float LinesWidth(this HomeZoneFragmentState self)
        {
            return 2;
        }

        public static float LinesWidthNoSensor(this HomeZoneFragmentState self)
        {
            return 2 * 7.5f;
        }

        public static float LinesHalfWidthNoSensor(this HomeZoneFragmentState self)
        {
            return 7.5f;
        }

        public static double LinesDistanceNoSensor(this HomeZoneFragmentState self)
        {
            return 10;
        }

        public static double OuterBarRad(this HomeZoneFragmentState self)
        {
            return self.MaxRadAvaible * k_outerBarRadWeight;
        }

        public static double MiddleBarRad(this HomeZoneFragmentState self)
        {
            return self.MaxRadAvaible * k_middleBarRadWeight;
        }

        public static double InnerBarRad(this HomeZoneFragmentState self)
        {
            return self.MaxRadAvaible * k_innerBarRadWeight;
        }

        public static double OuterShadowRad(this HomeZoneFragmentState self)
        {
            return self.MaxShadowRadAvaible * k_outerShadowRad;
        }

        public static double InnerShadowRad(this HomeZoneFragmentState self)
        {
            return self.MaxShadowRadAvaible * k_innerShadowRad;
        }

        public static double InnerShadowRadNrs(this HomeZoneFragmentState self)
        {
            return self.MaxShadowRadAvaible * k_innerShadowRadNrs;
        }

        public static double IcondRad(this HomeZoneFragmentState self)
        {
            return self.MaxShadowRadAvaible * k_icondRadWeight;
        }

        #endregion

        public static System.Drawing.PointF ViewCenter(this HomeZoneFragmentState self)
        {
            return new System.Drawing.PointF(self.SerializableViewCenter.X, self.SerializableViewCenter.Y);
        }

        /// <summary>
        /// Runs once per state: RunOnce makes later calls return early even if the size changes.
        /// Example: width 1080, height 1800, density 3 gives HandlerRad 66 and maxBarArea 1080 -
        /// 132 = 948. That makes MaxRadAvaible 426.6 and MaxShadowRadAvaible 379.2.
        /// </summary>
        public static void SetDimension(this HomeZoneFragmentState self, float width, float height)
        {
            if (self.RunOnce) {
                return;
            }
            self.RunOnce = true;

            var displayInformation = Xamarin.Essentials.DeviceDisplay.MainDisplayInfo;
            double denstity = displayInformation.Density;
            var minScreen = Math.Min(width, height);
            self.HandlerRad = k_minHandlerRad * denstity;

            double maxBarArea = minScreen - 2 * self.HandlerRad;
            self.MaxRadAvaible = (float)maxBarArea * 0.45f;
            self.MaxShadowRadAvaible = (float)maxBarArea * 0.4f;
            // Fallback when the bar plus handle would not fit in half the width. In the example,
            // 540 is not below 426.6 + 66 = 492.6, so the first radii are kept.
            if ((width * 0.5d) < (self.MaxRadAvaible + self.HandlerRad)) {
                self.MaxRadAvaible = (float)(width * 0.42d - self.HandlerRad);
                self.MaxShadowRadAvaible = (float)(width * 0.38d - self.HandlerRad);
            }

            if (self.SerializableViewCenter == null) {
                self.SerializableViewCenter = new SerializablePointF();
            }
            // The centre is horizontally centred and pushed below mid-height. In the example, y =
            // 990 + 66 = 1056 and CenterOffsetAxeY = 1056 - 900 = 156.
            self.SerializableViewCenter.X = width * 0.5f;
            self.SerializableViewCenter.Y = (float)(height * 0.55f + self.HandlerRad);
            self.CenterOffsetAxeY = self.SerializableViewCenter.Y - height * 0.5f;
        }
    }
}
