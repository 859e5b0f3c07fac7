/*
 * Hydraulic schemes 1 to 6; the first three match the numbering of
 * eHybridSystemHydraulicSchemeDTO.
 */
namespace BrineNex.Common.Communications.Models
{
    public enum eHpSystemHydraulicSchemeDTO
    {
        NONE = 0,
        TWO_TUBES = 1,
        THREE_TUBES = 2,
        FOUR_TUBES = 3,
        TUBE_UF = 4,
        TUBE_UF_T1 = 5,
        TUBE_UF_T2_UF = 6,
    }
}
