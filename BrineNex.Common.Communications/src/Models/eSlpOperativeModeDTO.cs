/*
 * Operative modes 1 to 5, with NONE as the default 0.
 */
namespace BrineNex.Common.Communications.Models
{
    public enum eSlpOperativeModeDTO
    {
        NONE = 0,
        SUMMER = 1,
        WINTER = 2,
        SERVICE = 3,
        OHTER_MANUAL = 4,
        PROGRAM = 5,
    }
}
