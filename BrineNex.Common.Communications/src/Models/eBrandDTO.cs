/*
 * Brand codes 1 to 7, with NONE at 0 as the unset value.
 */
namespace BrineNex.Common.Communications.Models
{
    public enum eBrandDTO
    {
        NONE = 0,
        MIVIREL = 1,
        SYVONO = 2,
        RENTAVIA = 3,
        VELVORO = 4,
        MELDAREX = 5,
        STAR = 6,
        WARMHOMES = 7,
    }
}
