/*
 * Builds a chart GradientColor from two color resources resolved against the given theme, passing
 * their ARGB values as the start and end colors.
 */
using Android.Content.Res;

using BrineNex.Mobile.Infrastructure;

namespace BrineNex.Mobile.Reports
{
    public static class GradientColorHelper
    {
        public static MikePhil.Charting.Model.GradientColor New(int startColorRes, int endColorRes, Resources.Theme theme)
        {
            var startColor = DroidResourcesHelper.GetColor(startColorRes, theme);
            var endColor = DroidResourcesHelper.GetColor(endColorRes, theme);


            return new MikePhil.Charting.Model.GradientColor(startColor.ToArgb(), endColor.ToArgb());
        }
    }
}
