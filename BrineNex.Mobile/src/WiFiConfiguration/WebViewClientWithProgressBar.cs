/*
 * A WebViewClient that hides the WebView while a page loads and shows the activity's
 * wifiProgressBar in its place. Both changes are reversed when the page finishes.
 */
using Android.Graphics;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using View = Android.Views.View;

namespace BrineNex.Mobile.WiFiConfiguration
{
    public class WebViewClientWithProgressBar : WebViewClient
    {
        public override void OnPageStarted(WebView view, string url, Bitmap favicon)
        {
            base.OnPageStarted(view, url, favicon);

            var context = view?.Context as Android.App.Activity;

            // Nothing changes unless the WebView's context is an Activity, since the progress bar
            // is looked up in that activity.
            if (context == null || view == null)
                return;

            view.Visibility = ViewStates.Invisible;

            var progress = context?.FindViewById<ProgressBar>(Resource.Id.wifiProgressBar);
            // If the activity has no such bar, only the WebView's visibility changes.
            if (progress != null)
                progress.Visibility = ViewStates.Visible;
        }

        public override void OnPageFinished(WebView view, string url)
        {
            base.OnPageFinished(view, url);

            var context = view?.Context as Android.App.Activity;

            if (context == null || view == null)
                return;


            view.Visibility = ViewStates.Visible;

            var progress = context?.FindViewById<ProgressBar>(Resource.Id.wifiProgressBar);
            if (progress != null)
                progress.Visibility = ViewStates.Invisible;
        }
    }
}
