/*
 * Conditions 0 to 8, with INVALID at -1. Each WINTER_ member is its plain counterpart plus 128:
 * WINTER_SNOWY is 133, which is SNOWY (5) plus 128.
 */
namespace BrineNex.Common.Communications.Models
{
    public enum eWeatherDTO
    {
        INVALID = -1,
        CLOUDY = 0,
        FAIR = 1,
        FOGGY = 2,
        RAINSTORM = 3,
        SANDSTORM = 4,
        SNOWY = 5,
        SUNNY = 6,
        THUNDERSTORM = 7,
        WINDSTORM = 8,
        WINTER_CLOUDY = 128,
        WINTER_FAIR = 129,
        WINTER_FOGGY = 130,
        WINTER_RAINSTORM = 131,
        WINTER_SANDSTORM = 132,
        WINTER_SNOWY = 133,
        WINTER_SUNNY = 134,
        WINTER_THUNDERSTORM = 135,
        WINTER_WINDSTORM = 136,
    }
}
