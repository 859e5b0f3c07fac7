/*
 * Canvas extension methods that place bitmaps, vector drawables, text, lines and arcs from a
 * center or corner point rather than from Android's native coordinates. Each method converts its
 * anchor into the top-left, bounds, baseline or sweep form that Canvas or Drawable expects, then
 * draws at once. None of them keeps state.
 */
using Android.Graphics;
using Android.Graphics.Drawables;
using PointF = System.Drawing.PointF;
using Point = Android.Graphics.Point;
using Bitmap = Android.Graphics.Bitmap;

namespace BrineNex.Mobile.Infrastructure
{
    public static class CanvasHelper
    {
        public static void DrawBitmapCenteredAt(this Canvas self, Bitmap bitmap, PointF center, Paint paint = null)
        {
            // The center is copied, then shifted by half the bitmap size. For example, a 100x40
            // bitmap centered at (200,100) is drawn from (150,80).
            var corner = new PointF(center.X, center.Y);
            corner.X -= bitmap.Width / 2f;
            corner.Y -= bitmap.Height / 2f;

            self.DrawBitmap(bitmap, corner.X, corner.Y, paint);
        }

        public static void DrawVectorImageInscribedInRadius(this Canvas canvas, Drawable drawable, PointF center, double radius)
        {
            var rad = (float)radius;
            // The bounds are truncated to int, so fractional centers lose sub-pixel precision. The
            // drawable is stretched to a square of side 2*radius.
            var topLeft = new Point((int)(center.X - rad), (int)(center.Y - rad));
            var bottomRight = new Point((int)(center.X + rad), (int)(center.Y + rad));
            drawable.SetBounds(topLeft.X, topLeft.Y, bottomRight.X, bottomRight.Y);
            drawable.Draw(canvas);
        }

        public static void DrawVectorImageWithSize(this Canvas canvas, Drawable drawable, PointF center, double width, double height)
        {
            // The box is width by height around the center. For example, 60x20 at (100,50) gives
            // the bounds (70,40)-(130,60).
            var halfWidth = (float)width * 0.5f;
            var halfHeight = (float)height * 0.5f;
            var topLeft = new Point((int)(center.X - halfWidth), (int)(center.Y - halfHeight));
            var bottomRight = new Point((int)(center.X + halfWidth), (int)(center.Y + halfHeight));
            drawable.SetBounds(topLeft.X, topLeft.Y, bottomRight.X, bottomRight.Y);
            drawable.Draw(canvas);
        }

        public static void DrawTextAt(this Canvas self, string text, PointF center, Paint paint)
        {
            var rect = new Rect();
            paint.GetTextBounds(text, 0, text.Length, rect);
            // The y passed to DrawText is the baseline, so adding half the measured ink height
            // lowers the text until it is about vertically centered on the point.
            self.DrawText(text, (float)(center.X - rect.Width() * 0.5), (float)(center.Y + rect.Height() * 0.5), paint);
        }

        public static void DrawTextWithTopLeftCorner(this Canvas self, string text, PointF tolLeftCorner, Paint paint)
        {
            var rect = new Rect();
            paint.GetTextBounds(text, 0, text.Length, rect);
            // The baseline is moved down by the text's measured height so the glyphs hang below
            // the given corner instead of sitting above it.
            self.DrawText(text, tolLeftCorner.X, (float)(tolLeftCorner.Y + rect.Height()), paint);
        }

        public static void DrawTextWithTopRightCorner(this Canvas self, string text, PointF topRightCorner, Paint paint)
        {
            var rect = new Rect();
            paint.GetTextBounds(text, 0, text.Length, rect);
            self.DrawText(text, (float)(topRightCorner.X - rect.Width()), (float)(topRightCorner.Y + rect.Height()), paint);
        }

        public static void DrawLine(this Canvas self, PointF star, PointF end, Paint paint)
        {
            self.DrawLine(star.X, star.Y, end.X, end.Y, paint);
        }

        public static void DrawArc(this Canvas self, PointF arcCenter, float rad, float startAngle, float endAngle, Paint paint)
        {
            var arc = new RectF(arcCenter.X - rad, arcCenter.Y - rad, arcCenter.X + rad, arcCenter.Y + rad);
            // Canvas.DrawArc takes a sweep, not an end angle, so the end is converted. For
            // example, 30 to 120 becomes a sweep of 90 degrees. useCenter=false draws only the
            // curve and no wedge.
            self.DrawArc(arc, startAngle, endAngle - startAngle, false, paint);
        }
    }
}
