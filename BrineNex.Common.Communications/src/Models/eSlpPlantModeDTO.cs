/*
 * PROGRAM is 1 and MANUAL is 2; NONE holds the default 0.
 */
namespace BrineNex.Common.Communications.Models
{
    public enum eSlpPlantModeDTO
    {
        NONE = 0,
        PROGRAM = 1,
        MANUAL = 2,
    }
}
