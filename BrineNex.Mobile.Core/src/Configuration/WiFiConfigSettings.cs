/*
 * Supplies the fixed access-point SSID that the Wi-Fi configuration settings interface asks for.
 */
namespace BrineNex.Mobile.Core.Configuration
{
	public class WiFiConfigSettings : BrineNex.Mobile.WiFiConfiguration.IWiFiConfigSettings
	{
		public string RemoteGwThermoAccessPointSsid => "Remote Gw Thermo";
	}
}
