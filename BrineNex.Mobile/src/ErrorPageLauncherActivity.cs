/*
 * Invisible relay activity that copies the gateway ID, description and fault code from its own
 * intent into an intent for the error page, then decides how to open it. Without an authenticated
 * session it starts the login screen and hands over the error-page intent through the temp-data
 * registry. If login is already the current activity, the error page opens directly. It finishes
 * itself in every branch.
 */
using Android.App;
using Android.Content;
using Android.OS;
using UtilsLite;
using BrineNex.Mobile.Infrastructure;

namespace BrineNex.Mobile
{
	[Activity(Theme = "@android:style/Theme.NoDisplay")]
	public class ErrorPageLauncherActivity : FragmentActivityBase
	{
		#region intent keys
		public class IntentKeys
		{
			public const string GatewayId = "GatewayId";
			public const string Description = "Description";
			public static string FaultCode = "FaultCode";
		}
        #endregion

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            string gid = Intent.GetStringExtra(IntentKeys.GatewayId);
			string description = Intent.GetStringExtra(IntentKeys.Description);
			string errCode = Intent.GetStringExtra(IntentKeys.FaultCode);

            // An intent to start the ErrorPageActivity
			var startIntent = new Intent(this, typeof(ErrorPageActivity));
            startIntent.PutExtra(ErrorPageActivity.IntentKeys.GatewayId, gid);
			startIntent.PutExtra(ErrorPageActivity.IntentKeys.Description, description);
			startIntent.PutExtra(ErrorPageActivity.IntentKeys.FaultCode, errCode);

            if (!AppState.Value.AuthToken.Authenticated)
            {
                // Launch the login activity
                // Store startIntent in TempDataRegistry
                Activity currentActivity = ActivityManager.Value.CurrentActivity;
                // A null current activity also counts as not being on the login screen.
                if(currentActivity == null || !currentActivity.Is<LoginActivity>())
                {
                    var loginIntent = new Intent(this, typeof(LoginActivity));
                    // The extra carries the registry key of startIntent, not the intent itself.
                    loginIntent.PutExtra(LoginActivity.IntentKeys.StartActivityIntent, TempDataRegistry.Register(startIntent));
                    StartActivity(loginIntent);
                }
                else
                {
                    StartActivity(startIntent);
                }
            }
            else
            {
                // Start the error page activity
                StartActivity(startIntent);
            }

            // Finishing here is required because an activity using Theme.NoDisplay must finish
            // before it would resume.
            Finish();
        }

        #region overrides
        protected bool _RequiresAuthentication
        {
            get
            {
                return false;
            }
        }
        #endregion
    }
}
