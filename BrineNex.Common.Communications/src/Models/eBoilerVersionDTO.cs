/*
 * Versions numbered from 0 in order, with INVALID at -1.
 */
namespace BrineNex.Common.Communications.Models
{
    public enum eBoilerVersionDTO
    {
        INVALID = -1,
        V1 = 0,
        V2 = 1,
        V2S = 2,
        V2S_MINUS = 3,
        V2S_NR = 4,
        V3 = 5,
    }
}
