/*
 * Display-name helpers for any IZone. A non-blank name is returned trimmed, with no number
 * appended. Otherwise the zone number stands in, either bare or through a caller-given format.
 */
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;


namespace BrineNex.Mobile.Entities
{

    public static class ZoneHelper
    {
        public static string NameOrDefault(this IZone self)
        {
            if (!self.Name.IsNullOrBlank())
            {
                return self.Name.Trim();
            }
            return self.ZoneNumber.ToString();
        }

        public static string NameOrDefault(this IZone self, string defaultFormat)
        {
            Check.That<PreCondition>().WithId("160510224448").IsNotNullOrEmpty(defaultFormat);
            if (!self.Name.IsNullOrBlank())
            {
                return self.Name.Trim();
            }
            return defaultFormat.FormatMe(self.ZoneNumber);
        }
    }
}
