/*
 * Runs a caller's action only once fine-location permission is granted and device location is on,
 * and otherwise ends in the refused action. AskLocalizationAndExecute first requests the runtime
 * permission and re-enters itself after a grant. It then checks whether geolocation is already
 * active, and finally asks Google Play Services to check the location settings. The granted and
 * refused actions from that last step are kept in fields so that OnResult, which expects the
 * LocationSettingsResult of the check, can invoke them; a later call overwrites them.
 */
using Android;
using Android.Gms.Common;
using Android.Gms.Common.Apis;
using Android.Gms.Location;
using System;
using UtilsLite;
using UtilsLite.Droid;
using UtilsLite.Droid.RuntimePermissions;
using UtilsLite.Extensions;
using UtilsLite.Patterns;

namespace BrineNex.Mobile.Infrastructure
{
    public class PermissionsService
    {
        Android.App.Activity _activity;

        Action _lastGrandted;
        Action _lastRefused;

        public PermissionsService(Android.App.Activity activity)
        {
            _activity = activity;
        }

        public Injectable<GeolocationManager> GeolocationManager
            = new Injectable<GeolocationManager>();

        public Injectable<GooglePlayServicesHelper> GooglePlayServicesHelper
            = new Injectable<GooglePlayServicesHelper>();

        public void AskLocalizationAndExecute(Action grandted, Action refused, IResultCallback resultCallback)
        {
            if (!RuntimePermissionsHelper.HasAccessFineLocationRuntimePermissions(_activity))
            {
                // An empty denied list means the permission was granted, so the method runs again
                // and now gets past the permission check; any denial calls refused.
                Action<System.Collections.Generic.IEnumerable<string>> runtimePermissionCallback = deniedPerms =>
                {
                    if (deniedPerms.IsEmpty())
                        AskLocalizationAndExecute(grandted, refused, resultCallback);
                    else
                        refused?.Invoke();
                };

                RuntimePermissionsService.RequestPermissions(Manifest.Permission.AccessFineLocation.Enumerate(),
                    runtimePermissionCallback);
                return;
            }

            // Location is already on, so no settings check is needed.
            if (GeolocationManager._.IsGeolocationActive())
            {
                grandted?.Invoke();
                return;
            }

            // Without Play Services the method returns without calling either action.
            if (!this.GooglePlayServicesHelper._.IsGooglePlayServicesAvailable())
                return;

            // The actions are stored only on this path, because the outcome arrives later through
            // OnResult.
            _lastGrandted = grandted;
            _lastRefused = refused;

            GoogleApiClient googleApiClient = new GoogleApiClient.Builder(_activity)
                .AddApi(LocationServices.API).Build();

            googleApiClient.Connect();

            LocationSettingsRequest.Builder builder = new LocationSettingsRequest.Builder();
            // The settings check asks whether the current device settings satisfy a single
            // low-power location request.
            builder.AddLocationRequest(new LocationRequest().SetPriority(LocationRequest.PriorityLowPower));
            var result = LocationServices.SettingsApi.CheckLocationSettings(googleApiClient, builder.Build());
            result.SetResultCallback(resultCallback);
        }

        public void OnResult(Java.Lang.Object arg)
        {
            var _result = arg as Android.Gms.Location.LocationSettingsResult;
            var status = _result.Status;
            // SettingsChangeUnavailable matches its own empty case even though it is listed after
            // default; every other non-success code goes to default.
            switch (status.StatusCode)
            {
                case LocationSettingsStatusCodes.Success:
                    {
                        // All location settings are satisfied.
                        _lastGrandted?.Invoke();
                    }
                    break;

                default:
                    {
						try {
                            // Location settings are not satisfied, but this can be fixed
                            // by showing the user a dialog.
                            int resolutionId = ActivityResultHandlerRegistry.Register(new ActivityResultHandler((res, data, activity) =>
                            {
                                if(res == Android.App.Result.Ok) {
                                    _lastGrandted?.Invoke();
                                } else {
                                    _lastRefused?.Invoke();
                                }

                            }));
                            status.StartResolutionForResult(_activity, resolutionId);
                        } catch (Exception)
                        {

                        }
                    }
                    break;

                case LocationSettingsStatusCodes.SettingsChangeUnavailable:
                    {

                        break;
                    }
            }
        }
    }
}
