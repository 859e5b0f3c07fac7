/*
 * Measures how wide a string renders with a given typeface and size, in raw pixels or in
 * density-independent units. The dp variant divides the pixel result by the display density.
 */
using Android.Graphics;
using Xamarin.Essentials;

namespace BrineNex.Mobile.Infrastructure
{
    public class DrawingHelper
    {
        public static double MeasureTextWidthAsPx(string text, Typeface typeface, float fontSize)
        {
            var paint = new Paint { TextSize = fontSize };
            paint.SetTypeface(typeface);
            var textBounds = new Rect();
            // The width comes from the tight bounding box of the drawn glyphs, so it can differ
            // from the advance width that text layout uses.
            paint.GetTextBounds(text, 0, text.Length, textBounds);
            return textBounds.Width();
        }

        public static double MeasureTextWidthAsDp(string text, Typeface typeface, float fontSize)
        {
            var displayInfo = DeviceDisplay.MainDisplayInfo;
            // Density is pixels per dp: 90 px at density 3 gives 30 dp.
            var scale = displayInfo.Density;
            return MeasureTextWidthAsPx(text, typeface, fontSize) / scale;
        }
    }
}
