/*
 * Exposes one read-only stacked-columns view model to whatever code holds an implementation.
 */
namespace BrineNex.Mobile.Presentation.Heating.Consumptions {
    public interface IStackedColumnsViewModelHolder {
        StackedColumnsViewModel Model { get; }
    }
}
