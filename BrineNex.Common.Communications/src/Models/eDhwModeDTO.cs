/*
 * Six modes, 0 to 5, with INVALID at -1; the later names are aliases.
 */
namespace BrineNex.Common.Communications.Models
{
    public enum eDhwModeDTO
    {
        INVALID = -1,
        COMFORT = 0,
        ECO = 1,
        SENTRY = 2,
        BOOST = 3,
        AUTO = 4,
        HYBRID = 5,
        /// <summary>
        /// ECONOMY equals ECO, so parsing either name gives 1.
        /// </summary>
        ECONOMY = ECO,
        CLASSIC = SENTRY,
        ON = BOOST,
        HCHP40 = AUTO,
        MEDIUM = HYBRID,
    }
}
