/*
 * Bottom-sheet base that dismisses itself on pause and, on every dismissal, notifies the injected
 * review manager with the dismissed fragment.
 */
using Google.Android.Material.BottomSheet;
using Android.Content;
using Android.OS;
using UtilsLite.Patterns;

namespace BrineNex.Mobile.Infrastructure;

public abstract class BottomSheetDialogFragmentBase :
    BottomSheetDialogFragment
{
    public readonly Injectable<IDroidMobileAppReviewManager> ReviewManager = new Injectable<IDroidMobileAppReviewManager>();
    
    public override void OnPause()
    {
        base.OnPause();
        // Because of this, any pause closes the sheet, and OnDismiss then runs the review-manager
        // notification below.
        Dismiss();
    }

    public override void OnDismiss(IDialogInterface dialog)
    {
        base.OnDismiss(dialog);
        ReviewManager._.OnFragmentDismiss(this);
    }
}
