/*
 * An immutable angle-in-degrees and radius pair that converts back to a screen point around a
 * given centre.
 */
using System;
using System.Drawing;

namespace BrineNex.Mobile.Infrastructure
{
	public struct PolarPoint
	{
		private readonly double m_angle;
		private readonly double m_radius;

		public double Angle
		{
			get { return m_angle; }
		}

		public double Radius
		{
			get { return m_radius; }
		}

		public PolarPoint(double angle, double radius)
		{
			m_angle = angle;
			m_radius = radius;
		}

		public static PolarPoint Create(double angle, double radius)
		{
			return new PolarPoint(angle, radius);
		}

		/// <summary>
		/// Reverses DrawingService.ToPolarPointRelativeTo: angle 0 lands to the right of the centre
		/// and -270 below it, so a round trip gives back the original point.
		/// </summary>
		public PointF ToCartesianRelativeTo(PointF relative)
		{
			var result = new PointF(relative.X, relative.Y);
			var angle = DrawingService.DegToRad(m_angle);
			result.X += (float)(m_radius * Math.Cos(angle));
			result.Y += (float)(m_radius * Math.Sin(angle));
			return result;
		}
	}
}
