using System.Collections.Generic;
using Android.Views;
using Android.Widget;

namespace UtilsLite.Droid
{
    /// <summary>
    /// Shows, hides and fills views.
    /// </summary>
    public static class ViewHelper
    {
        /// <summary>
        /// Visible or Invisible: a hidden view keeps its room in the layout.
        /// </summary>
        public static void Visible(this View self, bool visible)
        {
            self.Visibility = visible ? ViewStates.Visible : ViewStates.Invisible;
        }

        /// <summary>
        /// Visible or Gone: a hidden view gives its room up.
        /// </summary>
        public static void VisibleOrGone(this View self, bool visible)
        {
            self.Visibility = visible ? ViewStates.Visible : ViewStates.Gone;
        }

        /// <summary>
        /// Sets the text only when it differs, so the cursor and the text watchers of a field the
        /// user is typing in are left alone.
        /// </summary>
        public static void UpdateText(this TextView self, string text)
        {
            if (self.Text != text) self.Text = text;
        }

        /// <summary>
        /// Every view below this one, depth first; with includeSelf the view itself first.
        /// </summary>
        public static IEnumerable<View> Descendants(this View self, bool includeSelf = true)
        {
            if (includeSelf) yield return self;
            if (self is ViewGroup group)
            {
                for (int i = 0; i < group.ChildCount; i++)
                {
                    foreach (var view in group.GetChildAt(i).Descendants(true)) yield return view;
                }
            }
        }
    }
}
