/*
 * Handles a Firebase token refresh. It clears the push token and registration date of the most
 * recent login, then queues a registration intent carrying the new token for MyIntentService. With
 * the stored token cleared, a later Enroll can no longer take its three-day skip path.
 */
using Android.App;
using Android.Content;
using BrineNex.Mobile.Entities.Repos;
using BrineNex.Mobile.Infrastructure;
using Firebase.Iid;
using UtilsLite.Patterns;

namespace BrineNex.Mobile.CloudMessages
{
    [Service(Exported = true), IntentFilter(new[] { "com.google.firebase.INSTANCE_ID_EVENT" })]
    public class MyFirebaseIIDService : FirebaseInstanceIdService
    {
        public override void OnTokenRefresh()
        {
            var refreshedToken = FirebaseInstanceId.Instance.Token;

            // Uses the registration action, with the new token under the registration_id extra.
            Intent intent = new Intent("com.google.android.c2dm.intent.REGISTRATION");
            intent.PutExtra("registration_id", refreshedToken);

            // Invalidate push token and enroll
            var userName = m_database.Value.Logins.TryGetMostRecent()?.UserName;

            // With no stored login there is nothing to clear, but the intent is still queued.
            if (userName != null)
            {
                m_database.Value.Logins.TryUpdate(userName, login =>
                {
                    login.PushNotificationsToken = null;
                    login.RegisteredForPushNotificationsOn = null;
                }
                );
            }
            MyIntentService.EnqueueWork(Application.Context, intent);
        }

        private readonly LazyInjectable<IDatabase> m_database = new LazyInjectable<IDatabase>();
    }
}
