/*
 * Analytics event names, grouped by screen, as plain strings. They are static but neither const
 * nor readonly, so any code can reassign them.
 */
namespace BrineNex.Mobile.Core.Analitics
{
    public static class AnalyticsServiceEvents
    {
        #region Dashboard
        public static string TurnOff = "TurnOff";
        #endregion

        #region PlantMode
        public static string SetWinter = "SetWinter";

        public static string SetSummer = "SetSummer";

        public static string SetHoliday = "SetHoliday";

        public static string SetCooling = "SetCooling";

        public static string SetHeatingOnly = "SetHeatingOnly";
        #endregion
    }
}
