/*
 * App-compat dialog base that dismisses itself as soon as it is paused.
 */
using Android.Content;
using Android.OS;
using AndroidX.AppCompat.App;
using UtilsLite.Patterns;

namespace BrineNex.Mobile.Infrastructure;

public abstract class DialogFragmentBase :
    AppCompatDialogFragment
{
    public override void OnPause()
    {
        base.OnPause();
        Dismiss();
    }
}
