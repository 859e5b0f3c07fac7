/*
 * Gas energy units 0 to 7. Undefined is -1, so the default 0 means M3.
 */
namespace BrineNex.Common.Communications.Models
{
    public enum eGasEnergyUnitDTO
    {
        Undefined = -1,
        M3 = 0,
        ft3 = 1,
        kWh = 2,
        MJ = 3,
        kcal = 4,
        MBTU = 5,
        kWhCalorific = 6,
        MJCalorific = 7,
    }
}
