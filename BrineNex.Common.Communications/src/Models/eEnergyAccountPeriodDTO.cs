/*
 * Accounting periods numbered 0 to 4, with TOTAL as the default 0.
 */
namespace BrineNex.Common.Communications.Models
{
    public enum eEnergyAccountPeriodDTO
    {
        TOTAL = 0,
        LAST_MONTH = 1,
        LAST_YEAR = 2,
        LAST_13_MONTHLY_PERIODS = 3,
        LAST_3_YEARS = 4,
    }
}
