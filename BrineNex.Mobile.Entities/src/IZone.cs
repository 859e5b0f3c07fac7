namespace BrineNex.Mobile.Entities
{
    /// <summary>
    /// A zone as the screens list it: its number and its (possibly blank) name.
    /// </summary>
    public interface IZone
    {
        int ZoneNumber { get; }

        string Name { get; }
    }
}
