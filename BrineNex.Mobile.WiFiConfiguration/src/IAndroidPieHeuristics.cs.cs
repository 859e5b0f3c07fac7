/*
 * Asks whether the device is on the remote gateway's access point, as a nullable answer.
 */
namespace BrineNex.Mobile.WiFiConfiguration{
	public interface IAndroidPieHeuristics {

		bool? IsConnectedToRemoteGwThermoAccessPoint();
	}

}
