/*
 * Read-only contract for a named item whose identifier is exposed as text.
 */
namespace BrineNex.Mobile.Presentation.Geonames
{
    public interface IGeonamesItem
    {
        string Name { get; }
        string Id { get; }
    }
}
