/*
 * Fragment start and stop hooks; start receives a bundle and a swipe flag.
 */
namespace BrineNex.Mobile.Infrastructure
{
  public interface IFragmentLifecycle
  {
    void OnStopFragment();
    void OnStartFragment(Android.OS.Bundle bundle, bool swipeOccurred);
  }
}
