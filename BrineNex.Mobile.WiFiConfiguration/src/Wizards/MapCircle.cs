/*
 * Plain data for a map circle: centre coordinates and an integer radius.
 */
namespace BrineNex.Mobile.WiFiConfiguration.Wizards
{
    public class MapCircle
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public int Radius { get; set; }
    }
}
