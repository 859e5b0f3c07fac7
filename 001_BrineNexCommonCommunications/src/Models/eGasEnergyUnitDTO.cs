namespace BrineNex.Common.Communications.Models
{
    public enum eGasEnergyUnitDTO
    {
        Undefined = 0,
        M3 = 1,
        ft3 = 2,
        kWh = 3,
        MJ = 4,
        kcal = 5,
        MBTU = 6,
        kWhCalorific = 7,
        MJCalorific = 8,
    }
}
