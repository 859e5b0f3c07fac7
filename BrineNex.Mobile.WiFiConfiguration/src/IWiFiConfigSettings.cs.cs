/*
 * Provides the SSID of the remote gateway's own access point.
 */
namespace BrineNex.Mobile.WiFiConfiguration{
	public interface IWiFiConfigSettings {

		string RemoteGwThermoAccessPointSsid { get; }

	}

}
