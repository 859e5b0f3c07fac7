/*
 * Gives the device's GPS position as latitude and longitude, either awaited or read synchronously.
 */
using System.Threading.Tasks;

namespace BrineNex.Mobile.WiFiConfiguration{
	public interface IGpsCoords {

		double Latitude { get; }
		double Longitude { get; }

	}

	public interface IGeolocationService {

		Task<IGpsCoords> CurrentPositionAsync();

		IGpsCoords CurrentPosition();

	}

}
