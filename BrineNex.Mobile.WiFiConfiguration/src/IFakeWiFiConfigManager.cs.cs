/*
 * A config manager whose returned config, download success and download delay are set directly.
 */
namespace BrineNex.Mobile.WiFiConfiguration{
	public interface IFakeWiFiConfigManager : IWiFiConfigManager {

		WiFiConfig MockConfig { get; set; }

		bool DownloadSucceeded { get; set; }

		int DownloadDelay { get; set; }

	}

}
