/*
 * Geometry and colour helpers for drawing: degree and radian conversion, point distance, linear
 * colour blending, and conversion of screen points into angle-and-radius form around a centre.
 */
using System;
using System.Drawing;
using Color = Android.Graphics.Color;

namespace BrineNex.Mobile.Infrastructure
{
	public static class DrawingService
	{
		public static double DegToRad(double angle)
		{
			return Math.PI / 180 * angle;
		}

		public static double RadToDeg(this double rad)
		{
			// Same as rad * 180 / π; for example, π gives 180.
			return rad / (Math.PI * 2) * 360;
		}

		public static double Distance(this PointF self, PointF point)
		{
			var	deltaX = Math.Abs(self.X - point.X);
			var deltaY = Math.Abs(self.Y - point.Y);
			return Math.Sqrt(deltaX * deltaX + deltaY * deltaY);
		}

		public static Color MixColorAtPercentage(Color startColor, Color endColor, double percent)
		{
			// Each channel is interpolated linearly; with percent 0.5 and red channels of 0 and
			// 200, red becomes 100.
			if (percent < 0d || percent > 1d)
				throw new Exception("percent has to be between 0 and 1");

			var r = (int) (startColor.R + percent * (endColor.R - startColor.R));
			var g = (int) (startColor.G + percent * (endColor.G - startColor.G));
			var b = (int) (startColor.B + percent * (endColor.B - startColor.B));

			return new Color(r, g, b);
		}

		public static double ToPolarAnlgeWithGivenCenterAt(this PointF self, PointF center)
		{
			// atan2 gets the x offset first, and the result is negated and shifted by -90; a point
			// 10 to the right of the centre gives 0°, and one 10 below it in screen coordinates
			// gives -270°.
			return -Math.Atan2(center.X - self.X, center.Y - self.Y).RadToDeg() + (-90);
		}

		public static PolarPoint ToPolarPointRelativeTo(this PointF self, PointF center)
		{
			var angle = -Math.Atan2(center.X - self.X, center.Y - self.Y).RadToDeg();
			var radius = Math.Sqrt(Math.Pow(center.X - self.X, 2) + Math.Pow(center.Y - self.Y, 2));

			return new PolarPoint(angle + (-90), radius);
		}
	}
}
