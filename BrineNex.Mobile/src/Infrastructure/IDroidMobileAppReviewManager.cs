/*
 * Drives app rating requests from activity start and stop, from the dismissal of bottom sheet
 * fragments and from the dismissal of the loading screen.
 */
using BrineNex.Mobile.Entities;

namespace BrineNex.Mobile.Infrastructure
{
  public interface IDroidMobileAppReviewManager
  {
    eAppRatingType RequestType { get; }
    void OnStop(FragmentActivityBase activity);
    void OnStart(FragmentActivityBase activity);
    void OnFragmentDismiss(BottomSheetDialogFragmentBase fragment);
    void OnLoadingDismiss(Android.App.Activity futureActivity);
  }
}
