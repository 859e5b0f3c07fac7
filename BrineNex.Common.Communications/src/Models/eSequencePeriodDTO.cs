/*
 * Periods 0 to 4; THISWEEK is the default 0.
 */
namespace BrineNex.Common.Communications.Models
{
    public enum eSequencePeriodDTO
    {
        THISWEEK = 0,
        TENDAYS = 1,
        THISMONTH = 2,
        THISYEAR = 3,
        TOTAL = 4,
    }
}
