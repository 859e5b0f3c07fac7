/*
 * Android aliases OS_ANDROID, so both names carry the value 1.
 */
namespace BrineNex.Common.Communications.Models
{
    public enum eMobileOperatingSystemDTO
    {
        OS_UNKNOWN = 0,
        OS_ANDROID = 1,
        OS_IOs = 2,
        Android = OS_ANDROID,
    }
}
