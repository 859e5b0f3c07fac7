/*
 * Callback that is told whether the on-screen keyboard is visible.
 */
namespace UtilsLite.Droid
{
    public interface IKeyboardVisibilityChangedListener
    {
        void OnKeyboardVisibilityChanged(bool visible);
    }
}
