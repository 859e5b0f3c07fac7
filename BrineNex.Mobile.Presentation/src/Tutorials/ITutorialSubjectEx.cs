/*
 * Adds an asynchronous step, AwaitReady, returning a Task that callers can await.
 */
using System.Threading.Tasks;

namespace BrineNex.Mobile.Presentation.Tutorials
{
    public interface ITutorialSubjectEx : ITutorialSubject
    {
        Task AwaitReady();
    }
}
