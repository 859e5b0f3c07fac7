/*
 * Shows an in-app rating dialog with three screens and reports the answer to the backend.
 * ShowSoftGating creates an instance, inflates the layout, wires every button and shows an
 * AlertDialog; the instance keeps the context, view, dialog and correlation id that the handlers
 * use later. A like dismisses the dialog, sends a positive rating and calls the caller's
 * native-review action. A dislike moves to a comment screen, whose Share button sends a negative
 * rating with the comment text and shows the final screen. Sends are not awaited, so their outcome
 * never changes the UI.
 */
using Android.App;
using Android.Content;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using BrineNex.Common.Communications.Models;
using BrineNex.Mobile.Communications.Proxies;
using BrineNex.Mobile.Core;
using BrineNex.Mobile.Core.Configuration;
using BrineNex.Mobile.Core.Infrastructure;
using BrineNex.Mobile.Infrastructure;
using System;
using System.Threading.Tasks;
using UtilsLite;
using UtilsLite.Droid;
using UtilsLite.Patterns;

namespace BrineNex.Mobile
{
    /// <summary>
    /// Not derived from any Android fragment type. It is a plain class whose instance lives on
    /// through the handlers of the dialog it builds.
    /// </summary>
    public class SoftGatingFragment
    {
        public readonly Injectable<AppState> AppState = new Injectable<AppState>();
        public readonly Injectable<IAppSettings> AppSettings = new Injectable<IAppSettings>();
        public readonly Injectable<IMobileDeviceInfo> MobileDeviceInfo = new Injectable<IMobileDeviceInfo>();
        public readonly Injectable<IMobileAppProxy> MobileAppProxy = new Injectable<IMobileAppProxy>();
        public readonly Injectable<IAppInfo> AppInfo = new Injectable<IAppInfo>();

        string m_correlationId;
        Context m_context;
        View m_view;
        AlertDialog m_alert;

        /// <summary>
        /// Each view property searches m_view on every access and yields null while m_view is
        /// unset.
        /// </summary>
        ImageView btnCloseSoftGating => m_view?.FindViewById<ImageView>(Resource.Id.btnCloseSoftGating);
        ImageView imgLike => m_view?.FindViewById<ImageView>(Resource.Id.imgLike);
        ImageView imgNoLike => m_view?.FindViewById<ImageView>(Resource.Id.imgNoLike);
        AndroidX.ConstraintLayout.Widget.ConstraintLayout lytFirstScreen => m_view?.FindViewById<AndroidX.ConstraintLayout.Widget.ConstraintLayout>(Resource.Id.lytFirstScreen);
        AndroidX.ConstraintLayout.Widget.ConstraintLayout lytSecondScreen => m_view?.FindViewById<AndroidX.ConstraintLayout.Widget.ConstraintLayout>(Resource.Id.lytSecondScreen);
        AndroidX.ConstraintLayout.Widget.ConstraintLayout lytThirdScreen => m_view?.FindViewById<AndroidX.ConstraintLayout.Widget.ConstraintLayout>(Resource.Id.lytThirdScreen);
        EditText txtComment => m_view?.FindViewById<EditText>(Resource.Id.txtComment);
        Button btnSoftGatingShare => m_view?.FindViewById<Button>(Resource.Id.btnSoftGatingShare);
        Button btnSoftGatingDontKnow => m_view?.FindViewById<Button>(Resource.Id.btnSoftGatingDontKnow);
        Button btnBackToApp => m_view?.FindViewById<Button>(Resource.Id.btnBackToApp);

