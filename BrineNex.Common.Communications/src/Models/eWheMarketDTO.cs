/*
 * Markets numbered 1 to 11 in this order; INVALID is the default 0.
 */
namespace BrineNex.Common.Communications.Models
{
    public enum eWheMarketDTO
    {
        INVALID = 0,
        AUSTRIA = 1,
        BELGUIM = 2,
        CZECH = 3,
        FRANCE = 4,
        GERMANY = 5,
        HOLLAND = 6,
        ITALY = 7,
        POLAND = 8,
        RUSSIA = 9,
        SPAIN = 10,
        UK = 11,
    }
}
