/*
 * Heat request modes. INVALID is 0, so an unset field reads INVALID.
 */
namespace BrineNex.Common.Communications.Models.Remote
{
    public enum eVirtHeatRequestModeDTO
    {
        INVALID = 0,
        DISABLED = 1,
        HEATING = 2,
        PARTYMODE = 3,
    }
}