        /// <summary>
        /// Builds one rating report from the brand mapped to its DTO enum, the app version, the
        /// Android version, the device maker and model, the current culture name and the
        /// correlation id. The call cannot be cancelled, and only its Success flag is returned.
        /// </summary>
        async Task<bool> _SendSoftGating(bool like, string review = null)
        {
            var brand = EnumMapper.Map(AppSettings.Value.Brand).To<eBrandDTO>(false);
            var mobileDeviceInfo = MobileDeviceInfo.Value;
            var appInfo = AppInfo.Value;
            var result = await MobileAppProxy.Value.AppRatingSendSoftGating(AppState.Value.AuthToken, appInfo.Version, brand, eMobileOperatingSystemDTO.Android, mobileDeviceInfo.OperatingSystemVersion, mobileDeviceInfo.Manufacturer, mobileDeviceInfo.Model, SystemCulture.Current.Name, m_correlationId, like, review, System.Threading.CancellationToken.None);
            return result.Success;
        }

        void BtnBackToApp_Click(object sender, EventArgs e)
        {
            m_alert.Dismiss();
        }

        void BtnSoftGatingDontKnow_Click(object sender, EventArgs e)
        {
            // Dismisses without sending any rating, then closes the keyboard the comment box may
            // have opened.
            m_alert.Dismiss();
            _hideKeyboard();
        }

        void BtnSoftGatingShare_Click(object sender, EventArgs e)
        {
            ViewHelper.VisibleOrGone(lytSecondScreen, false);
            ViewHelper.VisibleOrGone(lytThirdScreen, true);
            // Sends like = false with the typed comment. The returned task is discarded, so the
            // third screen shows whatever the result.
            _ = _SendSoftGating(false, txtComment.Text);
            _hideKeyboard();
        }

        void BtnCloseSoftGating_Click(object sender, EventArgs e)
        {
            m_alert.Dismiss();
        }

        /// <summary>
        /// Switches from the first screen to the second only. Nothing is sent until Share.
        /// </summary>
        void imgNoLike_Click(object sender, EventArgs e)
        {
            ViewHelper.VisibleOrGone(lytFirstScreen, false);
            ViewHelper.VisibleOrGone(lytSecondScreen, true);
        }

        /// <summary>
        /// Dismisses first, starts the positive send without waiting, then runs the caller's native
        /// review request.
        /// </summary>
        void imgLike_Click(Action requestNativeReview)
        {
            m_alert.Dismiss();
            _ = _SendSoftGating(true);
            requestNativeReview();
        }

        void _hideKeyboard()
        {
            // Uses the comment box's window token, so it needs the dialog view to be attached.
            var imm = (InputMethodManager)m_context.GetSystemService(Context.InputMethodService);
            imm.HideSoftInputFromWindow(txtComment.WindowToken, HideSoftInputFlags.None);
        }

        public static void ShowSoftGating(Context context, Action requestNativeReview, string CorrelationId)
        {
            var fragment = new SoftGatingFragment();
            fragment.m_context = context;
            fragment.m_correlationId = CorrelationId;
            var dialogBuilder = new AlertDialog.Builder(context);
            // The cast requires context to be an Activity. m_view is assigned before any handler
            // is attached because every view property reads through it.
            fragment.m_view = ((Activity)context).LayoutInflater.Inflate(Resource.Layout.custom_softgating_feedback, null);
            // A lambda captures requestNativeReview, because the like handler needs it and click
            // events carry no such argument.
            fragment.imgLike.Click += (s, e) => fragment.imgLike_Click(requestNativeReview);
            fragment.imgNoLike.Click += fragment.imgNoLike_Click;
            fragment.btnCloseSoftGating.Click += fragment.BtnCloseSoftGating_Click;
            fragment.btnSoftGatingShare.Click += fragment.BtnSoftGatingShare_Click;
            fragment.btnSoftGatingDontKnow.Click += fragment.BtnSoftGatingDontKnow_Click;
            fragment.btnBackToApp.Click += fragment.BtnBackToApp_Click;
            dialogBuilder.SetView(fragment.m_view);
            var alert = dialogBuilder.Create();
            // m_alert is set before Show, and the handlers only read it on click, after the dialog
            // exists.
            fragment.m_alert = alert;
            alert.Show();
        }
    }
}
