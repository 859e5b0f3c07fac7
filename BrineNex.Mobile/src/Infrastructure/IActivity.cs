/*
 * Exposes the style sheet an activity supplies to code that only holds this interface.
 */
using Android.App;
using BrineNex.Mobile.Presentation.Styles;

namespace BrineNex.Mobile.Infrastructure
{
    public interface IActivity
    {
        IStyleSheet StyleSheet { get; }
    }
}
