/*
 * Downloads the Wi-Fi config from a URL with up to a set number of attempts and a timeout. It
 * exposes the last config read and when that read succeeded, uploads a config with a
 * hidden-network flag, and clears state.
 */
using System;




using System.Threading.Tasks;

using UtilsLite; 

namespace BrineNex.Mobile.WiFiConfiguration{
	public interface IWiFiConfigManager {

		Task<IResultInfo<Null>> Download(string url, int maxAttempts = 3, int timeout = 5000);

		void Upload(string url, WiFiConfig config, bool isHiddenNetwork);

		WiFiConfig CurrentConfig { get; }

		DateTime? CurrentConfigSuccessfullyReadOn { get; }

		void Clear();
	}

}
