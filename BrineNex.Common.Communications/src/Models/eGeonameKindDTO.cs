/*
 * Position kinds 1 to 6 relative to a city; NOT_USED holds the default 0.
 */
namespace BrineNex.Common.Communications.Models
{
    public enum eGeonameKindDTO
    {
        NOT_USED = 0,
        POSITION_CLOSER_CITY_AREA = 1,
        POSITION_CLOSER_CITY_CENTER = 2,
        POSITION_DEEP_CITY_AREA = 3,
        POSITION_DEEP_SUBURB = 4,
        POSITION_INSIDE_CITY = 5,
        POSITION_IN_THE_SUBURB = 6,
    }
}
