/*
 * A mutable latitude/longitude pair; the parameterless constructor leaves both values at zero.
 */
namespace BrineNex.Mobile.WiFiConfiguration
	{
	public class GpsCoords : IGpsCoords
		{
		#region Constructor

		public GpsCoords()
			{
			}

		public GpsCoords(double lat, double lng)
			{
			Latitude = lat;
			Longitude = lng;
			}

		#endregion

		#region Implementation of IGpsCoords

		public double Latitude { get; set; }
		public double Longitude { get; set; }

		#endregion
		}
	}
