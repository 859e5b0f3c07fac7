namespace BrineNex.Common.Communications.Models
{
    public enum eDataItemKindDTO
    {
        NONE = 0,
        COMFORT = 1,
        ECO = 2,
        SENTRY = 3,
    }
}
