namespace BrineNex.Common.Communications.Models
{
    public enum eDataItemKindDTO
    {
        NONE = 0,
        COMFORT = 1,
        ECO = 2,
        SENTRY = 3,
        // The kinds of a data item's value, as eDataItemKind has them.
        Numeric = 4,
        Enum = 5,
        Boolean = 6,
    }
}
