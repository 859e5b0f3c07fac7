/*
 * Tube schemes 1 to 3 over NONE at 0.
 */
namespace BrineNex.Common.Communications.Models
{
    public enum eHybridSystemHydraulicSchemeDTO
    {
        NONE = 0,
        TWO_TUBES = 1,
        THREE_TUBES = 2,
        FOUR_TUBES = 3,
    }
}
