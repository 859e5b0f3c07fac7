/*
 * Registration failure reasons 1 to 6; NONE at 0 means no failure.
 */
namespace BrineNex.Common.Communications.Models
{
    public enum eGwRegistrationFailureDTO
    {
        NONE = 0,
        ALREADY_PRESENT = 1,
        NO_RIGHT = 2,
        WRONG_DEV_SN = 3,
        WRONG_GW_SN = 4,
        WRONG_UUID = 5,
        WRONG_UUID2 = 6,
    }
}
