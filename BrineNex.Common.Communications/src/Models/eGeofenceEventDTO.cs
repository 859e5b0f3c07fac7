/*
 * Geofence events numbered 1 to 7, with NONE at 0 as the unset value.
 */
namespace BrineNex.Common.Communications.Models
{
    public enum eGeofenceEventDTO
    {
        NONE = 0,
        AWAY = 1,
        DEVICE_COMMUNITY_ENTER = 2,
        DEVICE_COMMUNITY_EXIT = 3,
        DEVICE_COMMUNITY_TOGETHER = 4,
        LIKELY_AWAY = 5,
        LIKELY_HOME = 6,
        SET_MANUAL = 7,
    }
}
