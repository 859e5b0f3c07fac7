/*
 * Defines three enumerations of time-program modes and scenario identifiers, numbered explicitly
 * from one, so a default zero value matches no named member.
 */
namespace BrineNex.Common.TimeProg
{
    public enum eTimeProgMode
    {
        TempRange = 1,
        ComfortOrReduced = 2,
        CHRONO = 3,
        INVALID = 4,
        OFF = 5,
    }

    public enum eScenarioId
    {
        Family = 1,
        NoLunch = 2,
        Midday = 3,
        AlwaysOn = 4,
        CH_SCENARIO = 5,
        CR_SCENARIO = 6,
        DHW_SCENARIO = 7,
        /// <summary>
        /// INVALID is not the highest value, so only an equality check can detect it.
        /// </summary>
        INVALID = 8,
        ZONE_SCENARIO = 9,
    }

    public enum eSlpScenarioId
    {
        Daily = 1,
        Night = 2,
        FUNCTION_SCENARIO = 3,
        INVALID = 4,
        KNX_SWITCH_SCENARIO = 5,
    }
}
