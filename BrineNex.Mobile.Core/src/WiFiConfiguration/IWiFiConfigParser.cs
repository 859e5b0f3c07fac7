/*
 * Builds a WiFiConfig from a Stream; it returns the config directly, with no separate success
 * flag.
 */
using System.IO;

namespace BrineNex.Mobile.Core.WiFiConfiguration
{
	public interface IWiFiConfigParser
	{
		WiFiConfig TryParse(Stream stream);
	}
}
