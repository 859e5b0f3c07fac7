/*
 * Map viewport rectangle given by its north-east and south-west corner coordinates. The
 * parameterless constructor leaves all four values at 0.
 */
namespace BrineNex.Mobile.WiFiConfiguration.Wizards
{
    public class MapCameraBounds
    {
        public MapCameraBounds()
        {}

        public MapCameraBounds(double neLat, double neLng, double swLat, double swLng)
        {
            NeLatitude = neLat;
            NeLongitude = neLng;
            SwLatitude = swLat;
            SwLongitude = swLng;
        }

        public double NeLatitude { get; set; }
        public double NeLongitude { get; set; }
        public double SwLatitude { get; set; }
        public double SwLongitude { get; set; }
    }
}
