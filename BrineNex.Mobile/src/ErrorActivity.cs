/*
 * Shows a full-screen error page for a gateway fault. Callers go through StartMe, which packs the
 * gateway id, error type, code, description and an optional push notification into the intent.
 * OnCreate reads these extras to pick the image, fill in the code, strip a leading numeric prefix
 * from the description, and show either the stored profile's phone and email or an assistance
 * button. OnStart stores any pushed error with the bus error service and then refetches the bus
 * errors. OnResume closes the screen while planned maintenance is starting or running.
 */
using System.Text.RegularExpressions;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using BrineNex.Common.Communications.CloudMessages;
using BrineNex.Mobile.Communications;
using BrineNex.Mobile.Core.Services;
using BrineNex.Mobile.Entities.Dtos;
using BrineNex.Mobile.Infrastructure;
using Newtonsoft.Json;
using UtilsLite.Droid;
using UtilsLite.Extensions;
using UtilsLite.Patterns;
using Uri = Android.Net.Uri;

namespace BrineNex.Mobile
{
    [Activity(Theme = "@style/AppTheme", ScreenOrientation = ScreenOrientation.Portrait)]
    public class ErrorActivity : FragmentActivityBase
    {
        /// <summary>
        /// Only the image depends on this value: Blocking shows aremote_zero and NonBlocking shows
        /// aremote_zero_pluma.
        /// </summary>
        public enum eErrorType
        {
            Blocking,
            NonBlocking
        }
        /// <summary>
        /// These keys are written by StartMe and read back by OnCreate and OnStart, so both sides
        /// must use the same constants.
        /// </summary>
        public static class IntentKeys
        {
            public const string ErrorType = "ErrorType";
            public const string ErrorCode = "ErrorCode";
            public const string ErrorDescription = "ErrorDescription";
            public const string GatewayId = "GatewayId";
            public const string PushNotification = "PushNotification";
        }

        /// <summary>
        /// Used in OnStart to record the pushed error and to refetch the gateway's bus errors.
        /// </summary>
        public readonly Injectable<IBusErrorService> BusErrorService = new Injectable<IBusErrorService>();

        public override string ScreenName { get { return ScreenClassName.Value.Error; } }

        protected override bool _IgnoreOperationFailed { get { return true; } }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // The profile is looked up by the app state's current gateway, not by the GatewayId
            // extra, so the two can differ. A missing profile leaves profileOk false and shows the
            // assistance button.
            var profile = Database.Value.CatProfiles.TryGet(AppState.Value.CurrentGatewayId);
            bool profileOk = false;
            if (profile != null)
            {
                // A profile whose name is the "__NULL__" placeholder counts as missing, so the
                // assistance button is shown instead of its contacts.
                profileOk = profile.Name != "__NULL__";
            }

            SetContentView(Resource.Layout.ErrorActivity);

            _SetToolbarAsActionBar(true);
            _SetActionBarTitle(Resources.GetString(Resource.String.errorActivity_Title));

            // An intent without an ErrorType is treated as blocking.
            var imgResource = this.Intent.GetIntExtra(IntentKeys.ErrorType, (int)eErrorType.Blocking) == (int)eErrorType.Blocking ? Resource.Mipmap.aremote_zero : Resource.Mipmap.aremote_zero_pluma;
            FindViewById<ImageView>(Resource.Id.errorActivity_Image).SetImageResource(imgResource);

            // The error code extra is inserted into the localized code template through FormatMe.
            FindViewById<TextView>(Resource.Id.errorActivity_TxtErrorCode).Text = Resources.GetString(Resource.String.errorActivity_TxtErrorCode).FormatMe(Intent.GetStringExtra(IntentKeys.ErrorCode));
            var errorDescriptionView = FindViewById<TextView>(Resource.Id.errorActivity_TxtErrorDescription);
            // The assistance button and the contact layout take opposite visibilities, so only one
            // of them shows.
            FindViewById<Button>(Resource.Id.btnAssistence)
               .VisibleOrGone(!profileOk);
            FindViewById<ViewGroup>(Resource.Id.errorActivity_LytAssistanceProfile)
                .VisibleOrGone(profileOk);

            var err = this.Intent.GetStringExtra(IntentKeys.ErrorDescription);
            // The description is passed to Regex.Replace without a null check, so callers must
            // supply one.
            errorDescriptionView.Text = _CleanUpBsbErrorDescription(err);

