/*
 * One step type, ZONE_ENABLE at 1; the default 0 is INVALID.
 */
namespace BrineNex.Common.Communications.Models
{
    public enum eFuncStepTypeDTO
    {
        INVALID = 0,
        ZONE_ENABLE = 1,
    }
}
