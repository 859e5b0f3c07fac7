/*
 * Finds the device's current position for the Wi-Fi configuration code. Without fine-location
 * permission it returns null. Otherwise it takes the result of combining the last known GPS and
 * network fixes. When that is null, Google Play Services are available and an activity is current,
 * it asks the fused provider. Any result is wrapped in DroidGpsCoords. A synchronous wrapper runs
 * the async lookup on a worker pool and waits a bounded time.
 */
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Gms.Location;
using Android.Locations;
using UtilsLite;
using UtilsLite.Extensions;
using UtilsLite.Patterns;
using UtilsLite.Threading;

namespace BrineNex.Mobile.Infrastructure
{
    public class GeolocationService : InjectableBase, WiFiConfiguration.IGeolocationService
    {
        public async Task<WiFiConfiguration.IGpsCoords> CurrentPositionAsync()
        {
            var hasAccessFineLocationRuntimePermissions = UtilsLite.Droid.RuntimePermissions.RuntimePermissionsHelper.HasAccessFineLocationRuntimePermissions(Android.App.Application.Context);
            if (!hasAccessFineLocationRuntimePermissions)
            {
                return null;
            }

            var manager = (LocationManager)Android.App.Application.Context.GetSystemService(Context.LocationService);
            // Either cached fix may be null; the fused lookup below runs only if the combined
            // result is null.
            var location = DroidLocationHelper.BestLocation(manager.GetLastKnownLocation(LocationManager.GpsProvider), manager.GetLastKnownLocation(LocationManager.NetworkProvider));

            if (location == null)
            {
                var objActivityInstance = ActivityManager.Value.CurrentActivity;
                // The fused client is built from the current activity, so with no activity in
                // front this fallback is skipped and null may be returned.
                if (GooglePlayServicesHelper.Value.IsGooglePlayServicesAvailable() && objActivityInstance != null)
                {
                    var client = LocationServices.GetFusedLocationProviderClient(objActivityInstance);
                    location = await client.GetLastLocationAsync().ConfigureAwait(false);
                }
            }

            if (location == null)
            {
                return null;
            }

			return new DroidGpsCoords(location);
        }

        public WiFiConfiguration.IGpsCoords CurrentPosition()
        {
            var session = WorkerPool.Default.BeginSession<WiFiConfiguration.IGpsCoords>();
            session.RunFunc(CurrentPositionAsync, true);
            // Waits at most 2000 ms before reading Result; callers must handle null, since the
            // async path itself returns null when permission or a fix is missing.
            session.WaitForCompletion(2000);

            return session.Result;
        }

        public readonly Injectable<MyActivityManager> ActivityManager = new Injectable<MyActivityManager>();
        public readonly Injectable<GooglePlayServicesHelper> GooglePlayServicesHelper = new Injectable<GooglePlayServicesHelper>();
    }
}
