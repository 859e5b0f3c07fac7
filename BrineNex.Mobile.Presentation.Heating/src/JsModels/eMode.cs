/*
 * Defines named values numbered 1 through 10, with no member at 0, so default(eMode) matches none.
 */
namespace BrineNex.Mobile.Presentation.Heating.JsModels
{
    public enum eMode {
        TempRange = 1,
        ComfortOrReduced = 2,
        Advanced = 3,
        DhwOff = 4,
        Holiday = 5,
        NoTimedProg = 6,
        Simple = 7,
        SummerOn = 8,
        Unknown = 9,
        ZoneHoliday = 10,
    }
}
