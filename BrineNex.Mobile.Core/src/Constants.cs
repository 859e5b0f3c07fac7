/*
 * Weekday names as const strings. Being const, their values are baked into callers at build time,
 * so changing one means rebuilding those callers.
 */
namespace BrineNex.Mobile.Core
{
    public class Constants
    {
        public const string Monday = "Monday";
        public const string Tuesday = "Tuesday";
        public const string Wednesday = "Wednesday";
        public const string Thursday = "Thursday";
        public const string Friday = "Friday";
        public const string Saturday = "Saturday";
        public const string Sunday = "Sunday";
    }
}
