/*
 * Heating regulation modes. NONE is 0, and the three ON_TSET variants take 3 to 5.
 */
namespace BrineNex.Common.Communications.Models.Remote
{
    public enum eVirtThermoregModeHeatDTO
    {
        NONE = 0,
        OFF = 1,
        ON_NOT_TSET = 2,
        ON_TSET_WITH_9TEMP = 3,
        ON_TSET_WITH_CELSIUS = 4,
        ON_TSET_WITH_FAHRENHEIT = 5,
    }
}
