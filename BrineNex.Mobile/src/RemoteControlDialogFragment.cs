/*
 * Displays a bottom sheet asking the user to allow or deny remote control. Each button calls the
 * hosting activity, if it implements IRemoteControlRequestManager, to accept or reject the
 * request. The sheet closes only when the returned result reports success. If the host does not
 * implement the interface, a tap does nothing.
 */
using System;
using Android.OS;
using Android.Views;
using Android.Widget;
using Google.Android.Material.BottomSheet;

namespace BrineNex.Mobile
{
    public class RemoteControlDialogFragment : BottomSheetDialogFragment
    {
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View frm = inflater.Inflate(Resource.Layout.remotecontrol_dialog, container, false);
            Button btnAllow = frm.FindViewById<Button>(Resource.Id.BtnAllowAccess);
            Button btnDeny = frm.FindViewById<Button>(Resource.Id.BtnDenyAccess);

            btnAllow.Click += async (sender, args) =>
            {
                if (Activity is IRemoteControlRequestManager remoteControlRequestManager)
                {
                    var result = await remoteControlRequestManager.AcceptRequest();
                    // On failure the sheet stays open, so the user can tap again.
                    if (result.Success)
                        Dismiss();
                }
            };
            btnDeny.Click += async (sender, args) =>
            {
                if (Activity is IRemoteControlRequestManager remoteControlRequestManager)
                {
                    var result = await remoteControlRequestManager.RejectRequest();
                    if (result.Success)
                        Dismiss();
                }
            };
            return frm;
        }

        /// <summary>
        /// Returns a new fragment with no arguments; all of its behaviour comes from the hosting
        /// activity.
        /// </summary>
        public static RemoteControlDialogFragment NewIstance()
        {
            return new RemoteControlDialogFragment();
        }
    }
}