            if (profileOk)
            {
                // The handlers below use the phone and email read here, so later profile changes
                // do not reach an open screen.
                var phoneNumber = profile.Phone;
                var txtPhone = FindViewById<TextView>(Resource.Id.errorActivity_TxtPhone);
                var lytPhone = FindViewById<ViewGroup>(Resource.Id.errorActivity_LytPhone);
                txtPhone.Text = phoneNumber;
                lytPhone.Click += (object sender, System.EventArgs args) =>
                {
                    Intent intent = new Intent(Intent.ActionDial);
                    // ActionDial opens the dialer with the number filled in; it does not place the
                    // call.
                    intent.SetData(Uri.Parse($"tel:{ phoneNumber}"));
                    this.StartActivity(intent);
                };

                var email = profile.Email;
                var txtEmail = FindViewById<TextView>(Resource.Id.errorActivity_TxtEmail);
                var lytEmail = FindViewById<ViewGroup>(Resource.Id.errorActivity_LytEmail);
                txtEmail.Text = email;
                lytEmail.Click += (object sender, System.EventArgs args) =>
                {
                    Intent i = new Intent(Intent.ActionSend);
                    i.SetType("text/html");
                    // ExtraEmail takes an array of recipients, so the single address is wrapped in
                    // one.
                    i.PutExtra(Intent.ExtraEmail, new[] { email });
                    // The chooser is started with an empty title.
                    this.StartActivity(Intent.CreateChooser(i, ""));
                };

            }
            else
            {
                var btn = FindViewById<Button>(Resource.Id.btnAssistence);
                btn.Click += (object sender, System.EventArgs args) =>
                          {
                              // Without a usable profile, the button opens the assistance screen
                              // instead of contacting anyone.
                              AssistanceActivity.StartMe(this, false);
                          };
            }
        }

        protected override void OnResume()
        {
            base.OnResume();
 
            // The screen closes while planned maintenance is starting or running.
            if (AppState.Value.HasPlannedMaintenance?.CurrentStatus == ePlannedMaintenance.Starting
                || AppState.Value.HasPlannedMaintenance?.CurrentStatus == ePlannedMaintenance.Running)
            {
                this.Finish();
            }
        }

        protected override void OnStart()
        {
            base.OnStart();

            // The error that came with a push notification is stored first, then the bus errors
            // are fetched again, bypassing the cache.
            var pushNotification = this.Intent.GetStringExtra(IntentKeys.PushNotification);
            if (!pushNotification.IsNullOrBlank())
            {
                var pushNotificationData = JsonConvert.DeserializeObject<BlockingErrorNotification>(pushNotification);
                BusErrorService.Value.AddBusError(pushNotificationData);
            }


            // This id goes only to the bus error fetch; the profile above uses the current gateway
            // instead.
            var gatewayId = this.Intent.GetStringExtra(IntentKeys.GatewayId);
            var authToken = AppState.Value.AuthToken;

            // Without an authenticated token, the bus errors are not fetched.
            if (authToken.Authenticated)
                BusErrorService.Value.GetBusErrors(authToken, gatewayId, SystemCulture.Current, Core.Services.CachePolicies.CacheExpirationPolicy.AlwaysExpired, System.Threading.CancellationToken.None);
        }

        // Remove error numbers in desciption. fe: 1000:General error throw => General error throw
        private string _CleanUpBsbErrorDescription(string err)
        {
            // Only digits followed by a colon at the very start are removed, and the text after
            // the colon keeps any leading space. For example, "1000: Fault" becomes " Fault",
            // while "Fault 1000:x" is left unchanged.
            return Regex.Replace(err, @"^\d+(:)", "");
        }

        /// <summary>
        /// The error type is stored as an int and compared as an int in OnCreate. The push
        /// notification is optional and is added only when it is not null.
        /// </summary>
        public static void StartMe(Context context, string gatewayId, eErrorType errorType, string errorCode, string errorDescription , BlockingErrorNotification pushNotification = null)
        {
            var intent = new Intent(context, typeof(ErrorActivity));
            intent.PutExtra(IntentKeys.GatewayId, gatewayId);
            // OnCreate reads this with Blocking as the default, so only an explicit NonBlocking
            // changes the image.
            intent.PutExtra(IntentKeys.ErrorType, (int)errorType);
            intent.PutExtra(IntentKeys.ErrorCode, errorCode);
            intent.PutExtra(IntentKeys.ErrorDescription, errorDescription);
            if (pushNotification != null)
            {
                // The notification is passed as JSON and read back in OnStart.
                intent.PutExtra(IntentKeys.PushNotification, JsonConvert.SerializeObject(pushNotification));
            }
            // ClearTop without SingleTop replaces a running error screen with a new one, so
            // OnCreate and OnStart run again with this intent.
            intent.AddFlags(ActivityFlags.ClearTop);

            context.StartActivity(intent);
        }

        protected override bool _CheckBlockingErrorsOnStart { get { return false; } }
    }
}
