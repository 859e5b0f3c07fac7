/*
 * Charge modes 0 to 2 with INVALID at -1; NORMAL, AUGMENTED and SMART alias them.
 */
namespace BrineNex.Common.Communications.Models
{
    public enum eHybridTankChargeModeDTO
    {
        INVALID = -1,
        HP = 0,
        BOILER = 1,
        HP_T2_BOILER_T3 = 2,
        NORMAL = HP,
        AUGMENTED = BOILER,
        SMART = HP_T2_BOILER_T3,
    }
}
