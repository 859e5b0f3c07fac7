/*
 * Wraps an Android Location as the Wi-Fi configuration GPS coordinates, reading latitude and
 * longitude from it on each access and exposing the wrapped object itself.
 */
using Android.Locations;

namespace BrineNex.Mobile.Infrastructure
{
    public class DroidGpsCoords : WiFiConfiguration.IGpsCoords
    {
        public DroidGpsCoords(Location location)
        {
            m_location = location;
        }

        public double Latitude => m_location.Latitude;

        public double Longitude => m_location.Longitude;

        public Location DroidLocation => m_location;

        readonly Location m_location;
    }
}
