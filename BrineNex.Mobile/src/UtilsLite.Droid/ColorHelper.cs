using Android.Graphics;

namespace UtilsLite.Droid
{
    public static class ColorHelper
    {
        /// <summary>
        /// "#RRGGBB" or "#AARRGGBB"; the leading '#' may be left out.
        /// </summary>
        public static Color FromHexString(string hex)
        {
            return Color.ParseColor(hex.StartsWith("#") ? hex : "#" + hex);
        }
    }
}
