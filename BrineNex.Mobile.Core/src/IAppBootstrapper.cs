namespace BrineNex.Mobile.Core
{
    /// <summary>
    /// Contract with a single Run method for starting the app's bootstrap sequence.
    /// </summary>
    public interface IAppBootstrapper
    {
        void Run();
    }
}
