/*
 * Program ids 1 to 16 with NONE at 0. Every member has its number set explicitly, so reordering
 * the lines keeps each value unchanged.
 */
namespace BrineNex.Common.Communications.Models
{
    public enum eProgIdDTO
    {
        NONE = 0,
        SLP_DHW_POST_CIRC = 1,
        SLP_T2_SET_UNF_START = 2,
        SLP_T2_SET_UNF_STOP = 3,
        SLP_DHW_PRIORITY_EN = 4,
        SLP_DHW_ANTILEG_EN = 5,
        SLP_DHW_ANTILEG_CYC_ST = 6,
        SLP_HM_ST_HYS = 7,
        SLP_HM_ST_HYS_HC = 8,
        SLP_MODE = 9,
        SLP_ZONE_MODE = 10,
        SLP_DHW_MODE = 11,
        SLP_DHW_TEMP = 12,
        SLP_V_FAN_SPEED = 13,
        SLP_V_IN_T = 14,
        SLP_FROST_TEMP = 15,
        SLP_ECO_TEMP = 16,
    }
}
