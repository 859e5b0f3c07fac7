/*
 * System types 1 to 5; UNKNOWN is the default 0.
 */
namespace BrineNex.Common.Communications.Models
{
    public enum eGwSystemTypeDTO
    {
        UNKNOWN = 0,
        HYBRID = 1,
        WATER_HEATER = 2,
        WInLAN = 3,
        WInLAN_HTP = 4,
        WInLAN_NOT_HTP = 5,
    }
}
