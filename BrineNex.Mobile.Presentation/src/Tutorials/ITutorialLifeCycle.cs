/*
 * Contract for switching an object into and out of tutorial mode.
 */
namespace BrineNex.Mobile.Presentation.Tutorials
{
    public interface ITutorialLifeCycle
    {
        void EnterTutorialMode();

        void ExitTutorialMode();
    }
}
