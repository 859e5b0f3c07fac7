using System.Collections.Generic;
using Android.Views;

namespace UtilsLite.Droid
{
    /// <summary>
    /// Margins and children of views placed in a layout.
    /// </summary>
    public static class ViewGroupHelper
    {
        /// <summary>
        /// The view's margins as left, top, right, bottom; zero where its layout gives none.
        /// </summary>
        public static Margins GetMargins(this View self)
        {
            var lp = self.LayoutParameters as ViewGroup.MarginLayoutParams;
            return lp == null
                ? new Margins(0, 0, 0, 0)
                : new Margins(lp.LeftMargin, lp.TopMargin, lp.RightMargin, lp.BottomMargin);
        }

        /// <summary>
        /// Sets the margins that are given and keeps the others.
        /// </summary>
        public static void SetMargins(this View self, int? left = null, int? top = null, int? right = null, int? bottom = null)
        {
            var lp = self.LayoutParameters as ViewGroup.MarginLayoutParams;
            if (lp == null)
            {
                lp = new ViewGroup.MarginLayoutParams(self.LayoutParameters);
            }
            lp.SetMargins(left ?? lp.LeftMargin, top ?? lp.TopMargin, right ?? lp.RightMargin, bottom ?? lp.BottomMargin);
            self.LayoutParameters = lp;
        }

        /// <summary>
        /// The direct children of the given kind.
        /// </summary>
        public static IEnumerable<T> Children<T>(this ViewGroup self) where T : View
        {
            for (int i = 0; i < self.ChildCount; i++)
            {
                if (self.GetChildAt(i) is T child) yield return child;
            }
        }

        public class Margins
        {
            public Margins(int left, int top, int right, int bottom)
            {
                Left = left;
                Top = top;
                Right = right;
                Bottom = bottom;
            }

            public int Left { get; }
            public int Top { get; }
            public int Right { get; }
            public int Bottom { get; }
        }
    }
}
