namespace BrineNex.Common.Communications.Models.Remote
{
    public enum eBsbZoneModeDTO
    {
        INVALID = 0,
        CHRON = 1,
        COMFORT = 2,
        MANUAL = 3,
        NIGHT = 4,
    }
}
