/*
 * Device event kinds 1 and 2 over NONE at 0.
 */
namespace BrineNex.Common.Communications.Models
{
    public enum eMobileDeviceEventDTO
    {
        NONE = 0,
        GEOFENCE = 1,
        MobileDeviceCracked = 2,
    }
}
