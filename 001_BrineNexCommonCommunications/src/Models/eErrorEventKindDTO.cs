namespace BrineNex.Common.Communications.Models
{
    public enum eErrorEventKindDTO
    {
        NONE = 0,
        AUTO_RESET = 1,
        HARD_RESET = 2,
        SOFT_RESET = 3,
        End = 4,
        Major = 5,
        Minor = 6,
        Reset = 7,
        Start = 8,
        Warning = 9,
    }
}
