namespace BrineNex.Common.Communications.Models
{
    public enum eHybridSystemHybridModeDTO
    {
        INVALID = 0,
        DHW_HP_CH_BOILER = 1,
        CH_HP_BOILER = 2,
        CH_NO_HP_BOILER = 3,
    }
}
