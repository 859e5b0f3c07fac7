/*
 * Reset causes numbered 1 to 7 in this order, with NONE at 0.
 */
namespace BrineNex.Common.Communications.Models
{
    public enum eGwResetTypeDTO
    {
        NONE = 0,
        HARD_RESET = 1,
        LOST_AND_FOUND = 2,
        POWER_ON = 3,
        SOFIA_CHANGE = 4,
        TEST_RESET = 5,
        USER_REQUEST = 6,
        eRstIMemory = 7,
    }
}
