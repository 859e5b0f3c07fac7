/*
 * Shows a bottom-sheet confirmation with a title, an optional subtitle and two buttons, all texts
 * taken from the fragment arguments. NewIstance packs the four strings into a Bundle, and
 * OnCreateView reads them back under the same BundleKeys. A caller gets an IConfirmMessage through
 * ToConfirmMessage; its Show stores the confirm and cancel callbacks on the fragment before
 * showing it. Each button then runs its callback and dismisses the dialog.
 */
using AndroidX.Fragment.App;
using Android.OS;
using Android.Views;
using BrineNex.Mobile.Infrastructure;
using UtilsLite;
using UtilsLite.Droid;
using UtilsLite.Extensions;
using UtilsLite.Patterns.Mvvm;
using System;

namespace BrineNex.Mobile
{
    public class ConfirmDialogFragment : BottomSheetDialogFragmentBase
    {
        /// <summary>
        /// NewIstance writes the Bundle and OnCreateView reads it under these same keys; renaming a
        /// key on one side only would leave that view without its text.
        /// </summary>
        public static class BundleKeys
        {
            public static string Title = "Title";
            public static string SubTitle = "SubTitle";
            public static string Ok = "Ok";
            public static string Cancel = "Cancel";
        }

        public override global::Android.Views.View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var mainView = inflater.Inflate(Resource.Layout.fragment_confirm_dialog, container, false);
            mainView.FindViewById<global::Android.Widget.TextView>(Resource.Id.txtTitle).Text = Arguments.GetString(BundleKeys.Title);

            var txtSubTitle = mainView.FindViewById<global::Android.Widget.TextView>(Resource.Id.txtSubTitle);
            var subTitle = Arguments.GetString(BundleKeys.SubTitle);
            // A null, empty or blank subtitle hides its TextView instead of showing an empty line.
            if (subTitle.IsNullOrBlank())
            {
                txtSubTitle.VisibleOrGone(false);
            }
            else
            {
                txtSubTitle.Text = subTitle;
            }

            var btnOk = mainView.FindViewById<global::Android.Widget.Button>(Resource.Id.btnOk);
            btnOk.Text = Arguments.GetString(BundleKeys.Ok);

            var btnCancel = mainView.FindViewById<global::Android.Widget.Button>(Resource.Id.btnCancel);
            btnCancel.Text = Arguments.GetString(BundleKeys.Cancel);

            // The callbacks are read when a button is clicked, not when the view is built, so Show
            // can set them before the view exists; a null callback is skipped and the dialog still
            // dismisses.
            btnOk.Click += (sender, args) => { m_onConfirm?.Invoke(); this.Dismiss(); };
            btnCancel.Click += (sender, args) => { m_onCancel?.Invoke(); this.Dismiss(); };

            return mainView;
        }

        public static ConfirmDialogFragment NewIstance(string title, string subTitle, string ok, string cancel)
        {
            var bundle = new Bundle();
            bundle.PutString(BundleKeys.Title, title);
            bundle.PutString(BundleKeys.SubTitle, subTitle);
            bundle.PutString(BundleKeys.Ok, ok);
            bundle.PutString(BundleKeys.Cancel, cancel);
            return new ConfirmDialogFragment { Arguments = bundle };
        }

        /// <summary>
        /// These are set only through ConfirmMessage.Show and are held in fields, not in Arguments.
        /// </summary>
        private Action m_onConfirm;
        private Action m_onCancel;

        public IConfirmMessage ToConfirmMessage(FragmentManager fragmentManager)
        {
            return new ConfirmMessage(fragmentManager, this);
        }

        /// <summary>
        /// Adapts the fragment to IConfirmMessage, pairing it with the FragmentManager that Show
        /// uses to display it.
        /// </summary>
        public class ConfirmMessage : IConfirmMessage
        {
            private readonly FragmentManager m_fragmentManager;
            private readonly ConfirmDialogFragment m_confirmDialogFragment;

            public ConfirmMessage(FragmentManager fragmentManager, ConfirmDialogFragment confirmDialogFragment)
            {
                m_fragmentManager = fragmentManager;
                m_confirmDialogFragment = confirmDialogFragment;
            }

            public void Show(Action onConfirm, Action onCancel)
            {
                m_confirmDialogFragment.m_onConfirm = onConfirm;
                m_confirmDialogFragment.m_onCancel = onCancel;
                m_confirmDialogFragment.Show(m_fragmentManager, "confirm_dialog_fragment");
            }
        }
    }
}
