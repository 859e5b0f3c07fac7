/*
 * Reports whether any location provider the app can use is switched on.
 */
using Android.App;
using Android.Content;
using Android.Locations;

namespace UtilsLite.Droid
{
    /// <summary>
    /// Whether the phone's location is switched on.
    /// </summary>
    public class GeolocationManager
    {
        public bool IsGeolocationActive()
        {
            var locationManager = (LocationManager)Application.Context.GetSystemService(Context.LocationService);
            // Either GPS or network location counts as active.
            return locationManager.IsProviderEnabled(LocationManager.GpsProvider)
                || locationManager.IsProviderEnabled(LocationManager.NetworkProvider);
        }
    }
}
