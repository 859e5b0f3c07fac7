/*
 * Declares contracts for switching the page bar between a default layout and a save/cancel layout,
 * and for reacting to the bar's commands.
 */
namespace BrineNex.Mobile.Infrastructure
{
    public interface IBarManager
    {
        void ShowDefaultBar();
        void ShowSaveCancelBar(string saveText);
    }

    public interface IBarCommandHandler
    {
        bool OnCommand(eBarCommand command);
    }
}
