/*
 * Sets a Paint's text size from a scale-independent pixel value, converted using the current
 * display metrics.
 */
using Android.App;
using Android.Graphics;
using Android.Util;

namespace BrineNex.Mobile.Infrastructure
{
	public static class PaintHelper
	{
		public static void TextSizeFromSp(this Paint self, float spSize)
		{
			self.TextSize = (int) TypedValue.ApplyDimension(ComplexUnitType.Sp, spSize, Application.Context.Resources.DisplayMetrics);
		}
	}
}
