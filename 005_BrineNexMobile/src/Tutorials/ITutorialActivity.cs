namespace BrineNex.Mobile.Tutorials
{
    /// <summary>
    /// Marks the screens that show a tutorial over the screen that started them.
    /// </summary>
    public interface ITutorialActivity
    {
    }
}
