namespace BrineNex.Common.Communications.Models
{
    public enum eHybridTankChargeModeDTO
    {
        INVALID = 0,
        HP = 1,
        BOILER = 2,
        HP_T2_BOILER_T3 = 3,
        AUGMENTED = 4,
        NORMAL = 5,
        SMART = 6,
    }
}
