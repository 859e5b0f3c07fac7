/*
 * Exposes the resource access and typed view lookup that week-programming code needs from a page
 * fragment.
 */
using Android.Content.Res;
using Android.Views;

namespace BrineNex.Mobile.TimeProgramming
{
    public interface IWeekProgPageFragment
    {
        Resources Resources { get; }
        TView FindViewById<TView>(int resourceId) where TView : View;
    }
}
