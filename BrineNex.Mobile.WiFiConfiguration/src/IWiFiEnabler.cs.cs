/*
 * Turns Wi-Fi on or off asynchronously according to the flag.
 */
using System.Threading.Tasks;

namespace BrineNex.Mobile.WiFiConfiguration{
	public interface IWiFiEnabler {

		Task EnableOrDisableWiFi(bool enable);

	}

}
