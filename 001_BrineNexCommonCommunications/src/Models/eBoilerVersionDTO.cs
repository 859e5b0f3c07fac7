namespace BrineNex.Common.Communications.Models
{
    public enum eBoilerVersionDTO
    {
        INVALID = 0,
        V1 = 1,
        V2 = 2,
        V2S = 3,
        V2S_MINUS = 4,
        V2S_NR = 5,
        V3 = 6,
    }
}
