/*
 * Contract for a view model with an observable loading flag and a reload command.
 */
using UtilsLite.Patterns.Mvvm;

namespace BrineNex.Mobile.Presentation
{
    public interface ILoadableViewModel
    {
        ObservableProperty<bool> IsLoading { get; }

        IMvvmCommand Reload { get; }
    }
}
