/*
 * Hybrid modes 0 to 2, with INVALID at -1.
 */
namespace BrineNex.Common.Communications.Models
{
    public enum eHybridSystemHybridModeDTO
    {
        INVALID = -1,
        DHW_HP_CH_BOILER = 0,
        CH_HP_BOILER = 1,
        CH_NO_HP_BOILER = 2,
    }
}
