/*
 * Reports the current Wi-Fi network name and gateway as strings.
 */
namespace BrineNex.Mobile.Core.WiFiConfiguration
{
	public interface IWiFiManager
	{
		string CurrentSsid();

		string CurrentGateway();
	}
}
