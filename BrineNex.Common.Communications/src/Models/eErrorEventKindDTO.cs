/*
 * Three kinds, 1 to 3, over NONE at 0. Later names alias them, so Start, Major and AUTO_RESET are
 * all 1.
 */
namespace BrineNex.Common.Communications.Models
{
    public enum eErrorEventKindDTO
    {
        NONE = 0,
        AUTO_RESET = 1,
        HARD_RESET = 2,
        SOFT_RESET = 3,
        Start = AUTO_RESET,
        End = HARD_RESET,
        Reset = SOFT_RESET,
        Major = AUTO_RESET,
        Warning = HARD_RESET,
        Minor = SOFT_RESET,
    }
}
