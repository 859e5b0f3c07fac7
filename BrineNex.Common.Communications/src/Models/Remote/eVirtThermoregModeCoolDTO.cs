/*
 * Cooling regulation modes. NONE is 0, the value an unset field holds.
 */
namespace BrineNex.Common.Communications.Models.Remote
{
    public enum eVirtThermoregModeCoolDTO
    {
        NONE = 0,
        OFF = 1,
        ON_NOT_TSET = 2,
        ON_TSET = 3,
    }
}
