/*
 * Bottom sheet that presents a non-blocking error and lets the user either open its details
 * through the hosting activity or close it. NewIstance stores the fault code and description in
 * the fragment's arguments bundle. The button handler and FaultCode read them back from there
 * later.
 */
using System;
using Android.OS;
using Android.Views;
using Android.Widget;
using BrineNex.Common.Communications.CloudMessages;
using BrineNex.Mobile.Communications;
using BrineNex.Mobile.Communications.Proxies;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Entities.Dtos;
using Android.Net;
using Android.Content;
using BrineNex.Mobile.Infrastructure;
using BrineNex.Mobile.Presentation.Heating;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;
using UtilsLite.Patterns;
using UtilsLite.Patterns.Mvvm;
using UtilsLite.Droid;
using Google.Android.Material.BottomSheet;

namespace BrineNex.Mobile
{
    public class NotBlockingErrorDialogFragment : BottomSheetDialogFragment
    {
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.NotBlockingErrorDialogFragment, container, false);
            var btnFixIt = view.FindViewById<Button>(Resource.Id.notBlockingErrorDialogFragment_btnFixIt);
            var btnNotShowAgain = view.FindViewById<Button>(Resource.Id.notBlockingErrorDialogFragment_btnNotShowAgain);

            // The host is reached through IErrorViewer when the button is clicked. If the activity
            // does not implement it, the cast yields null and nothing is shown, but the sheet is
            // still dismissed.
            btnFixIt.Click+=(object sender, EventArgs args)=> {
                var activityRef = this.Activity as IErrorViewer;
                var faultCode = Arguments.GetString("faultCode");
                var errorDescription = Arguments.GetString("errorDescription");
                if(activityRef!=null)
                    activityRef.ShowError(faultCode, errorDescription);
                this.Dismiss();
            };

            // Closes the sheet without notifying the host activity.
            btnNotShowAgain.Click+=(object sender, EventArgs args)=> {
                this.Dismiss();
            };

            return view;
        }

        /// <summary>
        /// The values go into Arguments rather than fields so that Android can restore them when it
        /// recreates the fragment.
        /// </summary>
        public static NotBlockingErrorDialogFragment NewIstance(string faultCode, string errorDescription)
        {
            var frag = new NotBlockingErrorDialogFragment();
            var bundle = new Bundle();
            bundle.PutString("faultCode", faultCode);
            bundle.PutString("errorDescription", errorDescription);
            frag.Arguments = bundle;
            return frag;
        }
        public string FaultCode()
        {
            return Arguments.GetString("faultCode");
        }

        /// <summary>
        /// Contract the hosting activity implements to receive the fault code and description when
        /// the fix button is clicked.
        /// </summary>
        public interface IErrorViewer
        {
            void ShowError(string faultCode, string errorDescription);
        }
    }
}
