/*
 * Link protocols 1 to 3 over NONE. Wifi aliases PROTOCOL_STANDARD, so both are 1.
 */
namespace BrineNex.Common.Communications.Models
{
    public enum eGwLinkTypeDTO
    {
        NONE = 0,
        PROTOCOL_STANDARD = 1,
        PROTOCOL_RAS = 2,
        PROTOCOL_COMPAT_RAS = 3,
        Wifi = PROTOCOL_STANDARD,
    }
}
