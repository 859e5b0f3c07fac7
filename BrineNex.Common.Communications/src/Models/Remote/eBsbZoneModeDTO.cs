/*
 * Zone modes numbered from 0, with INVALID set to -1 outside them.
 */
namespace BrineNex.Common.Communications.Models.Remote
{
    public enum eBsbZoneModeDTO
    {
        INVALID = -1,
        CHRON = 0,
        COMFORT = 1,
        MANUAL = 2,
        NIGHT = 3,
    }
}
