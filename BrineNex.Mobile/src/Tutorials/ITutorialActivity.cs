namespace BrineNex.Mobile.Tutorials
{
    /// <summary>
    /// A tutorial overlay screen, started over its subject with the points of interest in the
    /// "Pois" extra.
    /// </summary>
    public interface ITutorialActivity
    {
    }
}
