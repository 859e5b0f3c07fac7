/*
 * Types 1 to 8 in this order, with NONE as the default 0.
 */
namespace BrineNex.Common.Communications.Models
{
    public enum eWheTypeDTO
    {
        NONE = 0,
        DHW = 1,
        ELECTRIC_HEATER = 2,
        FAN = 3,
        FAN_KIT = 4,
        HOT_WATER_BOOST = 5,
        HYDRAULIC_BOOST = 6,
        PCLIMA_FAN = 7,
        RADIATOR = 8,
    }
}
