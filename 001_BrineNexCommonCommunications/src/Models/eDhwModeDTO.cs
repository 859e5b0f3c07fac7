namespace BrineNex.Common.Communications.Models
{
    public enum eDhwModeDTO
    {
        INVALID = 0,
        COMFORT = 1,
        ECO = 2,
        SENTRY = 3,
        BOOST = 4,
        AUTO = 5,
        HYBRID = 6,
        CLASSIC = 7,
        ECONOMY = 8,
        HCHP40 = 9,
        MEDIUM = 10,
        ON = 11,
    }
}
