namespace BrineNex.Common.Communications.Models
{
    public enum eWeatherDTO
    {
        INVALID = 0,
        CLOUDY = 1,
        FAIR = 2,
        FOGGY = 3,
        RAINSTORM = 4,
        SANDSTORM = 5,
        SNOWY = 6,
        SUNNY = 7,
        THUNDERSTORM = 8,
        WINDSTORM = 9,
        WINTER_CLOUDY = 129,
        WINTER_FAIR = 130,
        WINTER_FOGGY = 131,
        WINTER_RAINSTORM = 132,
        WINTER_SANDSTORM = 133,
        WINTER_SNOWY = 134,
        WINTER_SUNNY = 135,
        WINTER_THUNDERSTORM = 136,
        WINTER_WINDSTORM = 137,
    }
}
