/*
 * Has one member, at 1, so the default 0 names none.
 */
namespace BrineNex.Common.Communications.Models
{
    public enum eAppRatingTypeDTO
    {
        ShouldAsk = 1,
    }
}
