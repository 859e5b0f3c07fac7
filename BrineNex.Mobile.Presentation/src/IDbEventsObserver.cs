/*
 * Contract for an object that starts and stops listening to database events.
 */
namespace BrineNex.Mobile.Presentation
{
    public interface IDbEventsObserver
    {
        void StartListeningDbEvents();

        void StopListeningDbEvents();
    }
}
