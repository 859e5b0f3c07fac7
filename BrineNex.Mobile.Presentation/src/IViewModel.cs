/*
 * View models expose Refresh and, in the generic form, a command registry keyed by id.
 */
namespace BrineNex.Mobile.Presentation
{
    public interface IViewModel
    {
        void Refresh();
    }

    public interface IViewModel<TCmdId> : IViewModel
    {
        CommandRegistry<TCmdId> Commands { get; }
    }
}
