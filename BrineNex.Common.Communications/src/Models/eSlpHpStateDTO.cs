/*
 * States 1 to 4 over NONE at 0.
 */
namespace BrineNex.Common.Communications.Models
{
    public enum eSlpHpStateDTO
    {
        NONE = 0,
        HEATING_AIR = 1,
        COOLING_GAS = 2,
        DHW_AIR = 3,
        DHW_GAS = 4,
    }
}
