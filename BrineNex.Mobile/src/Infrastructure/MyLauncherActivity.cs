/*
 * An invisible, exported activity that handles taps on engagement notifications. It reads the
 * client, landing, webview URL and campaign extras from the intent. When a landing is present it
 * logs a click event and restarts AppLauncherActivity as root with those values. It always
 * finishes itself.
 */
using System.Collections.Generic;
using Android.App;
using BrineNex.Mobile.Core.Analitics;
using UtilsLite;

namespace BrineNex.Mobile.Infrastructure

{
    [Activity(Theme = "@android:style/Theme.NoDisplay", Enabled = true, Exported = true)]
    public class MyLauncherActivity : Activity
    {
        protected override void OnStart()
        {
            base.OnStart();
            Android.Util.Log.Debug("SYVONO_NET", "Clicked");
            string client_id = Intent.GetStringExtra("client_id");
            string landing = Intent.GetStringExtra("landing");
            string url_webview = Intent.GetStringExtra("url_webview");
            string campaign_id = Intent.GetStringExtra("campaign_id");
            // On a fresh start the launcher always opens, with the landing if one is given. If the
            // app is already running and no landing is given, this only finishes and leaves the
            // existing task as it is.
            if (MyApplication.JustStarted)
            {
                Android.Util.Log.Debug("SYVONO_NET", "JustStarted " + landing);
                if (StringHelper.IsNotNull(landing))
                {
                    Finish();
                    TrackEvent(campaign_id, client_id);
                    AppLauncherActivity.StartAsRoot(this, client_id, landing, url_webview, false);
                }
                else
                {
                    AppLauncherActivity.StartAsRoot(this, false);
                }
            }
            else
            {
                Android.Util.Log.Debug("SYVONO_NET", "Not JustStarted");
                if (StringHelper.IsNotNull(landing))
                {
                    TrackEvent(campaign_id, client_id);

                    Finish();
                    AppLauncherActivity.StartAsRoot(this, client_id, landing, url_webview, false);
                    return;
                }
            }
            Finish();
        }

        private void TrackEvent(string campaign_id, string client_id)
        {
            // campaign_id is always added, even when missing, while client_id is added only when
            // it is not null.
            var parameters = new Dictionary<string, string>();
            parameters.Add("event", "clicked");
            parameters.Add("campaign_id", campaign_id);
            if (StringHelper.IsNotNull(client_id))
            {
                parameters.Add("client_id", client_id);
            }
            AnalyticsService.Current.LogEvent("engagement_notification", parameters, true);
        }
    }
}
