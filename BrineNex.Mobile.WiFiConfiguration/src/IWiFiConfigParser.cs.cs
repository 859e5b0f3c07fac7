/*
 * Turns a stream into a WiFiConfig through a single TryParse call.
 */
using System.IO;

namespace BrineNex.Mobile.WiFiConfiguration{
	public interface IWiFiConfigParser {

		WiFiConfig TryParse(Stream stream);

	}

}
