/*
 * Screen geometry helpers. Coords is a mutable integer point that can be scaled by screen density,
 * and Size is an immutable width and height.
 */
using System;

namespace BrineNex.Mobile.Presentation.Tutorials
{
	public class Coords
	{
		public Coords()
		{
		}

		public Coords(int x, int y)
		{
			X = x;
			Y = y;
		}

		public int X { get; set; }
		public int Y { get; set; }

		public void ScaleWithDensity(double screenDensity)
		{
			// Convert.ToInt32 rounds half to even, so 5 at density 0.5 gives 2, and 3 at density
			// 2.5 gives 8.
			X = Convert.ToInt32(X * screenDensity);
			Y = Convert.ToInt32(Y * screenDensity);
		}

		public void SubtractConstantFromY(double screenDensity, double constant)
		{
			Y -= Convert.ToInt32(constant * screenDensity);
		}
	}

	public class Size
	{
		readonly int m_width;
		readonly int m_height;

		public Size(int width, int height)
		{
			m_width = width;
			m_height = height;
		}

		public int Width
		{
			get { return m_width; }
		}

		public int Height
		{
			get { return m_height; }
		}
	}
}
